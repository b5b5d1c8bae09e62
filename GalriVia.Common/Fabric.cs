/*
 * Holds the engine's shared state as static fields of Fabric: CAD controls, the current node and
 * subject, maps from objects to their relations, geometry lists, handle maps and tolerances. The
 * UI fills these before calling the engine. When IsComputeBookChartStep is true, the engine reads
 * the Copy collections instead, so those must hold the book-chart data before that step runs. The
 * control fields here are separate from MxOperation's, so setting one does not set the other.
 * Float tolerances widen to double when compared with double distances such as XZPoint.DistanceTo.
 */
using System;
using System.Collections.Generic;
using AxMxDrawXLib;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.Relation;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.Common
{
    /// <summary>进度条回调：提示文字、进度值、附加标志</summary>
    public delegate void SetProgessBarHandler(string tip, int value, int flag = 0);

    /// <summary>
    /// 引擎的全局数据：界面写入的图元、几何与语义及其关系，容差，当前流程节点与专业，CAD 控件
    /// </summary>
    public static partial class Fabric
    {
        #region CAD 控件

        /// <summary>当前审查图纸的控件</summary>
        public static AxMxDrawX axMxDrawX1;
        /// <summary>梁平法图的控件</summary>
        public static AxMxDrawX axMxDrawXBeam;
        /// <summary>计算书图的控件</summary>
        public static AxMxDrawX axMxDrawXBook;

        #endregion

        #region 流程

        /// <summary>
        /// CurNode and CurSubject start at None (0) and stay there until the UI assigns them.
        /// </summary>
        public static XZ_ENodes CurNode = XZ_ENodes.None;
        public static XZ_ESubject CurSubject = XZ_ESubject.None;
        /// <summary>正在处理计算书对比图（此时引擎读取各 Copy 集合）</summary>
        public static bool IsComputeBookChartStep = false;

        /// <summary>进度条；默认把进度写入日志，界面用 += 挂上自己的进度条</summary>
        public static SetProgessBarHandler SetProgessBar = LogProgress;

        /// <summary>
        /// Default target of SetProgessBar. Because += adds to the multicast list, a UI handler
        /// runs alongside this one and logging continues. Assigning with = drops this handler, and
        /// assigning null makes an unguarded call throw. The flag is ignored, so
        /// SetProgessBar("Beams", 40) logs "progress 40 Beams".
        /// </summary>
        private static void LogProgress(string tip, int value, int flag)
        {
            ApplicationLogHelper.Info("progress " + value + " " + tip);
        }

        #endregion

        #region 关系与对象集合

        /// <summary>CAD 图元 -> 与其相关的图元关系</summary>
        public static Dictionary<XZObject, List<XZ_RelationEntity>> element_RelationDic = new Dictionary<XZObject, List<XZ_RelationEntity>>();
        /// <summary>几何图元 -> 与其相关的几何关系</summary>
        public static Dictionary<XZObject, List<XZ_RelationEntity>> geometry_RelationDic = new Dictionary<XZObject, List<XZ_RelationEntity>>();
        /// <summary>语义 -> 与其相关的语义关系</summary>
        public static Dictionary<XZObject, List<XZ_RelationEntity>> semantic_RelationDic = new Dictionary<XZObject, List<XZ_RelationEntity>>();
        /// <summary>计算书对比图的语义关系</summary>
        public static Dictionary<XZObject, List<XZ_RelationEntity>> semantic_RelationDicCopy = new Dictionary<XZObject, List<XZ_RelationEntity>>();

        /// <summary>几何层的所有对象</summary>
        public static List<XZObject> geometryLayerAllObjectList = new List<XZObject>();
        /// <summary>
        /// Each Copy field is a distinct instance from its counterpart, so filling one leaves the
        /// other as it was.
        /// </summary>
        public static List<XZObject> geometryLayerAllObjectListCopy = new List<XZObject>();

        /// <summary>梁几何句柄 -> 其子几何</summary>
        public static Dictionary<string, List<XZObject>> beamGeomHandleToSubGeomList = new Dictionary<string, List<XZObject>>();
        public static Dictionary<string, List<XZObject>> beamGeomHandleToSubGeomListCopy = new Dictionary<string, List<XZObject>>();

        /// <summary>被延长的线句柄 -> 延长后的两端点</summary>
        public static Dictionary<string, List<XZPoint>> extendLineToPointsList = new Dictionary<string, List<XZPoint>>();
        /// <summary>填充边线句柄 -> 填充图案名</summary>
        public static Dictionary<string, string> hatchLineHandleToPatternName = new Dictionary<string, string>();
        /// <summary>填充区域的边界</summary>
        public static List<List<XZPoint>> areaHatch = new List<List<XZPoint>>();

        /// <summary>引擎新建对象的句柄序号</summary>
        public static int maxHandleCount = 0;
        /// <summary>图纸坐标到实际坐标的偏移</summary>
        public static XZPoint realOffsetPoint = new XZPoint();

        #endregion

        #region 容差

        /// <summary>两点视为重合的最大距离</summary>
        public static float RepeatPointMaxDistance = 5f;
        /// <summary>比较长度/共线时的容差</summary>
        public static double CompareMaxLength = 10;
        /// <summary>视为相邻的最大距离</summary>
        public static float NearMaxDistance = 200f;
        /// <summary>平行线视为相关的最大垂直距离</summary>
        public static float VerticalMaxDistance = 600f;
        /// <summary>梁宽（梁边到所找对象）的最大距离</summary>
        public static double MAX_LIANG_MARGIN = 1000;
        /// <summary>梁端视为接近柱的距离</summary>
        public static double NearZhu = 300;
        /// <summary>图中钢筋标注文字的高度（界面取最大值）</summary>
        public static double TEXT_HEIGHT = 300;
        /// <summary>标注文字找标注线时不检查平行</summary>
        public static bool MarkTextCheckNonParallel = false;

        #endregion

        /// <summary>引擎抛给界面的异常</summary>
        public class MyException : Exception
        {
            /// <summary>
            /// Carries only a message. Catching Fabric.MyException separates engine-raised errors
            /// from other exceptions.
            /// </summary>
            public MyException(string message) : base(message)
            {
            }
        }
    }
}
