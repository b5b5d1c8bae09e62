/*
 * Plain data for a check result. Each result carries an unknown list and an error list of groups.
 * Each group pairs an ArchitectureClass id and title with its items. Each item records drawing
 * handles, positions, position texts and a description.
 */
using System.Collections.Generic;
using GalriVia.Common.PublicEntity;

namespace GalriVia.App.Views.Architecture {
    public class ArchitectureErrorItem {
        public ArchitectureClass classId { get; set; }
        public string classTitle { get; set; }
        public List<ArchitectureClassListItem> classList { get; set; }
    }

    public class ArchitectureClassListItem {
        /// <summary>
        /// The backing list starts empty, so reading position gives a non-null list until a caller
        /// assigns null.
        /// </summary>
        private List<XZPoint> _position = new List<XZPoint> ();
        public int errorId { get; set; }
        public string handle { get; set; }
        public string hatchHandle { get; set; }//保存楼梯填充图元的句柄
        public List<XZPoint> position {
            get { return _position; }
            set { _position = value; }
        }
        public List<string> positionString { get; set; }
        public string description { get; set; }
        /// <summary>
        /// Both tag handle lists start empty. Unlike the other members, they are public fields
        /// rather than properties.
        /// </summary>
        public List<string> tagTextHandleList = new List<string>();
        public List<string> tagDimHandleList = new List<string>();
    }

    public class CheckResult_XF {
        public int errorcode { get; set; }
        public int check_id { get; set; }
        public string share_url { get; set; }
        public List<ArchitectureErrorItem> unkown { get; set; }
        public List<ArchitectureErrorItem> error { get; set; }
    }
}
