/*
 * Application-level structural members built from recognised semantics. A beam carries its edge
 * lines, orientation, end supports and the annotation texts attached to it. Pillars and shear
 * walls keep their lines, and text groups gather annotation texts with their leader lines. The two
 * annotation kinds extend the text group: one adds distances to nearby objects above and below,
 * the other adds its line count and the leader end on the beam.
 */
using System.Collections.Generic;
using GalriVia.Common.PublicEntity;

namespace GalriVia.Common.AppEntity.Structure
{
    /// <summary>梁</summary>
    public class XZAppBeam : XZAppObject
    {
        /// <summary>语义的几何编号</summary>
        public string SemanticsID { get; set; }
        public XZSemantic SemanticsObj { get; set; }
        public XZPoint Centroid { get; set; }
        /// <summary>上（左）边线</summary>
        public List<XZObject> TopLineList { get; set; } = new List<XZObject>();
        /// <summary>下（右）边线</summary>
        public List<XZObject> BottomLineList { get; set; } = new List<XZObject>();
        public bool IsHorizontal { get; set; }
        public bool IsMainBeam { get; set; }
        /// <summary>在交点处被打断</summary>
        public bool IsBreakCross { get; set; }
        public int LocationNumber { get; set; }

        /// <summary>起点/终点是否支承在柱（墙）上，及支座句柄</summary>
        public bool IsStartZhu { get; set; }
        public bool IsEndZhu { get; set; }
        public string StartZhuHandle { get; set; }
        public string EndZhuHandle { get; set; }

        /// <summary>左上、左下、右上、右下端的支座类型（Z 柱，Q 墙，L 梁）</summary>
        public string LCT { get; set; } = "";
        public string LCD { get; set; } = "";
        public string RCT { get; set; } = "";
        public string RCD { get; set; } = "";

        /// <summary>该梁关联的其它句柄（合并前的梁、被打断的线）</summary>
        public List<string> relateHandleList { get; set; } = new List<string>();

        public XZAppTextGroup ConcentratedTexts { get; set; }
        public List<XZText> ALLTopTexts { get; set; } = new List<XZText>();
        public List<XZText> ALLBottomTexts { get; set; } = new List<XZText>();
    }

    /// <summary>柱</summary>
    public class XZAppPillar : XZAppObject
    {
        public string SemanticsID { get; set; }
        public List<XZObject> LineList { get; set; } = new List<XZObject>();
        public double MaxSide { get; set; }
        public double MinSide { get; set; }
    }

    /// <summary>剪力墙</summary>
    public class XZAppWall : XZAppObject
    {
        public string SemanticsID { get; set; }
        public List<XZObject> LineList { get; set; } = new List<XZObject>();
    }

    /// <summary>文字组（梁的标注）</summary>
    public class XZAppTextGroup : XZAppObject
    {
        public XZSemantic SemanticsObj { get; set; }
        public List<XZText> TextList { get; set; } = new List<XZText>();
        /// <summary>标注的引出线</summary>
        public List<XZObject> MarkLineList { get; set; } = new List<XZObject>();
    }

    /// <summary>原位标注</summary>
    public class XZAppCommonMark : XZAppTextGroup
    {
        /// <summary>标注到其上方、下方对象（跨、柱、墙）的距离</summary>
        public Dictionary<XZAppObject, double> toTopObjectDist { get; set; } = new Dictionary<XZAppObject, double>();
        public Dictionary<XZAppObject, double> toBottomObjectDist { get; set; } = new Dictionary<XZAppObject, double>();
    }

    /// <summary>集中标注</summary>
    public class XZAppConcentratedMark : XZAppTextGroup
    {
        public bool IsMultiLine { get; set; }
        /// <summary>引出线远离文字的一端（落在梁上）</summary>
        public XZPoint FarPoint { get; set; }
    }
}
