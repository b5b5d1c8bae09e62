/*
 * Declares the state of the beam reinforcement check window: the two drawing controls, the paths
 * of the beam drawing and the calculation book, step flags, check parameters, recognition data and
 * result maps, and two progress bars. The constructors only build the XAML, attach one Checked
 * handler and, for a saved result, store a name and two original paths. Every other field starts
 * from its initializer.
 */
using System.Collections.Generic;
using System.Windows;
using AxMxDrawXLib;
using ElviTia;
using GalriVia.App.BLL;
using GalriVia.App.Service;
using GalriVia.App.Controls;
using GalriVia.App.Model.Structure;
using GalriVia.App.Views.Pop;

namespace GalriVia.App.Views.Structure
{
    /// <summary>
    /// 梁平法施工图配筋校对（梁配筋，skuId 30）：各部分共用、却没有一个部分声明的窗口数据
    /// </summary>
    public partial class StructureCheckView_ComputeBook : BaseClass
    {
        #region CAD 控件（左：梁平法施工图，右：梁配筋计算书）
        /// <summary>
        /// Neither control has an initializer, so both stay null until assigned; isLoadOCX starts
        /// false alongside them.
        /// </summary>
        private AxMxDrawX axMxDrawX;
        private AxMxDrawX axMxDrawX2;
        private bool isLoadOCX = false;
        /// <summary>
        /// Point is a value type, so this starts as (0,0) rather than null.
        /// </summary>
        private Point mouseLeftButtonDownPoint;
        /// <summary>框选范围的半透明遮罩</summary>
        private MxDrawEntity mxDrawMask;
        private MxDrawEntity mxDrawMask2;
        /// <summary>审查结果标记所在的图层</summary>
        private string debugLayer = "xzst_debug";
        #endregion

        #region 文件
        /// <summary>
        /// Every path starts as string.Empty rather than null, so string comparisons and
        /// IsNullOrEmpty checks work before any drawing is opened.
        /// </summary>
        private string fileName = string.Empty;
        private string orignalFilePath = string.Empty;
        private string orignalFilePathJSS = string.Empty;
        private string lastFilePath = string.Empty;
        private string lastFilePathJSS = string.Empty;
        /// <summary>写入图纸扩展数据时每段的最大长度</summary>
        private const int maxData = 62000;
        #endregion

        #region 流程状态
        /// <summary>
        /// All load, select, read-data and step flags start false. isNeedListen and the six isAlert
        /// flags below start true, and both data-sign strings start empty.
        /// </summary>
        private bool isPeijinLoad = false;
        private bool isJssLoad = false;
        private bool isPeijinSelect = false;
        private bool isJssSelect = false;
        private bool isPJTReadData = false;
        private bool isJSSReadData = false;
        private string pjtReadDataSign = string.Empty;
        private string jssReadDataSign = string.Empty;
        private bool isNeedListen = true;
        private bool isDeleteStep = false;
        private bool isSetPoint = false;
        private bool isResultStep = false;
        private bool isAlertSelect = true;
        private bool isAlertSelectPJ = true;
        private bool isAlertSelectJSS = true;
        private bool isAlertLayerClose = true;
        private bool isAlertRectClose = true;
        private bool isAlertResult = true;
        private string lastClearTypeString = string.Empty;
        /// <summary>
        /// Starts with a fixed control name while closeListOCX starts empty, and layerId starts at
        /// 0.
        /// </summary>
        private string lastCloseOCX = "liangpeijin";
        private List<string> closeListOCX = new List<string>();
        private int layerId = 0;
        #endregion

        #region 审查参数与数据
        /// <summary>
        /// Both counters, checkSeconds and checkedId start at 0. checkTextInfo starts with a fixed
        /// prefix text.
        /// </summary>
        private int upNumber = 0;
        private int lowNumber = 0;
        private string defaultGJInfo = string.Empty;
        private string checkTextInfo = "审查中，";
        private long checkSeconds = 0;
        private int checkedId = 0;
        /// <summary>
        /// These collections are created together with the window, so they can be added to without
        /// a null check unless something reassigns them.
        /// </summary>
        private List<int> checkIdList = new List<int>();
        private Dictionary<string, MxDrawEntity> allEntitysDict = new Dictionary<string, MxDrawEntity>();
        private Dictionary<string, MxDrawEntity> allEntitysDict2 = new Dictionary<string, MxDrawEntity>();
        /// <summary>
        /// The pretreatment, check and output objects have no initializer and are null until
        /// assigned.
        /// </summary>
        private PretreatmentLayer pretreate;
        private PretreatmentLayer pretreateBook;
        private StructureBeamCheck structureBeamCheck;
        private StructureBeamBookCheck PuteBookRelation;
        /// <summary>识别结果：梁平法图、计算书对比图</summary>
        private StructureForceCheckOutData beamChartEngineOutData;
        private StructureBookOutData beamBookChartEngineOutData;
        /// <summary>审查出错时上报的两张图的临时副本</summary>
        private string tmpFilePathLPJ = string.Empty;
        private string tmpFilePathJSS = string.Empty;
        /// <summary>人工对齐点（配筋图、计算书）</summary>
        private MxDrawPoint peijinBasicPoint;
        private MxDrawPoint jssBasicPoint;
        private List<long> pjtObject = new List<long>();
        private List<long> jssObject = new List<long>();
        #endregion

        #region 审查结果
        /// <summary>
        /// Result lists and marker maps start empty with each window instance.
        /// </summary>
        private List<ResultItem> upStripList = new List<ResultItem>();
        private List<ResultItem> lowStripList = new List<ResultItem>();
        private List<ResultItem> warningStripList = new List<ResultItem>();
        private Dictionary<string, List<MxDrawEntity>> drawErrorDict = new Dictionary<string, List<MxDrawEntity>>();
        private Dictionary<string, int> drawErrorCountDict = new Dictionary<string, int>();
        private Dictionary<string, MxDrawLine> drawErrorLineDict = new Dictionary<string, MxDrawLine>();
        private Dictionary<string, MxDrawLine> drawErrorLineDict2 = new Dictionary<string, MxDrawLine>();
        /// <summary>配筋图标记 -> 计算书标记</summary>
        private Dictionary<string, string> drawMapLToCB = new Dictionary<string, string>();
        /// <summary>计算书标记 -> 配筋图标记</summary>
        private Dictionary<string, string> drawMapLToCB2 = new Dictionary<string, string>();
        #endregion

        /// <summary>
        /// Both progress bars are created once per window instance, not per check.
        /// </summary>
        private Progress progressBar = new Progress();
        private Progress progressBarView = new Progress();

        /// <summary>
        /// InitializeComponent must come first: it creates rb_deleteAsLayer, which is null before
        /// that call.
        /// </summary>
        public StructureCheckView_ComputeBook()
        {
            InitializeComponent();
            // 默认选中“按图层”之后再挂上，提示在关闭干扰那一步才出现
            rb_deleteAsLayer.Checked += closeLayer;
        }

        /// <summary>
        /// 查看历史审查结果：打开已保存结果的配筋图与计算书
        /// </summary>
        public StructureCheckView_ComputeBook(UserInfo userInfo, string liangFile, string jssFile, string name) : this()
        {
            // This constructor chains through this(), so the XAML and the Checked handler are in
            // place before the name and both original paths are stored. lastFilePath and
            // lastFilePathJSS stay empty here.
            this.fileName = name;
            this.orignalFilePath = liangFile;
            this.orignalFilePathJSS = jssFile;
        }
    }
}
