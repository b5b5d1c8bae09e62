/*
 * Data types for one engine run. EGInData bundles the UI info, the package, the element data and
 * node settings, and optionally the first drawing's result. The constructors fill only the values
 * passed to them, and the collections start empty.
 */
using System.Collections.Generic;
using GalriVia.CM.Data.BaseEntity;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.CM.Data.EngineInPut
{
    /// <summary>交给引擎的输入：界面信息、套餐（专业与节点）、图元数据与节点的特殊设置</summary>
    public class EGInData
    {
        public UIInfo UiInfo { get; set; }
        public SKUInfo SkuInfo { get; set; }
        /// <summary>
        /// This is the only member created eagerly. UiInfo, SkuInfo and NodeSpecialInfo stay null
        /// until assigned.
        /// </summary>
        public ElementInitialData ElementInitialData { get; set; } = new ElementInitialData();
        public NodeSpecialInfo NodeSpecialInfo { get; set; }
        /// <summary>第一张图（梁平法图）的识别结果：识别计算书对比图时与之对照</summary>
        public GalriVia.CM.Data.EngineOutPut.XZEngineData FirstChartEngineOutData { get; set; }
    }

    /// <summary>界面信息：进度条回调、图纸范围与第几张图</summary>
    public class UIInfo
    {
        public UIInfo(SetProgessBarHandler setProgessBar, double minX, double minY, double maxX, double maxY, XZ_ChartOrderNumber chartOrderNumber)
        {
            SetProgessBar = setProgessBar;
            // The four bounds are turned into two new points when the object is built.
            MinPoint = new XZPoint(minX, minY);
            MaxPoint = new XZPoint(maxX, maxY);
            ChartOrderNumber = chartOrderNumber;
        }

        public SetProgessBarHandler SetProgessBar { get; set; }
        public XZPoint MinPoint { get; set; }
        public XZPoint MaxPoint { get; set; }
        public XZ_ChartOrderNumber ChartOrderNumber { get; set; }
    }

    /// <summary>套餐：专业、节点与施工类别</summary>
    public class SKUInfo
    {
        public SKUInfo(XZ_ESubject subject, XZ_ENodes node, string construtionClass)
        {
            Subject = subject;
            Node = node;
            ConstrutionClass = construtionClass;
        }

        /// <summary>
        /// Chains to the three-argument constructor, then sets the handle count and the step flag.
        /// With the shorter constructor, MaxHandleCount is 0 and IsComputeBookChartStep is false.
        /// </summary>
        public SKUInfo(XZ_ESubject subject, XZ_ENodes node, int maxHandleCount, bool isComputeBookChartStep, string construtionClass)
            : this(subject, node, construtionClass)
        {
            MaxHandleCount = maxHandleCount;
            IsComputeBookChartStep = isComputeBookChartStep;
        }

        /// <summary>
        /// IsNeedManualSelectOffsetPoint is set by neither constructor and is false until assigned.
        /// </summary>
        public XZ_ESubject Subject { get; set; }
        /// <summary>引擎新建对象的句柄起始序号</summary>
        public int MaxHandleCount { get; set; }
        /// <summary>正在处理计算书对比图</summary>
        public bool IsComputeBookChartStep { get; set; }
        /// <summary>两张图的对齐点由人工指定</summary>
        public bool IsNeedManualSelectOffsetPoint { get; set; }
        public XZ_ENodes Node { get; set; }
        public string ConstrutionClass { get; set; }
    }

    /// <summary>图元数据：全部图元、尺寸标注、填充边线与虚实、图元特征（JSON）</summary>
    public class ElementInitialData
    {
        /// <summary>
        /// All collections start empty, and the hatch maps are keyed by handle.
        /// </summary>
        public List<IXZObject> AllElementList { get; set; } = new List<IXZObject>();
        public List<IXZLengthMark> LengthMarkList { get; set; } = new List<IXZLengthMark>();
        /// <summary>标注尺寸与图上长度之比</summary>
        public double LGDimensionRate { get; set; }
        public Dictionary<string, string> HatchLineHandleToPatternName { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, List<XZPoint>> HatchLineHandleToPathList { get; set; } = new Dictionary<string, List<XZPoint>>();
        public List<List<string>> HatchObjectHandleList { get; set; } = new List<List<string>>();
        /// <summary>各图元的线宽、线型与是否填充边线（ELFeature 列表的 JSON）</summary>
        public string ELFeature { get; set; }
    }

    /// <summary>一个图元的线宽、线型（dot/continuous）与是否填充边线</summary>
    public class ELFeature
    {
        public string handle { get; set; }
        public string LineWidth { get; set; }
        public string LineType { get; set; }
        /// <summary>
        /// Inside ElementInitialData, a property named ELFeature holds a JSON string. This class is
        /// the element type of the serialized list, not that property's type.
        /// </summary>
        public bool IsSolidLine { get; set; }
    }

    /// <summary>节点的特殊设置</summary>
    public class NodeSpecialInfo
    {
    }

    /// <summary>板节点：是否审查板的附加筋</summary>
    public class SlabSpecialInfo : NodeSpecialInfo
    {
        /// <summary>
        /// EGInData declares NodeSpecialInfo as the base type, so readers must type-test or cast to
        /// reach this flag.
        /// </summary>
        public bool IsSlabAttachPeiJin { get; set; }
    }
}
