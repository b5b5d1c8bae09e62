/*
 * Holds the nested data for the beam table as plain classes. XZBeamBookAppData keeps a list of
 * UnitItem groups, each UnitItem holds SubmitBeamDataItem rows, and each row pairs a Peijin of six
 * strings plus list p with a Value of five string lists. All members are auto-properties with no
 * logic, so any list stays null until assigned.
 */
using System.Collections.Generic;

namespace GalriVia.App.AppData.Structure
{
    #region 梁平法配筋表（集中标注）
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

    public class Value
    {
        public List<string> vtl { get; set; }

        public List<string> vtm { get; set; }

        public List<string> vtr { get; set; }

        public List<string> bottom { get; set; }

        public List<string> p { get; set; }
    }
    public class SubmitBeamDataItem
    {
        public Peijin peijin { get; set; }

        public Value value { get; set; }
    }
    public class UnitItem
    {
        /// <summary>
        /// 用于前端依据层数 组装动态表格
        /// "22~58"
        /// </summary>
        public string group { get; set; }
        public List<SubmitBeamDataItem> data { get; set; }
    }
    public class XZBeamBookAppData
    {
        public List<UnitItem> unit { get; set; }
    }
    #endregion
}
