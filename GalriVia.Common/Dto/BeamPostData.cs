/*
 * Data shapes submitted to the interface as JSON. The first group describes beams row by row:
 * horizontal and vertical rows, each row's spans, and for each span the top and bottom
 * annotations. Each annotation is split into left, middle, right and concentrated text, plus its
 * position and end supports. The second group pairs, for each concentrated annotation, the
 * reinforcement read from the drawing with the values from the calculation book for comparison.
 */
using System.Collections.Generic;

namespace GalriVia.Common.AppEntity.Structure
{
    #region 梁平法：每条行梁（连续梁）的各跨标注，提交给界面的 JSON

    /// <summary>提交的数据：横向、竖向的行梁</summary>
    public class SubmitEntity
    {
        /// <summary>
        /// Both lists start empty, so callers can add rows without null checks.
        /// </summary>
        public List<RowEntity> transverseData { get; set; } = new List<RowEntity>();
        public List<RowEntity> verticalData { get; set; } = new List<RowEntity>();
    }

    /// <summary>一条连续梁：编号与各跨</summary>
    public class RowEntity
    {
        public int id { get; set; }
        public List<KuaEntity> data { get; set; } = new List<KuaEntity>();
    }

    /// <summary>一跨：顶部（t）与底部（b）的标注</summary>
    public class KuaEntity
    {
        public List<TopBottomEntity> t { get; set; } = new List<TopBottomEntity>();
        public List<TopBottomEntity> b { get; set; } = new List<TopBottomEntity>();
    }

    /// <summary>跨的一侧：左、中、右、集中标注文字，位置，左右端支座</summary>
    public class TopBottomEntity
    {
        public List<string> l { get; set; } = new List<string>();
        public List<string> m { get; set; } = new List<string>();
        public List<string> r { get; set; } = new List<string>();
        public List<string> g { get; set; } = new List<string>();
        /// <summary>"x1,y1|x2,y2"</summary>
        public string p { get; set; }
        /// <summary>
        /// lc and rc hold the left and right end support text for this side of the span.
        /// </summary>
        public string lc { get; set; }
        public string rc { get; set; }
    }

    #endregion

    #region 梁平法配筋表（与计算书对比）

    public class Root
    {
        /// <summary>
        /// Unlike the first group, these lists have no initialiser and stay null until they are
        /// assigned.
        /// </summary>
        public List<UnitItem> unit { get; set; }
    }

    public class UnitItem
    {
        /// <summary>集中标注（用于界面按组装配表格）</summary>
        public string group { get; set; }
        public List<SubmitBeamDataItem> data { get; set; }
    }

    public class SubmitBeamDataItem
    {
        /// <summary>平法图的配筋</summary>
        public Peijin peijin { get; set; }
        /// <summary>计算书的值</summary>
        public Value value { get; set; }
    }

    /// <summary>配筋：上左、上中、上右、下左、下中、下右，p 为上下边线位置</summary>
    public class Peijin
    {
        public string tl { get; set; }
        public string tm { get; set; }
        public string tr { get; set; }
        public string bl { get; set; }
        public string bm { get; set; }
        public string br { get; set; }
        public List<string> p { get; set; }
    }

    /// <summary>计算书的值：上左、上中、上右、下部，p 为位置</summary>
    public class Value
    {
        public List<string> vtl { get; set; }
        public List<string> vtm { get; set; }
        public List<string> vtr { get; set; }
        public List<string> bottom { get; set; }
        public List<string> p { get; set; }
    }

    #endregion
}
