/*
 * Defines the result objects the engine hands back for each comparison, all deriving from
 * XZEngineData: beam-chart data, beam chart versus book chart, beam chart versus section chart,
 * wall-pillar plan versus detail, and wall-pillar layout versus book. Each is a set of lists and
 * maps that start empty, so a missing result appears as an empty collection rather than null.
 */
using System.Collections.Generic;
using GalriVia.CM.Data.BaseEntity;
using GalriVia.CM.Data.BaseEntity.Structure;
using GalriVia.CM.Data.EngineOutPut;
using GalriVia.Common.PublicEntity;
using GalriVia.MD.Control.ComSemantic.Structure;

namespace GalriVia.MD.Control.OutData.Structure
{
    /// <summary>梁平法图的识别结果</summary>
    public class XZBeamModelData : XZEngineData
    {
        public List<XZSEWall> WallList { get; set; } = new List<XZSEWall>();
        public List<XZSEPillar> PillarList { get; set; } = new List<XZSEPillar>();
        /// <summary>
        /// XZComBeamContinuous and its base override neither Equals nor GetHashCode. The
        /// chart-to-chart maps below therefore find an entry only through the very instance used as
        /// its key, not through an equal copy.
        /// </summary>
        public List<XZComBeamContinuous> AllContinuousBeamList { get; set; } = new List<XZComBeamContinuous>();
        public List<XZComBeamRow> AllRowBeamList { get; set; } = new List<XZComBeamRow>();
    }

    /// <summary>梁平法图与计算书图的对比结果</summary>
    public class XZBeamBookModelData : XZEngineData
    {
        /// <summary>平法图连续梁 -> 计算书图上对应的连续梁</summary>
        public Dictionary<XZComBeamContinuous, XZComBeamContinuous> BeamChartToBookChartContinuousBeamDic { get; set; } = new Dictionary<XZComBeamContinuous, XZComBeamContinuous>();
        public List<XZSEWall> WallList { get; set; } = new List<XZSEWall>();
        public List<XZSEPillar> PillarList { get; set; } = new List<XZSEPillar>();
        public List<XZSEBeam> BeamList { get; set; } = new List<XZSEBeam>();
        /// <summary>
        /// Handles are plain strings, and the List does not prevent duplicates.
        /// </summary>
        public List<string> EmptyCrossHandleList { get; set; } = new List<string>();
        /// <summary>
        /// This realOffsetPoint is a separate instance from Fabric.realOffsetPoint and starts at
        /// (0,0,0). It holds Fabric's value only if a caller assigns or copies it.
        /// </summary>
        public XZPoint realOffsetPoint { get; set; } = new XZPoint();
    }

    /// <summary>梁平法图与截面图的对比结果</summary>
    public class XZBeamSectionModelData : XZEngineData
    {
        /// <summary>平法图连续梁 -> 截面图上对应的连续梁</summary>
        public Dictionary<XZComBeamContinuous, XZComBeamContinuous> BeamChartToSectionChartContinuousBeamDic { get; set; } = new Dictionary<XZComBeamContinuous, XZComBeamContinuous>();
        /// <summary>
        /// Same shape as XZBeamBookModelData apart from the map's name, so code filling one can be
        /// mirrored for the other.
        /// </summary>
        public List<XZSEWall> WallList { get; set; } = new List<XZSEWall>();
        public List<XZSEPillar> PillarList { get; set; } = new List<XZSEPillar>();
        public List<XZSEBeam> BeamList { get; set; } = new List<XZSEBeam>();
        public List<string> EmptyCrossHandleList { get; set; } = new List<string>();
        public XZPoint realOffsetPoint { get; set; } = new XZPoint();
    }

    /// <summary>墙柱平面图与大样的对比结果</summary>
    public class XZWallPillarDaYangModelData : XZEngineData
    {
        public List<XZComWallPillarDaYangModelUnit> WallPillarCompareUnitList { get; set; } = new List<XZComWallPillarDaYangModelUnit>();
    }

    /// <summary>墙柱平面布置图与计算书的对比结果（文字按所属构件的句柄或文字本身索引）</summary>
    public class XZWallPillarBookModelData : XZEngineData
    {
        public Dictionary<XZELText, List<XZPoint>> WallNumberTextToWallPathDic { get; set; } = new Dictionary<XZELText, List<XZPoint>>();
        public Dictionary<XZELText, List<XZPoint>> WallNumberTextToWallProjectPathDic { get; set; } = new Dictionary<XZELText, List<XZPoint>>();
        public List<XZComWallPillarDaYangWall> WallPillarPlaneChartAllWallList { get; set; } = new List<XZComWallPillarDaYangWall>();
        /// <summary>
        /// The KuangJia maps are keyed by pillar handle string. A pillar gets at most one inside,
        /// GuJing, X or Y text, but a list of Jiao texts.
        /// </summary>
        public Dictionary<string, XZELText> KuangJiaPillarHandleToInsideTextDic { get; set; } = new Dictionary<string, XZELText>();
        public Dictionary<string, List<XZELText>> KuangJiaPillarHandleToJiaoTextDic { get; set; } = new Dictionary<string, List<XZELText>>();
        public Dictionary<string, XZELText> KuangJiaPillarHandleToGuJingTextDic { get; set; } = new Dictionary<string, XZELText>();
        public Dictionary<string, XZELText> KuangJiaPillarHandleToXTextDic { get; set; } = new Dictionary<string, XZELText>();
        public Dictionary<string, XZELText> KuangJiaPillarHandleToYTextDic { get; set; } = new Dictionary<string, XZELText>();
        public Dictionary<string, List<XZPoint>> PillarHandleToProjectPathDic { get; set; } = new Dictionary<string, List<XZPoint>>();
        /// <summary>构造柱的箍筋文字 -> 所标的柱句柄</summary>
        public Dictionary<XZELText, List<string>> PillarGuJingTextToZhuHandleDic { get; set; } = new Dictionary<XZELText, List<string>>();
        /// <summary>
        /// Its value type equals the key type of HorJingToWallNumberTextDic. A text found here can
        /// be looked up there, reaching a wall number text in two steps.
        /// </summary>
        public Dictionary<XZELText, XZELText> GuJingToPillarHorJingTextDic { get; set; } = new Dictionary<XZELText, XZELText>();
        public Dictionary<XZELText, XZELText> HorJingToWallNumberTextDic { get; set; } = new Dictionary<XZELText, XZELText>();
    }
}
