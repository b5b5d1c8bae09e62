/*
 * Describes one line in both its drawing form and its XZLine form, with a stored length, left and
 * right neighbours in both forms, two parallel flags and a colour. Every value is set by callers;
 * the class does no geometry itself.
 */
using ElviTia;
using GalriVia.Common.PublicEntity;

namespace GalriVia.App.Model
{
    public class SLine
    {

        private MxDrawLine line;
        public MxDrawLine Line
        {
            get { return line; }
            set { line = value; }
        }

        private XZLine line1;
        public XZLine Line1
        {
            get { return line1; }
            set { line1 = value; }
        }

        /// <summary>
        /// Wraps _handle, declared further down, which starts as an empty string rather than null.
        /// </summary>
        public string handle
        {
            get { return _handle; }
            set { _handle = value; }
        }

        /// <summary>
        /// Stored separately from Line, so assigning a new Line does not update it.
        /// </summary>
        private double length;

        public double Length
        {
            get { return length; }
            set { length = value; }
        }

        private MxDrawLine lLine;
        public MxDrawLine LLine
        {
            get { return lLine; }
            set { lLine = value; }
        }

        private MxDrawLine rLine;
        public MxDrawLine RLine
        {
            get { return rLine; }
            set { rLine = value; }
        }

        private XZLine lLine1;
        public XZLine LLine1
        {
            get { return lLine1; }
            set { lLine1 = value; }
        }

        private XZLine rLine1;
        public XZLine RLine1
        {
            get { return rLine1; }
            set { rLine1 = value; }
        }

        /// <summary>
        /// Both flags default to false; nothing here checks that RLine or LLine is set when a flag
        /// is true.
        /// </summary>
        private bool _isParallelRLine;

        public bool IsParallelRLine
        {
            get { return _isParallelRLine; }
            set { _isParallelRLine = value; }
        }

        private bool _isParallelLLine;

        public bool IsParallelLLine
        {
            get { return _isParallelLLine; }
            set { _isParallelLLine = value; }
        }

        private string _handle = "";

        /// <summary>
        /// Defaults to white until a caller assigns another colour.
        /// </summary>
        private MCAD_COLOR color = MCAD_COLOR.mcWhite;

        public MCAD_COLOR Color
        {
            get { return color; }
            set { color = value; }
        }

    }
}
