/*
 * Defines plain data holders for composed semantics: a shared base with handle and outline, a beam
 * span holding its beams and annotation texts grouped by side and position, a row, a continuous
 * beam holding beams plus its spans, and wall/pillar comparison units. Nothing here computes
 * anything. Every list starts empty and every point starts at (0,0,0); the values are whatever the
 * filling code sets.
 */
using System.Collections.Generic;
using GalriVia.CM.Data.BaseEntity;
using GalriVia.CM.Data.BaseEntity.Structure;
using GalriVia.Common.PublicEntity;

namespace GalriVia.MD.Control.ComSemantic.Structure
{
    /// <summary>组合语义的公共数据：句柄与轮廓点</summary>
    public abstract class XZComObject : IXZObject
    {
        /// <summary>
        /// handle is null until assigned. MinPoint, MaxPoint and Points are set independently, so
        /// the bounding points do not follow Points when it changes.
        /// </summary>
        public string handle { get; set; }
        public XZPoint MinPoint { get; set; } = new XZPoint();
        public XZPoint MaxPoint { get; set; } = new XZPoint();
        public List<XZPoint> Points { get; set; } = new List<XZPoint>();
    }

    /// <summary>梁的一跨（截面）：所含梁、上下方的标注文字（左、中、右、集中）、标注范围与左右截面名</summary>
    public class XZComBeamCross : XZComObject
    {
        public List<XZSEBeam> BeamList { get; set; } = new List<XZSEBeam>();
        public List<XZELText> top_left_texts { get; set; } = new List<XZELText>();
        public List<XZELText> top_center_texts { get; set; } = new List<XZELText>();
        public List<XZELText> top_right_texts { get; set; } = new List<XZELText>();
        public List<XZELText> top_group_texts { get; set; } = new List<XZELText>();
        public List<XZELText> bottom_left_texts { get; set; } = new List<XZELText>();
        public List<XZELText> bottom_center_texts { get; set; } = new List<XZELText>();
        public List<XZELText> bottom_right_texts { get; set; } = new List<XZELText>();
        public List<XZELText> bottom_group_texts { get; set; } = new List<XZELText>();
        /// <summary>
        /// The top and bottom ranges are separate pairs from the base MinPoint/MaxPoint, and each
        /// defaults to the origin.
        /// </summary>
        public XZPoint TopMinPoint { get; set; } = new XZPoint();
        public XZPoint TopMaxPoint { get; set; } = new XZPoint();
        public XZPoint BottomMinPoint { get; set; } = new XZPoint();
        public XZPoint BottomMaxPoint { get; set; } = new XZPoint();
        /// <summary>左截面名</summary>
        public string LCT { get; set; }
        /// <summary>右截面名</summary>
        public string RCT { get; set; }
    }

    /// <summary>行梁：一行上相连的梁</summary>
    public class XZComBeamRow : XZComObject
    {
    }

    /// <summary>连续梁：所含梁与各跨</summary>
    public class XZComBeamContinuous : XZComObject
    {
        /// <summary>
        /// Both lists hold references, so an XZSEBeam placed here and in a span's BeamList is the
        /// same object in each.
        /// </summary>
        public List<XZSEBeam> BeamList { get; set; } = new List<XZSEBeam>();
        public List<XZComBeamCross> CrossList { get; set; } = new List<XZComBeamCross>();
    }

    /// <summary>墙柱平面图的一个构件与其大样（详图）的对比单元</summary>
    public class XZComWallPillarDaYangModelUnit : XZComObject
    {
        /// <summary>构件编号</summary>
        public string ID { get; set; }
        /// <summary>找到了编号相同的大样</summary>
        public bool IsFoundBookID { get; set; }
        /// <summary>平面与大样的轮廓尺寸相同</summary>
        public bool IsSameOutlineSize { get; set; }
        /// <summary>标高文字</summary>
        public XZELText HighText { get; set; }
        /// <summary>纵筋标注，如 12%%13225</summary>
        public XZELText ZongJingText { get; set; }
        /// <summary>箍筋标注，如 %%1308@100</summary>
        public XZELText GuJingText { get; set; }
        /// <summary>
        /// These counts are plain ints defaulting to 0, so a count never filled in looks the same
        /// as a measured zero. The same holds for FullArea, MainArea and AllGuJingLength.
        /// </summary>
        public int DetailZongJingNumber { get; set; }
        public int DetailRoundRecNumber { get; set; }
        public int FangYangRoundRecNumber { get; set; }
        public int DetailGuJingNumber { get; set; }
        public int FangYangGuJingNumber { get; set; }
        /// <summary>大样识别单元的轮廓点</summary>
        public List<XZPoint> PointsWallPillarBookRecognitionUnit { get; set; } = new List<XZPoint>();
        public int FullArea { get; set; }
        public int MainArea { get; set; }
        public int AllGuJingLength { get; set; }
    }

    /// <summary>墙柱平面布置图上的一个墙柱</summary>
    public class XZComWallPillarDaYangWall : XZComObject
    {
        /// <summary>
        /// ID is null and IsRec is false until set.
        /// </summary>
        public string ID { get; set; }
        /// <summary>矩形截面</summary>
        public bool IsRec { get; set; }
    }
}
