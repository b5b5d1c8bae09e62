/*
 * Shapes the uploaded table data as nested lists: tables hold rows and rows hold cells. A cell's
 * category says whether its data strings or its own nested rows carry the content, so a table can
 * nest inside a cell to any depth.
 */
using System.Collections.Generic;

namespace GalriVia.CM.Data.BaseEntity.Escape
{
    /// <summary>表格上传数据：各张表</summary>
    public class XZTableAppData
    {
        public List<SingTable> tableGroup { get; set; }
    }

    /// <summary>一张表：外框四点与各行</summary>
    public class SingTable
    {
        public List<string> bounding { get; set; }
        public List<RowItem> table { get; set; }
    }

    public class RowItem
    {
        public List<TableItem> row { get; set; }
    }

    /// <summary>一格：TEXT 时为文字，TABLE 时为嵌套的表</summary>
    public class TableItem
    {
        public string category { get; set; }
        public List<string> data { get; set; }
        public List<RowItem> table { get; set; }
    }
}
