/*
 * Fire-code limits for the architecture check, each a named number paired with a message string.
 * Lengths are millimetres and areas are square millimetres, as the paired texts show: 1100 sits
 * beside a 1.10 m rule and 4500000 beside a 4.5 m2 rule. A general set of static fields, some
 * still unassigned and some tied to ArchitectureClass categories, is followed by residential,
 * office and commercial sets that are compile-time constants.
 */
using GalriVia.Common.PublicEntity;

namespace GalriVia.App.Views.Architecture {
	/// <summary>
	/// Every member is static, so callers read the limits through the type name and share one copy
	/// of the mutable ones across the process.
	/// </summary>
	public class BuildingNorm {
		/// <summary>
		/// General limits are static doubles rather than constants, so any code may change them at
		/// run time and every later reader sees the new value. Here 1100 means 1.10 m.
		/// </summary>
		public static double STAIR_MIN_WIDTH = 1100;               //民用建筑疏散楼梯的净宽度
		/// <summary>
		/// Stairs where no armrest was found get a threshold 50 mm stricter: 1150 against 1100.
		/// </summary>
		public static double STAIR_MIN_WIDTH_UNKNOWARMREST = 1150; //未找到楼梯扶手时的楼梯踏步宽度
		public static double AISLE_MIN_WIDTH = 1100;               //民用建筑疏散走道的净宽度
		public static double DOOR_MIN_WIDTH = 900;                 //民用建筑疏散门和安全出口的净宽度
		public static double FRONT_ROOM_MIN_WIDTH = 2400;          //民用建筑前室短边最小宽度
		/// <summary>
		/// Distances use the same millimetre scale: 20000 is 20 m, 40000 is 40 m and 22000 is 22 m.
		/// </summary>
		public static double EVACUATION_MAX_DISTANCE = 20000;      //公共建筑房间内最不利点至房间直通疏散走道的疏散门的直线距离
		/// <summary>
		/// A room door between two exits is allowed 40000 mm, almost twice the 22000 allowed on a
		/// dead-end corridor.
		/// </summary>
		public static double EVACUATION_MAX_DISTANCE_TWOEXPORTS = 40000;//公共建筑两个安全出口之间
		public static double EVACUATION_MAX_DISTANCE_ONEEXPORT = 22000;  //公共建筑袋形走道两侧或尽端
		/// <summary>
		/// Areas are square millimetres, because 1 m2 is 1,000,000 mm2. So 4.5e6 is 4.5 m2 and 6e6
		/// is 6 m2.
		/// </summary>
		public static double STAIR_FRONT_ROOM_MIN_AREA = 4.5e6;          //防烟楼梯间前室的使用面积不应小于4.5m
        public static double ELEVATOR_FRONT_ROOM_MIN_AREA = 6e6;         //消防电梯前室的使用面积不应小于6m
        public static double COMMON_FRONT_ROOM_MIN_AREA = 6e6;           //公共建筑防烟楼梯间前室与消防电梯间前室合用时，合用前室的使用面积不应小于6m

		/// <summary>
		/// Only the unknown-armrest category is initialised here. The others hold the default value
		/// of ArchitectureClass until some code assigns them.
		/// </summary>
		public static ArchitectureClass STAIR_MIN_WIDTH_CLASSID;                  //民用建筑疏散楼梯的净宽度
		public static ArchitectureClass STAIR_MIN_WIDTH_UNKNOWARMREST_CLASSID = ArchitectureClass.CLASSU1001;//未找到楼梯扶手时的楼梯踏步宽度
		public static ArchitectureClass AISLE_MIN_WIDTH_CLASSID;                  //民用建筑疏散走道的净宽度
		public static ArchitectureClass DOOR_MIN_WIDTH_CLASSID;                   //民用建筑疏散门和安全出口的净宽度
		public static ArchitectureClass FRONT_ROOM_MIN_WIDTH_CLASSID;             //民用建筑前室短边最小宽度
		public static ArchitectureClass EVACUATION_MAX_DISTANCE_CLASSID;          //公共建筑房间内最不利点至房间直通疏散走道的疏散门的直线距离
		public static ArchitectureClass EVACUATION_MAX_DISTANCE_TWOEXPORTS_CLASSID;
		public static ArchitectureClass EVACUATION_MAX_DISTANCE_ONEEXPORT_CLASSID;
		public static ArchitectureClass STAIR_FRONT_ROOM_MIN_AREA_CLASSID;        //防烟楼梯间前室的使用面积
        public static ArchitectureClass ELEVATOR_FRONT_ROOM_MIN_AREA_CLASSID;     //消防电梯间前室的使用面积
        public static ArchitectureClass COMMON_FRONT_ROOM_MIN_AREA_CLASSID;       //防烟楼梯间前室与消防电梯间前室合用时的使用面积

		/// <summary>
		/// These texts start as null. Only the unknown-armrest text below has a value, and it names
		/// the same 1150 mm threshold as its limit.
		/// </summary>
		public static string STAIR_MIN_WIDTH_STANDARD;
		public static string AISLE_MIN_WIDTH_STANDARD;
		public static string DOOR_MIN_WIDTH_STANDARD;
		public static string FRONT_ROOM_MIN_WIDTH_STANDARD;
		public static string EVACUATION_MAX_DISTANCE_STANDARD;
		public static string EVACUATION_MAX_DISTANCE_TWOEXPORTS_STANDARD;
		public static string EVACUATION_MAX_DISTANCE_ONEEXPORT_STANDARD;
		public static string STAIR_FRONT_ROOM_MIN_AREA_STANDARD;
		public static string ELEVATOR_FRONT_ROOM_MIN_AREA_STANDARD;
		public static string COMMON_FRONT_ROOM_MIN_AREA_STANDARD;

		public static string STAIR_MIN_WIDTH_UNKNOWARMREST_STANDARD = "未找到楼梯扶手且楼梯踏步宽度小于1150mm，有可能会触犯强调！";

        /// <summary>
        /// Residential limits are const, so their values are copied into every compiled use.
        /// Changing one means rebuilding the code that reads it.
        /// </summary>
        public const int LIVE_STAIR_MIN_WIDTH_HIGH_LEVEL = 1100;         //住宅建筑疏散楼梯的净宽度
        public const int LIVE_STAIR_MIN_WIDTH_MULTI_LEVEL = 1000;         //住宅建筑疏散楼梯的净宽度
        public const int LIVE_AISLE_MIN_WIDTH = 1100;                    //住宅建筑疏散走道的净宽度
        public const int LIVE_DOOR_MIN_WIDTH = 900;                      //住宅建筑户门和安全出口的净宽度
        public const int LIVE_FRONT_ROOM_MIN_WIDTH = 2400;               //住宅建筑前室短边不应小于2.4m
        /// <summary>
        /// High-rise homes allow 20 m from any indoor point to the door and multi-level homes 22 m.
        /// Picking the wrong variant shifts the limit by 2000 mm. Stairs differ the same way: 1100
        /// against 1000 mm.
        /// </summary>
        public const int LIVE_EVACUATION_MAX_DISTANCE_HIGH_LEVEL = 20000;     //住宅建筑高层户内任一点至直通疏散走道的户门的直线距离不应大于20m
        public const int LIVE_EVACUATION_MAX_DISTANCE_MULTI_LEVEL = 22000;     //住宅建筑多层户内任一点至直通疏散走道的户门的直线距离不应大于22m
        /// <summary>
        /// Stored as int square millimetres: 4500000 is 4.5 m2 and 6000000 is 6 m2, matching the
        /// texts below.
        /// </summary>
        public const int LIVE_STAIR_FRONT_ROOM_MIN_AREA = 4500000;          //住宅建筑防烟楼梯间前室的使用面积不应小于4.5m
        public const int LIVE_ELEVATOR_FRONT_ROOM_MIN_AREA = 6000000;       //消防电梯前室的使用面积不应小于6m
        public const int LIVE_COMMON_FRONT_ROOM_MIN_AREA = 6000000;         //住宅建筑防烟楼梯间前室与消防电梯间前室合用时的使用面积不应小于6m

        /// <summary>
        /// Each text restates its limit in metres, so editing a number leaves its text out of step
        /// unless both are changed.
        /// </summary>
        public const string LIVE_STAIR_MIN_WIDTH_HIGH_LEVEL_STANDARD = "住宅建筑疏散楼梯的净宽度不应小于1.10m";
        public const string LIVE_STAIR_MIN_WIDTH_MULTI_LEVEL_STANDARD = "住宅建筑不大于18m的住宅中一边设置栏杆的疏散楼梯，其净宽度不应小于1．0m";
        public const string LIVE_AISLE_MIN_WIDTH_STANDARD = "住宅建筑疏散走道的净宽度不应小于1.10m";
        public const string LIVE_DOOR_MIN_WIDTH_STANDARD = "住宅建筑户门和安全出口的净宽度不应小于0．9m。";
        public const string LIVE_FRONT_ROOM_MIN_WIDTH_STANDARD = "住宅建筑前室短边不应小于 2.4m。";
        public const string LIVE_EVACUATION_MAX_DISTANCE_HIGH_LEVEL_STANDARD = "住宅建筑高层户内任一点至直通疏散走道的户门的直线距离不应大于20m";
        public const string LIVE_EVACUATION_MAX_DISTANCE_MULTI_LEVEL_STANDARD = "住宅建筑多层户内任一点至直通疏散走道的户门的直线距离不应大于22m";
        public const string LIVE_STAIR_FRONT_ROOM_MIN_AREA_STANDARD = "住宅建筑防烟楼梯间前室的使用面积不应小于4.5 m2。";
        public const string LIVE_ELEVATOR_FRONT_ROOM_MIN_AREA_STANDARD = "消防电梯前室的使用面积不应小于6.0m2。";
        public const string LIVE_COMMON_FRONT_ROOM_MIN_AREA_STANDARD = "住宅建筑防烟楼梯间前室与消防电梯间前室合用时，合用前室的使用面积不应小于6.0m2。";

        //办公建筑
        public const int WORK_STAIR_MIN_WIDTH_HIGH_LEVEL_GROUND_FLOOR = 1200;       //办公建筑高层建筑内首层疏散楼梯的净宽
        public const int WORK_STAIR_MIN_WIDTH_ABOVE_GROUND_FLOOR = 1100;            //办公建筑非首层疏散楼梯的净宽
        public const int WORK_AISLE_MIN_WIDTH_HIGH_LEVEL_GROUND_FLOOR = 1300;       //高层建筑内首层疏散走道净宽
        public const int WORK_AISLE_MIN_WIDTH_ABOVE_GROUND_FLOOR = 1100;            //非首层疏散走道净宽
        public const int WORK_DOOR_MIN_WIDTH_HIGH_LEVEL_GROUND_FLOOR = 1200;			//高层建筑内首层疏散门、首层疏散外门净宽度不应小于1．20m
        public const int WORK_DOOR_MIN_WIDTH_ABOVE_GROUND_FLOOR = 900;                //疏散门和安全出口的净宽度不应小于0．90m
        public const int WORK_FRONT_ROOM_MIN_WIDTH = 2400;                          //办公建筑前室短边不应小于2.4m
        /// <summary>
        /// The office indoor distance is 22000 mm, not the 20000 of the general static field above.
        /// </summary>
        public const int WORK_EVACUATION_MAX_DISTANCE = 22000;                      //办公建筑房间内任一点至直通疏散走道最大长度

        public const int WORK_EVACUATION_MAX_DISTANCE_TWOEXPORTS = 40000;             //公共建筑房间直通疏散走道的房间疏散门（位于两个安全出口之间）最大长度
        public const int WORK_EVACUATION_MAX_DISTANCE_ONEEXPORT = 22000;             //公共建筑房间直通疏散走道的房间疏散门（位于袋形走道两侧或尽端）最大长度
        /// <summary>
        /// Office front rooms need 6000000 mm2 (6 m2) each. A shared stair and elevator front room
        /// needs 10000000 mm2, that is 10 m2, against 6 m2 for homes.
        /// </summary>
        public const int WORK_STAIR_FRONT_ROOM_MIN_AREA = 6000000;                                //防烟楼梯间前室的使用面积不应小于6m
        public const int WORK_ELEVATOR_FRONT_ROOM_MIN_AREA = 6000000;                             //消防电梯前室的使用面积不应小于6m
        public const int WORK_COMMON_FRONT_ROOM_MIN_AREA = 10000000;                              //防烟楼梯间前室与消防电梯间前室合用时，合用前室的使用面积不应小于10m

        /// <summary>
        /// Office texts speak of public buildings in general, and all but the front-room text match
        /// the commercial texts word for word.
        /// </summary>
        public const string WORK_STAIR_MIN_WIDTH_HIGH_LEVEL_GROUND_FLOOR_STANDARD = "高层公共建筑内首层疏散楼梯的净宽度不应小于1．20m";
        public const string WORK_STAIR_MIN_WIDTH_ABOVE_GROUND_FLOOR_STANDARD = "公共建筑内疏散楼梯的净宽度不应小于1．10m";
        public const string WORK_AISLE_MIN_WIDTH_HIGH_LEVEL_GROUND_FLOOR_STANDARD = "高层公共建筑内首层疏散走道的净宽度不应小于1．30m";
        public const string WORK_AISLE_MIN_WIDTH_ABOVE_GROUND_FLOOR_STANDARD = "公共建筑内疏散走道的净宽度不应小于1．10m";
        public const string WORK_DOOR_MIN_WIDTH_HIGH_LEVEL_GROUND_FLOOR_STANDARD = "高层公共建筑内首层疏散门、首层疏散外门净宽度不应小于1．20m";
        public const string WORK_DOOR_MIN_WIDTH_ABOVE_GROUND_FLOOR_STANDARD = "公共建筑内疏散门和安全出口的净宽度不应小于0．90m";
        public const string WORK_FRONT_ROOM_MIN_WIDTH_STANDARD = "办公建筑前室短边不应小于 2.4m。";
        public const string WORK_EVACUATION_MAX_DISTANCE_STANDARD = "公共建筑房间内任一点至房间直通疏散走道的疏散门的直线距离不应大于22m";
        public const string WORK_EVACUATION_MAX_DISTANCE_TWOEXPORTS_STANDARD = "公共建筑直通疏散走道的房间疏散门（位于两个安全出口之间）至最近安全出口的直线距离不应大于40m";
        public const string WORK_EVACUATION_MAX_DISTANCE_ONEEXPORT_STANDARD = "公共建筑直通疏散走道的房间疏散门（位于袋形走道两侧或尽端）至最近安全出口的直线距离不应大于22m";
        public const string WORK_STAIR_FRONT_ROOM_MIN_AREA_STANDARD = "防烟楼梯间前室的使用面积不应小于6．0m2";
        public const string WORK_ELEVATOR_FRONT_ROOM_MIN_AREA_STANDARD = "消防电梯前室的使用面积不应小于6.0m2";
        public const string WORK_COMMON_FRONT_ROOM_MIN_AREA_STANDARD = "公共建筑防烟楼梯间前室与消防电梯间前室合用时，合用前室的使用面积不应小于10．0m2";

		/// <summary>
		/// Commercial numbers repeat the office numbers one for one, but they are separate
		/// constants, so changing one set leaves the other unchanged.
		/// </summary>
		public const int BUSINESS_STAIR_MIN_WIDTH_HIGH_LEVEL_GROUND_FLOOR = 1200;       //商业建筑高层建筑内首层疏散楼梯的净宽
		public const int BUSINESS_STAIR_MIN_WIDTH_ABOVE_GROUND_FLOOR = 1100;            //商业建筑非首层疏散楼梯的净宽
		public const int BUSINESS_AISLE_MIN_WIDTH_HIGH_LEVEL_GROUND_FLOOR = 1300;       //高层建筑内首层疏散走道净宽
		public const int BUSINESS_AISLE_MIN_WIDTH_ABOVE_GROUND_FLOOR = 1100;            //非首层疏散走道净宽
		public const int BUSINESS_DOOR_MIN_WIDTH_HIGH_LEVEL_GROUND_FLOOR = 1200;			//高层建筑内首层疏散门、首层疏散外门净宽度不应小于1．20m
		public const int BUSINESS_DOOR_MIN_WIDTH_ABOVE_GROUND_FLOOR = 900;                //疏散门和安全出口的净宽度不应小于0．90m
		public const int BUSINESS_FRONT_ROOM_MIN_WIDTH = 2400;                          //商业建筑前室短边不应小于2.4m
		public const int BUSINESS_EVACUATION_MAX_DISTANCE = 22000;                      //商业建筑房间内任一点至直通疏散走道最大长度

        /// <summary>
        /// A door between two exits may be 40000 mm from the nearest exit, and one on a dead-end
        /// corridor 22000 mm.
        /// </summary>
        public const int BUSINESS_EVACUATION_MAX_DISTANCE_TWOEXPORTS = 40000;             //商业建筑房间直通疏散走道的房间疏散门（位于两个安全出口之间）最大长度
        public const int BUSINESS_EVACUATION_MAX_DISTANCE_ONEEXPORT = 22000;             //商业建筑房间直通疏散走道的房间疏散门（位于袋形走道两侧或尽端）最大长度
        public const int BUSINESS_STAIR_FRONT_ROOM_MIN_AREA = 6000000;                                //防烟楼梯间前室的使用面积不应小于6m
        public const int BUSINESS_ELEVATOR_FRONT_ROOM_MIN_AREA = 6000000;                             //消防电梯前室的使用面积不应小于6m
        public const int BUSINESS_COMMON_FRONT_ROOM_MIN_AREA = 10000000;                              //防烟楼梯间前室与消防电梯间前室合用时，合用前室的使用面积不应小于10m

        /// <summary>
        /// The front-room text here says public building where the office version says office
        /// building. The other texts are identical.
        /// </summary>
        public const string BUSINESS_STAIR_MIN_WIDTH_HIGH_LEVEL_GROUND_FLOOR_STANDARD = "高层公共建筑内首层疏散楼梯的净宽度不应小于1．20m";
        public const string BUSINESS_STAIR_MIN_WIDTH_ABOVE_GROUND_FLOOR_STANDARD = "公共建筑内疏散楼梯的净宽度不应小于1．10m";
        public const string BUSINESS_AISLE_MIN_WIDTH_HIGH_LEVEL_GROUND_FLOOR_STANDARD = "高层公共建筑内首层疏散走道的净宽度不应小于1．30m";
        public const string BUSINESS_AISLE_MIN_WIDTH_ABOVE_GROUND_FLOOR_STANDARD = "公共建筑内疏散走道的净宽度不应小于1．10m";
        public const string BUSINESS_DOOR_MIN_WIDTH_HIGH_LEVEL_GROUND_FLOOR_STANDARD = "高层公共建筑内首层疏散门、首层疏散外门净宽度不应小于1．20m";
        public const string BUSINESS_DOOR_MIN_WIDTH_ABOVE_GROUND_FLOOR_STANDARD = "公共建筑内疏散门和安全出口的净宽度不应小于0．90m";
        public const string BUSINESS_FRONT_ROOM_MIN_WIDTH_STANDARD = "公共建筑前室短边不应小于2.4m。";
        public const string BUSINESS_EVACUATION_MAX_DISTANCE_STANDARD = "公共建筑房间内任一点至房间直通疏散走道的疏散门的直线距离不应大于22m";
        public const string BUSINESS_EVACUATION_MAX_DISTANCE_TWOEXPORTS_STANDARD = "公共建筑直通疏散走道的房间疏散门（位于两个安全出口之间）至最近安全出口的直线距离不应大于40m";
        public const string BUSINESS_EVACUATION_MAX_DISTANCE_ONEEXPORT_STANDARD = "公共建筑直通疏散走道的房间疏散门（位于袋形走道两侧或尽端）至最近安全出口的直线距离不应大于22m";
        public const string BUSINESS_STAIR_FRONT_ROOM_MIN_AREA_STANDARD = "防烟楼梯间前室的使用面积不应小于6．0m2";
        public const string BUSINESS_ELEVATOR_FRONT_ROOM_MIN_AREA_STANDARD = "消防电梯前室的使用面积不应小于6.0m2";
        public const string BUSINESS_COMMON_FRONT_ROOM_MIN_AREA_STANDARD = "公共建筑防烟楼梯间前室与消防电梯间前室合用时，合用前室的使用面积不应小于10．0m2";
	}
}
