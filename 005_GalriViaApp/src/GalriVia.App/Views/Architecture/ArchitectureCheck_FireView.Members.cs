/*
 * Holds the fire-review window's shared state: one CAD control, the file identity, review
 * parameters, error lists, and the dictionaries that tie errors to drawn entities. It also
 * provides helpers that fill the work area, create and hook the control once, and forward progress
 * to a single Progress window. Alongside the window it defines the custom command numbers, a DXF
 * group code, a row class for the result list, and the reply class for the save-file call.
 */
using System.Collections.Generic;
using System.Windows;
using AxMxDrawXLib;
using ElviTia;
using GalriVia.App.CAD;
using GalriVia.App.Common;
using GalriVia.App.Controls;
using GalriVia.App.Model.Structure;
using GalriVia.App.Views.Pop;

namespace GalriVia.App.Views.Architecture
{
    /// <summary>
    /// 消防审查窗口：各部分共用、却没有一个部分声明的窗口数据与方法
    /// </summary>
    public partial class ArchitectureCheck_FireView : BaseClass
    {
        #region CAD 控件
        private AxMxDrawX axMxDrawX;
        private Point mouseLeftButtonDownPoint;
        /// <summary>区域的半透明填充</summary>
        private MxDrawEntity mxDrawMask1;
        private long lineId1 = 0;
        private string lastClearTypeString = string.Empty;
        /// <summary>
        /// The debug flag is read from Commons.DebugStatus once, when the window is constructed.
        /// </summary>
        private bool isDebugStatus = Commons.DebugStatus;
        #endregion

        #region 文件
        private string lastFilePath = string.Empty;
        private string fileInfoForMD5 = string.Empty;
        private int checkedId = 0;
        #endregion

        #region 审查参数与结果
        /// <summary>建筑类别（住宅建筑、办公建筑、商业建筑）</summary>
        private string buildingType = string.Empty;
        /// <summary>建筑分类（一类高层、二类高层、多层）</summary>
        private string buildingGrade = string.Empty;
        private int m_errorID = 1;
        private List<ArchitectureErrorItem> m_AllArchitectureErrorList = new List<ArchitectureErrorItem>();
        private List<ArchitectureErrorItem> m_AllArchitectureUnknowList = new List<ArchitectureErrorItem>();
        private List<ErrorOrWarn> strongStripList = new List<ErrorOrWarn>();
        private List<ErrorOrWarn> warningList = new List<ErrorOrWarn>();
        private Dictionary<string, List<MxDrawEntity>> drawErrorDict = new Dictionary<string, List<MxDrawEntity>>();
        private Dictionary<string, int> drawErrorCountDict = new Dictionary<string, int>();
        /// <summary>错误编号 -> 该错误在图上的标识（默认隐藏，选中时显示）</summary>
        private Dictionary<int, List<MxDrawEntity>> errorId2MxEntityDict = new Dictionary<int, List<MxDrawEntity>>();
        private List<MxDrawEntity> lastVisibleEntityList = new List<MxDrawEntity>();
        private List<ErrorObject> tipsList = new List<ErrorObject>();
        #endregion

        /// <summary>
        /// One Progress instance serves the whole window, and SetProgressBarValue reuses it.
        /// </summary>
        private Progress progressBarView = new Progress();

        /// <summary>
        /// 窗口铺满工作区
        /// </summary>
        private void SetMaxmizeWindow()
        {
            // Uses WorkArea rather than the full screen, so the taskbar area stays uncovered.
            this.Left = SystemParameters.WorkArea.Left;
            this.Top = SystemParameters.WorkArea.Top;
            this.Width = SystemParameters.WorkArea.Width;
            this.Height = SystemParameters.WorkArea.Height;
        }

        /// <summary>
        /// 创建 CAD 组件，放入窗口并初始化
        /// </summary>
        private void InitAxMxDrawX()
        {
            // The control is created, hosted and hooked only once; later calls re-run OCXUI
            // initialisation without adding a second mouse handler.
            if (axMxDrawX == null)
            {
                axMxDrawX = new AxMxDrawX();
                ((System.ComponentModel.ISupportInitialize)axMxDrawX).BeginInit();
                Grid_windowsFormHost.Child = axMxDrawX;
                ((System.ComponentModel.ISupportInitialize)axMxDrawX).EndInit();
                axMxDrawX.MouseEvent += AxMxDrawX_MouseEvent;
            }
            OCXUI.InitAxMxDrawX(ref axMxDrawX);
        }

        private void SetProgressBarValue(string text, int meter, int panelLen = 0)
        {
            // The meter value is always applied; the text is changed only when it is non-empty, so
            // empty text keeps the previous label.
            progressBarView.SetProgressBarValue(meter);
            if (!string.IsNullOrEmpty(text))
                progressBarView.SetProgressBarText(text);
        }
    }

    /// <summary>
    /// CAD 组件自定义命令（DoCommand 的编号）
    /// </summary>
    public enum CommandEx : short
    {
        DeleteAsRectangle = 2,
        PickBoxObject = 3,
    }

    /// <summary>
    /// 选择集过滤用的 DXF 组码
    /// </summary>
    public enum Hanlder_Code
    {
        /// <summary>实体类型（LINE、TEXT……）</summary>
        DXF_CAD_LX = 0,
    }

    /// <summary>
    /// 审查结果详情列表的一行
    /// </summary>
    public class ErrorObject
    {
        public string ID { get; set; }
        public int Index { get; set; }
        public string Msg1 { get; set; }
        public string MsgAll { get; set; }
        public int errorId { get; set; }
        public Visibility IsVisible { get; set; }
        public Visibility SubVisible { get; set; }
        public double RightWidth { get; set; }
        public double TextWidth { get; set; }
        public Thickness item_border { get; set; }
        public Thickness item_borderSub { get; set; }
        public Thickness item_borderSubButtom { get; set; }
    }

    /// <summary>
    /// 保存文件接口的返回
    /// </summary>
    public class UpdateFileRet
    {
        public int errorcode;
    }
}
