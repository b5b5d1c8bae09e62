using System.Collections.Generic;

namespace GalriVia.App.AppData.Structure
{
    /// <summary>
    /// Root of the beam table. unit has no initializer, so it is null until assigned and readers
    /// must check it.
    /// </summary>
    public class XZBeamAppData
    {
        public List<UnitItemBeam> unit { get; set; }
    }

    /// <summary>
    /// One group of floors. group carries a floor range as text such as "22~58", not as numbers.
    /// </summary>
    public class UnitItemBeam
    {
        /// <summary>
        /// 用于前端依据层数 组装动态表格
        /// "22~58"
        /// </summary>
        public string group { get; set; }
        public List<SubmitBeamDataItemBeam> data { get; set; }
    }

    /// <summary>
    /// Flat beam row: name, width and six position strings, all free text, plus p for any
    /// reinforcement left over. p is null unless set.
    /// </summary>
    public class SubmitBeamDataItemBeam
    {
        /// <summary>
        /// 梁名称
        /// </summary>
        public string lc { get; set; }

        /// <summary>
        /// 梁宽
        /// </summary>
        public string rc { get; set; }

        /// <summary>
        ///  第一排左侧配筋、第一排右侧配筋
        /// </summary>
        public string tl { get; set; }

        /// <summary>
        /// 第一排中间
        /// </summary>
        public string tm { get; set; }

        /// <summary>
        /// 第一排右侧
        /// </summary>
        public string tr { get; set; }

        /// <summary>
        /// 第二排左侧
        /// </summary>
        public string bl { get; set; }

        /// <summary>
        /// 第二排中间
        /// </summary>
        public string bm { get; set; }

        /// <summary>
        /// 第二排右侧
        /// </summary>
        public string br { get; set; }

        /// <summary>
        /// 剩余配筋
        /// </summary>
        public List<string> p { get; set; }
    }
}
