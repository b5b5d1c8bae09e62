/*
 * Declares the enums that engine and UI share, nested in one static class so callers can import
 * them with using static. Most members number implicitly from 0. The many alias members reuse an
 * existing value, so both names parse to the same number. For such a value, ToString or
 * Enum.GetName may return either name, so code that compares names instead of values can disagree.
 */
using System;

namespace GalriVia.Common
{
    /// <summary>
    /// 引擎与界面共用的枚举（以 using static GalriVia.Common.EnumRelation 引入，或写作 EnumRelation.XZ_xxx）
    /// </summary>
    public static class EnumRelation
    {
        /// <summary>CAD 图元类型</summary>
        public enum XZ_ECadItem
        {
            /// <summary>
            /// Values follow declaration order, so Line is 0 and Circle is 12. Inserting a member
            /// in the middle shifts every later value.
            /// </summary>
            Line,
            PLine,
            Text,
            MText,
            DimLine,
            Point,
            Geometry,
            ParalleLine,
            Wall,
            Cross,
            XZCADTEXTRECTANGLE,
            Arc,
            Circle,
            /// <summary>
            /// An implicit member placed after an alias continues from the alias. A member added
            /// after 孤点 would get Point + 1 = 6 and collide with Geometry.
            /// </summary>
            多义线 = PLine,
            孤点 = Point,
        }

        /// <summary>所有对象（几何与语义的归属对象）</summary>
        public enum XZ_EAllObect
        {
            Point,
            Line,
            Text,
            Contour,
            Border,
            Beam,
            Pillar,
            Wall,
            Mark,
            TG,
            TGBG,
            CommonMarkBeam,
            ConcentratedMarkBeam,
            SD_EIndependentText,
            SD_SymbolText,
            XZ_EAO_Door,
            XZ_EAO_AirwellDoor,
            // 建筑审查的构件（窗、栏杆、弧墙、幕墙、窗台/飘窗构件、组合构件）
            XZ_EAO_Window,
            Railing,
            ArcWall,
            CurtainWall,
            Sill,
            CompositeRoom,
            TEXT = Text,
            XZBEAM = Beam,
            Column = Pillar,
            梁 = Beam,
            柱 = Pillar,
            墙 = Wall,
            标识 = Mark,
            // 建筑审查各版本文件里的别名
            Door = XZ_EAO_Door,
            door = XZ_EAO_Door,
            DOOR = XZ_EAO_Door,
            doorLine = XZ_EAO_Door,
            Window = XZ_EAO_Window,
            WINDOW = XZ_EAO_Window,
            wall = Wall,
            _SINGLEBEARINGWALL = Wall,
            curtainWall = CurtainWall,
            _CURTAINWALL = CurtainWall,
            sill = Sill,
            _WINDOWOBJ = Sill,
            bayWindow = CompositeRoom,
            组合房间 = CompositeRoom,
        }

        /// <summary>审查流程中的节点</summary>
        public enum XZ_ENodes
        {
            /// <summary>
            /// None is 0, the default of any field of this type. City below equals BookChart (15),
            /// so a switch cannot list both as separate cases.
            /// </summary>
            None,
            BuildingStructure,
            Beam,
            BeamCross,
            BeamCrossRelation,
            BeamLayoutUpdate,
            ScanningLayout,
            GeneratBeamCalc,
            XZ_EN_LayoutReasonableness_2_3_4,
            梁正在跨中板带之前,
            // 界面的审查节点（图纸清洗、切线、计算书图、板、基础）
            FrameClean,
            ToneClean,
            ToneCutLine,
            RulerCutLine,
            BalanceCutLine,
            BookChart,
            Book,
            Slab,
            Foundation4,
            Foundation9,
            // 梁配筋校对窗口的计算书对比图节点（该窗口各版本文件里的名字）
            City = BookChart,
        }

        /// <summary>审查专业</summary>
        public enum XZ_ESubject
        {
            None,
            Plate,
            Book,
            Architecture,
        }

        /// <summary>界面上的第几张图（主图、计算书对比图、第三张图）</summary>
        public enum XZ_ChartOrderNumber
        {
            First,
            Second,
            Third,
        }

        /// <summary>语义/几何的形状类型</summary>
        public enum XZ_GeometryType
        {
            COMMON_GEOMETRY,
            RECTANGLE,
            PARALLELLINE,
            Text,
            TextGroup,
            Spline,
            /// <summary>闭合区域</summary>
            Area,
            LINE,
            /// <summary>
            /// Rectangle equals RECTANGLE (1). LINE, declared after Area, is 7.
            /// </summary>
            Rectangle = RECTANGLE,
        }

        /// <summary>标注线相对文字组的位置（可组合）</summary>
        [Flags]
        public enum XZ_ELineTextLocation
        {
            /// <summary>
            /// Members are powers of two so they combine bitwise: LeftWidth | TopWidth is 5, and
            /// Vertical is 1 | 2 = 3. HasFlag(Vertical) is true only when both the left and right
            /// bits are set. HasFlag(Default) is true for any value because its mask is 0.
            /// </summary>
            Default = 0,
            LeftWidth = 1,
            RightWidth = 2,
            TopWidth = 4,
            BottomWidth = 8,
            CenterWidth = 16,
            Vertical = LeftWidth | RightWidth,
        }

        /// <summary>文字组的查找方向</summary>
        public enum XZ_TEXTSearchDirection
        {
            None,
            Up,
            Below,
            Both,
            Horizontal,
        }

        /// <summary>CAD 颜色索引</summary>
        public enum XZ_EColor
        {
            /// <summary>
            /// Values are explicit, not ordinal. Casting an unlisted index such as 1 gives an
            /// unnamed value.
            /// </summary>
            yellow = 2,
            blue = 5,
            white = 7,
        }

        public enum XZ_ERoomCategory
        {
            XZ_ERC_Residential,
            /// <summary>普通户型（参与公摊）</summary>
            normal,
            /// <summary>飘窗</summary>
            window,
            RC_RESIDENCE = XZ_ERC_Residential,
            security = normal,
            unsecurity = window,
        }

        public enum XZ_ERoomType
        {
            XZ_ERT_LIVING,
            XZ_ERT_BEDROOM,
            XZ_ERT_KITCHEN,
            XZ_ERT_BATHROOM,
            XZ_ERT_BALCONY,
            XZ_ERT_CORRIDOR,
            XZ_ERT_STAIR,
            XZ_ERT_ELEVATOR,
            XZ_ERT_STAIR_FRONT_ROOM,
            XZ_ERT_ELEVATOR_FRONT_ROOM,
            XZ_ERT_COMBINED_FRONT_ROOM,
            XZ_ERT_STORAGE_ROOM,
            XZ_ERT_READING_ROOM,
            XZ_ERT_SHAFT_OF_PIPE,
            /// <summary>
            /// Description sits on the field, so reflection finds it only through the name that
            /// carries it. An alias such as _BUILDING (equal to Drawing, 15) has none, so a lookup
            /// that resolves the value to that name finds no text.
            /// </summary>
            [System.ComponentModel.Description("入户门厅")]
            XZ_ERT_ENTRANCE,
            [System.ComponentModel.Description("整栋建筑")]
            Drawing,
            [System.ComponentModel.Description("户型")]
            Family,
            [System.ComponentModel.Description("飘窗")]
            bayWindow,
            [System.ComponentModel.Description("阳光房")]
            _SUNROOM,
            /// <summary>消防审查（ArchitectureCheck_FireView）：设户门的房间，查户门净宽</summary>
            RoomType_PSRoom,
            /// <summary>消防审查：首层、地下室区域（标识放大）</summary>
            LC1,
            LC2,
            LC3,
            /// <summary>
            /// Each alias below repeats a value above; for example, RT_PARLOR and
            /// RoomType_LivingRoom both equal XZ_ERT_LIVING (0).
            /// </summary>
            RT_ELEVATORHALL = XZ_ERT_ELEVATOR,
            RT_STAIRWELL = XZ_ERT_STAIR,
            RT_KITCHEN = XZ_ERT_KITCHEN,
            RT_PARLOR = XZ_ERT_LIVING,
            RT_BEDROOM = XZ_ERT_BEDROOM,
            RT_ENTRANCE = XZ_ERT_ENTRANCE,
            _BUILDING = Drawing,
            _BAYWINDOW = bayWindow,
            // 消防审查（ArchitectureCheck_FireView）里的旧名
            RoomType_LivingRoom = XZ_ERT_LIVING,
            RoomType_Stair = XZ_ERT_STAIR,
            RoomType_StairFrontRoom = XZ_ERT_STAIR_FRONT_ROOM,
            RoomType_ElevatorFrontRoom = XZ_ERT_ELEVATOR_FRONT_ROOM,
            RoomType_CommonFrontRoom = XZ_ERT_COMBINED_FRONT_ROOM,
        }
    }

    /// <summary>CAD 颜色索引（调试绘制用）</summary>
    public enum MxDrawColor : short
    {
        /// <summary>
        /// Shares 2 (yellow) and 7 (white) with XZ_EColor, so casting between the two by value
        /// keeps those colors. Cyan (4) has no XZ_EColor member.
        /// </summary>
        Yellow = 2,
        Cyan = 4,
        White = 7,
    }
}
