// STAND-IN for the MxDraw CAD control (MxDrawXLib, here namespace ElviTia), a CAD system that is not
// rebuilt. This file holds the database objects and entities (line, polyline, circle, arc, text, mtext,
// block reference): plain managed objects kept in an in-memory drawing (MxDrawDatabaseClass). The coclass
// interfaces follow the entity classes (MxDrawLine is an MxDrawCurve is an MxDrawEntity), as callers pass them.
// GetProp("ExplodeEx") gives the pieces of a polyline (lines and arcs) and of a dimension, not yet in the drawing.
// Block definitions come only from DWG files (InsertBlock), which the stand-in does not read: every block it
// knows is empty, so exploding a block reference gives nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace ElviTia
{
    /// <summary>
    /// Imitates the CAD control's database objects and entities as plain managed classes: each
    /// object keeps its GetProp/SetProp values and extended-data strings in its own dictionaries,
    /// and entities add layer, colour, line-type and line-weight settings. Two internal hooks drive
    /// the shared geometry. ExtentPoints feeds GetBoundingBox and GetBoundingBox2, and Segments
    /// feeds IntersectWith, so a subclass that overrides neither has an empty box and no crossings.
    /// Curves work out their length, area and end points from their own fields. The polyline also
    /// answers GetProp("ExplodeEx") by building unattached lines, and arcs through FromBulge, that
    /// copy its layer and line settings.
    /// </summary>
    public interface IMxDrawMcDbObject
    {
        string ObjectName { get; }
        string Dxf0 { get; }
        long ObjectID { get; }
        string handle { get; }
        void Erase();
        bool SetProp(string pszName, MxDrawResbuf pVal);
        MxDrawResbuf GetProp(string pszName);
        bool SetxDataString(string pszAppName, int lItem, string pszVal);
        bool GetxDataString(string pszAppName, int lItem, out string pszVal);
        string GetxDataString2(string pszAppName, int lItem);
    }

    public interface IMxDrawCurve : IMxDrawEntity
    {
        double GetLength2();
        bool IsClosed();
        bool GetArea(out double pArea);
        double GetArea2();
        MxDrawPoint GetStartPoint();
        MxDrawPoint GetEndPoint();
    }

    public interface IMxDrawCircle : IMxDrawCurve
    {
        MxDrawPoint Center { get; set; }
        double Radius { get; set; }
    }

    public interface IMxDrawArc : IMxDrawCircle
    {
        double StartAngle { get; set; }
        double EndAngle { get; set; }
    }

    public interface IMxDrawText : IMxDrawEntity
    {
        string TextString { get; set; }
        MxDrawPoint Position { get; set; }
        MxDrawPoint AlignmentPoint { get; set; }
        double Height { get; set; }
        double Rotation { get; set; }
    }

    public interface IMxDrawMText : IMxDrawEntity
    {
        string Contents { get; set; }
    }

    public interface IMxDrawCustomEntity : IMxDrawEntity { }

    public interface IMxDrawBlockReference : IMxDrawEntity
    {
        MxDrawPoint Position { get; set; }
        double Rotation { get; set; }
        MxDrawScale3d ScaleFactors { get; set; }
        MxDrawBlockTableRecord BlockTableRecord { get; }
        MxDrawResbuf Explode();
    }

    public interface IMxDrawBlockTableRecord : IMxDrawSymbolTableRecord { }

    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F10"), CoClass(typeof(MxDrawMcDbObjectClass))]
    public interface MxDrawMcDbObject : IMxDrawMcDbObject { }
    [ComImport, Guid("0FF37334-4356-4A2F-B70E-06EFDF62AE94"), CoClass(typeof(MxDrawEntityClass))]
    public interface MxDrawEntity : IMxDrawEntity, MxDrawMcDbObject
    {
        MxDrawPoints GetBoundingBox2();
        MxDrawPoints IntersectWith(MxDrawEntity pEntity, MCAD_McExtendOption extendOption);
    }

    /// <summary>IntersectWith: which of the two entities is taken as extended past its ends.</summary>
    public enum MCAD_McExtendOption
    {
        mcExtendNone = 0,
        mcExtendThis = 1,
        mcExtendOther = 2,
        mcExtendBoth = 3,
    }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F11"), CoClass(typeof(MxDrawCurveClass))]
    public interface MxDrawCurve : IMxDrawCurve, MxDrawEntity { }
    [ComImport, Guid("63366EDD-8F22-4BB8-9D5B-A5B47211B559"), CoClass(typeof(MxDrawLineClass))]
    public interface MxDrawLine : IMxDrawLine, MxDrawCurve { }
    [ComImport, Guid("0D5B311A-21E4-44B7-B6EB-71489F920077"), CoClass(typeof(MxDrawPolylineClass))]
    public interface MxDrawPolyline : IMxDrawPolyline, MxDrawCurve { void GetWidthsAt(int index, out double dStartWidth, out double dEndWidth); }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F12"), CoClass(typeof(MxDrawCircleClass))]
    public interface MxDrawCircle : IMxDrawCircle, MxDrawCurve { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F13"), CoClass(typeof(MxDrawArcClass))]
    public interface MxDrawArc : IMxDrawArc, MxDrawCircle { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F14"), CoClass(typeof(MxDrawTextClass))]
    public interface MxDrawText : IMxDrawText, MxDrawEntity { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F15"), CoClass(typeof(MxDrawMTextClass))]
    public interface MxDrawMText : IMxDrawMText, MxDrawEntity { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F16"), CoClass(typeof(MxDrawBlockReferenceClass))]
    public interface MxDrawBlockReference : IMxDrawBlockReference, MxDrawEntity { }

    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F17"), CoClass(typeof(MxDrawCustomEntityClass))]
    public interface MxDrawCustomEntity : IMxDrawCustomEntity, MxDrawEntity { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F18"), CoClass(typeof(MxDrawBlockTableRecordClass))]
    public interface MxDrawBlockTableRecord : IMxDrawBlockTableRecord { }

    public class MxDrawMcDbObjectClass : MxDrawMcDbObject
    {
        readonly Dictionary<string, MxDrawResbuf> props = new Dictionary<string, MxDrawResbuf>();
        readonly Dictionary<string, Dictionary<int, string>> xdata = new Dictionary<string, Dictionary<int, string>>();

        // Set when the object is added to a drawing; 0 for an object no drawing holds.
        internal MxDrawDatabaseClass Database;
        public long ObjectID { get; internal set; }
        public string handle => ObjectID == 0 ? "" : ObjectID.ToString("X");
        public virtual string ObjectName => "McDbObject";
        public virtual string Dxf0 => "";

        public void Erase() => Database?.Remove(this);
        public bool SetProp(string pszName, MxDrawResbuf pVal) { props[pszName] = pVal; return true; }
        public virtual MxDrawResbuf GetProp(string pszName) => props.TryGetValue(pszName, out var v) ? v : null;

        public bool SetxDataString(string pszAppName, int lItem, string pszVal)
        {
            if (!xdata.TryGetValue(pszAppName, out var app)) xdata[pszAppName] = app = new Dictionary<int, string>();
            app[lItem] = pszVal;
            return true;
        }

        public bool GetxDataString(string pszAppName, int lItem, out string pszVal)
        {
            pszVal = GetxDataString2(pszAppName, lItem);
            return pszVal != null;
        }

        public string GetxDataString2(string pszAppName, int lItem) =>
            xdata.TryGetValue(pszAppName, out var app) && app.TryGetValue(lItem, out var v) ? v : null;
    }

    public class MxDrawEntityClass : MxDrawMcDbObjectClass, MxDrawEntity
    {
        public MCAD_COLOR colorIndex { get; set; } = MCAD_COLOR.mcByLayer;
        public string Layer { get; set; } = "0";
        public bool Visible { get; set; } = true;
        public MCAD_LWEIGHT Lineweight { get; set; } = MCAD_LWEIGHT.mcLnWtByLayer;
        public string TextStyle { get; set; } = "";
        public string LineType { get; set; } = "ByLayer";

        // The points whose extents are the entity's bounding box.
        internal virtual IEnumerable<MxDrawPoint> ExtentPoints() => Enumerable.Empty<MxDrawPoint>();

        public void GetBoundingBox(out MxDrawPoint minPoint, out MxDrawPoint maxPoint)
        {
            var pts = ExtentPoints().ToList();
            if (pts.Count == 0) { minPoint = maxPoint = null; return; }
            minPoint = MxDrawPointClass.At(pts.Min(p => p.x), pts.Min(p => p.y), pts.Min(p => p.z));
            maxPoint = MxDrawPointClass.At(pts.Max(p => p.x), pts.Max(p => p.y), pts.Max(p => p.z));
        }

        public MxDrawPoints GetBoundingBox2()
        {
            var box = new MxDrawPointsClass();
            GetBoundingBox(out var min, out var max);
            if (min != null) { box.Points.Add(min); box.Points.Add(max); }
            return box;
        }

        // The straight pieces of the entity (a line, the segments of a polyline); none for other kinds.
        internal virtual IEnumerable<(MxDrawPoint A, MxDrawPoint B)> Segments() => Enumerable.Empty<(MxDrawPoint, MxDrawPoint)>();

        // Where the straight pieces of the two entities cross; an extended entity's pieces are taken as whole lines.
        public MxDrawPoints IntersectWith(MxDrawEntity pEntity, MCAD_McExtendOption extendOption)
        {
            // Circles and arcs have no Segments here, so they never yield a crossing in this stub,
            // unlike the real control, which also intersects curved entities.
            var result = new MxDrawPointsClass();
            bool extendThis = extendOption == MCAD_McExtendOption.mcExtendThis || extendOption == MCAD_McExtendOption.mcExtendBoth;
            bool extendOther = extendOption == MCAD_McExtendOption.mcExtendOther || extendOption == MCAD_McExtendOption.mcExtendBoth;
            var other = (MxDrawEntityClass)pEntity;
            foreach (var s1 in Segments())
                foreach (var s2 in other.Segments())
                {
                    double dx1 = s1.B.x - s1.A.x, dy1 = s1.B.y - s1.A.y, dx2 = s2.B.x - s2.A.x, dy2 = s2.B.y - s2.A.y;
                    double den = dx1 * dy2 - dy1 * dx2;
                    if (Math.Abs(den) < 1e-12) continue;
                    double t = ((s2.A.x - s1.A.x) * dy2 - (s2.A.y - s1.A.y) * dx2) / den;
                    double u = ((s2.A.x - s1.A.x) * dy1 - (s2.A.y - s1.A.y) * dx1) / den;
                    const double eps = 1e-9;
                    if (!extendThis && (t < -eps || t > 1 + eps)) continue;
                    if (!extendOther && (u < -eps || u > 1 + eps)) continue;
                    var pt = MxDrawPointClass.At(s1.A.x + t * dx1, s1.A.y + t * dy1);
                    if (!result.Points.Any(q => q.DistanceTo(pt) < 1e-6)) result.Points.Add(pt);
                }
            return result;
        }
    }

    public class MxDrawCurveClass : MxDrawEntityClass, MxDrawCurve
    {
        public virtual double GetLength2() => 0;
        public virtual bool IsClosed() => false;
        public virtual MxDrawPoint GetStartPoint() => null;
        public virtual MxDrawPoint GetEndPoint() => null;
        public bool GetArea(out double pArea) { pArea = Area(); return IsClosed(); }
        public double GetArea2() => Area();
        internal virtual double Area() => 0;
    }

    public class MxDrawLineClass : MxDrawCurveClass, MxDrawLine
    {
        public override string Dxf0 => "LINE";
        public MxDrawPoint StartPoint { get; set; } = new MxDrawPointClass();
        public MxDrawPoint EndPoint { get; set; } = new MxDrawPointClass();
        public double LinetypeScale { get; set; } = 1;
        public override double GetLength2() => StartPoint.DistanceTo(EndPoint);
        internal static MxDrawLineClass Between(MxDrawPoint a, MxDrawPoint b) =>
            new MxDrawLineClass { StartPoint = MxDrawPointClass.Copy(a), EndPoint = MxDrawPointClass.Copy(b) };
        public override MxDrawPoint GetStartPoint() => MxDrawPointClass.Copy(StartPoint);
        public override MxDrawPoint GetEndPoint() => MxDrawPointClass.Copy(EndPoint);
        internal override IEnumerable<MxDrawPoint> ExtentPoints() => new[] { StartPoint, EndPoint };
        internal override IEnumerable<(MxDrawPoint A, MxDrawPoint B)> Segments() => new[] { (StartPoint, EndPoint) };
    }

    // Vertices are kept with their bulge and widths; lengths and areas take the straight segments.
    public class MxDrawPolylineClass : MxDrawCurveClass, MxDrawPolyline
    {
        internal readonly List<(MxDrawPoint Point, double Bulge, double StartWidth, double EndWidth)> Vertices =
            new List<(MxDrawPoint, double, double, double)>();

        public override string Dxf0 => "LWPOLYLINE";
        public bool IsClosedStatus { get; set; }
        public int NumVerts => Vertices.Count;
        public MxDrawPoint GetPointAt(int index) => MxDrawPointClass.Copy(Vertices[index].Point);
        public override bool IsClosed() => IsClosedStatus;
        public override MxDrawPoint GetStartPoint() => NumVerts == 0 ? null : GetPointAt(0);
        public override MxDrawPoint GetEndPoint() => NumVerts == 0 ? null : GetPointAt(IsClosedStatus ? 0 : NumVerts - 1);
        internal override IEnumerable<MxDrawPoint> ExtentPoints() => Vertices.Select(v => v.Point);
        internal override IEnumerable<(MxDrawPoint A, MxDrawPoint B)> Segments() =>
            Enumerable.Range(0, IsClosedStatus ? NumVerts : Math.Max(NumVerts - 1, 0)).Select(i => (Vertices[i].Point, Vertices[(i + 1) % NumVerts].Point));

        public void AddVertexAt(MxDrawPoint point, double bulge = 0.0, double startWidth = -1.0, double endWidth = -1.0) =>
            Vertices.Add((MxDrawPointClass.Copy(point), bulge, startWidth, endWidth));

        public void GetWidthsAt(int index, out double dStartWidth, out double dEndWidth)
        {
            dStartWidth = Vertices[index].StartWidth;
            dEndWidth = Vertices[index].EndWidth;
        }

        // Each segment as a line, or as an arc where its bulge (tan of a quarter of the swept angle) is not 0.
        public override MxDrawResbuf GetProp(string pszName)
        {
            if (pszName != "ExplodeEx") return base.GetProp(pszName);
            var pieces = new MxDrawResbufClass();
            int segments = IsClosedStatus ? NumVerts : NumVerts - 1;
            for (int i = 0; i < segments; i++)
            {
                MxDrawPoint a = Vertices[i].Point, b = Vertices[(i + 1) % NumVerts].Point;
                double bulge = Vertices[i].Bulge;
                var piece = bulge == 0 ? (MxDrawEntityClass)MxDrawLineClass.Between(a, b) : MxDrawArcClass.FromBulge(a, b, bulge);
                piece.Layer = Layer; piece.colorIndex = colorIndex; piece.LineType = LineType; piece.Lineweight = Lineweight;
                pieces.AddObject(piece);
            }
            return pieces;
        }

        public override double GetLength2()
        {
            double len = 0;
            for (int i = 1; i < NumVerts; i++) len += Vertices[i - 1].Point.DistanceTo(Vertices[i].Point);
            return IsClosedStatus && NumVerts > 1 ? len + Vertices[NumVerts - 1].Point.DistanceTo(Vertices[0].Point) : len;
        }

        internal override double Area()
        {
            double twice = 0;
            for (int i = 0; i < NumVerts; i++)
            {
                MxDrawPoint a = Vertices[i].Point, b = Vertices[(i + 1) % NumVerts].Point;
                twice += a.x * b.y - b.x * a.y;
            }
            return Math.Abs(twice) / 2;
        }
    }

    public class MxDrawCircleClass : MxDrawCurveClass, MxDrawCircle
    {
        public override string Dxf0 => "CIRCLE";
        public MxDrawPoint Center { get; set; } = new MxDrawPointClass();
        public double Radius { get; set; }
        public override bool IsClosed() => true;
        public override double GetLength2() => 2 * Math.PI * Radius;
        internal override double Area() => Math.PI * Radius * Radius;
        internal override IEnumerable<MxDrawPoint> ExtentPoints() => new[]
        {
            MxDrawPointClass.At(Center.x - Radius, Center.y - Radius, Center.z),
            MxDrawPointClass.At(Center.x + Radius, Center.y + Radius, Center.z),
        };
    }

    // Angles in radians, counter-clockwise from StartAngle to EndAngle.
    public class MxDrawArcClass : MxDrawCircleClass, MxDrawArc
    {
        public override string Dxf0 => "ARC";
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        double Sweep => ((EndAngle - StartAngle) % (2 * Math.PI) + 2 * Math.PI) % (2 * Math.PI);
        MxDrawPoint AtAngle(double a) => MxDrawPointClass.At(Center.x + Radius * Math.Cos(a), Center.y + Radius * Math.Sin(a), Center.z);
        public override bool IsClosed() => false;
        public override double GetLength2() => Radius * Sweep;
        internal override double Area() => Radius * Radius * (Sweep - Math.Sin(Sweep)) / 2;
        public override MxDrawPoint GetStartPoint() => AtAngle(StartAngle);

        // The arc from a to b whose bulge is tan(sweep / 4), counter-clockwise for a positive bulge.
        internal static MxDrawArcClass FromBulge(MxDrawPoint a, MxDrawPoint b, double bulge)
        {
            double sweep = 4 * Math.Atan(bulge), half = a.DistanceTo(b) / 2;
            double ux = (b.x - a.x) / (2 * half), uy = (b.y - a.y) / (2 * half), h = half / Math.Tan(sweep / 2);
            var c = MxDrawPointClass.At((a.x + b.x) / 2 - uy * h, (a.y + b.y) / 2 + ux * h, a.z);
            double angA = Math.Atan2(a.y - c.y, a.x - c.x), angB = Math.Atan2(b.y - c.y, b.x - c.x);
            return new MxDrawArcClass { Center = c, Radius = Math.Abs(half / Math.Sin(sweep / 2)), StartAngle = bulge > 0 ? angA : angB, EndAngle = bulge > 0 ? angB : angA };
        }

        // The arc from p1 through pm to p2; null when the three points lie on one line.
        internal static MxDrawArcClass Through(MxDrawPoint p1, MxDrawPoint pm, MxDrawPoint p2)
        {
            double d = 2 * (p1.x * (pm.y - p2.y) + pm.x * (p2.y - p1.y) + p2.x * (p1.y - pm.y));
            if (Math.Abs(d) < 1e-12) return null;
            double s1 = p1.x * p1.x + p1.y * p1.y, sm = pm.x * pm.x + pm.y * pm.y, s2 = p2.x * p2.x + p2.y * p2.y;
            var c = MxDrawPointClass.At((s1 * (pm.y - p2.y) + sm * (p2.y - p1.y) + s2 * (p1.y - pm.y)) / d,
                                        (s1 * (p2.x - pm.x) + sm * (p1.x - p2.x) + s2 * (pm.x - p1.x)) / d);
            double ang1 = Math.Atan2(p1.y - c.y, p1.x - c.x), ang2 = Math.Atan2(p2.y - c.y, p2.x - c.x);
            bool ccw = d > 0;   // p1, pm, p2 turn counter-clockwise
            return new MxDrawArcClass { Center = c, Radius = c.DistanceTo(p1), StartAngle = ccw ? ang1 : ang2, EndAngle = ccw ? ang2 : ang1 };
        }
        public override MxDrawPoint GetEndPoint() => AtAngle(EndAngle);
        internal override IEnumerable<MxDrawPoint> ExtentPoints()
        {
            yield return GetStartPoint();
            yield return GetEndPoint();
            for (int q = 0; q < 4; q++)
                if (((q * Math.PI / 2 - StartAngle) % (2 * Math.PI) + 2 * Math.PI) % (2 * Math.PI) <= Sweep) yield return AtAngle(q * Math.PI / 2);
        }
    }

    // The bounding box of a text is its insertion point: the stand-in has no fonts to measure text with.
    public class MxDrawTextClass : MxDrawEntityClass, MxDrawText
    {
        public override string Dxf0 => "TEXT";
        public string TextString { get; set; } = "";
        public MxDrawPoint Position { get; set; } = new MxDrawPointClass();
        public MxDrawPoint AlignmentPoint { get; set; } = new MxDrawPointClass();
        public double Height { get; set; }
        public double Rotation { get; set; }
        internal override IEnumerable<MxDrawPoint> ExtentPoints() => new[] { Position };
    }

    /// <summary>
    /// With no ExtentPoints override, an mtext's GetBoundingBox gives null corners and
    /// GetBoundingBox2 an empty list in this stub, where the real control returns the extents of
    /// the text.
    /// </summary>
    public class MxDrawMTextClass : MxDrawEntityClass, MxDrawMText
    {
        public override string Dxf0 => "MTEXT";
        public string Contents { get; set; } = "";
    }

    public class MxDrawBlockReferenceClass : MxDrawEntityClass, MxDrawBlockReference
    {
        public override string Dxf0 => "INSERT";
        public MxDrawPoint Position { get; set; } = new MxDrawPointClass();
        public double Rotation { get; set; }
        public MxDrawScale3d ScaleFactors { get; set; } = new MxDrawScale3dClass();
        public MxDrawBlockTableRecord BlockTableRecord { get; } = new MxDrawBlockTableRecordClass();
        // The ids of the copies of the block's entities that exploding adds to the drawing: none, the block is empty.
        public MxDrawResbuf Explode() => new MxDrawResbufClass();
        internal override IEnumerable<MxDrawPoint> ExtentPoints() => new[] { Position };
    }

    // Its properties (GetProp "pathName", the block's file) return what was set.
    public class MxDrawBlockTableRecordClass : MxDrawMcDbObjectClass, MxDrawBlockTableRecord
    {
        public string Name { get; set; } = "";
    }

    public class MxDrawCustomEntityClass : MxDrawEntityClass, MxDrawCustomEntity
    {
    }
}
