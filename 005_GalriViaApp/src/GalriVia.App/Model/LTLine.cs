/*
 * Holds a middle line with a left and a right neighbour in two forms, MxDrawLine references and
 * XZLine values.
 */
using ElviTia;
using GalriVia.Common.PublicEntity;

namespace GalriVia.App.Model
{
    /// <summary>
    /// 一条线及与之重叠且平行的两条线
    /// </summary>
    public class LTLine
    {

        public MxDrawLine lLine
        {
            get;
            set;
        }
        public MxDrawLine Line
        {
            get;
            set;
        }
        public MxDrawLine rLine
        {
            get;
            set;
        }
        /// <summary>
        /// These three XZLine properties sit beside the MxDrawLine ones; nothing here converts
        /// between the two forms or keeps them in step.
        /// </summary>
        public XZLine lLine1
        {
            get;
            set;
        }
        public XZLine Line1
        {
            get;
            set;
        }
        public XZLine rLine1
        {
            get;
            set;
        }
    }
}
