/*
 * GJSymbol is a plain record of grade, character, type and visibility, each kept in a backing
 * field with no logic and no change notification. Type starts as the literal "自定义" and IsVisible
 * starts at the Visibility enum's default, Visible.
 */
using System;
using System.Windows;

namespace GalriVia.App.Model.Structure
{
    public class GJSymbol
    {
        private string _Grade;
        public string Grade
        {
            get { return _Grade; }
            set { _Grade = value; }
        }

        private string _character;
        public string Character
        {
            get { return _character; }
            set { _character = value; }
        }

        private string _type = "自定义";
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        private System.Windows.Visibility _isVisible;
        public System.Windows.Visibility IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }
    }
}
