/*
 * Plain view rows: ReviewRecord holds display strings and file references for one review entry,
 * and GJSymbol wraps four backing fields in pass-through properties.
 */
using System.Windows;

namespace GalriVia.App.Views.Main
{
    public class ReviewRecord
    {
        public string Name { get; set; }
        public string Date { get; set; }
        public string Type { get; set; }
        public string StrongStripNumber { get; set; }
        public string fileURL { get; set; }
        public string liangFile { get; set; }
        public string jssFile { get; set; }
    }

    public class GJSymbol
    {
        private string _Grade;
        private string _character;
        private Visibility _isVisible;

        /// <summary>
        /// The setters raise no change notification, so a WPF binding shows a later change only
        /// after it rebinds.
        /// </summary>
        public string Grade
        {
            get { return _Grade; }
            set { _Grade = value; }
        }

        public string Character
        {
            get { return _character; }
            set { _character = value; }
        }

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public Visibility IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        /// <summary>
        /// Every new GJSymbol starts with this Type until a caller sets another.
        /// </summary>
        private string _type = "自定义";
    }
}
