/*
 * Process-wide static state shared between the client's preprocessing and the engine. It holds the
 * hatch-edge lookups and layer visibility filled during cleaning, a search radius for
 * standardisation and the construction class. It also holds switches that save the drawing after
 * particular standardisation steps. Every field is static and writable, so any caller sees, and
 * can change, the values that all the others use.
 */
using System.Collections.Generic;
using GalriVia.Common.PublicEntity;

namespace GalriVia.Common
{
    /// <summary>
    /// 界面预处理（清洗、标准化）写给引擎的数据，以及标准化用的容差和调试开关
    /// </summary>
    public static partial class Fabric
    {
        /// <summary>填充/实心打散成的边线句柄 -> 填充的外轮廓点</summary>
        public static Dictionary<string, List<XZPoint>> hatchLineHandleToPathList = new Dictionary<string, List<XZPoint>>();
        /// <summary>每个填充打散（并与原图重复线合并）后的边线句柄</summary>
        public static List<List<string>> hatchObjecthandleList = new List<List<string>>();
        /// <summary>图层名 -> 图层是否可见（打开且未冻结）</summary>
        public static Dictionary<string, bool> layerVisibe = new Dictionary<string, bool>();
        /// <summary>标准化时查找附近图元的最大距离</summary>
        public static double MAX_PARALLEL_MARGIN = 150;
        /// <summary>施工类别（住宅……）</summary>
        public static string ConstrutionClass = "";

        public static bool DebugSaveFileStandardLayerAfterInitLineAndTextNew = false;
        public static bool DebugSaveFileStandardLayerAfterConnectLine = false;
        public static bool DebugSaveFileStandardLayerAfterBreakAndRemoveInHatchLine = false;
    }
}
