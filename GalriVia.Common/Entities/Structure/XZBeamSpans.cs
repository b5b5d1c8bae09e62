/*
 * Groups beams for annotation matching. A span is the stretch between two supports, with its edge
 * corners, support codes and its annotation texts sorted into top and bottom left, centre, right
 * and concentrated lists. A beam row chains the beams along one axis into spans and records where
 * marks or supports split it. A continuous beam is the set of spans under one concentrated
 * annotation. Only the span answers a geometry question: whether a point falls inside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common.PublicEntity;

namespace GalriVia.Common.AppEntity.Structure
{
    /// <summary>跨（两支座间的一段梁），按交点划分</summary>
    public class XZ_BeamCross : XZAppObject
    {
        public List<XZAppBeam> BeamList { get; set; } = new List<XZAppBeam>();
        public XZPoint TopMinPoint { get; set; }
        public XZPoint TopMaxPoint { get; set; }
        public XZPoint BottomMinPoint { get; set; }
        public XZPoint BottomMaxPoint { get; set; }

        public string LCT { get; set; } = "";
        public string LCD { get; set; } = "";
        public string RCT { get; set; } = "";
        public string RCD { get; set; } = "";

        /// <summary>原位标注的文字：上左、上中、上右、下左、下中、下右，及集中标注</summary>
        public List<XZText> top_left_texts { get; set; } = new List<XZText>();
        public List<XZText> top_center_texts { get; set; } = new List<XZText>();
        public List<XZText> top_right_texts { get; set; } = new List<XZText>();
        public List<XZText> top_group_texts { get; set; } = new List<XZText>();
        public List<XZText> bottom_left_texts { get; set; } = new List<XZText>();
        public List<XZText> bottom_center_texts { get; set; } = new List<XZText>();
        public List<XZText> bottom_right_texts { get; set; } = new List<XZText>();
        public List<XZText> bottom_group_texts { get; set; } = new List<XZText>();

        /// <summary>点是否落在本跨内：在某根梁的轮廓内，或在上下边线围成的四边形内</summary>
        public bool IsPointBelongCross(XZPoint point)
        {
            if (point == null)
                return false;
            // The first test checks whether the point lies inside any member beam's outline,
            // passing a tolerance of 10 to IsPointInPolyLine. Beams with fewer than three vertices
            // are skipped.
            if (BeamList.Any(a => a.Points.Count >= 3 && ConSet.IsPointInPolyLine(point.x, point.y, a.Points, 10)))
                return true;
            // Without all four edge corners the fallback quadrilateral cannot be built, so the
            // point counts as outside.
            if (TopMinPoint == null || TopMaxPoint == null || BottomMinPoint == null || BottomMaxPoint == null)
                return false;
            // Corners are listed as top start, top end, bottom end, bottom start, so the polygon
            // runs around the span instead of crossing itself.
            List<XZPoint> quad = new List<XZPoint> { TopMinPoint, TopMaxPoint, BottomMaxPoint, BottomMinPoint };
            return ConSet.IsPointInPolyLine(point.x, point.y, quad, 10);
        }
    }

    /// <summary>行梁：一条轴线上首尾相接的梁</summary>
    public class XZ_BeamRow : XZAppObject
    {
        public List<XZAppBeam> BeamList { get; set; } = new List<XZAppBeam>();
        public List<XZ_BeamCross> CrossList { get; set; } = new List<XZ_BeamCross>();
        public XZPoint TopMinPoint { get; set; }
        public XZPoint TopMaxPoint { get; set; }
        public XZPoint BottomMinPoint { get; set; }
        public XZPoint BottomMaxPoint { get; set; }
        public int ConcentratedNumber { get; set; }
        public bool IsHorizontalLiang { get; set; }
        public bool IsMainRowBeam { get; set; }

        /// <summary>因标注（原位/集中）被打断的相邻两段：前一段句柄 -> 后一段句柄</summary>
        public Dictionary<string, string> SeparateSectionHandleByMarkDic { get; set; } = new Dictionary<string, string>();
        /// <summary>因节点（支座）被打断的相邻两段：前一段句柄 -> 后一段句柄</summary>
        public Dictionary<string, string> SeparateSectionHandleByNodeDic { get; set; } = new Dictionary<string, string>();
        /// <summary>一根梁被标注打断时，梁句柄 -> 打断线</summary>
        public Dictionary<string, List<XZObject>> SeparateOneBeamHandleByMarkToBreakLineDic { get; set; } = new Dictionary<string, List<XZObject>>();
        /// <summary>一根梁被节点打断时，梁句柄 -> 打断线</summary>
        public Dictionary<string, List<XZObject>> SeparateOneBeamHandleByNodeToBreakLineDic { get; set; } = new Dictionary<string, List<XZObject>>();
    }

    /// <summary>连续梁：同一集中标注下的若干跨</summary>
    public class XZ_ContinuousBeam : XZAppObject
    {
        public List<XZAppBeam> BeamList { get; set; } = new List<XZAppBeam>();
        public List<XZ_BeamCross> CrossList { get; set; } = new List<XZ_BeamCross>();
        public XZPoint TopMinPoint { get; set; }
        public XZPoint TopMaxPoint { get; set; }
        public XZPoint BottomMinPoint { get; set; }
        public XZPoint BottomMaxPoint { get; set; }
        /// <summary>集中标注中的跨数</summary>
        public int ConcentratedNumber { get; set; }
        public bool IsHorizontalLiang { get; set; }
        public bool HasPillar { get; set; }
    }
}
