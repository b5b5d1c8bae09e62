/*
 * Drives the beam-reinforcement check window around two CAD controls: the first shows the
 * reinforcement drawing and the second shows the calculation book. Loading the window creates both
 * controls and wires their command, open-complete and mouse events. When a saved review's two
 * paths are set, it downloads those drawings to a temp folder and opens them. Left clicks on
 * either control go through one handler, which uses step flags to choose between marking an
 * alignment point, removing clutter and starting a box selection. After a check, the three result
 * lists are drawn on both drawings, listed in tabs and paired by "@1"/"@2" ids, so selecting an
 * entry zooms both views. initDataAndUI clears the lists, flags and marks and returns the window
 * to step 1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using AxMxDrawXLib;
using ElviTia;
using GalriVia.App.CAD;
using GalriVia.App.Common;
using GalriVia.App.Model.Structure;
using GalriVia.Common;
using GalriVia.MX.Library;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.App.Views.Structure
{
    /// <summary>
    /// 梁配筋校对窗口：各部分都调用、却没有一个部分写出的界面流程（控件加载、鼠标、各步骤的按钮、结果列表与提示）
    /// </summary>
    public partial class StructureCheckView_ComputeBook
    {
        /// <summary>人工对齐点的标记（圆与十字）的半径</summary>
        private const int basicPointMarkWidth = 200;

        private void windowLoaded(object sender, RoutedEventArgs e)
        {
            // windowClosed removes this same handler, so the window stops receiving progress
            // updates after it closes.
            Fabric.SetProgessBar += SetProgressBarValue;
            Commons.CurSubject = XZ_ESubject.Book;
            Commons.CurNode = XZ_ENodes.BookChart;
            // Both controls must exist before the history branch below, because openHistoryFiles
            // loads one drawing into axMxDrawX and the other into axMxDrawX2.
            LoadAxMxDrawX();
            readUserFont();
            CheckUserPowerInfo();
            // 审查记录：打开保存了审查结果的两张图（结果在图纸扩展数据中，打开完成时读出）
            if (!string.IsNullOrEmpty(orignalFilePath) && !string.IsNullOrEmpty(orignalFilePathJSS))
            {
                openHistoryFiles(orignalFilePath, orignalFilePathJSS);
            }
        }

        private void windowClosed(object sender, EventArgs e)
        {
            Fabric.SetProgessBar -= SetProgressBarValue;
        }

        /// <summary>
        /// 建两个 CAD 控件放进窗口，挂上命令、打开完成与鼠标事件
        /// </summary>
        private void LoadAxMxDrawX()
        {
            axMxDrawX = new AxMxDrawX();
            axMxDrawX2 = new AxMxDrawX();
            ((ISupportInitialize)axMxDrawX).BeginInit();
            // Each control is hosted between BeginInit and EndInit, so its initialisation
            // completes only after it has a host.
            Grid_windowsFormHost.Child = axMxDrawX;
            ((ISupportInitialize)axMxDrawX).EndInit();
            ((ISupportInitialize)axMxDrawX2).BeginInit();
            Grid_windowsFormHost2.Child = axMxDrawX2;
            ((ISupportInitialize)axMxDrawX2).EndInit();
            OCXUI.InitAxMxDrawX(ref axMxDrawX);
            OCXUI.InitAxMxDrawX(ref axMxDrawX2);

            // Publishes both controls to these shared holders; Fabric knows the second control as
            // the book view.
            MxOperation.axMxDrawX1 = axMxDrawX;
            MxOperation.axMxDrawX2 = axMxDrawX2;
            Fabric.axMxDrawX1 = axMxDrawX;
            Fabric.axMxDrawXBook = axMxDrawX2;

            // Each control has its own set of handlers, so every handler already knows which
            // drawing raised the event without inspecting sender.
            axMxDrawX.ImplementCommandEvent += commandNotice;
            axMxDrawX2.ImplementCommandEvent += commandNotice2;
            axMxDrawX.OpenFileComplete += openFileComplete;
            axMxDrawX2.OpenFileComplete += openFileComplete2;
            axMxDrawX.MouseEvent += mouseEvent;
            axMxDrawX2.MouseEvent += mouseEvent2;
            isLoadOCX = true;
        }

        /// <summary>
        /// 下载审查记录的两张图到临时目录并打开
        /// </summary>
        private void openHistoryFiles(string liangFile, string jssFile)
        {
            // Cleared before downloading, so these fields stop holding the remote paths whether
            // the download succeeds or fails.
            orignalFilePath = string.Empty;
            orignalFilePathJSS = string.Empty;
            string dir = Path.Combine(Path.GetTempPath(), "xzst");
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            // Both names carry a timestamp plus a _liang or _jss suffix, so the two downloads
            // never share a path.
            string liangPath = Path.Combine(dir, DateTime.Now.ToString("yyyyMMddhhmmss") + "_liang.dwg");
            string jssPath = Path.Combine(dir, DateTime.Now.ToString("yyyyMMddhhmmss") + "_jss.dwg");
            openTips("正在下载审查记录，请稍候...");
            try
            {
                // Both downloads share one try block: if either fails, the tips are closed, the
                // error is logged, a message is shown, and neither file is opened.
                using (var wc = new WebClient())
                {
                    wc.DownloadFile(liangFile, liangPath);
                    wc.DownloadFile(jssFile, jssPath);
                }
            }
            catch (Exception ex)
            {
                closeTips();
                ApplicationLogHelper.Error(ex);
                MessageBox.Show("下载审查记录的图纸失败，请检测网络后重试", "错误提示");
                return;
            }
            closeTips();
            loadFile(liangPath, false, axMxDrawX);
            loadFile(jssPath, false, axMxDrawX2);
        }

        #region 鼠标：框选图纸、关闭干扰、指定对齐点

        private void mouseEvent(object sender, _DMxDrawXEvents_MouseEventEvent e)
        {
            // The first control is the reinforcement drawing, so isJss is false and its selection
            // flag is isPeijinSelect.
            onMouseDown(e, axMxDrawX, false, isPeijinSelect);
        }

        private void mouseEvent2(object sender, _DMxDrawXEvents_MouseEventEvent e)
        {
            onMouseDown(e, axMxDrawX2, true, isJssSelect);
        }

        /// <summary>
        /// 左键按下（lType 2）：未框选时开始框选（命令 0），关闭干扰时按图层（命令 1）或框选（命令 4）删除，
        /// 人工对齐时在点击处标记对齐点
        /// </summary>
        private void onMouseDown(_DMxDrawXEvents_MouseEventEvent e, AxMxDrawX curMxDrawX, bool isJss, bool isSelected)
        {
            // Only lType 2 is handled, and every click is ignored while isNeedListen is false.
            if (e.lType != 2 || !isNeedListen)
                return;
            mouseLeftButtonDownPoint = new Point(e.dX, e.dY);
            // The branch order decides priority: alignment marking beats clutter removal, and both
            // beat starting a selection. For example, with isSetPoint and isDeleteStep both true,
            // a click only draws the marker.
            if (isSetPoint)
            {
                MxDrawPoint centerPoint = new MxDrawPoint();
                centerPoint.x = e.dX;
                centerPoint.y = e.dY;
                // The marker radius is basicPointMarkWidth, 200 drawing units around the clicked
                // point.
                drawCircle(curMxDrawX, centerPoint, basicPointMarkWidth, isJss);
            }
            else if (isDeleteStep)
            {
                // Rectangle mode runs command 4 directly; otherwise CheckClearType handles the
                // layer-based removal.
                if (rb_deleteAsRectangle.IsChecked == true)
                    curMxDrawX.DoCommand(4);
                else
                    CheckClearType(curMxDrawX);
            }
            else if (!isSelected && !isResultStep)
            {
                // 审查记录打开的图纸也一样：有本审查的权限才能框选
                if (powerCode == 200)
                    curMxDrawX.DoCommand(0);
                else
                    parsePower();
            }
        }

        #endregion

        #region 提示、各步骤的界面

        private void openTips(string text)
        {
            tb_tips.Text = text;
            tb_tips.Visibility = Visibility.Visible;
        }

        private void closeTips()
        {
            tb_tips.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 各步骤可用的按钮：3 关闭干扰（框选完成），4 审查中，5 审查完成，6 打开了带审查结果的图
        /// </summary>
        private void setUI(int step)
        {
            // Step 3 is the only step that enables these four controls. For example, setUI(4)
            // disables them and both open buttons, and hides the results because 4 < 5.
            bool deleteStep = step == 3;
            rb_deleteAsLayer.IsEnabled = deleteStep;
            rb_deleteAsRectangle.IsEnabled = deleteStep;
            btn_recoverDelete.IsEnabled = deleteStep;
            btn_beginCheck.IsEnabled = deleteStep;
            // 打开图纸只在两张图都框选之前（第 1 步）；新的一对图纸从主界面另开一个窗口审查
            btn_openFile1.IsEnabled = step == 1;
            btn_openFile2.IsEnabled = step == 1;
            // The result area is shown for steps 5 and 6 only.
            Grid_Result.Visibility = step >= 5 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>在结果栏下方显示一条结果的详细说明</summary>
        private void showDetail(string tip, bool isFromList)
        {
            // A null tip is shown as empty text.
            tb_detail.Text = tip ?? string.Empty;
            // Calls from the result list leave the grid's visibility alone; other callers reveal
            // the grid if it is hidden.
            if (Grid_Result.Visibility != Visibility.Visible && !isFromList)
                Grid_Result.Visibility = Visibility.Visible;
        }

        #endregion

        #region 审查结果

        /// <summary>
        /// 把审查结果（超配筋、低配筋、警告）列入结果栏，并在两张图上框出每一条（配筋图 id@1，计算书 id@2）
        /// </summary>
        private void showUpListDetail(bool isHistory)
        {
            // Old marks and their indexes are removed first, so redrawing does not stack a second
            // set of marks on either drawing.
            clearResultMarks();

            // Over- and under-reinforcement items are drawn with class 0, and warnings with class
            // 10.
            foreach (ResultItem item in upStripList)
                drawResultItem(item, 0);
            foreach (ResultItem item in lowStripList)
                drawResultItem(item, 0);
            foreach (ResultItem item in warningStripList)
                drawResultItem(item, 10);
            // Both views are redrawn once after all marks are added, not once per item.
            axMxDrawX.UpdateDisplay();
            axMxDrawX2.UpdateDisplay();

            // A fresh list is assigned each time, so each ListBox rebinds even though the source
            // lists are the same objects on every call.
            lb_up.ItemsSource = new List<ResultItem>(upStripList);
            lb_low.ItemsSource = new List<ResultItem>(lowStripList);
            lb_warning.ItemsSource = new List<ResultItem>(warningStripList);
            // Each tab header shows its count, for example "警告(3)" when there are three warnings.
            tab_up.Header = "超配筋(" + upStripList.Count + ")";
            tab_low.Header = "低配筋(" + lowStripList.Count + ")";
            tab_warning.Header = "警告(" + warningStripList.Count + ")";
            tb_detail.Text = isHistory ? "已读取图纸中保存的审查结果" : string.Empty;
            Grid_Result.Visibility = Visibility.Visible;
        }

        /// <summary>擦掉两张图上的结果标记，清空标记的索引</summary>
        private void clearResultMarks()
        {
            clearCADLine();
            drawErrorDict.Clear();
            drawErrorCountDict.Clear();
            drawErrorLineDict.Clear();
            drawErrorLineDict2.Clear();
            drawMapLToCB.Clear();
            drawMapLToCB2.Clear();
        }

        private void drawResultItem(ResultItem item, int classid)
        {
            // A non-empty alertMsg is preferred over message, both for the mark text and, in
            // resultSelected, for the detail text.
            string describe = string.IsNullOrEmpty(item.alertMsg) ? item.message : item.alertMsg;
            string id1 = item.liangId + "@1";
            string id2 = item.liangId + "@2";
            bool hasLiang = drawPosition(axMxDrawX, item.liangPosition, id1, describe, classid);
            bool hasJss = drawPosition(axMxDrawX2, item.jssPosition, id2, describe, classid);
            // The pair is linked only when both drawings got a mark, and only the first item with
            // a given liangId is linked. The two maps store the link in each direction.
            if (hasLiang && hasJss && !drawMapLToCB.ContainsKey(id1))
            {
                drawMapLToCB.Add(id1, id2);
                drawMapLToCB2.Add(id2, id1);
            }
        }

        /// <summary>
        /// 位置是上、下两条边线，每条写作 "x1,y1|x2,y2"
        /// </summary>
        private bool drawPosition(AxMxDrawX amd, List<string> position, string id, string describe, int classid)
        {
            // A null or empty position draws nothing and returns false, which leaves the item
            // unlinked in drawResultItem.
            if (position == null || position.Count == 0)
                return false;
            MxDrawLine line = parsePositionLine(position[0]);
            // With only one edge given, that same line is used as both the upper and the lower
            // edge.
            MxDrawLine lineDown = position.Count > 1 ? parsePositionLine(position[1]) : line;
            if (line == null || lineDown == null)
                return false;
            // Makes amd the current control before drawArea runs, so drawing goes to the intended
            // view.
            amd.MakeCurrentOcx();
            drawArea(amd, line, id, describe, classid, lineDown);
            return true;
        }

        private static MxDrawLine parsePositionLine(string text)
        {
            // For example, "0,0|100,50" gives a line from (0,0) to (100,50), while "0,0" or
            // "0,0,1|5,5" returns null.
            if (string.IsNullOrWhiteSpace(text))
                return null;
            string[] points = text.Split('|');
            if (points.Length != 2)
                return null;
            string[] p1 = points[0].Split(',');
            string[] p2 = points[1].Split(',');
            if (p1.Length != 2 || p2.Length != 2)
                return null;
            double x1, y1, x2, y2;
            if (!double.TryParse(p1[0], out x1) || !double.TryParse(p1[1], out y1) || !double.TryParse(p2[0], out x2) || !double.TryParse(p2[1], out y2))
                return null;
            MxDrawPoint start = new MxDrawPoint();
            start.x = x1;
            start.y = y1;
            MxDrawPoint end = new MxDrawPoint();
            end.x = x2;
            end.y = y2;
            MxDrawLine line = new MxDrawLine();
            line.StartPoint = start;
            line.EndPoint = end;
            return line;
        }

        /// <summary>点击结果栏的一条：两张图都定位到它的标记，并显示说明</summary>
        private void resultSelected(object sender, SelectionChangedEventArgs e)
        {
            // A single handler serves all three list boxes by reading the selection from sender.
            ResultItem item = (sender as ListBox)?.SelectedItem as ResultItem;
            if (item == null)
                return;
            string id1 = item.liangId + "@1";
            string id2 = item.liangId + "@2";
            // Each view zooms only if its own mark was drawn, so an item marked on one drawing
            // still zooms that drawing.
            if (drawErrorLineDict.ContainsKey(id1))
            {
                MxDrawLine line = drawErrorLineDict[id1];
                ZoomMxDraw(line.StartPoint.x, line.StartPoint.y, line.EndPoint.x, line.EndPoint.y, 2500, axMxDrawX);
            }
            if (drawErrorLineDict2.ContainsKey(id2))
            {
                MxDrawLine line = drawErrorLineDict2[id2];
                ZoomMxDraw(line.StartPoint.x, line.StartPoint.y, line.EndPoint.x, line.EndPoint.y, 2500, axMxDrawX2);
            }
            // Passing true keeps the result grid's visibility unchanged.
            showDetail(string.IsNullOrEmpty(item.alertMsg) ? item.message : item.alertMsg, true);
        }

        #endregion

        /// <summary>
        /// 审查出错后回到打开图纸之后的状态（随后重新载入两张图）
        /// </summary>
        private void initDataAndUI()
        {
            progressBarView.Hide();
            // Removes the mask on each of the two drawings.
            clearMask(1);
            clearMask(2);
            clearResultMarks();
            upStripList.Clear();
            lowStripList.Clear();
            warningStripList.Clear();
            allEntitysDict.Clear();
            allEntitysDict2.Clear();
            closeListOCX.Clear();
            peijinBasicPoint = null;
            jssBasicPoint = null;
            isPeijinSelect = false;
            isJssSelect = false;
            isDeleteStep = false;
            isSetPoint = false;
            isResultStep = false;
            // Turning isNeedListen back on lets onMouseDown react to clicks again.
            isNeedListen = true;
            lastClearTypeString = string.Empty;
            Fabric.IsComputeBookChartStep = false;
            Commons.ChartOrderNumber = XZ_ChartOrderNumber.First;
            // Step 1 re-enables both open-file buttons and hides the result area.
            setUI(1);
        }
    }
}
