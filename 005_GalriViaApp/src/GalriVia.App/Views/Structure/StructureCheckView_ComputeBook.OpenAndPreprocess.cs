using AxMxDrawXLib;
using log4net;
using ElviTia;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Windows;
using GalriVia.App.BLL;
using GalriVia.App.Common;
using GalriVia.App.CAD;
using GalriVia.App.Controls;
using GalriVia.App.Model.Structure;
using GalriVia.App.Service;
using GalriVia.App.Views;
using GalriVia.App.Views.Structure;
using GalriVia.Common;
using GalriVia.CM.Data.EngineInPut;
using GalriVia.Common.DataStructure;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.App.Views.Structure
{
    /// <summary>
    /// StructureCheckView 的交互逻辑
    /// </summary>
    public partial class StructureCheckView_ComputeBook : GalriVia.App.Controls.BaseClass
    {
        private void openFile1(object sender, RoutedEventArgs e)
        {
            if (powerCode == 200)
            {
                if (powerExpDays <= 30)
                    parsePower();

                var openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.Multiselect = false;   //Dialog只能选择一个文件
                openFileDialog.Title = "请选择梁平法施工图文件";
                openFileDialog.Filter = "CAD格式文件(*.dwg)|*.dwg";
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var path = openFileDialog.FileName;
                    fileName = System.IO.Path.GetFileName(path);
                    loadFile(path, false,axMxDrawX);
                }
            }
            else
            {
                parsePower();
            }
        }

        private void openFile2(object sender, RoutedEventArgs e)
        {
            if (powerCode == 200)
            {
                if (powerExpDays <= 30)
                    parsePower();

                var openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.Multiselect = false;   //Dialog只能选择一个文件
                openFileDialog.Title = "请选择对应的梁配筋计算书文件";
                openFileDialog.Filter = "CAD格式文件(*.dwg)|*.dwg";
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var path = openFileDialog.FileName;
                    loadFile(path, false, axMxDrawX2);
                }
            }
            else
            {
                parsePower();
            }
            
        }

        /// <summary>
        /// 加载文件
        /// </summary>
        private void loadFile(string path, bool sameFileReload, AxMxDrawX curMxDrawX)
        {
            if (System.IO.File.Exists(path))
            {
                if (!isLoadOCX)
                {
                    LoadAxMxDrawX();
                }
                openTips("正在加载，请稍候...");
                try
                {
                    if (curMxDrawX == axMxDrawX && (!path.Equals(orignalFilePath) || sameFileReload))
                    {
                        if (Grid_windowsFormHost.Visibility != Visibility.Visible)
                        {
                            Pannel_windowsFormHost.Visibility = Visibility.Collapsed;
                            Grid_windowsFormHost.Visibility = Visibility.Visible;
                        }
                        orignalFilePath = path;
                        lastFilePath = path;
                        isPeijinSelect = false;
                        clearMask(1);
                        curMxDrawX.OpenDwgFile(path);
                    }
                    else if(curMxDrawX == axMxDrawX2 && (!path.Equals(orignalFilePathJSS) || sameFileReload))
                    {
                        if (Grid_windowsFormHost2.Visibility != Visibility.Visible)
                        {
                            Pannel_windowsFormHost2.Visibility = Visibility.Collapsed;
                            Grid_windowsFormHost2.Visibility = Visibility.Visible;
                        }
                        orignalFilePathJSS = path;
                        lastFilePathJSS = path;
                        isJssSelect = false;
                        clearMask(2);
                        curMxDrawX.OpenDwgFile(path);
                    }
                    closeTips();
                }
                catch (Exception ex)
                {
                    closeTips();
                    ApplicationLogHelper.Error(ex);
                    MessageBox.Show("打开文件失败，请尝试以管理员身份启动使用产品，并关闭其它打开此文件的应用程序", "错误提示");
                    return;
                }
                var info = new FileInfo(path);
                if (info.IsReadOnly)
                {
                    MessageBox.Show("该文件为只读文件，可能造成审查异常，建议修改文件属性为可读写后再试", "警告");
                    return;
                }
                try
                {
                    var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
                    stream.Close();
                }
                catch
                {
                    MessageBox.Show("该文件被其它程序占用，可能造成审查异常，建议关闭占用程序后再试", "警告");
                }
            }
        }

        #region 准备工作

        private void preProcessLiangPeiJin()
        {
            try
            {
                clearMask(1);
                progressBar.Owner = this;
                progressBar.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                progressBarView = progressBar;

                Fabric.SetProgessBar("正在清洗数据，", 1, 10);
                progressBarView.ShowInTaskbar = false;
                progressBarView.Show();
                axMxDrawX.MakeCurrentOcx();
                var set = new MxDrawSelectionSet();
                set.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, null);
                for (int i = 0; i < set.Count; i++)
                {
                    var ent = set.Item(i);
                    if (!allEntitysDict.ContainsKey(ent.handle))
                    {
                        ent.Erase();
                    }
                }
                axMxDrawX.Cal("Mx_ClearUndoData");
                axMxDrawX.UpdateDisplay();
                Fabric.axMxDrawXCurrent = axMxDrawX;
                Fabric.axMxDrawX1 = axMxDrawX;
                pretreate = new PretreatmentLayer();
                axMxDrawX.UpdateDisplay();
                pretreate.Start(0);

                var setTemp = new MxDrawSelectionSet();
                setTemp.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, null);
                Commons.EntityCountPretreatedBefore = setTemp.Count;
                Fabric.SetProgessBar("", 50, 0);
            }
            catch (Exception ex)
            {
                ApplicationLogHelper.Error(ex);
                pretreate = null;
                progressBarView?.Hide();
                MessageBox.Show("处理图纸遇到异常，可能是CAD支持功能异常，请按照以下提示，选择任意一种方式进行修复：\n" +
                    "1、关闭小智审图并退出杀毒软件，以管理员身份运行安装目录下的Reg.Bat文件\n" +
                    "2、卸载小智审图并退出杀毒软件，然后重新安装小智审图最新版本\n\n" +
                    "如通过以上措施仍不能修复，请在小智审图公众号或官方群内联系客服获取支持", "错误提示");
            }
        }

        private void preProcessJSS()
        {
            try
            {
                clearMask(2);
                Fabric.SetProgessBar("正在清洗数据，", 50, 10);
                axMxDrawX2.MakeCurrentOcx();
                var set = new MxDrawSelectionSet();
                set.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, null);
                for (int i = 0; i < set.Count; i++)
                {
                    var ent = set.Item(i);
                    if (!allEntitysDict2.ContainsKey(ent.handle))
                    {
                        ent.Erase();
                    }
                }
                axMxDrawX2.Cal("Mx_ClearUndoData");
                axMxDrawX2.UpdateDisplay();
                Fabric.axMxDrawXCurrent = axMxDrawX2;
                Fabric.axMxDrawXBook = axMxDrawX2;
                pretreateBook = new PretreatmentLayer();
                Fabric.IsComputeBookChartStep = true;
                pretreateBook.Start(1);
                Fabric.IsComputeBookChartStep = false;
                axMxDrawX2.UpdateDisplay();
                if (!pretreateBook.hasJSSPJ)
                {
                    string msg = "在图纸中未找到：配筋计算值，继续审查将导致审查结果异常，是否继续审查，点击【是】继续审查，点击【否】退出本次审查？";
                    progressBarView.Hide();
                    if (MessageBox.Show(msg, "警告", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    {
                        Close();
                        return;
                    }
                }
                progressBarView.Hide();
            }
            catch (Exception ex)
            {
                ApplicationLogHelper.Error(ex);
                pretreateBook = null;
                progressBarView?.Hide();
                MessageBox.Show("处理图纸遇到异常，可能是CAD支持功能异常，请按照以下提示，选择任意一种方式进行修复：\n" +
                    "1、关闭小智审图并退出杀毒软件，以管理员身份运行安装目录下的Reg.Bat文件\n" +
                    "2、卸载小智审图并退出杀毒软件，然后重新安装小智审图最新版本\n\n" +
                    "如通过以上措施仍不能修复，请在小智审图公众号或官方群内联系客服获取支持", "错误提示");
            }
        }

        #endregion

        #region 对齐

        private void openParam()
        {
            if (isPeijinSelect && isJssSelect)
            {
                var param = new ParamComputeBook(upNumber, lowNumber);
                param.Owner = this;
                param.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                if (param.ShowDialog().Value)
                {
                    isNeedListen = false;
                    upNumber = param.upNumber;
                    lowNumber = param.lowNumber;
                    defaultGJInfo = param.qsgj;
                    preProcessLiangPeiJin();
                    if (pretreate == null)
                    {
                        initDataAndUI();
                        loadFile(orignalFilePath, true, axMxDrawX);
                        loadFile(orignalFilePathJSS, true, axMxDrawX2);
                        return;
                    }
                    if (!pretreate.hasGJMark || !pretreate.hasJMMark || !pretreate.hasJZBZMark || !pretreate.hasPJMark)
                    {
                        string msg = "在图纸中未找到：";
                        if (!pretreate.hasJZBZMark)
                            msg += "集中标注;";
                        if (!pretreate.hasPJMark)
                            msg += "配筋标注;";
                        if (!pretreate.hasJMMark)
                            msg += "截面标注;";
                        if (!pretreate.hasGJMark)
                            msg += "箍筋标注;";
                        msg += "\n\n继续审查将导致审查结果异常，请检测图纸是否正确，如图纸使用有自定义字体，请退出本次审查，在产品设置中添加字体、设置钢筋符号后再审查。";
                        msg += "\n\n是否继续审查，点击【是】继续审查，点击【否】退出本次审查？";
                        progressBarView.Hide();
                        if (MessageBox.Show(msg, "警告", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        {
                            this.Close();
                            return;
                        }
                        else
                        {
                            progressBarView.Show();
                        }
                    }
                    preProcessJSS();
                    if (pretreateBook == null)
                    {
                        initDataAndUI();
                        loadFile(orignalFilePath, true, axMxDrawX);
                        loadFile(orignalFilePathJSS, true, axMxDrawX2);
                        return;
                    }
                    isDeleteStep = true;
                    isNeedListen = true;
                    setUI(3);
                    if (isAlertLayerClose)
                    {
                        openAlertLayerClose();
                    }
                }
                else
                {
                    clearMask(1);
                    clearMask(2);
                    isPeijinSelect = false;
                    isJssSelect = false;
                    if (isAlertResult)
                    {
                        isAlertSelect = true;
                        isAlertSelectPJ = true;
                        isAlertSelectJSS = true;
                    }
                }
            }
            else if (isAlertSelect && isPeijinLoad && isJssLoad)
            {
                openSelectAlert();
            }
        }

        private void drawCircle(AxMxDrawX curMxDrawX, MxDrawPoint centerPoint, int width, bool isJss)
        {
            MxDrawPoint p1 = new MxDrawPoint();
            MxDrawPoint p2 = new MxDrawPoint();
            curMxDrawX.LineWidth = 5;
            curMxDrawX.DrawColor = Color.Red;
            if (isJss)
            {
                clearCircle(curMxDrawX, jssObject);
                jssBasicPoint = centerPoint;
            }
            else
            {
                clearCircle(curMxDrawX, pjtObject);
                peijinBasicPoint = centerPoint;
            }
            if (isJss)
            {
                jssObject.Add(curMxDrawX.DrawCircle(centerPoint.x, centerPoint.y, width));
            }
            else
            {
                pjtObject.Add(curMxDrawX.DrawCircle(centerPoint.x, centerPoint.y, width));
            }
            p1.x = centerPoint.x - width;
            p1.y = centerPoint.y;
            p2.x = centerPoint.x + width;
            p2.y = centerPoint.y;
            if (isJss)
            {
                jssObject.Add(curMxDrawX.DrawLine(p1.x, p1.y, p2.x, p2.y));
            }
            else
            {
                pjtObject.Add(curMxDrawX.DrawLine(p1.x, p1.y, p2.x, p2.y));
            }

            p1.y = centerPoint.y - width;
            p1.x = centerPoint.x;
            p2.y = centerPoint.y + width;
            p2.x = centerPoint.x;
            if (isJss)
            {
                jssObject.Add(curMxDrawX.DrawLine(p1.x, p1.y, p2.x, p2.y));
            }
            else
            {
                pjtObject.Add(curMxDrawX.DrawLine(p1.x, p1.y, p2.x, p2.y));
            }

            curMxDrawX.UpdateDisplay();
            checkBasicPoint();
        }

        private void checkBasicPoint()
        {
            if (peijinBasicPoint != null && jssBasicPoint != null)
            {
                if (MessageBox.Show("确认指定的两点表示的是同一竖向构件的同一角点？点击【是】确认并继续校对，点击【否】重新设置对齐点", "确认提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    isNeedListen = false;
                    isSetPoint = false;
                    clearCircle(axMxDrawX, pjtObject);
                    clearCircle(axMxDrawX2, jssObject);
                    progressBarView.Show();
                    beginCheck2();
                }
                else
                {
                    clearCircle(axMxDrawX, pjtObject);
                    clearCircle(axMxDrawX2, jssObject);
                    peijinBasicPoint = null;
                    jssBasicPoint = null;
                    string text = "请人工指定对齐点，方法如下：" + '\n' + '\n' + 
                        "第一步：在左侧的配筋图中【←】，指定任意一个竖向构件的角点（鼠标点击角点即可）" + '\n' + 
                        "第二步：在右侧的计算书中【→】，找到相同位置的竖向构件，并点击对应的角点" + '\n' + '\n' + "" +
                        "提示：如需修改指定角点，在图中重新点击新的角点即可";
                    openOperation(text, "", 30);

                }
            }
            else if (peijinBasicPoint != null)
            {
                string text = "请在右侧的计算书中【→】，找到相同位置的竖向构件，并点击对应的角点";
                openOperation(text, "", 30);
            }
            else if (jssBasicPoint != null)
            {
                string text = "请在左侧的配筋图中【←】，找到相同位置的竖向构件，并点击对应的角点";
                openOperation(text, "", 30);
            }
        }

        private void clearCircle(AxMxDrawX curMxDrawX, List<long> objectList)
        {
            foreach (long objectId in objectList)
            {
                ((MxDrawEntity)curMxDrawX.ObjectIdToObject(objectId)).Erase();
            }
            objectList.Clear();
            curMxDrawX.UpdateDisplay();
        }

        #endregion

        #region 审查操作

        private void CheckClearType(AxMxDrawX curMxDrawX)
        {
            if (!isDeleteStep || ((rb_deleteAsLayer.IsChecked == true && lastClearTypeString.Equals("deleteAsLayer")) || (rb_deleteAsRectangle.IsChecked == true && lastClearTypeString.Equals("deleteAsRectangle"))))
            {
                return;
            }

            if (rb_deleteAsRectangle.IsChecked == true)
            {
                lastClearTypeString = "deleteAsRectangle";
                curMxDrawX.DoCommand(2);
                return;
            }
            else if (rb_deleteAsLayer.IsChecked == true)
            {
                lastClearTypeString = "deleteAsLayer";
                curMxDrawX.DoCommand(1);
            }
            return;
        }

        private void DeleteEntOrLayer(MxDrawEntity ent, AxMxDrawX curMxDrawX)
        {
            if (ent == null)
                return;
            if (rb_deleteAsLayer.IsChecked == true)
            {
                var sset = new MxDrawSelectionSet();
                var resbuf = new MxDrawResbuf();
                resbuf.AddStringEx(ent.Layer, 8);
                sset.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, resbuf);
                for (int j = 0; j < sset.Count; j++)
                {
                    var ent_Layer = sset.Item(j);
                    ent_Layer.Erase();
                }
                return;
            }

            ent.Erase();
        }

        /// <summary>
        /// 恢复删除，保存已处理的结果
        /// </summary>
        private void recoverDelete(object sender, RoutedEventArgs e)
        {
            if (closeListOCX.Count > 0)
            {
                if (closeListOCX.Last() == "jisuanshu")
                {
                    axMxDrawX2.MakeCurrentOcx();
                    axMxDrawX2.DoCommand(3);
                }
                else
                {
                    axMxDrawX.MakeCurrentOcx();
                    axMxDrawX.DoCommand(3);
                }
                closeListOCX.RemoveAt(closeListOCX.Count - 1);
            }
            else
            {
                if (lastCloseOCX == "liangpeijin")
                {
                    axMxDrawX2.MakeCurrentOcx();
                    axMxDrawX2.DoCommand(3);
                    lastCloseOCX = "jisuanshu";
                }
                else
                {
                    axMxDrawX.MakeCurrentOcx();
                    axMxDrawX.DoCommand(3);
                    lastCloseOCX = "liangpeijin";
                }
            }
        }

        private void closeLayer(object sender, RoutedEventArgs e)
        {
            if (isAlertLayerClose)
            {
                openAlertLayerClose();
            }
        }

        private void closeRect(object sender, RoutedEventArgs e)
        {
            if (isAlertRectClose)
            {
                openAlertRectClose();
            }
        }

        #endregion

        private void openHelpJSS(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("http://www.review-docs.example/doc_24.html");
            }
            catch (Exception ex)
            {
                ApplicationLogHelper.Error(ex);
                MessageBox.Show("打开文档失败，在你的电脑没有找到浏览器，请自行访问小智审图官网 WWW.REVIEW-DOCS.EXAMPLE 查看", "错误提示");
            }
        }

#if false // beginCheck：关闭干扰的提示与锁定各步骤已移入 StructureCheckView_ComputeBook.BeginCheck.cs 的 beginCheck；peiJinCheck 是旧引擎的审查入口，不在构建中
        private void beginCheck(object sender, RoutedEventArgs e)
        {
            peiJinCheck();
        }
#endif

        #region 调用引擎

#if false // DoStandardLayer：没有调用者；引擎输入由 GalriVia.App.BLL.OrganizeEngineInData 整理（StructureCheckView_ComputeBook.BeginCheck.cs 的 beginCheck 调用它）
        public void DoStandardLayer(int meter, int step, string tip, ref EGInData engineInPutData)
        {
            if (Fabric.IsComputeBookChartStep)
                engineInPutData.RectangleRange = new RectangleRange(Commons.m_AXMinX_Book, Commons.m_AXMinY_Book, Commons.m_AXMaxX_Book, Commons.m_AXMaxY_Book);
            else
                engineInPutData.RectangleRange = new RectangleRange(Commons.m_AXMinX, Commons.m_AXMinY, Commons.m_AXMaxX, Commons.m_AXMaxY);
            engineInPutData.SkuInfo = new SKUInfo(Fabric.CurSubject, Fabric.CurNode, Fabric.maxHandleCount, Fabric.IsComputeBookChartStep, Fabric.ConstrutionClass);
            engineInPutData.UiInfo = new UIInfo(Fabric.axMxDrawXCurrent, Fabric.axMxDrawX1, Fabric.axMxDrawXBook, Fabric.SetProgessBar);
            engineInPutData.ElementInitialData.EntityCountPretreatedBefore = Commons.EntityCountPretreatedBefore;
            engineInPutData.ElementInitialData.HatchLineHandleToPatternName = Fabric.hatchLineHandleToPatternName;
            engineInPutData.ElementInitialData.HatchLineHandleToPathList = Fabric.hatchLineHandleToPathList;
            engineInPutData.ElementInitialData.HatchObjectHandleList = Fabric.hatchObjecthandleList;

            if (Fabric.CurSubject == XZ_ESubject.XZ_SUBJECT_STRUC_LIANGPEIJIN)
            {
                if (Fabric.IsComputeBookChartStep)
                    engineInPutData.ElementInitialData.XuLineHandleList = Fabric.xuLineHandleListSecondChart;
                else
                    engineInPutData.ElementInitialData.XuLineHandleList = Fabric.xuLineHandleListFirstChart;
            }
            else
            {
                engineInPutData.ElementInitialData.XuLineHandleList = Fabric.xuLineHandleListFirstChart;
            }
            new StandardLayer(engineInPutData).Start(meter, step, tip);

            pretreate = null;

            GC.Collect();
        }
#endif
        #endregion
    }
}
