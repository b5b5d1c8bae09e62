/*
 * Hosts an MxDraw ActiveX drawing control inside the WindowsFormsHost wfh and lets the user open a
 * DWG file in it. The constructor creates and initialises the MxDrawApplication COM object from
 * its CLSID and applies settings. It then attaches axMxDrawX1 to the host between BeginInit and
 * EndInit. openFile loads the chosen drawing and runs a rotate command, switches layout when the
 * drawing is not in model space, and only then subscribes the mouse and command handlers. The
 * mouse handler records the clicked point in m_firstX/m_firstY before issuing command 0.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GalriVia.App.Controls;
using System.Windows.Forms.Integration;
using log4net;
using System.IO;
using GalriVia.Common;
using System.Collections.Concurrent;
using ElviTia;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using System.ComponentModel;
using GalriVia.Common.PublicEntity;

namespace GalriVia.App.Views.Architecture
{
    public partial class Architecture_Check : BaseClass
    {
        #region 成员定义

        /// <summary>
        /// Created at field initialisation; it only becomes visible once the constructor assigns it
        /// as wfh.Child.
        /// </summary>
        AxMxDrawXLib.AxMxDrawX axMxDrawX1 = new AxMxDrawXLib.AxMxDrawX();

        /// <summary>
        /// Last point captured by axMxDrawX1_MouseEvent; it stays 0,0 until a matching mouse event
        /// arrives.
        /// </summary>
        private double m_firstX = 0.0, m_firstY = 0.0;

        private double m_xL;
        private double m_yL;
        private double m_xR;
        private double m_yR;

        private ElviTia.MxDrawEntity m_mask;

        private IList<ElviTia.MxDrawEntity> m_ents;

        /// <summary>
        /// 新的实体
        /// </summary>
        private Dictionary<string, ElviTia.MxDrawEntity> m_AllEntsDict = new Dictionary<string, ElviTia.MxDrawEntity>();

        private HashSet<string> m_EntHandleSet = new HashSet<string>();

        /// <summary>
        /// 图层可见性
        /// </summary>
        private Dictionary<string, bool> layerVisibe = new Dictionary<string, bool>();

        #region AX对象的最大最小值边界
        /// <summary>
        /// AX宽度
        /// </summary>
        private double m_AXWidth = 8000;
        /// <summary>
        /// AX高度
        /// </summary>
        private double m_AXHeight = 8000;
        /// <summary>
        /// AX对象的最小点
        /// </summary>
        private XZPoint m_AXMinPoint = new XZPoint();
        private double m_AXMaxY;
        private double m_AXMinY;
        private double m_AXMaxX;
        private double m_AXMinX;

        /// <summary>
        /// AX对象的最大点
        /// </summary>
        private XZPoint m_AXMaxPoint = new XZPoint();
        #endregion

        #region 数据
        private Dictionary<string, List<string>> m_relationEntityNext = new Dictionary<string, List<string>>();
        #endregion
        #region 起点对象和长度对象集合
        /// <summary>
        /// 数据都是起点对象集合
        /// </summary>
        private List<XZObject> xListStartNew = new List<XZObject>();

        /// <summary>
        /// 同上
        /// </summary>
        private List<XZLine> lineLenListNew = new List<XZLine>();
        /// <summary>
        /// 所有要删除的线集合
        /// </summary>
        private HashSet<string> deleteAllLineList = new HashSet<string>();
        /// <summary>
        /// 所有的图层填充的线集合
        /// </summary>
        private HashSet<string> m_SolidHatchLineList = new HashSet<string>();
        /// <summary>
        /// 爆炸图层填充所有的线性内的线集合
        /// </summary>
        private HashSet<string> m_hasFindQiangLine = new HashSet<string>();
        #endregion
        #region 重复直线/重复弧集合
        /// <summary>
        /// 重复直线集合
        /// </summary>
        private Dictionary<string, XZLine> m_RepeateLineList1 = new Dictionary<string, XZLine>();

        /// <summary>
        /// 重复的弧集合
        /// </summary>
        private Dictionary<string, XZObject> m_RepeateArcList1 = new Dictionary<string, XZObject>();
        #endregion


        private int maxHandleCount = 1000;

        #endregion

        public Architecture_Check()
        {
            InitializeComponent();

            this.Loaded += Architecture_Check_Loaded;
            // The COM class is resolved by CLSID. Activator.CreateInstance throws if the class is
            // not registered, and this call is outside the try block, so such a failure ends the
            // constructor.
            System.Guid clsid = new System.Guid("4FF8F5E1-8D85-45CC-B58E-BE1CF4A5C3EC");
            Type mType = null;
            mType = Type.GetTypeFromCLSID(clsid);
            ElviTia.MxDrawApplication mxApp = (ElviTia.MxDrawApplication)Activator.CreateInstance(mType);

            // The application object is initialised before Iniset so that the options below are
            // applied to an initialised control.
            mxApp.InitMxDrawOcx(@"", "Example Software Co.", "Example Review", "00000000000", "YOUR_MXDRAW_LICENSE_KEY");

            // Turns on undo and sets the cursor width to 10.
            mxApp.Iniset("EnableUndo=Y,CursorWidth=10");
            this.InitializeComponent();

            // BeginInit/EndInit bracket the hosting step as ISupportInitialize requires. A failure
            // here is only logged, so the window still opens without a working drawing control.
            try
            {
                ((System.ComponentModel.ISupportInitialize)(this.axMxDrawX1)).BeginInit();
                this.wfh.Child = this.axMxDrawX1;
                ((System.ComponentModel.ISupportInitialize)(this.axMxDrawX1)).EndInit();
            }
            catch (Exception ex)
            {
                ApplicationLogHelper.Error(ex);

            }

            this.axMxDrawX1.OpenFileComplete += axMxDrawX1_OpenFileComplete;

        }
        #region 事件处理

        /// <summary>
        /// 文件打开结束
        /// </summary>
        private void axMxDrawX1_OpenFileComplete(object sender, EventArgs e)
        {
        }

        private void Architecture_Check_Loaded(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        private void btn_openfile_Click(object sender, RoutedEventArgs e)
        {
            this.openFile();
        }

        private void openFile()
        {
            System.Windows.Forms.OpenFileDialog fdlg = new System.Windows.Forms.OpenFileDialog();
            fdlg.Multiselect = false;
            fdlg.Title = "请选择文件";
            fdlg.Filter = "dwg文件(*.dwg)|*.dwg";
            // If the dialog is cancelled, nothing is opened and no handlers are subscribed.
            if (fdlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string filePath = fdlg.FileName;

                string fileName = Path.GetFileName(filePath);
                // ImplementCommandEvent handlers go through ConSet.ClearAllEvents before the
                // subscription further down is added again.
                ConSet.ClearAllEvents(axMxDrawX1, "ImplementCommandEvent");
                this.axMxDrawX1.OpenDwgFile(filePath);

                // Cal runs the named command against the drawing just opened, so it must follow
                // OpenDwgFile.
                axMxDrawX1.Cal("ExApp_RotatePaper");
                // The layout-tab command string is sent only when the opened drawing is not
                // showing model space.
                if (!this.axMxDrawX1.IsModelSpace()) { this.axMxDrawX1.SendStringToExecute("MxLayoutTablSelChange"); }

                // Mouse and command handlers are attached only after a file has been opened, so
                // clicks before the first open do not reach this class.
                axMxDrawX1.MouseEvent += axMxDrawX1_MouseEvent;    //鼠标事件
                axMxDrawX1.ImplementCommandEvent += axMxDrawX1_ImplementCommandEvent;
            }
        }

        private void axMxDrawX1_ImplementCommandEvent(object sender, AxMxDrawXLib._DMxDrawXEvents_ImplementCommandEventEvent e)
        {

        }


        /// <summary>
        /// 鼠标事件
        /// </summary>
        private void axMxDrawX1_MouseEvent(object sender, AxMxDrawXLib._DMxDrawXEvents_MouseEventEvent e)
        {
            // Only events whose lType is 2 are handled; every other mouse event type is ignored.
            if (e.lType == 2)
            {
                // The coordinates are saved before DoCommand(0), so whatever that command runs can
                // read the new point from m_firstX/m_firstY.
                this.m_firstX = e.dX;
                this.m_firstY = e.dY;

                this.axMxDrawX1.DoCommand(0);
            }
        }
    }
}
