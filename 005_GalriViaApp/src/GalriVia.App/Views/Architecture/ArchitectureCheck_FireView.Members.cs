using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AxMxDrawXLib;
using ElviTia;
using Newtonsoft.Json;
using GalriVia.App.CAD;
using GalriVia.App.Common;
using GalriVia.App.Controls;
using GalriVia.App.Model.Structure;
using GalriVia.App.Views.Pop;
using HttpUtility = GalriVia.Common.HttpUtility;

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
        private bool isDebugStatus = Commons.DebugStatus;
        #endregion

        #region 权限
        private int powerCode = 404;
        private int powerExpDays = 0;
        private int powerUnbindNum = 0;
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

        private Progress progressBarView = new Progress();

        public ArchitectureCheck_FireView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 窗口铺满工作区
        /// </summary>
        private void SetMaxmizeWindow()
        {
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
            progressBarView.SetProgressBarValue(meter);
            if (!string.IsNullOrEmpty(text))
                progressBarView.SetProgressBarText(text);
        }

        /// <summary>
        /// 检查当前账户权限：没有权限、登录过期或即将到期时按 parsePower 处理
        /// </summary>
        public void CheckUserPowerInfo()
        {
            powerCode = 404;
            QueryUserPower();
            if (powerCode != 200 || powerExpDays <= 30)
                parsePower();
        }

        private void QueryUserPower()
        {
            if (!HttpUtility.LocalConnectionStatus())
                return;
            string Sign = HttpUtility.GetMD5X2(HttpUtility.TOKEN + "30" + HttpUtility.GetDevice());

            NameValueCollection postValues = new NameValueCollection();
            postValues.Add("token", HttpUtility.TOKEN);
            postValues.Add("skuId", "30");
            postValues.Add("device", HttpUtility.GetDevice());
            postValues.Add("sign", Sign);

            var response = HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + HttpUtility.API_SUB_AccountCheckPower, postValues, 45000);
            if (string.IsNullOrWhiteSpace(response))
                return;
            var tempRet = JsonConvert.DeserializeObject<CheckUserPowerInfoRet>(response);
            if (tempRet == null)
                return;

            switch (tempRet.code)
            {
                case 200:
                    TimeSpan t = DateTime.ParseExact(tempRet.data.expireDate, "yyyyMMdd", CultureInfo.CurrentCulture) - DateTime.Now;
                    powerCode = 200;
                    powerExpDays = t.Days;
                    break;
                case 1302:
                    if (tempRet.data.allNode - tempRet.data.useNode > 0)
                        powerCode = 13021;
                    else if (tempRet.data.unbindNumber > 0)
                    {
                        powerCode = 13022;
                        powerUnbindNum = tempRet.data.unbindNumber;
                    }
                    else
                        powerCode = 13023;
                    break;
                default:
                    powerCode = tempRet.code;
                    break;
            }
        }

        private void parsePower()
        {
            if (powerCode == 404)
            {
                MessageBox.Show("网络异常，请检测网络后重试", "错误提示");
                this.Close();
            }
            else if (powerCode == 1101 || powerCode == 1102)     //未登录
            {
                MessageBox.Show("登录信息过期，请重新登录后再试", "错误提示");
                this.Close();
            }
            else if (powerCode == 13021)
            {
                if (MessageBox.Show("你的账号未授权当前设备使用，是否授权该设备使用？", "授权提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    BindMac("0", 30);
                else
                    this.Close();
            }
            else if (powerCode == 13022)
            {
                if (MessageBox.Show(string.Format("当前设备没有使用权限，但你可重新授权给当前设备使用，本月还可重新授权{0}次，是否需要重新授权？", powerUnbindNum), "授权提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    BindMac("1", 30);
                else
                    this.Close();
            }
            else if (powerCode == 13023)
            {
                MessageBox.Show("对不起，当前设备没有使用权限", "错误提示");
                this.Close();
            }
            else if (powerCode == 1501)
            {
                addGrayLayer();
                openScan("过期提醒", "你的账号使用权限已过期", "微信扫描二维码可实时续费开通");
                this.Close();
            }
            else if (powerCode == 200 && powerExpDays <= 30)
            {
                addGrayLayer();
                openScan("特别提醒", string.Format("你的账号权限将于{0}天后到期", powerExpDays), "微信扫描上方二维码在线续费");
            }
            else
            {
                MessageBox.Show(string.Format("验证身份错误，请联系客服，错误码：{0}", powerCode), "错误提示");
                this.Close();
            }
        }

        private void BindMac(string remove, int skuid)
        {
            string title = "提示";
            Dictionary<int, string> dict = new Dictionary<int, string>();
            dict.Add(403, @"登录失败，请检测网络后重试");
            dict.Add(200, @"设备授权成功，你已可以在该设备使用当前功能");
            dict.Add(1101, @"登录信息过期，请重新登录后再试");
            dict.Add(1601, @"你的账号使用权限已过期，请续费后再试");
            dict.Add(1602, @"本月重新授权次数超过限制，请下月再试");
            dict.Add(1603, @"当前设备已授权，无需重新授权");
            dict.Add(1604, @"授权设备数量已使用完，无法完成当前设备授权");
            dict.Add(0, @"登录失败：请联系客服获取帮助，错误码 0001");

            if (!HttpUtility.LocalConnectionStatus())
            {
                MessageBox.Show(dict[403], title);
                this.Close();
                return;
            }
            string Sign = HttpUtility.GetMD5X2(HttpUtility.TOKEN + skuid.ToString() + HttpUtility.GetDevice() + remove);

            NameValueCollection postValues = new NameValueCollection();
            postValues.Add("token", HttpUtility.TOKEN);
            postValues.Add("skuId", skuid.ToString());
            postValues.Add("device", HttpUtility.GetDevice());
            postValues.Add("Isremove", remove);
            postValues.Add("sign", Sign);

            var response = HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + HttpUtility.API_SUB_LiangQiangtiaoBind, postValues, 45000);
            var tempRet = string.IsNullOrWhiteSpace(response) ? null : JsonConvert.DeserializeObject<BindMacRet>(response);
            if (tempRet == null)
            {
                MessageBox.Show(dict[403], title);
                this.Close();
                return;
            }
            if (tempRet.code == 200)
            {
                //重新查询权限，授权后仍无权限则按 parsePower 处理
                powerCode = 404;
                QueryUserPower();
                MessageBox.Show(dict[200], title);
                if (powerCode != 200)
                    parsePower();
                return;
            }
            MessageBox.Show(dict.ContainsKey(tempRet.code) ? dict[tempRet.code] : dict[0], title);
            this.Close();
        }

        // 添加半透明的灰色蒙版
        private void addGrayLayer()
        {
            UIElement currentContent = Content as UIElement;
            Content = null;
            Grid grid = new Grid();
            grid.Children.Add(currentContent);
            grid.Children.Add(new Grid { Background = new SolidColorBrush(Color.FromArgb(100, 0, 0, 0)) });
            Content = grid;
        }

        private void openScan(string title, string textLine1, string textLine2)
        {
            Scan scan = new Scan();
            scan.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            scan.Owner = this;
            if (title != "")
                scan.popTitle.Content = title;
            if (textLine1 != "")
                scan.textLine1.Text = textLine1;
            if (textLine2 != "")
                scan.textLine2.Text = textLine2;
            scan.ShowDialog();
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
