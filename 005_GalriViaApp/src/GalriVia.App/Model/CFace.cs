/*
 * Groups a room's block reference, a polyline and a list of lines as plain settable properties
 * with no checks linking them.
 */
using System.Collections.Generic;
using ElviTia;

namespace GalriVia.App.Model
{
    public class CFace
    {
        private MxDrawBlockReference refFace;

        /// <summary>
        /// 房间图块
        /// </summary>
        public MxDrawBlockReference RefFace
        {
            get { return refFace; }
            set { refFace = value; }
        }

        private MxDrawPolyline plFace;

        public MxDrawPolyline PlFace
        {
            get { return plFace; }
            set { plFace = value; }
        }

        /// <summary>
        /// Starts empty rather than null so callers can add lines at once; the setter can still
        /// replace it, even with null.
        /// </summary>
        private List<MxDrawLine> lstLine = new List<MxDrawLine>();

        public List<MxDrawLine> LstLine
        {
            get { return lstLine; }
            set { lstLine = value; }
        }

    }
}
