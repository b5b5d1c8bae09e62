/*
 * Static global state for the client. The flow node, subject, debug switches and main-drawing
 * hatch data are properties that forward to Fabric, so the UI and the engine read and write the
 * same values. The second and third drawings' hatch and dashed-line data, the font map and the
 * per-control drawing extents are plain fields kept only here. API_ROOT is read lazily from
 * layer.ini under HttpUtility.INI_PATH. DebugLogHelper wraps a log4net logger, Win wraps shell and
 * file-dialog calls, and CommonVar forwards the progress callback to Fabric.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GalriVia.Common;
using log4net;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.App.Common
{
    /// <summary>
    /// 界面的全局数据。流程节点、调试开关与填充数据和引擎共用（读写的就是 Fabric 的同名数据）；
    /// 第二、三张图的填充与虚线数据、各控件的图纸范围只在界面
    /// </summary>
    public static class Commons
    {
        /// <summary>
        /// These properties store nothing themselves; assigning one here changes the value Fabric,
        /// and therefore the engine, sees.
        /// </summary>
        public static XZ_ENodes CurNode { get => Fabric.CurNode; set => Fabric.CurNode = value; }
        public static XZ_ESubject CurSubject { get => Fabric.CurSubject; set => Fabric.CurSubject = value; }
        public static bool IsComputeBookChartStep { get => Fabric.IsComputeBookChartStep; set => Fabric.IsComputeBookChartStep = value; }
        public static string ConstrutionClass { get => Fabric.ConstrutionClass; set => Fabric.ConstrutionClass = value; }
        /// <summary>
        /// Unlike the forwarded properties above, ChartOrderNumber is a field kept only in this
        /// class, starting at First.
        /// </summary>
        public static XZ_ChartOrderNumber ChartOrderNumber = XZ_ChartOrderNumber.First;
        /// <summary>板：审查附加筋</summary>
        public static bool Ban_LocakMarkToAdd = false;

        #region 调试

        public static bool DebugStatus { get => Fabric.DebugStatus; set => Fabric.DebugStatus = value; }
        public static bool functionBuildPostDataOpenDebug { get => Fabric.functionBuildPostDataOpenDebug; set => Fabric.functionBuildPostDataOpenDebug = value; }
        public static XZPoint functionBuildPostDataCheckPoint { get => Fabric.functionBuildPostDataCheckPoint; set => Fabric.functionBuildPostDataCheckPoint = value; }
        public static bool functionBuildContinuousBeamsPairOpenDebug { get => Fabric.functionBuildContinuousBeamsPairOpenDebug; set => Fabric.functionBuildContinuousBeamsPairOpenDebug = value; }
        public static XZPoint functionBuildContinuousBeamsPairCheckPoint { get => Fabric.functionBuildContinuousBeamsPairCheckPoint; set => Fabric.functionBuildContinuousBeamsPairCheckPoint = value; }
        /// <summary>
        /// The wall–pillar debug switch and check point are local fields, unlike the post and beam
        /// debug entries above, which forward to Fabric.
        /// </summary>
        public static bool functionBuildWallPillarPairOpenDebug = false;
        public static XZPoint functionBuildWallPillarPairCheckPoint = new XZPoint();
        public static List<string> dxf0DebugList = new List<string>();
        public static List<string> typeDebugList = new List<string>();

        #endregion

        #region 清洗的结果：填充边线、虚线（1 主图，2 计算书对比图，3 第三张图）

        /// <summary>填充边线句柄 -> 填充名</summary>
        public static Dictionary<string, string> hatchLineHandleToHatchName { get => Fabric.hatchLineHandleToPatternName; set => Fabric.hatchLineHandleToPatternName = value; }
        /// <summary>填充边线句柄 -> 填充外轮廓</summary>
        public static Dictionary<string, List<XZPoint>> hatchLineHandleToPathList { get => Fabric.hatchLineHandleToPathList; set => Fabric.hatchLineHandleToPathList = value; }
        /// <summary>每个填充的边线句柄</summary>
        public static List<List<string>> hatchObjectLineHandList { get => Fabric.hatchObjecthandleList; set => Fabric.hatchObjecthandleList = value; }
        /// <summary>
        /// The suffixes 2 and 3 hold the calculation-book comparison drawing and the third drawing.
        /// These are separate collections that Fabric does not see, unlike the unsuffixed
        /// main-drawing properties.
        /// </summary>
        public static Dictionary<string, string> hatchLineHandleToHatchName2 = new Dictionary<string, string>();
        public static Dictionary<string, List<XZPoint>> hatchLineHandleToPathList2 = new Dictionary<string, List<XZPoint>>();
        public static List<List<string>> hatchObjectLineHandList2 = new List<List<string>>();
        public static Dictionary<string, string> hatchLineHandleToHatchName3 = new Dictionary<string, string>();
        public static Dictionary<string, List<XZPoint>> hatchLineHandleToPathList3 = new Dictionary<string, List<XZPoint>>();
        public static List<List<string>> hatchObjectLineHandList3 = new List<List<string>>();
        /// <summary>
        /// The dashed-line handle lists for all three drawings, including list 1, are local fields
        /// and are not forwarded to Fabric.
        /// </summary>
        public static List<string> xuLineHandleList1 = new List<string>();
        public static List<string> xuLineHandleList2 = new List<string>();
        public static List<string> xuLineHandleList3 = new List<string>();

        #endregion

        /// <summary>用户字体替换表：字符的 \uXXXX 转义 -> 替换成的文字</summary>
        public static Dictionary<string, string> userFont = new Dictionary<string, string>();
        /// <summary>打散图块、代理对象时给 0 层图元新建图层的序号</summary>
        public static int layerId = 0;

        #region 服务与用户（地址的根取自 layer.ini 的 [Setting] domain）

        /// <summary>
        /// Cache behind API_ROOT; null means layer.ini has not been read yet.
        /// </summary>
        private static string apiRoot;
        /// <summary>服务地址的根：layer.ini 的 [Setting] domain，没有时为默认地址</summary>
        public static string API_ROOT
        {
            get
            {
                // The INI file is read only on the first get. A value assigned through the setter
                // is returned from then on and is never replaced by the file's value.
                if (apiRoot == null)
                {
                    string domain = new Ini(INI_FILE).Read("Setting", "domain");
                    // A missing, empty or whitespace-only domain falls back to DEFAULT_API_ROOT.
                    apiRoot = string.IsNullOrWhiteSpace(domain) ? DEFAULT_API_ROOT : domain;
                }
                return apiRoot;
            }
            set { apiRoot = value; }
        }
        /// <summary>默认服务地址（layer.ini 没有 domain 时）</summary>
        public const string DEFAULT_API_ROOT = "http://www.galrivia-api.example";
        /// <summary>各接口所在的地址（即 API_ROOT）</summary>
        public static string API_URL_2018 { get => API_ROOT; set => API_ROOT = value; }
        /// <summary>配置文件 layer.ini</summary>
        public static string INI_FILE => Path.Combine(HttpUtility.INI_PATH, "layer.ini");
        /// <summary>用户文件（头像等）的目录</summary>
        public static string USER_PATH
        {
            get
            {
                string path = Path.Combine(HttpUtility.INI_PATH, "user");
                // The folder is created on demand, so callers can write into the returned path at
                // once.
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>客户端版本（主、次、修订三段）</summary>
        public static string APP_VERSION = typeof(Commons).Assembly.GetName().Version.ToString(3);
        /// <summary>登录令牌（layer.ini 的 [Setting] token）</summary>
        public static string TOKEN = string.Empty;
        /// <summary>公告地址、QQ 群（服务器的启动配置）</summary>
        public static string NOTICE_URL = string.Empty;
        public static string QQ_GROUP_NUM = string.Empty;
        public static string QQ_GROUP_NAME = string.Empty;
        /// <summary>主窗口隐藏、子窗口打开中</summary>
        public static bool openChildWindow = false;
        /// <summary>启动时清空日志</summary>
        public static bool DebugClearLog = false;
        /// <summary>预处理前选择集的图元数</summary>
        public static int EntityCountPretreatedBefore = 0;

        #endregion

        #region 各控件的图纸范围

        /// <summary>
        /// Drawing extents for each control: no suffix is the main view, _Book the calculation-book
        /// view, and _3 the third view.
        /// </summary>
        public static double m_AXMinX, m_AXMinY, m_AXMaxX, m_AXMaxY;
        public static double m_AXMinX_Book, m_AXMinY_Book, m_AXMaxX_Book, m_AXMaxY_Book;
        public static double m_AXMinX_3, m_AXMinY_3, m_AXMaxX_3, m_AXMaxY_3;

        #endregion
    }

    /// <summary>调试日志（log4net 的 DebugLog 记录器）</summary>
    public static class DebugLogHelper
    {
        /// <summary>
        /// The logger is named DebugLog; where its output goes depends on the log4net
        /// configuration.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("DebugLog");

        public static void Info(string message)
        {
            log.Info(message);
        }

        public static void Error(Exception exception)
        {
            // The message is passed as the log text and the exception as a separate argument, so
            // its stack trace is kept.
            log.Error(exception.Message, exception);
        }
    }

    /// <summary>窗口与文件的辅助</summary>
    public static class Win
    {
        /// <summary>外部参照的查找目录：设置页存入 layer.ini 的 [Setting] Path（逗号分隔）</summary>
        public static List<string> getRefrence()
        {
            // Split keeps empty entries, so a missing key (Read returns an empty string) gives a
            // list holding one empty string, not an empty list.
            return new List<string>(new Ini(Commons.INI_FILE).Read("Setting", "Path").Split(','));
        }

        /// <summary>用默认浏览器打开网址</summary>
        public static void openHelpUrl(string url)
        {
            // With UseShellExecute the shell opens the URL in the default browser.
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }

        /// <summary>选择保存位置：filter 为文件类型，fileName 为默认文件名；取消时为空串</summary>
        public static string openOutFile(string filter, string fileName)
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Filter = filter;
            // RestoreDirectory puts the process's current directory back after the dialog closes.
            dialog.RestoreDirectory = true;
            dialog.FileName = fileName;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                return dialog.FileName;
            return string.Empty;
        }
    }
}

namespace GalriVia.App
{
    /// <summary>界面变量：进度条（与引擎的进度条是同一个回调）</summary>
    public static class CommonVar
    {
        /// <summary>
        /// The getter and setter both go to Fabric, so the handler the UI sets is the same one the
        /// engine calls.
        /// </summary>
        public static SetProgessBarHandler SetProgessBar { get => Fabric.SetProgessBar; set => Fabric.SetProgessBar = value; }
    }
}
