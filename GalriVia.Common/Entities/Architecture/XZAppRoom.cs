/*
 * Room-level results for architectural review. A room keeps its boundary lines, the members on
 * that boundary, its interior paths, its areas and the measured entry-door, stair and corridor
 * widths. Stair and elevator rooms only mark the kind of room. A dwelling unit extends a room with
 * its rooms, bay windows, routes to the entry door and worst escape distance. Axis area is derived
 * rather than stored, and a unit overrides it to add up its rooms.
 */
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common.PublicEntity;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.Common.AppEntity.Architecture
{
    /// <summary>房间（闭合空间）</summary>
    public class XZAppRoom : XZAppObject
    {
        public XZ_ERoomType Room_Type { get; set; }
        public XZ_ERoomCategory Room_Category { get; set; }
        /// <summary>面积（平方米）</summary>
        public double Area { get; set; }
        /// <summary>房间的边界线</summary>
        public List<XZObject> SubObjectList { get; set; } = new List<XZObject>();
        /// <summary>房间边界上的构件（门、窗、墙……的语义）</summary>
        public List<XZObject> ObjectList { get; set; } = new List<XZObject>();
        /// <summary>房间内的路径（首个为沿内边界的闭合路径）</summary>
        public List<List<XZPoint>> Paths { get; set; } = new List<List<XZPoint>>();
        /// <summary>前室通往户门的最短线</summary>
        public XZObject FrontRoomShortLine { get; set; }
        /// <summary>房间名称</summary>
        public string RoomTitle { get; set; }
        public XZPoint Centroid { get; set; }
        /// <summary>公摊面积</summary>
        public double PoolArea { get; set; }
        /// <summary>入户门</summary>
        public XZSemantic EntryDoor { get; set; }
        /// <summary>入户门净宽及其两端点</summary>
        public double EntryDoorWidth { get; set; }
        public List<XZPoint> EntryDoorPoints { get; set; } = new List<XZPoint>();
        /// <summary>楼梯间梯段净宽线</summary>
        public XZObject StairLine { get; set; }
        /// <summary>疏散走道最小净宽及其两端点</summary>
        public double MinMarginWidth { get; set; }
        public List<XZPoint> MinWdithPoints { get; set; } = new List<XZPoint>();
        /// <summary>内轴线（Paths[1]）围成的面积（平方米）</summary>
        public virtual double AxisArea
        {
            // Needs at least two paths. The second path's area from CalculateArea is divided by
            // 1,000,000, so 12,000,000 gives 12; with fewer paths the result is 0.
            get { return Paths.Count > 1 ? ConSet.CalculateArea(Paths[1]) / 1000000.0 : 0; }
        }
    }

    /// <summary>楼梯间</summary>
    public class XZAppStairRoom : XZAppRoom
    {
    }

    /// <summary>电梯间</summary>
    public class XZAppElevatorRoom : XZAppRoom
    {
    }

    /// <summary>套型（一户）</summary>
    public class XZAppFamily : XZAppRoom
    {
        /// <summary>飘窗房间</summary>
        public List<XZAppRoom> WindowList { get; set; } = new List<XZAppRoom>();
        /// <summary>户型的内轴线面积：各房间内轴线面积之和</summary>
        public override double AxisArea
        {
            // The unit's own Paths are ignored here. An empty RoomList gives 0, and each room
            // contributes the area of its own Paths[1].
            get { return RoomList.Sum(a => a.AxisArea); }
        }
        public XZ_ERoomCategory FamilyCategory { get; set; }
        public List<XZAppRoom> RoomList { get; set; } = new List<XZAppRoom>();
        /// <summary>从各房间到入户门经过的房间序列</summary>
        public List<List<XZAppRoom>> RoomPathList { get; set; } = new List<List<XZAppRoom>>();
        /// <summary>最不利的疏散距离及路线</summary>
        public double MinEscapeDistance { get; set; }
        public List<XZPoint> MinEscapePath { get; set; } = new List<XZPoint>();
    }
}
