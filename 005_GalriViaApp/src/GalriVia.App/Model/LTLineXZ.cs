/*
 * Holds a middle XZLine with left and right companions, the same three-line grouping as LTLine but
 * in XZLine form only.
 */
using ElviTia;
using GalriVia.Common.PublicEntity;

namespace GalriVia.App.Model
{
    public class LTLineXZ
    {
        public XZLine lLine
        {
            get;
            set;
        }
        public XZLine Line
        {
            get;
            set;
        }
        public XZLine rLine
        {
            get;
            set;
        }
    }
}
