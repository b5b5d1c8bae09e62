// STAND-IN for the MxDraw CAD control (MxDrawXLib, here namespace ElviTia), a CAD system that is not
// rebuilt. This file holds the other entity kinds that the program reads: dimensions, solids, hatches,
// ellipses and proxy entities, kept like the others in the in-memory drawing. A hatch keeps its boundary
// loops; the stand-in's hatches (AxMxDrawX.DrawPathToHatch) are solid fills, with no pattern lines. Proxy
// entities come only from DWG files and keep no graphics here. A dimension explodes (GetProp "ExplodeEx") into
// its dimension line, which the stand-in lays on the two measured points, and its text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace ElviTia
{
    public interface IMxDrawDimAligned : IMxDrawDimension
    {
        MxDrawPoint XLine1Point { get; set; }
        MxDrawPoint XLine2Point { get; set; }
    }

    public interface IMxDrawDimRotated : IMxDrawDimAligned { }

    public interface IMxDrawSolid : IMxDrawEntity
    {
        MxDrawPoint GetPointAt(int index);
    }

    public interface IMxDrawHatch : IMxDrawEntity
    {
        string PatternName { get; }
        int NumPatternDefinitions();
        MxDrawResbuf GetPolylines();
    }

    public interface IMxDrawEllipse : IMxDrawCurve { }
    public interface IMxDrawProxyEntity : IMxDrawEntity
    {
        string originalClassName { get; }
    }

    [ComImport, Guid("8A9CBCF3-EC92-438B-8AD7-9266865BC6BA"), CoClass(typeof(MxDrawDimensionClass))]
    public interface MxDrawDimension : IMxDrawDimAligned, MxDrawEntity { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F40"), CoClass(typeof(MxDrawDimAlignedClass))]
    public interface MxDrawDimAligned : IMxDrawDimAligned, MxDrawDimension { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F41"), CoClass(typeof(MxDrawDimRotatedClass))]
    public interface MxDrawDimRotated : IMxDrawDimRotated, MxDrawDimAligned { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F42"), CoClass(typeof(MxDrawSolidClass))]
    public interface MxDrawSolid : IMxDrawSolid, MxDrawEntity { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F43"), CoClass(typeof(MxDrawHatchClass))]
    public interface MxDrawHatch : IMxDrawHatch, MxDrawEntity { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F44"), CoClass(typeof(MxDrawEllipseClass))]
    public interface MxDrawEllipse : IMxDrawEllipse, MxDrawCurve { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F45"), CoClass(typeof(MxDrawProxyEntityClass))]
    public interface MxDrawProxyEntity : IMxDrawProxyEntity, MxDrawEntity { }

    // Callers read the extension-line points of any dimension through MxDrawDimension.
    public class MxDrawDimensionClass : MxDrawEntityClass, MxDrawDimension
    {
        public override string Dxf0 => "DIMENSION";
        public string DimensionText { get; set; } = "";
        public MxDrawPoint XLine1Point { get; set; } = new MxDrawPointClass();
        public MxDrawPoint XLine2Point { get; set; } = new MxDrawPointClass();
        internal override IEnumerable<MxDrawPoint> ExtentPoints() => new[] { XLine1Point, XLine2Point };

        // The text shows the measured length where DimensionText is empty or "<>".
        public override MxDrawResbuf GetProp(string pszName)
        {
            if (pszName != "ExplodeEx") return base.GetProp(pszName);
            var pieces = new MxDrawResbufClass();
            var line = MxDrawLineClass.Between(XLine1Point, XLine2Point);
            // The length is rounded to a whole unit whatever the dimension style says, e.g. 1234.6
            // gives "1235". The control formats it by the style's precision.
            string measured = Math.Round(XLine1Point.DistanceTo(XLine2Point)).ToString(CultureInfo.InvariantCulture);
            var text = new MxDrawMTextClass { Contents = string.IsNullOrEmpty(DimensionText) ? measured : DimensionText.Replace("<>", measured) };
            foreach (var piece in new MxDrawEntityClass[] { line, text })
            {
                piece.Layer = Layer; piece.colorIndex = colorIndex;
                pieces.AddObject(piece);
            }
            return pieces;
        }
    }

    public class MxDrawDimAlignedClass : MxDrawDimensionClass, MxDrawDimAligned
    {
    }

    public class MxDrawDimRotatedClass : MxDrawDimAlignedClass, MxDrawDimRotated
    {
    }

    public class MxDrawSolidClass : MxDrawEntityClass, MxDrawSolid
    {
        internal readonly MxDrawPoint[] Corners = Enumerable.Range(0, 4).Select(i => (MxDrawPoint)new MxDrawPointClass()).ToArray();
        public override string ObjectName => "McDbSolid";
        public override string Dxf0 => "SOLID";
        public MxDrawPoint GetPointAt(int index) => MxDrawPointClass.Copy(Corners[index]);
        internal override IEnumerable<MxDrawPoint> ExtentPoints() => Corners;
    }

    public class MxDrawHatchClass : MxDrawEntityClass, MxDrawHatch
    {
        public override string ObjectName => "McDbHatch";
        public override string Dxf0 => "HATCH";
        public string PatternName { get; internal set; } = "SOLID";
        internal readonly List<List<MxDrawPoint>> Loops = new List<List<MxDrawPoint>>();
        public int NumPatternDefinitions() => 0;
        internal override IEnumerable<MxDrawPoint> ExtentPoints() => Loops.SelectMany(l => l);

        // Each boundary loop as a closed polyline, not in the drawing.
        public MxDrawResbuf GetPolylines()
        {
            var polylines = new MxDrawResbufClass();
            foreach (var loop in Loops)
            {
                var pl = new MxDrawPolylineClass { IsClosedStatus = true, Layer = Layer, colorIndex = colorIndex };
                foreach (var p in loop) pl.AddVertexAt(p);
                polylines.AddObject(pl);
            }
            return polylines;
        }
    }

    public class MxDrawEllipseClass : MxDrawCurveClass, MxDrawEllipse
    {
        public override string Dxf0 => "ELLIPSE";
    }

    public class MxDrawProxyEntityClass : MxDrawEntityClass, MxDrawProxyEntity
    {
        public override string Dxf0 => "ACAD_PROXY_ENTITY";
        public string originalClassName { get; internal set; } = "";
    }
}
