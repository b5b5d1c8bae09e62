/*
 * Defines the result containers the recognition engine fills. A table result holds every table as
 * a list of rows of cells, with each table's outline points keyed by table index. A separate
 * record keeps a primitive the engine left unused, with its line, arc or circle geometry.
 */
using System.Collections.Generic;
using GalriVia.CM.Data.BaseEntity;
using GalriVia.Common.PublicEntity;

namespace GalriVia.CM.Data.EngineOutPut
{
    /// <summary>引擎识别结果的基类，各审查按节点取其子类</summary>
    public abstract class XZEngineData
    {
    }

    /// <summary>表格识别结果：每张表为行、列的格子矩阵；表序号 -> 表的外框点</summary>
    public class XZTableModelData : XZEngineData
    {
        /// <summary>
        /// Indexed as [table][row][column]. The table's position in this list matches its key in
        /// IndexToTablePathPointsDic.
        /// </summary>
        public List<List<List<XZTableUnit>>> TableArrayGroup { get; set; } = new List<List<List<XZTableUnit>>>();
        public Dictionary<int, List<XZPoint>> IndexToTablePathPointsDic { get; set; } = new Dictionary<int, List<XZPoint>>();
    }

    /// <summary>引擎没有用上的图元（调试时画出）：类型 LINE/ARC/CIRCLE 与其几何</summary>
    public class XZEngineUnUsedObject
    {
        public string objectType { get; set; }
        public XZPoint startPoint { get; set; }
        public XZPoint endPoint { get; set; }
        public XZPoint centerPoint { get; set; }
        public double radius { get; set; }
    }
}
