/*
 * The base object shared across the engine, with its line, text, geometry and semantic forms.
 * Every construction draws a process-unique handle from a shared counter; objects read from CAD
 * then overwrite it with their drawing handle. Lines and text carry their geometry in
 * MinPoint/MaxPoint, shapes carry it in the Points outline, and the distance, length and centroid
 * members use whichever is present. Semantics extend geometry, so they inherit the lazily cached
 * centroid and the sub-object flattening.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.Common.PublicEntity
{
    /// <summary>
    /// 引擎中所有对象（CAD 图元、几何图元、语义、应用对象）的基类
    /// </summary>
    public class XZObject
    {
        /// <summary>
        /// Shared by all threads and never reset, so handles keep rising for the life of the
        /// process.
        /// </summary>
        private static int newHandleCount = 0;

        /// <summary>新建对象先取一个引擎内唯一的标识（引擎以新建的线、行梁、跨的 handle 为字典键），CAD 对象再以其句柄覆盖</summary>
        public XZObject()
        {
            // Interlocked gives concurrent constructions distinct values: the first object gets
            // "XZ1", the next "XZ2".
            handle = "XZ" + System.Threading.Interlocked.Increment(ref newHandleCount);
        }

        /// <summary>CAD 句柄（或引擎生成的标识）</summary>
        public string handle { get; set; }
        public XZ_ECadItem Type { get; set; }
        /// <summary>构件语义的类型名（XZ_EComSemantic 的名字，如 "door"、"wall"）</summary>
        public string type { get; set; }
        public string Layer { get; set; }
        public string colorIndex { get; set; }
        public string LineType { get; set; }
        public string LineWidth { get; set; }
        /// <summary>是否实线（填充边线）</summary>
        public bool IsSolidLine { get; set; }
        /// <summary>CAD 图元是否可见</summary>
        public bool Visible { get; set; } = true;

        /// <summary>线为两端点；文字为基线两端；几何为外包框的两角</summary>
        public XZPoint MinPoint { get; set; }
        public XZPoint MaxPoint { get; set; }
        /// <summary>外包框左下角、右上角</summary>
        public XZPoint MinPointLeftBottom { get; set; }
        public XZPoint MaxPointRightTop { get; set; }
        /// <summary>轮廓点（多边形顶点）</summary>
        public List<XZPoint> Points { get; set; } = new List<XZPoint>();

        /// <summary>MinPoint 到 MaxPoint 的长度</summary>
        public virtual double GetLength2()
        {
            // Missing endpoints give a length of 0 instead of an error.
            if (MinPoint == null || MaxPoint == null)
                return 0;
            return MinPoint.DistanceTo(MaxPoint);
        }

        /// <summary>
        /// 点到对象的最近距离：有轮廓点时为到轮廓各边的最近距离，否则为到 MinPoint-MaxPoint 线段的距离
        /// </summary>
        public virtual double NearestDistanceTo(XZPoint point)
        {
            // With two or more points the outline is treated as closed, with the last point
            // joining the first. For the square (0,0),(10,0),(10,10),(0,10), the point (5,-3) is
            // at distance 3, measured to the bottom edge.
            if (Points != null && Points.Count >= 2)
            {
                double min = double.MaxValue;
                for (int i = 0; i < Points.Count; i++)
                {
                    XZPoint a = Points[i];
                    XZPoint b = Points[(i + 1) % Points.Count];
                    min = Math.Min(min, ConSet.GetNearestDistance(point, a, b));
                }
                return min;
            }
            if (MinPoint != null && MaxPoint != null)
                return ConSet.GetNearestDistance(point, MinPoint, MaxPoint);
            // Points starts as an empty list, so this single-point case is reached only when an
            // endpoint is missing and exactly one point was set.
            if (Points != null && Points.Count == 1)
                return point.DistanceTo(Points[0]);
            // MaxValue marks an object with no geometry, and it loses every minimum comparison.
            return double.MaxValue;
        }
    }

    /// <summary>直线段，StartPoint/EndPoint 即 MinPoint/MaxPoint</summary>
    public class XZLine : XZObject
    {
        public XZLine()
        {
            Type = XZ_ECadItem.Line;
            MinPoint = new XZPoint();
            MaxPoint = new XZPoint();
        }

        /// <summary>
        /// Runs the parameterless constructor first to set the type and handle. It then replaces
        /// the fresh endpoints with the given instances, which are kept by reference.
        /// </summary>
        public XZLine(XZPoint startPoint, XZPoint endPoint) : this()
        {
            MinPoint = startPoint;
            MaxPoint = endPoint;
        }

        /// <summary>
        /// StartPoint and EndPoint are aliases of MinPoint and MaxPoint, so the line keeps its
        /// drawn direction and is not sorted by coordinate.
        /// </summary>
        public XZPoint StartPoint
        {
            get => MinPoint;
            set => MinPoint = value;
        }

        public XZPoint EndPoint
        {
            get => MaxPoint;
            set => MaxPoint = value;
        }

        public double Length => GetLength2();

        /// <summary>引擎延长或新建的线</summary>
        public bool IsNewCreat { get; set; }
        /// <summary>虚线（线型有划线）</summary>
        public bool IsXuLine { get; set; }

        /// <summary>与 X 轴夹角不大于 45 度</summary>
        public bool IsHorizontalLine => ConSet.isHorizLineXZ(MinPoint, MaxPoint);

        public XZPoint GetMidPoint()
        {
            // Unlike GetLength2, this has no null guard, so both endpoints must be set.
            return new XZPoint((MinPoint.x + MaxPoint.x) / 2, (MinPoint.y + MaxPoint.y) / 2);
        }
    }

    /// <summary>单行文字，MinPoint/MaxPoint 为基线两端</summary>
    public class XZText : XZObject
    {
        public XZText()
        {
            Type = XZ_ECadItem.Text;
        }

        public string TextString { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        /// <summary>旋转角（弧度）</summary>
        public double Rotation { get; set; }
        public XZPoint Position { get; set; }
        /// <summary>文字外包框的中点</summary>
        public XZPoint PtTextMid1 { get; set; }
        /// <summary>CAD 文字的对齐点</summary>
        public XZPoint AlignmentPoint { get; set; }
        /// <summary>文字外包框的中点（界面读入时写入）</summary>
        public XZPoint MiddlePoint { get; set; }
        /// <summary>文字在标注中的位置（L/M/R/G 或首个文字的句柄）</summary>
        public string Location { get; set; }
    }

    /// <summary>几何图元：由子对象（线、文字）组成的图形</summary>
    public class XZGeometryEnity : XZObject
    {
        public XZGeometryEnity()
        {
            Type = XZ_ECadItem.Geometry;
        }

        public string Geometry_ID { get; set; }
        public XZ_GeometryType GeometryType { get; set; }
        public bool IsClosed { get; set; }
        public bool IsSolidGeometry { get; set; }
        public string SolidGeometryName { get; set; }
        private XZPoint centroid;
        /// <summary>重心：未设置时取轮廓（不足三点时取 MinPoint/MaxPoint）的中心并记下，引擎可再改写其坐标</summary>
        public XZPoint Centroid
        {
            get
            {
                // Computed once and cached. Later edits to Points or to the corners do not update
                // it until it is set to null again.
                if (centroid == null)
                {
                    if (Points != null && Points.Count >= 3)
                        centroid = new XZPoint(Points.Average(a => a.x), Points.Average(a => a.y));
                    else if (MinPoint != null && MaxPoint != null)
                        centroid = new XZPoint((MinPoint.x + MaxPoint.x) / 2, (MinPoint.y + MaxPoint.y) / 2);
                    else
                        centroid = new XZPoint();
                }
                return centroid;
            }
            set => centroid = value;
        }
        public List<XZPoint> BoundingBox { get; set; } = new List<XZPoint>();
        public List<XZObject> SubObjectList { get; set; } = new List<XZObject>();
        public List<XZObject> LineList { get; set; } = new List<XZObject>();
        public List<string> ColorIndexList { get; set; } = new List<string>();
        public List<string> LineWidthList { get; set; } = new List<string>();
        public List<string> LayerList { get; set; } = new List<string>();

        /// <summary>子对象树展开后的末级对象（线、文字）</summary>
        public List<XZObject> GetSubObjectItemList()
        {
            return ConSet.GetSubObjectItemList(this);
        }
    }

    /// <summary>语义对象：几何图元按规则组成的构件（梁、柱、墙、标注……）</summary>
    public class XZSemantic : XZGeometryEnity
    {
        /// <summary>新建的语义先有外包框两角，引擎逐个写入其坐标</summary>
        public XZSemantic()
        {
            // Creating both corner instances up front lets callers write their coordinates
            // directly. It also lets the centroid fall back to the corner midpoint when fewer than
            // three outline points exist.
            MinPoint = new XZPoint();
            MaxPoint = new XZPoint();
        }

        public XZ_EAllObect OwnerObject { get; set; }
        /// <summary>文字组外框的左、上、右、下四条线</summary>
        public List<XZObject> TextGroupRecLineList { get; set; } = new List<XZObject>();
        /// <summary>没有组成语义的子对象</summary>
        public List<XZObject> UnusedSubObject { get; set; } = new List<XZObject>();
        /// <summary>规整前的轮廓点</summary>
        public List<XZPoint> UnusedPoints { get; set; } = new List<XZPoint>();
        public int LocationNumber { get; set; }
        public double MaxSide { get; set; }
        public double MinSide { get; set; }
    }
}
