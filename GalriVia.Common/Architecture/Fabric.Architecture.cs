/*
 * Process-wide mutable settings for the architecture checks: the current drawing control, search
 * distances, a debug flag and the remembered building category and type. Any code can change them,
 * and each change affects all later readers.
 */
using AxMxDrawXLib;

namespace GalriVia.Common
{
    /// <summary>建筑审查（门窗标准化、面积）用的控件、容差和调试开关</summary>
    public static partial class Fabric
    {
        /// <summary>当前审查窗口的 CAD 控件</summary>
        public static AxMxDrawX axMxDrawXCurrent;
        /// <summary>门与墙相连的最大距离</summary>
        public static double SearchConnectDoor = 10;
        /// <summary>门窗找贴靠的墙、窗的最大距离</summary>
        public static double WallSearchNearDistance = 100;
        /// <summary>门窗矩形化时，墙线离门窗外包框的最大距离</summary>
        public static float GeometrySearchNearDistance = 50f;
        /// <summary>
        /// Off by default.
        /// </summary>
        public static bool DebugSaveFileAfterUpdateBayWindowRoom = false;
        /// <summary>建筑审查参数：记住的建筑类别、建筑类型，及是否记住</summary>
        public static string Remember_JZLB = "住宅建筑";
        /// <summary>
        /// Paired with Remember_JZLB. IsRememberedArchitecture starts false.
        /// </summary>
        public static string Remember_JZLX = "二类高层";
        public static bool IsRememberedArchitecture = false;
    }
}
