// STAND-IN for the MxDraw CAD control (MxDrawXLib, here namespace ElviTia), a CAD system that is not
// rebuilt. This file holds the geometry values: points, point lists, scale factors and the result buffer
// (MxDrawResbuf), which also carries objects that are in no drawing yet (exploded pieces, hatch boundaries).
// Coclass interfaces carry [CoClass] on plain managed classes, so `new MxDrawPoint()` runs under Mono.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ElviTia
{
    public interface IMxDrawPoint
    {
        double x { get; set; }
        double y { get; set; }
        double z { get; set; }
        double DistanceTo(MxDrawPoint pt);
    }

    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F01"), CoClass(typeof(MxDrawPointClass))]
    public interface MxDrawPoint : IMxDrawPoint { }

    public class MxDrawPointClass : MxDrawPoint
    {
        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }

        public double DistanceTo(MxDrawPoint pt)
        {
            double dx = pt.x - x, dy = pt.y - y, dz = pt.z - z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        internal static MxDrawPoint At(double x, double y, double z = 0) => new MxDrawPointClass { x = x, y = y, z = z };
        internal static MxDrawPoint Copy(MxDrawPoint p) => p == null ? null : At(p.x, p.y, p.z);
    }

    public interface IMxDrawScale3d
    {
        double sx { get; set; }
    }

    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F03"), CoClass(typeof(MxDrawScale3dClass))]
    public interface MxDrawScale3d : IMxDrawScale3d { }

    public class MxDrawScale3dClass : MxDrawScale3d
    {
        public double sx { get; set; } = 1;
    }

    public interface IMxDrawPoints
    {
        int Count { get; }
        MxDrawPoint Item(int lItem);
    }

    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F02"), CoClass(typeof(MxDrawPointsClass))]
    public interface MxDrawPoints : IMxDrawPoints { }

    public class MxDrawPointsClass : MxDrawPoints
    {
        internal readonly List<MxDrawPoint> Points = new List<MxDrawPoint>();

        public int Count => Points.Count;
        public MxDrawPoint Item(int lItem) => Points[lItem];
    }

    [ComImport, Guid("29575A7B-944D-4228-ABC3-31B54D887E3A"), CoClass(typeof(MxDrawResbufClass))]
    public interface MxDrawResbuf : IMxDrawResbuf { }

    // A result buffer: a list of (value, DXF/result type code) pairs.
    public class MxDrawResbufClass : MxDrawResbuf
    {
        internal const int RtString = 5005, RtObjectId = 5006, RtLong = 5010;
        internal readonly List<KeyValuePair<object, int>> Items = new List<KeyValuePair<object, int>>();

        public int Count => Items.Count;
        public int AtLong(int lItem) => Convert.ToInt32(Items[lItem].Key);
        public string AtString(int lItem) => Convert.ToString(Items[lItem].Key);
        public long AtObjectId(int lItem) => Items[lItem].Key is MxDrawMcDbObject o ? o.ObjectID : Convert.ToInt64(Items[lItem].Key);
        public MxDrawMcDbObject AtObject(int lItem) =>
            Items[lItem].Key as MxDrawMcDbObject ?? MxDrawDatabaseClass.Current?.ObjectIdToObject(AtObjectId(lItem));
        internal void AddObject(MxDrawMcDbObject obj) => Items.Add(new KeyValuePair<object, int>(obj, RtObjectId));
        public void AddLong(int lVal) => Items.Add(new KeyValuePair<object, int>(lVal, RtLong));
        public void AddString(string pszVal) => Items.Add(new KeyValuePair<object, int>(pszVal, RtString));
        public void AddStringEx(string pszVal, int lDataType = -10) => Items.Add(new KeyValuePair<object, int>(pszVal, lDataType));
        public void AddObjectId(long lVal) => Items.Add(new KeyValuePair<object, int>(lVal, RtObjectId));
    }
}
