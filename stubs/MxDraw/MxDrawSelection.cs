// STAND-IN for the MxDraw CAD control (MxDrawXLib, here namespace ElviTia), a CAD system that is not
// rebuilt. This file holds the selection set, which selects from the current control's in-memory drawing,
// and the coclass interfaces of the user prompts (MxDrawUiPr*, classes in 001_part) and of MxDrawUtility.
// The stand-in has no user: MxDrawUtility's prompts get no input and return null, as when the user cancels.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace ElviTia
{
    [ComImport, Guid("A020BE47-FE0C-4D58-BEAE-85B50F147079"), CoClass(typeof(MxDrawSelectionSetClass))]
    public interface MxDrawSelectionSet : IMxDrawSelectionSet
    {
        // The mode alone (callers select all entities so), without points and filter.
        void Select2(MCAD_McSelect mode);
    }

    // Window selects the entities whose bounding box lies inside the rectangle point1-point2, Crossing
    // those whose bounding box meets it, All every visible entity. The stand-in has no user and no
    // previous selection: the other modes select nothing. Filter codes applied: 0 and 5020 (Dxf0
    // type name) and 8 (layer), each a comma-separated list of names that may hold '*'.
    public class MxDrawSelectionSetClass : MxDrawSelectionSet
    {
        readonly List<MxDrawEntityClass> selected = new List<MxDrawEntityClass>();

        public int Count => selected.Count;
        public MxDrawEntity Item(int index) => selected[index];

        public void Select2(MCAD_McSelect mode) => Select2(mode, null, null);

        public void Select2(MCAD_McSelect mode, object point1, object point2, object filterType = null, object filterData = null)
        {
            selected.Clear();
            var db = MxDrawDatabaseClass.Current;
            if (db == null) return;
            var filter = (filterData as MxDrawResbufClass)?.Items ?? new List<KeyValuePair<object, int>>();
            foreach (var ent in db.Entities.Where(e => e.Visible && Matches(e, filter)))
            {
                if (mode == MCAD_McSelect.mcSelectionSetAll) selected.Add(ent);
                else if (mode == MCAD_McSelect.mcSelectionSetWindow || mode == MCAD_McSelect.mcSelectionSetCrossing)
                {
                    ent.GetBoundingBox(out var min, out var max);
                    var p1 = (MxDrawPoint)point1; var p2 = (MxDrawPoint)point2;
                    double x0 = Math.Min(p1.x, p2.x), x1 = Math.Max(p1.x, p2.x), y0 = Math.Min(p1.y, p2.y), y1 = Math.Max(p1.y, p2.y);
                    if (min == null) continue;
                    bool inside = min.x >= x0 && max.x <= x1 && min.y >= y0 && max.y <= y1;
                    bool meets = min.x <= x1 && max.x >= x0 && min.y <= y1 && max.y >= y0;
                    if (mode == MCAD_McSelect.mcSelectionSetWindow ? inside : meets) selected.Add(ent);
                }
            }
        }

        static bool Matches(MxDrawEntityClass ent, List<KeyValuePair<object, int>> filter)
        {
            foreach (var group in filter.GroupBy(f => f.Value))
            {
                string value = group.Key == 8 ? ent.Layer : group.Key == 0 || group.Key == 5020 ? ent.Dxf0 : null;
                if (value == null) continue;
                var patterns = group.SelectMany(f => Convert.ToString(f.Key).Split(','));
                if (!patterns.Any(p => Like(value, p.Trim()))) return false;
            }
            return true;
        }

        static bool Like(string value, string pattern) =>
            System.Text.RegularExpressions.Regex.IsMatch(value ?? "", "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("\\*", ".*") + "$",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
    }

    public interface IMxDrawUiPrAngle : IMxDrawUiPrBase { }

    public interface IMxDrawUtility
    {
        MxDrawPoint GetCorner(MxDrawPoint basePoint, string pszPrompt);
    }

    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F31"), CoClass(typeof(MxDrawUtilityClass))]
    public interface MxDrawUtility : IMxDrawUtility { }

    public class MxDrawUtilityClass : MxDrawUtility
    {
        // The user's second corner of a rectangle from basePoint: none without a user.
        public MxDrawPoint GetCorner(MxDrawPoint basePoint, string pszPrompt) => null;
    }

    [ComImport, Guid("15489E96-33B9-4835-A070-88138B0557AF"), CoClass(typeof(MxDrawUiPrBaseClass))]
    public interface MxDrawUiPrBase : IMxDrawUiPrBase { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F30"), CoClass(typeof(MxDrawUiPrAngleClass))]
    public interface MxDrawUiPrAngle : IMxDrawUiPrAngle { }
    [ComImport, Guid("E1B32720-68A8-49C6-82E1-4B920714B7C5"), CoClass(typeof(MxDrawUiPrDistClass))]
    public interface MxDrawUiPrDist : IMxDrawUiPrDist { }
    [ComImport, Guid("CBBC180E-9830-431A-96CA-B7C34B5E0440"), CoClass(typeof(MxDrawUiPrDoubleClass))]
    public interface MxDrawUiPrDouble : IMxDrawUiPrDouble { }
    [ComImport, Guid("5BA5F9C4-708D-4E21-8F7D-9737DAA46D2A"), CoClass(typeof(MxDrawUiPrEntityClass))]
    public interface MxDrawUiPrEntity : IMxDrawUiPrEntity
    {
        /// <summary>选择时的提示文字</summary>
        string message { get; set; }
        /// <summary>是否允许不选（回车结束）</summary>
        bool isAllowNone { get; set; }
    }
    [ComImport, Guid("B53F06C5-4E7B-491B-AAB2-1B4CEFC01FB1"), CoClass(typeof(MxDrawUiPrIntClass))]
    public interface MxDrawUiPrInt : IMxDrawUiPrInt { }
    [ComImport, Guid("5849C2B1-89A5-41C3-BD01-0899DC2A430D"), CoClass(typeof(MxDrawUiPrKeyWordClass))]
    public interface MxDrawUiPrKeyWord : IMxDrawUiPrKeyWord { }
    [ComImport, Guid("EF590D97-DCC9-46ED-A025-E54EE7E91348"), CoClass(typeof(MxDrawUiPrPointClass))]
    public interface MxDrawUiPrPoint : IMxDrawUiPrPoint { }
    [ComImport, Guid("5C59D4EC-0758-48F6-ADFB-04D2B1EA3D9C"), CoClass(typeof(MxDrawUiPrStringClass))]
    public interface MxDrawUiPrString : IMxDrawUiPrString { }
}
