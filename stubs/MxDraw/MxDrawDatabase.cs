// STAND-IN for the MxDraw CAD control (MxDrawXLib, here namespace ElviTia), a CAD system that is not
// rebuilt. This file holds the drawing database: the in-memory store of objects by id and handle, the
// layer and linetype tables, the named-objects dictionary and its XRecords, and MxDrawModifyTheColor, which
// changes nothing: the stand-in paints nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace ElviTia
{
    public interface IMxDrawDatabase
    {
        MxDrawMcDbObject ObjectIdToObject(long lId);
        MxDrawMcDbObject HandleToObject(string pszHandle);
        MxDrawLayerTable GetLayerTable();
        MxDrawLinetypeTable GetLinetypeTable();
        MxDrawDictionary GetNamedObjectsDictionary();
        MxDrawResbuf GetProp(string pszName);
    }

    public interface IMxDrawSymbolTable : IMxDrawMcDbObject { }

    public interface IMxDrawSymbolTableRecord : IMxDrawMcDbObject
    {
        string Name { get; set; }
    }

    public interface IMxDrawLayerTableRecord : IMxDrawSymbolTableRecord
    {
        bool IsOff { get; set; }
        bool IsLocked { get; set; }
        bool IsFrozen { get; set; }
        long LinetypeObjectId { get; set; }
        MxDrawMcCmColor Color { get; set; }
        MCAD_LWEIGHT Lineweight { get; set; }
    }

    public interface IMxDrawMcCmColor
    {
        MCAD_COLOR colorIndex { get; set; }
    }

    public interface IMxDrawModifyTheColor
    {
        void Do(MxDrawDatabase pDatabase, int lColor);
    }

    public interface IMxDrawLinetypeTableRecord : IMxDrawSymbolTableRecord
    {
        int NumDashes { get; }
    }

    public interface IMxDrawXRecord : IMxDrawMcDbObject
    {
        void SetXRecordData(MxDrawResbuf pVal);
        MxDrawResbuf GetXRecordData();
    }

    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F20"), CoClass(typeof(MxDrawDatabaseClass))]
    public interface MxDrawDatabase : IMxDrawDatabase { }
    [ComImport, Guid("62BD4338-5C10-43B4-AD46-8BBBA0E2AC72"), CoClass(typeof(MxDrawLayerTableClass))]
    public interface MxDrawLayerTable : IMxDrawLayerTable { }
    [ComImport, Guid("E940808A-3D8D-449D-8FE1-474A865B93C2"), CoClass(typeof(MxDrawLayerTableIteratorClass))]
    public interface MxDrawLayerTableIterator : IMxDrawLayerTableIterator { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F21"), CoClass(typeof(MxDrawLayerTableRecordClass))]
    public interface MxDrawLayerTableRecord : IMxDrawLayerTableRecord { }
    [ComImport, Guid("AB2B6069-AB35-4D23-AEAF-9AEC27EF397B"), CoClass(typeof(MxDrawLinetypeTableClass))]
    public interface MxDrawLinetypeTable : IMxDrawLinetypeTable { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F22"), CoClass(typeof(MxDrawLinetypeTableRecordClass))]
    public interface MxDrawLinetypeTableRecord : IMxDrawLinetypeTableRecord { }
    [ComImport, Guid("9D534308-91B2-4F11-8585-E3664B808850"), CoClass(typeof(MxDrawDictionaryClass))]
    public interface MxDrawDictionary : IMxDrawDictionary { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F23"), CoClass(typeof(MxDrawXRecordClass))]
    public interface MxDrawXRecord : IMxDrawXRecord { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F24"), CoClass(typeof(MxDrawMcCmColorClass))]
    public interface MxDrawMcCmColor : IMxDrawMcCmColor { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F25"), CoClass(typeof(MxDrawModifyTheColorClass))]
    public interface MxDrawModifyTheColor : IMxDrawModifyTheColor { }

    // The in-memory drawing: every object added gets the next id, and its handle is that id in hex.
    public class MxDrawDatabaseClass : MxDrawDatabase
    {
        // The drawing that selection sets and result buffers read: the current control's (MakeCurrentOcx).
        internal static MxDrawDatabaseClass Current;

        readonly Dictionary<long, MxDrawMcDbObjectClass> objects = new Dictionary<long, MxDrawMcDbObjectClass>();
        long lastId;
        readonly MxDrawLayerTableClass layers;
        readonly MxDrawLinetypeTableClass linetypes;
        readonly MxDrawDictionaryClass namedObjects;

        public MxDrawDatabaseClass()
        {
            layers = Add(new MxDrawLayerTableClass());
            linetypes = Add(new MxDrawLinetypeTableClass());
            namedObjects = Add(new MxDrawDictionaryClass());
            foreach (var name in new[] { "ByBlock", "ByLayer", "Continuous" })
                linetypes.Records.Add(Add(new MxDrawLinetypeTableRecordClass { Name = name }));
            layers.Records.Add(Add(new MxDrawLayerTableRecordClass { Name = "0", LinetypeObjectId = linetypes.Records[2].ObjectID }));
        }

        internal T Add<T>(T obj) where T : MxDrawMcDbObjectClass
        {
            obj.ObjectID = ++lastId;
            obj.Database = this;
            objects[obj.ObjectID] = obj;
            return obj;
        }

        internal void Remove(MxDrawMcDbObjectClass obj) => objects.Remove(obj.ObjectID);

        // The entities in the order they were added.
        internal IEnumerable<MxDrawEntityClass> Entities => objects.Values.OfType<MxDrawEntityClass>();

        public MxDrawMcDbObject ObjectIdToObject(long lId) => objects.TryGetValue(lId, out var o) ? o : null;

        public MxDrawMcDbObject HandleToObject(string pszHandle) =>
            long.TryParse(pszHandle, System.Globalization.NumberStyles.HexNumber, null, out var id) ? ObjectIdToObject(id) : null;

        public MxDrawLayerTable GetLayerTable() => layers;
        public MxDrawLinetypeTable GetLinetypeTable() => linetypes;
        public MxDrawDictionary GetNamedObjectsDictionary() => namedObjects;

        // "getMaxDrawOrder": the highest "drawOrder" property (SetProp) of the entities, 0 if none has one.
        public MxDrawResbuf GetProp(string pszName)
        {
            if (pszName != "getMaxDrawOrder") return null;
            var result = new MxDrawResbufClass();
            result.AddLong(Entities.Select(e => e.GetProp("drawOrder")).Where(r => r != null && r.Count > 0).Select(r => r.AtLong(0)).DefaultIfEmpty(0).Max());
            return result;
        }

        internal MxDrawLayerTableRecordClass AddLayer(string name)
        {
            var layer = layers.Find(name);
            if (layer == null) layers.Records.Add(layer = Add(new MxDrawLayerTableRecordClass { Name = name, LinetypeObjectId = linetypes.Records[2].ObjectID }));
            return layer;
        }
    }

    public class MxDrawSymbolTableClass<T> : MxDrawMcDbObjectClass where T : MxDrawMcDbObjectClass, IMxDrawSymbolTableRecord
    {
        internal readonly List<T> Records = new List<T>();
        internal T Find(string name) => Records.FirstOrDefault(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));
        // Erased records are not kept, so isGetErased finds nothing more.
        public T GetAt(string pName, bool isGetErased = false) => Find(pName);
    }

    public class MxDrawLayerTableClass : MxDrawSymbolTableClass<MxDrawLayerTableRecordClass>, MxDrawLayerTable
    {
        MxDrawLayerTableRecord IMxDrawLayerTable.GetAt(string pName, bool isGetErased) => GetAt(pName, isGetErased);
        public MxDrawLayerTableIterator NewIterator() => new MxDrawLayerTableIteratorClass { Records = Records.ToList() };
    }

    public class MxDrawLayerTableIteratorClass : MxDrawLayerTableIterator
    {
        internal List<MxDrawLayerTableRecordClass> Records = new List<MxDrawLayerTableRecordClass>();
        int index;
        public bool Done() => index >= Records.Count;
        public void Step(bool forward = true, bool skipDeleted = true) => index += forward ? 1 : -1;
        public MxDrawLayerTableRecord GetRecord() => Done() || index < 0 ? null : Records[index];
    }

    public class MxDrawLayerTableRecordClass : MxDrawMcDbObjectClass, MxDrawLayerTableRecord
    {
        public string Name { get; set; }
        public bool IsOff { get; set; }
        public bool IsLocked { get; set; }
        public bool IsFrozen { get; set; }
        public long LinetypeObjectId { get; set; }
        public MxDrawMcCmColor Color { get; set; } = new MxDrawMcCmColorClass { colorIndex = MCAD_COLOR.mcWhite };
        public MCAD_LWEIGHT Lineweight { get; set; } = MCAD_LWEIGHT.mcLnWtByLwDefault;
    }

    public class MxDrawMcCmColorClass : MxDrawMcCmColor
    {
        public MCAD_COLOR colorIndex { get; set; } = MCAD_COLOR.mcByLayer;
    }

    // lColor is an RGB value (0xBBGGRR) for every entity of the drawing; the stand-in paints nothing.
    public class MxDrawModifyTheColorClass : MxDrawModifyTheColor
    {
        public void Do(MxDrawDatabase pDatabase, int lColor) { }
    }

    public class MxDrawLinetypeTableClass : MxDrawSymbolTableClass<MxDrawLinetypeTableRecordClass>, MxDrawLinetypeTable
    {
        MxDrawLinetypeTableRecord IMxDrawLinetypeTable.GetAt(string pName, bool isGetErased) => GetAt(pName, isGetErased);
    }

    // The stand-in loads no linetype definitions (no .lin files): the standard linetypes have no dashes.
    public class MxDrawLinetypeTableRecordClass : MxDrawMcDbObjectClass, MxDrawLinetypeTableRecord
    {
        public string Name { get; set; }
        public int NumDashes => 0;
    }

    public class MxDrawDictionaryClass : MxDrawMcDbObjectClass, MxDrawDictionary
    {
        readonly Dictionary<string, MxDrawMcDbObjectClass> entries = new Dictionary<string, MxDrawMcDbObjectClass>();

        public void Remove(string pszName)
        {
            if (entries.TryGetValue(pszName, out var o)) { entries.Remove(pszName); o.Erase(); }
        }

        // pszClassName "McDbDictionary" makes a sub-dictionary, any other class an XRecord.
        public MxDrawMcDbObject AddObject(string pszKeyWord, string pszClassName) =>
            Put(pszKeyWord, pszClassName == "McDbDictionary" ? new MxDrawDictionaryClass() : (MxDrawMcDbObjectClass)new MxDrawXRecordClass());

        public MxDrawXRecord AddXRecord(string pszKeyWord) => (MxDrawXRecord)Put(pszKeyWord, new MxDrawXRecordClass());

        public MxDrawMcDbObject GetAt(string pName, bool isGetErased = false) => entries.TryGetValue(pName, out var o) ? o : null;

        MxDrawMcDbObjectClass Put(string key, MxDrawMcDbObjectClass obj)
        {
            Remove(key);
            entries[key] = Database != null ? Database.Add(obj) : obj;
            return obj;
        }
    }

    public class MxDrawXRecordClass : MxDrawMcDbObjectClass, MxDrawXRecord
    {
        MxDrawResbuf data;
        public void SetXRecordData(MxDrawResbuf pVal) => data = pVal;
        public MxDrawResbuf GetXRecordData() => data;
    }
}
