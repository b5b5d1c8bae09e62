// STAND-IN for the MxDraw CAD control (MxDrawXLib, here namespace ElviTia), a CAD system that is not
// rebuilt. This file holds the other entity kinds that the program reads: dimensions, solids, hatches,
// ellipses and proxy entities, kept like the others in the in-memory drawing.
using System.Collections.Generic;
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
    }

    public interface IMxDrawEllipse : IMxDrawCurve { }
    public interface IMxDrawProxyEntity : IMxDrawEntity { }

    [ComImport, Guid("8A9CBCF3-EC92-438B-8AD7-9266865BC6BA"), CoClass(typeof(MxDrawDimensionClass))]
    public interface MxDrawDimension : IMxDrawDimAligned { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F40"), CoClass(typeof(MxDrawDimAlignedClass))]
    public interface MxDrawDimAligned : IMxDrawDimAligned { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F41"), CoClass(typeof(MxDrawDimRotatedClass))]
    public interface MxDrawDimRotated : IMxDrawDimRotated { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F42"), CoClass(typeof(MxDrawSolidClass))]
    public interface MxDrawSolid : IMxDrawSolid { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F43"), CoClass(typeof(MxDrawHatchClass))]
    public interface MxDrawHatch : IMxDrawHatch { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F44"), CoClass(typeof(MxDrawEllipseClass))]
    public interface MxDrawEllipse : IMxDrawEllipse { }
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F45"), CoClass(typeof(MxDrawProxyEntityClass))]
    public interface MxDrawProxyEntity : IMxDrawProxyEntity { }

    // Callers read the extension-line points of any dimension through MxDrawDimension.
    public class MxDrawDimensionClass : MxDrawEntityClass, MxDrawDimension
    {
        public override string ObjectName => "McDbDimension";
        public override string Dxf0 => "DIMENSION";
        public string DimensionText { get; set; } = "";
        public MxDrawPoint XLine1Point { get; set; } = new MxDrawPointClass();
        public MxDrawPoint XLine2Point { get; set; } = new MxDrawPointClass();
        internal override IEnumerable<MxDrawPoint> ExtentPoints() => new[] { XLine1Point, XLine2Point };
    }

    public class MxDrawDimAlignedClass : MxDrawDimensionClass, MxDrawDimAligned
    {
        public override string ObjectName => "McDbAlignedDimension";
    }

    public class MxDrawDimRotatedClass : MxDrawDimAlignedClass, MxDrawDimRotated
    {
        public override string ObjectName => "McDbRotatedDimension";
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
        public string PatternName { get; internal set; } = "";
    }

    public class MxDrawEllipseClass : MxDrawCurveClass, MxDrawEllipse
    {
        public override string ObjectName => "McDbEllipse";
        public override string Dxf0 => "ELLIPSE";
    }

    public class MxDrawProxyEntityClass : MxDrawEntityClass, MxDrawProxyEntity
    {
        public override string ObjectName => "McDbProxyEntity";
        public override string Dxf0 => "ACAD_PROXY_ENTITY";
    }
}
