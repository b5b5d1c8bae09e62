/*
 * Runs one structure check on a DWG drawing shown in an embedded CAD control, and also reopens
 * drawings that were saved with results. After a file opens, a left click starts command 0, and
 * commandNotice handles it: it erases everything outside the box, explodes blocks, asks for
 * settings and pre-processes layers. beginCheck then builds engine input, runs RunCheck on a
 * worker task and posts the result through SubmitDataToServer. A valid reply is written into the
 * drawing's user data and uploaded when SaveRoute is set, then showResult frames each item. Much
 * of the state lives in static Commons and Fabric members shared with the recognition code.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using AxMxDrawXLib;
using ElviTia;
using GalriVia.App.BLL;
using GalriVia.App.CAD;
using GalriVia.App.Common;
using GalriVia.App.Model.Structure;
using GalriVia.App.Service;
using GalriVia.App.Views.Pop;
using GalriVia.CM.Data.EngineInPut;
using GalriVia.CM.Data.EngineOutPut;
using GalriVia.Common;
using GalriVia.EngineControl;
using GalriVia.MD.Control.OutData.Structure;
using Newtonsoft.Json;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.App.Views.Structure
{
    /// <summary>
    /// 结构审查窗口（一张图）：梁平法施工图强条审查（梁挠度，skuId 10），也是审查记录里强条审查的查看窗口；
    /// 梁截面、板配筋、强柱弱梁、剪力墙是它的子类，各自给出 skuId、审查节点、设置框、检查类与应答模型。
    /// 流程同梁配筋校对：加载 -> 查权限 -> 打开图纸（powerCode == 200）-> 框选 -> 设置 -> 识别与检查 -> 提交 -> 结果
    /// </summary>
    public partial class StructureCheckView : Controls.BaseClass
    {
        /// <summary>
        /// Created in LoadAxMxDrawX and also assigned to static Fabric and MxOperation fields, so
        /// the recognition and drawing helpers act on this window's control.
        /// </summary>
        private AxMxDrawX axMxDrawX;
        /// <summary>
        /// First corner of the selection rectangle, captured by mouseEvent and read by
        /// commandNotice when command 0 fires.
        /// </summary>
        private Point mouseLeftButtonDownPoint;
        /// <summary>
        /// The drawn selection rectangle. The erase loop skips it by handle, and clearMask removes
        /// it before layer pre-processing and on each reload.
        /// </summary>
        private MxDrawEntity mxDrawMask;
        private readonly Progress progressBarView = new Progress();

        private string fileName = string.Empty;
        private string orignalFilePath = string.Empty;
        private string historyFileURL = string.Empty;
        /// <summary>
        /// isSelect, isResultStep and isNeedListen gate mouseEvent. A click starts a selection only
        /// while listening, before a selection is finished and before results are shown. loadFile
        /// resets all three.
        /// </summary>
        private bool isSelect = false;
        private bool isResultStep = false;
        private bool isNeedListen = true;
        /// <summary>
        /// Check id from the accepted answer; backUpFile sends it to tie the uploaded drawing to
        /// its check.
        /// </summary>
        private int checkedId = 0;
        /// <summary>设置框里的审查参数，随审查数据一起提交</summary>
        protected NameValueCollection settingValues = new NameValueCollection();
        private List<StructureCheckItem> resultList = new List<StructureCheckItem>();
        /// <summary>
        /// Largest string length written to one user-data entry. writeResultData splits longer
        /// replies into several entries.
        /// </summary>
        private const int maxData = 62000;

        public StructureCheckView()
        {
            InitializeComponent();
            // The title comes from the virtual CheckTitle, so a subclass override already applies
            // here.
            Title = CheckTitle;
        }

        /// <summary>审查记录：打开保存了审查结果的图纸</summary>
        public StructureCheckView(UserInfo userInfo, string fileURL, string name) : this()
        {
            // The URL is only stored here. windowLoaded downloads and opens it once the control
            // exists.
            this.historyFileURL = fileURL;
            this.fileName = name;
        }

        #region 各审查的参数（子类改写）

        protected virtual string CheckTitle => "梁平法施工图强条审查";
        protected override int SkuId => 10;
        protected virtual XZ_ENodes CheckNode => XZ_ENodes.Beam;
        /// <summary>提交审查数据的接口</summary>
        protected virtual string CheckRoute => "/api/v3.4.8/check/liangqiangtiao/build.php";
        /// <summary>保存审查记录（上传的图纸）的接口；没有审查记录的审查为 null</summary>
        protected virtual string SaveRoute => "/api/v3.4.8/check/liangqiangtiao/save/handle";
        /// <summary>审查结果写入图纸扩展数据的名字</summary>
        protected virtual string ResultDataName => "xzstlqt";

        /// <summary>设置框：确定时把参数写入 settingValues</summary>
        protected virtual bool OpenSetting()
        {
            var setting = new LiangQTSetting();
            setting.Owner = this;
            setting.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            if (setting.ShowDialog() != true)
                return false;
            // These keys are appended to settingValues, which commandNotice clears before each
            // call. SubmitDataToServer adds all of them to the post.
            settingValues.Add("hntbh", setting.hntbh);
            settingValues.Add("kzdj", setting.kzdj);
            settingValues.Add("qsgj", setting.qsgj);
            settingValues.Add("qsjm", setting.qsjm);
            return true;
        }

        /// <summary>识别并运行检查类，返回提交的数据；没有检查类的审查返回 null</summary>
        protected virtual string RunCheck(EGInData engineInPutData, int meter, int step, string tip)
        {
            var outData = new XZBeamModelData();
            // The caller's progress span is split in half, with recognition first and the check
            // second. With meter 3 and step 80, they report from 3 and from 43, over 40 each.
            new Recognition(engineInPutData, outData).DoRecognition(meter, step / 2, tip);
            var check = new StructureBeamCheck(outData);
            check.Start(meter + step / 2, step / 2, tip);
            return check.postData;
        }

        protected virtual StructureCheckAnswer ReadAnswer(string json)
        {
            return StructureCheckAnswer.ReadLQT(json);
        }

        #endregion

        private void windowLoaded(object sender, RoutedEventArgs e)
        {
            // The handler is called from the worker thread while RunCheck runs, hence the
            // Dispatcher in SetProgressBarValue. windowClosed removes it so reports no longer
            // reach a closed window.
            Fabric.SetProgessBar += SetProgressBarValue;
            // The recognition and layer code reads these static values, so they must be set before
            // any drawing is processed.
            Commons.CurSubject = XZ_ESubject.Plate;
            Commons.CurNode = CheckNode;
            Commons.ChartOrderNumber = XZ_ChartOrderNumber.First;
            Fabric.IsComputeBookChartStep = false;
            LoadAxMxDrawX();
            readUserFont();
            // Power is checked before a history drawing opens. openFile, mouseEvent and beginCheck
            // test powerCode again later.
            CheckUserPowerInfo();
            if (!string.IsNullOrEmpty(historyFileURL))
                openHistoryFile(historyFileURL);
        }

        private void windowClosed(object sender, EventArgs e)
        {
            Fabric.SetProgessBar -= SetProgressBarValue;
        }

        private void SetProgressBarValue(string text, int meter, int panelLen = 0)
        {
            // Invoke runs the update on the UI thread and waits for it. A null or empty text keeps
            // the current label.
            Dispatcher.Invoke(new Action(() =>
            {
                progressBarView.SetProgressBarValue(meter);
                if (!string.IsNullOrEmpty(text))
                    progressBarView.SetProgressBarText(text);
            }));
        }

        private void LoadAxMxDrawX()
        {
            // The control is placed in the host between BeginInit and EndInit. Only then does
            // OCXUI initialize it and the window wire up the three events it relies on.
            axMxDrawX = new AxMxDrawX();
            ((ISupportInitialize)axMxDrawX).BeginInit();
            Grid_windowsFormHost.Child = axMxDrawX;
            ((ISupportInitialize)axMxDrawX).EndInit();
            OCXUI.InitAxMxDrawX(ref axMxDrawX);
            GalriVia.MX.Library.MxOperation.axMxDrawX1 = axMxDrawX;
            Fabric.axMxDrawX1 = axMxDrawX;
            Fabric.axMxDrawXCurrent = axMxDrawX;
            axMxDrawX.ImplementCommandEvent += commandNotice;
            axMxDrawX.OpenFileComplete += openFileComplete;
            axMxDrawX.MouseEvent += mouseEvent;
        }

        private void openTips(string text)
        {
            tb_tips.Text = text;
            tb_tips.Visibility = Visibility.Visible;
        }

        private void closeTips()
        {
            tb_tips.Visibility = Visibility.Collapsed;
        }

        #region 打开图纸

        private void openFile(object sender, RoutedEventArgs e)
        {
            // Without power code 200 no dialog opens. With 30 or fewer days left, parsePower still
            // runs, but the dialog follows.
            if (powerCode != 200)
            {
                parsePower();
                return;
            }
            if (powerExpDays <= 30)
                parsePower();
            var openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.Title = "请选择" + CheckTitle + "的图纸文件";
            openFileDialog.Filter = "CAD格式文件(*.dwg)|*.dwg";
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                fileName = Path.GetFileName(openFileDialog.FileName);
                loadFile(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Every open, reload and history open passes through here, so it resets the selection,
        /// result and listening state and hides the results panel. A missing path returns with
        /// nothing changed.
        /// </summary>
        private void loadFile(string path)
        {
            if (!File.Exists(path))
                return;
            Pannel_windowsFormHost.Visibility = Visibility.Collapsed;
            Grid_windowsFormHost.Visibility = Visibility.Visible;
            orignalFilePath = path;
            isSelect = false;
            isResultStep = false;
            isNeedListen = true;
            btn_beginCheck.IsEnabled = false;
            Grid_Result.Visibility = Visibility.Collapsed;
            clearMask();
            openTips("正在加载，请稍候...");
            try
            {
                // Errors from the control are logged and reported, and the tips box closes in both
                // cases.
                axMxDrawX.OpenDwgFile(path);
                closeTips();
            }
            catch (Exception ex)
            {
                closeTips();
                ApplicationLogHelper.Error(ex);
                MessageBox.Show("打开文件失败，请尝试以管理员身份启动使用产品，并关闭其它打开此文件的应用程序", "错误提示");
            }
        }

        /// <summary>下载审查记录的图纸到临时目录并打开（结果在图纸扩展数据中，打开完成时读出）</summary>
        private void openHistoryFile(string fileURL)
        {
            string dir = Path.Combine(Path.GetTempPath(), "xzst");
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            // A timestamped name in the temp folder. If the download fails, the error is reported
            // and nothing is opened.
            string path = Path.Combine(dir, DateTime.Now.ToString("yyyyMMddhhmmss") + "_history.dwg");
            try
            {
                using (var wc = new WebClient())
                    wc.DownloadFile(fileURL, path);
            }
            catch (Exception ex)
            {
                ApplicationLogHelper.Error(ex);
                MessageBox.Show("下载审查记录的图纸失败，请检测网络后重试", "错误提示");
                return;
            }
            loadFile(path);
        }

        private void openFileComplete(object sender, EventArgs e)
        {
            axMxDrawX.MakeCurrentOcx();
            axMxDrawX.Cal("ExApp_RotatePaper");
            if (!axMxDrawX.IsModelSpace())
                axMxDrawX.SendStringToExecute("MxLayoutTablSelChange");
            axMxDrawX.UpdateDisplay();
            // When the drawing carries saved result data that parses, the results are shown at
            // once and clicks stop starting selections. Otherwise the user is prompted to select.
            string saved = readResultData();
            if (!string.IsNullOrEmpty(saved))
            {
                StructureCheckAnswer answer = ReadAnswer(saved);
                if (answer != null)
                {
                    isNeedListen = false;
                    showResult(answer, true);
                    return;
                }
            }
            openTips("请在图中框选需要审查的范围（点击左键开始框选）");
        }

        #endregion

        #region 框选

        private void mouseEvent(object sender, _DMxDrawXEvents_MouseEventEvent e)
        {
            if (e.lType != 2 || !isNeedListen || isSelect || isResultStep)
                return;
            // DoCommand(0) raises ImplementCommandEvent with id 0. commandNotice handles it and
            // uses this point as the first corner.
            mouseLeftButtonDownPoint = new Point(e.dX, e.dY);
            // 审查记录打开的图纸也一样：有本审查的权限才能框选
            if (powerCode == 200)
                axMxDrawX.DoCommand(0);
            else
                parsePower();
        }

        private void commandNotice(object sender, _DMxDrawXEvents_ImplementCommandEventEvent e)
        {
            if (e.iCommandId != 0)
                return;
            MxDrawPoint first = new MxDrawPoint();
            first.x = mouseLeftButtonDownPoint.X;
            first.y = mouseLeftButtonDownPoint.Y;
            MxDrawPoint second = new MxDrawPoint();
            // OCXUI asks for the opposite corner; if the pick is cancelled, nothing changes.
            if (!OCXUI.selectAnotherPointForRectangle(ref first, ref second))
                return;
            // Corners less than 5000 drawing units apart are rejected. For example, (0,0) and
            // (3000,3000) are about 4243 apart.
            if (first.DistanceTo(second) < 5000)
            {
                MessageBox.Show("框选的范围太小，请框选一张完整的图纸进行审查", "提示");
                return;
            }
            double minX = Math.Min(first.x, second.x), maxX = Math.Max(first.x, second.x);
            double minY = Math.Min(first.y, second.y), maxY = Math.Max(first.y, second.y);
            // The old rectangle is removed before the new one is drawn, and the view zooms to the
            // box with a margin of 1000.
            clearMask();
            mxDrawMask = OCXUI.drawSelectArea(ref axMxDrawX, first, second);
            OCXUI.zoom(axMxDrawX, minX, minY, maxX, maxY, 1000);
            // 同梁配筋校对的框选：先删除关闭、冻结图层内的图元
            OCXUI.openZeroLayerAndDeleteUnit(ref axMxDrawX);

            // 范围外的图元不参与审查：擦除；范围内的图元定出审查范围
            Commons.m_AXMinX = double.MaxValue;
            Commons.m_AXMinY = double.MaxValue;
            Commons.m_AXMaxX = double.MinValue;
            Commons.m_AXMaxY = double.MinValue;
            // The extents start inverted so the first kept entity sets them. Afterwards they hold
            // the union of the kept entities' bounding boxes.
            int inside = 0;
            var set = new MxDrawSelectionSet();
            set.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, null);
            for (int i = 0; i < set.Count; i++)
            {
                MxDrawEntity ent = set.Item(i);
                if (mxDrawMask != null && ent.handle == mxDrawMask.handle)
                    continue;
                MxDrawPoint minPoint, maxPoint;
                ent.GetBoundingBox(out minPoint, out maxPoint);
                // An entity is kept only if it is visible and its whole bounding box lies inside
                // the rectangle. An entity crossing the edge is erased too: a line from x 0 to 600
                // is erased when the box spans 100 to 500.
                if (!ent.Visible || minPoint == null || maxPoint == null || minPoint.x < minX || maxPoint.x > maxX || minPoint.y < minY || maxPoint.y > maxY)
                {
                    ent.Erase();
                    continue;
                }
                inside++;
                Commons.m_AXMinX = Math.Min(Commons.m_AXMinX, minPoint.x);
                Commons.m_AXMinY = Math.Min(Commons.m_AXMinY, minPoint.y);
                Commons.m_AXMaxX = Math.Max(Commons.m_AXMaxX, maxPoint.x);
                Commons.m_AXMaxY = Math.Max(Commons.m_AXMaxY, maxPoint.y);
            }
            axMxDrawX.UpdateDisplay();
            // Fewer than 10 kept entities rejects the selection. Reloading the original file
            // brings back the erased entities.
            if (inside < 10)
            {
                MessageBox.Show("框选的内容太少，请框选一张完整的图纸进行审查", "提示");
                loadFile(orignalFilePath);
                return;
            }
            // If the user declines to continue after the warning about unreadable content, the
            // original file is reloaded.
            if (OCXUI.hasTianZhenObject(axMxDrawX) && MessageBox.Show($"检测到天正内容，由于天正数据为加密格式无法正常读取，建议将图纸转为T3格式后再审查，继续审查可能导致审查结果不准确，是否需要继续？", "警告",
                MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                loadFile(orignalFilePath);
                return;
            }
            try
            {
                // If exploding fails, the partly exploded drawing is replaced by reloading the
                // original.
                explodeEntities();
            }
            catch (Exception ex)
            {
                ApplicationLogHelper.Error(ex);
                MessageBox.Show("处理图块、代理实体或多义线时遇到错误，请按照以下提示，选择任意一种方式进行修复：\n1、关闭小智审图并退出杀毒软件，以管理员身份运行安装目录下的Reg.Bat文件\n2、卸载小智审图并退出杀毒软件，然后重新安装小智审图最新版本\n\n如通过以上措施仍不能修复，请在小智审图公众号或官方群内联系客服获取支持", "错误提示");
                loadFile(orignalFilePath);
                return;
            }
            // Cleared first because NameValueCollection.Add joins repeated keys, so values from an
            // earlier selection would mix with new ones.
            settingValues.Clear();
            // Cancelling the settings dialog reloads the original file, so the cut-down drawing
            // does not stay open.
            if (!OpenSetting())
            {
                loadFile(orignalFilePath);
                return;
            }
            // Once set, further clicks stop starting selections until loadFile resets the flag.
            isSelect = true;
            try
            {
                clearMask();
                axMxDrawX.Cal("Mx_ClearUndoData");
                // PretreatmentLayer 只处理自己的节点：按梁配筋校对的节点清洗，之后换回本审查的节点
                Commons.CurNode = XZ_ENodes.BookChart;
                new PretreatmentLayer().Start(0);
            }
            catch (Exception ex)
            {
                ApplicationLogHelper.Error(ex);
                MessageBox.Show("处理图纸遇到异常，可能是CAD支持功能异常，请重新安装后再试", "错误提示");
                return;
            }
            finally
            {
                // Restored in finally, so the node of this check is back in place even when
                // pre-processing throws.
                Commons.CurNode = CheckNode;
            }
            // The start button is enabled only here, after a selection has passed every step.
            btn_beginCheck.IsEnabled = true;
            openTips("框选完成，点击【开始审查】");
        }

        /// <summary>炸开图块（含 设置 里参照路径下的外部参照）、代理实体与多义线，同梁配筋校对</summary>
        private void explodeEntities()
        {
            // Each pass selects the whole drawing again, so any entities an earlier pass adds are
            // seen by the later passes.
            string[] paths = Win.getRefrence().ToArray();
            foreach (MxDrawEntity ent in allEntities())
                if (ent is MxDrawBlockReference)
                    OCXUI.explodBlock(ref axMxDrawX, (MxDrawBlockReference)ent, paths);
            foreach (MxDrawEntity ent in allEntities())
                if (ent is MxDrawProxyEntity)
                    OCXUI.explodProxy(ref axMxDrawX, (MxDrawProxyEntity)ent);
            foreach (MxDrawEntity ent in allEntities())
                if (ent is MxDrawPolyline)
                    OCXUI.expodPolyLine(ref axMxDrawX, (MxDrawPolyline)ent);
        }

        private List<MxDrawEntity> allEntities()
        {
            var set = new MxDrawSelectionSet();
            set.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, null);
            var list = new List<MxDrawEntity>();
            for (int i = 0; i < set.Count; i++)
                list.Add(set.Item(i));
            return list;
        }

        private void clearMask()
        {
            if (mxDrawMask == null)
                return;
            mxDrawMask.Erase();
            mxDrawMask = null;
            axMxDrawX.UpdateDisplay();
        }

        #endregion

        #region 审查

        private async void beginCheck(object sender, RoutedEventArgs e)
        {
            // 审查记录打开的图纸也可重新框选审查：同样要有本审查的权限
            if (powerCode != 200)
            {
                parsePower();
                return;
            }
            // Buttons and click listening stay off for the whole run. Afterwards only the open
            // button comes back; the start button waits for a new selection.
            btn_beginCheck.IsEnabled = false;
            btn_openFile.IsEnabled = false;
            isNeedListen = false;
            closeTips();
            Fabric.axMxDrawXCurrent = axMxDrawX;
            axMxDrawX.MakeCurrentOcx();
            string tip = "审查中，";
            progressBarView.Owner = this;
            progressBarView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            progressBarView.ShowInTaskbar = false;
            progressBarView.Show();
            var engineInPutData = new EGInData();
            string postData = null;
            try
            {
                // Engine input is built on the UI thread for progress 1 to 3. Recognition and
                // checking run on a worker; await resumes on the UI thread and rethrows any worker
                // exception into the catch below.
                new OrganizeEngineInData(engineInPutData).Start(1, 3, tip);
                postData = await Task.Factory.StartNew(() => RunCheck(engineInPutData, 3, 80, tip));
            }
            catch (Exception ex)
            {
                ApplicationLogHelper.Error(ex);
                progressBarView.Hide();
                MessageBox.Show("审查过程遇到错误，请重新打开图纸后再试", "错误提示");
                btn_openFile.IsEnabled = true;
                loadFile(orignalFilePath);
                return;
            }
            progressBarView.Hide();
            btn_openFile.IsEnabled = true;
            // A null from RunCheck means this check has no checker, so nothing is sent.
            if (postData == null)
            {
                MessageBox.Show(CheckTitle + "暂不可用：当前版本没有该审查的识别检查程序", "提示");
                return;
            }
            SubmitDataToServer(postData);
        }

        private void SubmitDataToServer(string postData)
        {
            if (!HttpUtility.LocalConnectionStatus())
            {
                MessageBox.Show("网络异常，无法完成审查，请检测网络后重试", "错误提示");
                return;
            }
            string sku = SkuId.ToString();
            NameValueCollection data = new NameValueCollection();
            data.Add("token", HttpUtility.TOKEN);
            data.Add("version", HttpUtility.APP_VERSION);
            data.Add("device", HttpUtility.GetDevice());
            data.Add("skuId", sku);
            data.Add("fileName", fileName);
            // The settings values go between the fixed fields and the data. The sign covers only
            // token, version, device, file name and sku.
            data.Add(settingValues);
            data.Add("data", postData);
            data.Add("sign", HttpUtility.GetMD5X2(HttpUtility.TOKEN + HttpUtility.APP_VERSION + HttpUtility.GetDevice() + fileName + sku));
            // The check post passes 300000 as its timeout, against 45000 for the later save post.
            string jsonResult = HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + CheckRoute, data, 300000);
            // An empty reply, or a null answer from ReadAnswer, is reported as a network failure.
            StructureCheckAnswer answer = string.IsNullOrWhiteSpace(jsonResult) ? null : ReadAnswer(jsonResult);
            if (answer == null)
            {
                MessageBox.Show("网络异常，无法完成审查，请检测网络后重试", "错误提示");
                return;
            }
            string voidMessage = StructureCheckAnswer.VoidMessage(answer.code);
            if (voidMessage != null)
            {
                MessageBox.Show(voidMessage, "错误提示");
                // Only 1801 also grays the view and opens the renewal popup. Every void code
                // returns before anything is saved or drawn.
                if (answer.code == 1801)
                {
                    addGrayLayer();
                    openScan("过期提醒", "微信扫描二维码可实时续费开通", "续费后关闭产品重新打开即可使用");
                }
                return;
            }
            // Stored before backUpFile, which sends it with the uploaded drawing.
            checkedId = answer.checkId;
            // 先保存、上传，再画结果的框（同梁配筋校对），审查记录里的图纸不会有两遍框
            writeResultData(jsonResult);
            // Without a SaveRoute, the result is still written into the drawing, but nothing is
            // uploaded.
            if (SaveRoute != null)
                backUpFile();
            showResult(answer, false);
        }

        #endregion

        #region 结果

        /// <summary>列出结果，并在图上框出每一条（错误红色、警告橙色）</summary>
        private void showResult(StructureCheckAnswer answer, bool isHistory)
        {
            // While results are shown, this flag stops mouseEvent from starting selections.
            isResultStep = true;
            resultList = answer.items;
            axMxDrawX.MakeCurrentOcx();
            axMxDrawX.LineWidth = 5;
            foreach (StructureCheckItem item in resultList)
            {
                // Items without points stay in the list but get no frame, since bounds would leave
                // the extents at their start values.
                if (item.points.Count == 0)
                    continue;
                axMxDrawX.DrawColor = item.group == "警告" ? System.Drawing.Color.FromArgb(255, 153, 0) : System.Drawing.Color.Red;
                double minX, minY, maxX, maxY;
                bounds(item, out minX, out minY, out maxX, out maxY);
                // Each frame reaches 200 units past the points. Points (0,0) and (100,50) give a
                // frame from (-200,-200) to (300,250).
                double dist = 200;
                axMxDrawX.DrawLine(minX - dist, minY - dist, maxX + dist, minY - dist);
                axMxDrawX.DrawLine(maxX + dist, minY - dist, maxX + dist, maxY + dist);
                axMxDrawX.DrawLine(maxX + dist, maxY + dist, minX - dist, maxY + dist);
                axMxDrawX.DrawLine(minX - dist, maxY + dist, minX - dist, minY - dist);
            }
            // Width goes back to 0 so that later drawing on the control is not wide.
            axMxDrawX.LineWidth = 0;
            axMxDrawX.UpdateDisplay();
            // A copy is bound, so the list box does not share the answer's list.
            lb_result.ItemsSource = new List<StructureCheckItem>(resultList);
            tb_count.Text = "审查结果(" + resultList.Count + ")";
            tb_detail.Text = isHistory ? "已读取图纸中保存的审查结果" : string.Empty;
            Grid_Result.Visibility = Visibility.Visible;
            closeTips();
        }

        private static void bounds(StructureCheckItem item, out double minX, out double minY, out double maxX, out double maxY)
        {
            // Starts inverted so the first point sets every bound. With no points the values stay
            // at the extremes, which is why callers check Count first.
            minX = double.MaxValue; minY = double.MaxValue; maxX = double.MinValue; maxY = double.MinValue;
            foreach (XZPoint p in item.points)
            {
                minX = Math.Min(minX, p.x); minY = Math.Min(minY, p.y);
                maxX = Math.Max(maxX, p.x); maxY = Math.Max(maxY, p.y);
            }
        }

        private void resultSelected(object sender, SelectionChangedEventArgs e)
        {
            StructureCheckItem item = lb_result.SelectedItem as StructureCheckItem;
            if (item == null)
                return;
            if (item.points.Count > 0)
            {
                double minX, minY, maxX, maxY;
                bounds(item, out minX, out minY, out maxX, out maxY);
                // Zooms with a margin of 2500, wider than the 200 of the drawn frame, so the
                // surroundings are visible.
                OCXUI.zoom(axMxDrawX, minX, minY, maxX, maxY, 2500);
            }
            tb_detail.Text = item.group + "：" + item.message;
        }

        /// <summary>审查应答分段写入图纸扩展数据（审查记录打开时读出）</summary>
        private void writeResultData(string json)
        {
            // The chunk count is length divided by 62000, plus one. A 130000-character reply gives
            // chunks of 62000, 62000 and 6000, plus the count entry that readResultData reads
            // first.
            int count = json.Length / maxData + 1;
            OCXUI.writeUserData(axMxDrawX, ResultDataName + "count", count.ToString());
            for (int i = 0; i < count; i++)
                OCXUI.writeUserData(axMxDrawX, ResultDataName + i, json.Substring(i * maxData, Math.Min(maxData, json.Length - i * maxData)));
        }

        private string readResultData()
        {
            // No count entry, or one that is not a number, means no saved result and gives an
            // empty string. Otherwise the numbered entries are joined in order.
            string countStr = OCXUI.readUserData(axMxDrawX, ResultDataName + "count");
            int count;
            if (string.IsNullOrEmpty(countStr) || !int.TryParse(countStr, out count))
                return string.Empty;
            var sb = new StringBuilder();
            for (int i = 0; i < count; i++)
                sb.Append(OCXUI.readUserData(axMxDrawX, ResultDataName + i));
            return sb.ToString();
        }

        /// <summary>另存带结果的图纸，上传，并登记为本次审查的记录</summary>
        private void backUpFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "xzst");
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            // A timestamped temp copy of the drawing. It already holds the result data, but
            // showResult has not drawn the frames yet.
            string path = Path.Combine(dir, DateTime.Now.ToString("yyyyMMddhhmmss") + "_checktmp.dwg");
            try
            {
                // Each failed step returns quietly and exceptions are only logged, so the caller
                // always goes on to show the results.
                if (!axMxDrawX.SaveDwgFile(path))
                    return;
                if (!HttpUtility.LocalConnectionStatus())
                    return;
                UploadRet up;
                using (var wc = new WebClient())
                    up = JsonConvert.DeserializeObject<UploadRet>(Encoding.Default.GetString(wc.UploadFile(HttpUtility.UPLOAD_URL, "POST", path)));
                // The upload reply's errorcode must be -1 before the file is registered. The sign
                // covers token, check id and file URL.
                if (up == null || Convert.ToInt32(up.errorcode) != -1)
                    return;
                NameValueCollection nv = new NameValueCollection();
                nv.Add("token", HttpUtility.TOKEN);
                nv.Add("checkId", checkedId.ToString());
                nv.Add("fileURL", up.file_info);
                nv.Add("sign", HttpUtility.GetMD5X2(HttpUtility.TOKEN + checkedId.ToString() + up.file_info));
                HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + SaveRoute, nv, 45000);
            }
            catch (Exception ex)
            {
                ApplicationLogHelper.Error(ex);
            }
        }

        #endregion
    }
}
