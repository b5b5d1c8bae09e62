using ElviTia;
using GalriVia.Common.RealEntity;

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
