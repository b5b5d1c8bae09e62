/*
 * Describes slab table data as nested plain classes. XZSlabBookAppData holds SlabUnitItem entries,
 * each with bid and id strings, a draw/model path pair, a list of thicknesses, a list of
 * TopSidePeijinPair sections for the top and one BottomPeijinPair for the bottom. The bottom
 * carries a position pair and separate x and y direction items, and each of those holds a drawn
 * peijin/attach pair and a numeric value. Several types split the same data into a draw side and a
 * model side. Every member is an auto-property, so nothing here checks or fills in values.
 */
using System.Collections.Generic;

namespace GalriVia.App.AppData.Structure
{
    public class DpeijinItem
    {
        /// <summary>
        /// 板厚条件
        /// </summary>
        public int thick { get; set; }

        /// <summary>
        /// 板顶配筋
        /// </summary>
        public string tpeijin { get; set; }

        /// <summary>
        /// 板顶附加筋
        /// </summary>
        public string tattach { get; set; }

        /// <summary>
        /// 板底配筋
        /// </summary>
        public string dpeijin { get; set; }

        /// <summary>
        /// 板底附加筋
        /// </summary>
        public string dattach { get; set; }
    }

    public class BottomPeijinItemSlab
    {
        /// <summary>
        /// 配筋
        /// </summary>
        public string data { get; set; }

        /// <summary>
        /// 附加筋
        /// </summary>
        public string attach { get; set; }
    }

    public class BottomPeijinItemPair
    {
        /// <summary>
        /// 配筋
        /// </summary>
        public string peijin { get; set; }

        /// <summary>
        /// 附加筋
        /// </summary>
        public string attach { get; set; }
    }

    public class BottomPeijinItem
    {
        public BottomPeijinItemPair draw { get; set; }
        /// <summary>
        /// The direction's strings sit in draw, while this single double sits beside them.
        /// </summary>
        public double value { get; set; }
    }

    public class SlabCloseCenterPointPair
    {
        public string draw { get; set; }
        public string model { get; set; }
    }

    public class BottomPeijinPair
    {
        public SlabCloseCenterPointPair position { get; set; }
        public BottomPeijinItem xdirection { get; set; }
        public BottomPeijinItem ydirection { get; set; }
    }

    public class TopPeijin
    {
        public List<string> peijin { get; set; }
        public List<string> attach { get; set; }
        public List<string> position { get; set; }
    }

    public class TopValue
    {
        /// <summary>
        /// The model side keeps its values as ints, while the draw side in TopPeijin keeps its
        /// lists as strings, so the two lists use different types.
        /// </summary>
        public List<int> value { get; set; }
        public List<string> position { get; set; }
    }

    public class TopSidePeijinPair
    {
        public List<TopSectionPeijinPair> section { get; set; }
    }

    public class TopSectionPeijinPair
    {
        public TopPeijin draw { get; set; }
        public TopValue model { get; set; }
    }

    public class CloseUnitPathPair
    {
        public List<string> draw { get; set; }
        public List<string> model { get; set; }
    }

    public class SlabUnitItem
    {
        public string bid { get; set; }
        public string id { get; set; }
        public CloseUnitPathPair path { get; set; }
        /// <summary>
        /// A slab unit carries a list of ints, while DefaultPeiJin and DpeijinItem each carry one
        /// int thick.
        /// </summary>
        public List<int> thick { get; set; }
        public List<TopSidePeijinPair> top { get; set; }
        public BottomPeijinPair bottom { get; set; }
    }
    /// <summary>
    /// Holds one thickness with top and bottom strings, plus a list of DpeijinItem conditions, and
    /// each condition has its own thick.
    /// </summary>
    public class DefaultPeiJin
    {
        public int thick { get; set; }
        public string top { get; set; }
        public string bottom { get; set; }

        public List<DpeijinItem> condition { get; set; }
    }
    public class XZSlabBookAppData
    {
        public List<SlabUnitItem> unit { get; set; }
    }
}
