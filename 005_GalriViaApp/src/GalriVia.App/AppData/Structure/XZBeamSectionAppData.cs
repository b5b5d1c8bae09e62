/*
 * Holds the nested data for the beam section table as plain classes. XZBeamSectionAppData keeps
 * UnitItemSection groups, each group holds SubmitBeamDataItemSection rows, and each row pairs a
 * PeijinSection of six strings plus list p with a ValueSection of four string lists: vl, vm, vr
 * and p. Nothing validates values, and lists are null until assigned.
 */
using System.Collections.Generic;

namespace GalriVia.App.AppData.Structure
{
    #region 梁平法配筋表（柱截面注写）
    public class PeijinSection
    {
        public string tl { get; set; }

        public string tm { get; set; }

        public string tr { get; set; }

        public string bl { get; set; }

        public string bm { get; set; }

        public string br { get; set; }

        public List<string> p { get; set; }
    }

    public class ValueSection
    {
        public List<string> vl { get; set; }

        public List<string> vm { get; set; }

        public List<string> vr { get; set; }

        public List<string> p { get; set; }
    }
    public class SubmitBeamDataItemSection
    {
        public PeijinSection peijin { get; set; }

        public ValueSection value { get; set; }
    }
    public class UnitItemSection
    {
        /// <summary>
        /// 用于前端依据层数 组装动态表格
        /// "22~58"
        /// </summary>
        public string group { get; set; }
        public List<SubmitBeamDataItemSection> data { get; set; }
    }
    public class XZBeamSectionAppData
    {
        public List<UnitItemSection> unit { get; set; }
    }
    #endregion
}
