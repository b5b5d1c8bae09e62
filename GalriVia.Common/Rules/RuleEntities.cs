/*
 * Plain rule records with no behaviour. SemanticsItem ties a semantic to a geometry definition
 * through the Semantic_ID and Geometry_ID strings, and Sequence orders a semantic's items.
 * GraphicItems refers to a geometry by the same Geometry_ID key.
 */
using static GalriVia.Common.EnumRelation;

namespace GalriVia.EngineModel.RuleEntity
{
    /// <summary>识别规则：几何图元的定义</summary>
    public class GeometryNew
    {
        public XZ_GeometryType GeometryType { get; set; }
        public bool IsClosed { get; set; }
    }

    /// <summary>识别规则：几何图元的组成项</summary>
    public class GraphicItems
    {
        public string Geometry_ID { get; set; }
    }

    /// <summary>识别规则：语义对象</summary>
    public class SemanticsObject
    {
        public string ID { get; set; }
        public bool IsEnable { get; set; }
        public XZ_EAllObect OwnerObject { get; set; }
        public int SemanticsLevel { get; set; }
    }

    /// <summary>识别规则：语义的组成项（按 Sequence 排列的几何图元）</summary>
    public class SemanticsItem
    {
        public string Semantic_ID { get; set; }
        public string Geometry_ID { get; set; }
        public int Sequence { get; set; }
    }
}
