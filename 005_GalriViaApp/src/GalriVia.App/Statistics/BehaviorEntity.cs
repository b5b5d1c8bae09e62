/*
 * Holds one behavior record as plain get/set properties over private fields: Envent, user id,
 * version, window name, an open time, a list of click strings and a window type. No property
 * validates or defaults its value. Click stays null until it is assigned, and the other fields
 * keep their type defaults.
 */
using System.Collections.Generic;

namespace GalriVia.App.Statistics
{
    public class BehaviorEntity
    {
        private string _envent;
        private int _userid;
        private string _version;
        private string _window;
        private long _opentime;
        private List<string> _click;
        private WindowType _winType;

        public string Envent
        {
            get { return _envent; }
            set { _envent = value; }
        }

        public int Userid
        {
            get { return _userid; }
            set { _userid = value; }
        }

        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public string Window
        {
            get { return _window; }
            set { _window = value; }
        }

        public long Opentime
        {
            get { return _opentime; }
            set { _opentime = value; }
        }

        public List<string> Click
        {
            get { return _click; }
            set { _click = value; }
        }

        /// <summary>
        /// Internal, so only code in this assembly can read or set the window type.
        /// </summary>
        internal WindowType WinType
        {
            get { return _winType; }
            set { _winType = value; }
        }
    }
}
