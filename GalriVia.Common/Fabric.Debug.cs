/*
 * Adds process-wide debug switches to the shared Fabric class: a master flag, save flags, a
 * handle-to-line map and, for each traced engine function, an OpenDebug flag paired with a check
 * point. All are plain static fields with no locking. A value set by any caller stays in effect
 * for every later run until someone resets it.
 */
using GalriVia.Common.PublicEntity;

namespace GalriVia.Common
{
    /// <summary>
    /// 调试开关：DebugStatus 总开关；各函数的 OpenDebug 打开该函数的日志与调试图，
    /// CheckPoint 为只追踪落在其上的对象的检查点
    /// </summary>
    public static partial class Fabric
    {
        public static bool DebugStatus = false;
        public static bool DebugStatusText = false;
        /// <summary>把结果保存为调试图纸</summary>
        public static bool DebugSaveFileResult = false;
        /// <summary>显示连接承重构件的拓扑关系</summary>
        public static bool DebugSaveFileShowConnectBearSemantics = false;
        /// <summary>调试时对象句柄 -> 其第一条线</summary>
        public static System.Collections.Generic.Dictionary<string, XZObject> debugObjectHandleToFirstLine = new System.Collections.Generic.Dictionary<string, XZObject>();

        /// <summary>
        /// Each traced function gets two fields, function + name + OpenDebug and function + name +
        /// CheckPoint; a function added here follows the same two-field pattern.
        /// </summary>
        public static bool functionBuildBookCommonMarkNearbyRelationOpenDebug = false;
        /// <summary>
        /// Check points default to (0,0,0). A function whose OpenDebug is set without assigning its
        /// point therefore tracks only objects lying at the origin.
        /// </summary>
        public static XZPoint functionBuildBookCommonMarkNearbyRelationCheckPoint = new XZPoint();
        public static bool functionBuildCommonMarkNearbyRelationOpenDebug = false;
        public static XZPoint functionBuildCommonMarkNearbyRelationCheckPoint = new XZPoint();
        public static bool functionBuildContinuousBeamsOpenDebug = false;
        public static XZPoint functionBuildContinuousBeamsCheckPoint = new XZPoint();
        public static bool functionBuildContinuousBeamsPairOpenDebug = false;
        public static XZPoint functionBuildContinuousBeamsPairCheckPoint = new XZPoint();
        public static bool functionBuildPostDataOpenDebug = false;
        public static XZPoint functionBuildPostDataCheckPoint = new XZPoint();
        public static bool functionBuildRowBeamOpenDebug = false;
        public static XZPoint functionBuildRowBeamCheckPoint = new XZPoint();
        public static bool functionConvertSemanticOpenDebug = false;
        public static XZPoint functionConvertSemanticCheckPoint = new XZPoint();
        public static bool functionGetMarkLineListOpenDebug = false;
        public static XZPoint functionGetMarkLineListCheckPoint = new XZPoint();
        public static bool functionRowBeamSplitCrossOpenDebug = false;
        public static XZPoint functionRowBeamSplitCrossCheckPoint = new XZPoint();
        public static bool functionSetBookTextMarkToBeamOpenDebug = false;
        public static XZPoint functionSetBookTextMarkToBeamCheckPoint = new XZPoint();
        public static bool functionSetConcentratedMarkToBeamOpenDebug = false;
        public static XZPoint functionSetConcentratedMarkToBeamCheckPoint = new XZPoint();
        public static bool functionSetTextMarkToBeamOpenDebug = false;
        public static XZPoint functionSetTextMarkToBeamCheckPoint = new XZPoint();
        /// <summary>
        /// Unlike the pairs above, these three flags have no point of the same name. The only extra
        /// point, functionConvertSemanticCheckBookPoint, is declared after them.
        /// </summary>
        public static bool functionConvertSemanticBookOpenDebug = false;
        public static bool functionRowBeamSplitCrossMainRowBeamOpenDebug = false;
        public static bool functionRowBeamSplitCrossVicRowBeamOpenDebug = false;
        public static XZPoint functionConvertSemanticCheckBookPoint = new XZPoint();
    }
}
