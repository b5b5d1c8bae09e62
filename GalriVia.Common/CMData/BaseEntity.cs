/*
 * Defines the geometry passed to the engine: object and element interfaces, a shared element base,
 * and line, text, arc and circle elements with their own lengths, plus a dimension record and a
 * table cell that can nest. Derived points such as arc ends and the text centre are computed on
 * every read, not stored.
 */
using System;
using System.Collections.Generic;
using GalriVia.Common.PublicEntity;

namespace GalriVia.CM.Data.BaseEntity
{
    /// <summary>交给引擎的对象：句柄、两端点（线为端点，文字为基线两端）与轮廓点</summary>
    public interface IXZObject
    {
        string handle { get; set; }
        XZPoint MinPoint { get; set; }
        XZPoint MaxPoint { get; set; }
        List<XZPoint> Points { get; set; }
    }

    /// <summary>CAD 图元（线、文字、弧、圆）：图层、颜色与长度</summary>
    public interface IXZElement : IXZObject
    {
        string Layer { get; set; }
        string colorIndex { get; set; }
        double GetLength2();
    }

    /// <summary>图元的公共数据</summary>
    public abstract class XZELElement : IXZElement
    {
        public string handle { get; set; }
        /// <summary>
        /// The points and outline start as new, empty objects, so reading them never gives null
        /// right after construction.
        /// </summary>
        public XZPoint MinPoint { get; set; } = new XZPoint();
        public XZPoint MaxPoint { get; set; } = new XZPoint();
        public List<XZPoint> Points { get; set; } = new List<XZPoint>();
        public string Layer { get; set; }
        public string colorIndex { get; set; }

        /// <summary>MinPoint 到 MaxPoint 的长度</summary>
        public virtual double GetLength2()
        {
            // The straight distance between the two stored points. Arc and circle replace this
            // with curve lengths.
            return MinPoint.DistanceTo(MaxPoint);
        }
    }

    /// <summary>直线，StartPoint/EndPoint 即 MinPoint/MaxPoint</summary>
    public class XZELLine : XZELElement
    {
        public XZELLine() { }

        /// <summary>
        /// The points are stored as given and are not sorted, so MinPoint need not hold the smaller
        /// coordinates.
        /// </summary>
        public XZELLine(XZPoint startPoint, XZPoint endPoint)
        {
            MinPoint = startPoint;
            MaxPoint = endPoint;
        }

        /// <summary>
        /// These are aliases, not copies: setting StartPoint replaces MinPoint.
        /// </summary>
        public XZPoint StartPoint { get => MinPoint; set => MinPoint = value; }
        public XZPoint EndPoint { get => MaxPoint; set => MaxPoint = value; }
    }

    /// <summary>单行文字，MinPoint/MaxPoint 为基线两端</summary>
    public class XZELText : XZELElement
    {
        public string TextString { get; set; }
        public XZPoint Position { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        /// <summary>旋转角（弧度）</summary>
        public double Rotation { get; set; }

        /// <summary>文字的中心：基线中点沿文字的法向上移半个字高</summary>
        public XZPoint Centroid
        {
            get
            {
                // The baseline midpoint is shifted along the normal by half the height. With
                // baseline (0,0)-(10,0), Height 2 and Rotation 0, the result is (5,1). With
                // Rotation π/2 the shift is one unit toward negative x.
                double mx = (MinPoint.x + MaxPoint.x) / 2, my = (MinPoint.y + MaxPoint.y) / 2;
                return new XZPoint(mx - Height / 2 * Math.Sin(Rotation), my + Height / 2 * Math.Cos(Rotation));
            }
        }
    }

    /// <summary>圆弧：起止点由圆心、半径与起止角（弧度）得出；outRec 为外包框</summary>
    public class XZELArc : XZELElement
    {
        public XZPoint Center { get; set; } = new XZPoint();
        public float StartAngle { get; set; }
        public float EndAngle { get; set; }
        public float Radius { get; set; }
        public XZPoint outRecMinPoint { get; set; } = new XZPoint();
        public XZPoint outRecMaxPoint { get; set; } = new XZPoint();

        /// <summary>
        /// Recomputed from Center, Radius and the float angles on every read, so changing them
        /// moves the end points immediately.
        /// </summary>
        public XZPoint StartPoint => new XZPoint(Center.x + Radius * Math.Cos(StartAngle), Center.y + Radius * Math.Sin(StartAngle));
        public XZPoint EndPoint => new XZPoint(Center.x + Radius * Math.Cos(EndAngle), Center.y + Radius * Math.Sin(EndAngle));

        /// <summary>弧长</summary>
        public override double GetLength2()
        {
            // A negative sweep means the arc crosses angle 0, so 2π is added. Start 3π/2 and end
            // π/2 give a sweep of π. Equal angles give length 0, not a full circle.
            double sweep = EndAngle - StartAngle;
            if (sweep < 0)
                sweep += 2 * Math.PI;
            return Radius * sweep;
        }
    }

    /// <summary>圆，Points 为外包框四角</summary>
    public class XZELCircle : XZELElement
    {
        public XZPoint Center { get; set; } = new XZPoint();
        public float Radius { get; set; }

        /// <summary>周长</summary>
        public override double GetLength2()
        {
            // Uses only Radius. Center and Points do not affect the length.
            return 2 * Math.PI * Radius;
        }
    }

    /// <summary>尺寸标注：两尺寸界线端点连成的线、两条尺寸界线与标注的长度</summary>
    public class IXZLengthMark
    {
        /// <summary>
        /// All four members have no initializer, so the lines are null until set.
        /// </summary>
        public XZELLine endPointLine { get; set; }
        public XZELLine firstSideLine { get; set; }
        public XZELLine secondSideLine { get; set; }
        public double markLength { get; set; }
    }

    /// <summary>表格的一格：格内文字（按所在的表格语义分组），或嵌套的子表</summary>
    public class XZTableUnit : IXZObject
    {
        /// <summary>
        /// Implements the object interface directly, so a cell has no layer, no colour and no
        /// length.
        /// </summary>
        public string handle { get; set; }
        public XZPoint MinPoint { get; set; } = new XZPoint();
        public XZPoint MaxPoint { get; set; } = new XZPoint();
        public List<XZPoint> Points { get; set; } = new List<XZPoint>();
        public Dictionary<string, List<XZELText>> TableSemanticToInnerTextList { get; set; } = new Dictionary<string, List<XZELText>>();
        /// <summary>
        /// Each inner list is one row of nested cells; both collections start empty.
        /// </summary>
        public List<List<XZTableUnit>> TableArray { get; set; } = new List<List<XZTableUnit>>();
    }
}
