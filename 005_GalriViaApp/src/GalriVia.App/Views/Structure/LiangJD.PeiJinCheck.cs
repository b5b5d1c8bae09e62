using AxMxDrawXLib;
using log4net;
using ElviTia;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GalriVia.App.BLL;
using GalriVia.App.Common;
using GalriVia.App.Controls;
using GalriVia.App.Model.Structure;
using GalriVia.App.Service;
using GalriVia.Common;
using GalriVia.CM.Data.EngineInPut;
using GalriVia.MX.Library;
using static GalriVia.Common.EnumRelation;
using GalriVia.Common.PublicEntity;

namespace GalriVia.App.Views.Structure
{
    public partial class LiangJD : BaseClass
    {
        private void loadFile(string path, bool sameFileReload, AxMxDrawX curMxDrawX)
        {
            if (File.Exists(path))
            {
                if (!isLoadOCX)
                    LoadAxMxDrawX();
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
                    else if (curMxDrawX == axMxDrawX2 && (!path.Equals(orignalFilePathJSS) || sameFileReload))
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
                catch (Exception exception)
                {
                    closeTips();
                    ApplicationLogHelper.Error(exception);
                    MessageBox.Show("打开文件失败，请尝试以管理员身份启动使用产品，并关闭其它打开此文件的应用程序", "错误提示");
                    return;
                }
                FileInfo fileInfo = new FileInfo(path);
                if (fileInfo.IsReadOnly)
                {
                    MessageBox.Show("该文件为只读文件，可能造成审查异常，建议修改文件属性为可读写后再试", "警告");
                    return;
                }
                try
                {
                    new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None).Close();
                }
                catch
                {
                    MessageBox.Show("该文件被其它程序占用，可能造成审查异常，建议关闭占用程序后再试", "警告");
                }
            }
        }

        public void CheckUserPowerInfo()
        {
            this.powerCode = 404;
            if (!HTTP.LocalConnectionStatus())
                return;

            string md5x2 = Encryption.GetMD5X2(Commons.TOKEN + "30" + Device.GetDevice());
            NameValueCollection forms = new NameValueCollection() {
                { "token", Commons.TOKEN },
                { "skuId", "30" },
                { "device", Device.GetDevice() },
                { "sign", md5x2 }
            };
            string content = HTTP.Post(Commons.API_URL_2018 + Commons.API_SUB_AccountCheckPower, forms, 45000);
            if (string.IsNullOrWhiteSpace(content))
                return;
            CheckUserPowerInfoRet retEntity = JsonConvert.DeserializeObject<CheckUserPowerInfoRet>(content);
            if (retEntity == null)
                return;
            int code = retEntity.code;
            if (code == 200)
            {
                System.TimeSpan diffDate = System.DateTime.ParseExact(retEntity.data.expireDate, "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture) - System.DateTime.Now;
                this.powerCode = 200;
                this.powerExpDays = diffDate.Days;
                return;
            }
            if (code != 1302)
            {
                this.powerCode = retEntity.code;
                return;
            }
            if (retEntity.data.allNode - retEntity.data.useNode > 0)
            {
                this.powerCode = 13021;
                return;
            }
            if (retEntity.data.unbindNumber > 0)
            {
                this.powerCode = 13022;
                this.powerUnbindNum = retEntity.data.unbindNumber;
                return;
            }
            this.powerCode = 13023;
        }

        private void parsePower()
        {
            if (this.powerCode == 404)
            {
                MessageBox.Show("网络异常，请检测网络后重试", "错误提示");
                base.Close();
                return;
            }
            if (this.powerCode == 1101 || this.powerCode == 1102)
            {
                MessageBox.Show("登录信息过期，请重新登录后再试", "错误提示");
                base.Close();
                return;
            }
            if (this.powerCode == 13021)
            {
                if (MessageBox.Show("你的账号未授权当前设备使用，是否授权该设备使用？", "授权提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    this.BindMac("0", 30);
                    return;
                }
                base.Close();
                return;
            }
            else
            {
                if (this.powerCode == 13022)
                {
                    if (MessageBox.Show(string.Format("当前设备没有使用权限，但你可重新授权给当前设备使用，本月还可重新授权{0}次，是否需要重新授权？", this.powerUnbindNum), "授权提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        this.BindMac("1", 30);
                        return;
                    }
                    base.Close();
                    return;
                }
                else
                {
                    if (this.powerCode == 13023)
                    {
                        MessageBox.Show("对不起，当前设备没有使用权限", "错误提示");
                        base.Close();
                        return;
                    }
                    if (this.powerCode == 1501)
                    {
                        base.addGrayLayer();
                        base.openScan("过期提醒", "你的账号使用权限已过期", "微信扫描二维码可实时续费开通");
                        return;
                    }
                    if (this.powerCode == 200 && this.powerExpDays <= 30)
                    {
                        base.addGrayLayer();
                        base.openScan("特别提醒", string.Format("你的账号权限将于{0}天后到期", this.powerExpDays), "微信扫描上方二维码在线续费");
                        return;
                    }
                    MessageBox.Show(string.Format("验证身份错误，请联系客服，错误码：{0}", this.powerCode), "错误提示");
                    base.Close();
                    return;
                }
            }
        }

        private void BindMac(string remove, int skuid)
        {
            string caption = "提示";
            Dictionary<int, string> dictTips = new Dictionary<int, string> {
                { 10, "登录信息过期，请重新登录后再试" },
                { 403, "登录失败，请检测网络后重试" },
                { 404, "系统正在更新，请过一会再试" },
                { 200, "设备授权成功，你已可以在该设备使用当前功能" },
                { 1101, "登录信息过期，请重新登录后再试" },
                { 1201, "请求失败：请联系客服获取帮助，错误码 1201" },
                { 1301, "请求失败：请联系客服获取帮助，错误码 1301" },
                { 1501, "请求失败：请联系客服获取帮助，错误码 1501" },
                { 1601, "你的账号使用权限已过期，请续费后再试" },
                { 1602, "本月重新授权次数超过限制，请下月再试" },
                { 1603, "当前设备已授权，无需重新授权" },
                { 1604, "授权设备数量已使用完，无法完成当前设备授权" },
                { 0, "登录失败：请联系客服获取帮助，错误码 0001" }
            };
            if (!HTTP.LocalConnectionStatus())
            {
                MessageBox.Show(dictTips[403], caption);
                base.Close();
                return;
            }
            string md5x2 = Encryption.GetMD5X2(Commons.TOKEN.ToString() + 
                skuid.ToString() + Device.GetDevice() + remove);
            NameValueCollection forms = new NameValueCollection() {
                { "token", Commons.TOKEN },
                { "skuId", skuid.ToString()},
                { "device", Device.GetDevice() },
                { "Isremove", remove },
                { "sign", md5x2 }
            };
            string content = HTTP.Post(Commons.API_URL_2018 + Commons.API_SUB_LiangQiangtiaoBind, forms, 45000);
            if (string.IsNullOrWhiteSpace(content))
            {
                MessageBox.Show(dictTips[403], caption);
                base.Close();
                return;
            }
            BindMacRet retEntity = JsonConvert.DeserializeObject<BindMacRet>(content);
            if (retEntity == null)
            {
                MessageBox.Show(dictTips[403], caption);
                base.Close();
                return;
            }
            int code = retEntity.code;
            if (code == 200)
            {
                this.CheckUserPowerInfo();
                MessageBox.Show(dictTips[retEntity.code], caption);
                return;
            }
            if (dictTips.ContainsKey(retEntity.code))
            {
                MessageBox.Show(dictTips[retEntity.code], caption);
            }
            else
            {
                MessageBox.Show(dictTips[0], caption);
            }
            base.Close();
        }

        private void preProcessLiangPeiJin()
        {
            try
            {
                clearMask(1);
                progressBar.Owner = this;
                progressBar.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                progressBarView = progressBar;
                Fabric.SetProgessBar("正在清洗数据，", 1);
                progressBarView.ShowInTaskbar = false;
                progressBarView.Show();
                axMxDrawX.MakeCurrentOcx();
                MxDrawSelectionSet mxDrawSelectionSet = new MxDrawSelectionSet();
                mxDrawSelectionSet.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, null);
                int i = 0;
                while (i < mxDrawSelectionSet.Count)
                {
                    MxDrawEntity mxDrawEntity = mxDrawSelectionSet.Item(i);
                    if (!allEntitysDict.ContainsKey(mxDrawEntity.handle))
                        mxDrawEntity.Erase();
                    i++;
                }
                axMxDrawX.Cal("Mx_ClearUndoData");
                axMxDrawX.UpdateDisplay();
                MxOperation.axMxDrawXCurrent = axMxDrawX;
                MxOperation.axMxDrawX1 = axMxDrawX;
                pretreate = new PretreatmentLayer();
                axMxDrawX.UpdateDisplay();
                pretreate.Start(0);
                IMxDrawSelectionSet mxDrawSelectionSet2 = new MxDrawSelectionSet();
                mxDrawSelectionSet2.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, null);
                Commons.EntityCountPretreatedBefore = mxDrawSelectionSet2.Count;
                Fabric.SetProgessBar("", 50);
            }
            catch (Exception exception)
            {
                ApplicationLogHelper.Error(exception);
                pretreate = null;
                if (progressBarView != null)
                    progressBarView.Hide();
                MessageBox.Show("处理图纸遇到异常，可能是CAD支持功能异常，请按照以下提示，选择任意一种方式进行修复：\n1、关闭绘核通并退出杀毒软件，以管理员身份运行安装目录下的Reg.Bat文件\n2、卸载绘核通并退出杀毒软件，然后重新安装绘核通最新版本\n\n如通过以上措施仍不能修复，请在绘核通公众号或官方群内联系客服获取支持", "错误提示");
            }
        }

        private void preProcessJSS()
        {
            try
            {
                clearMask(2);
                Fabric.SetProgessBar("正在清洗数据，", 50);
                axMxDrawX2.MakeCurrentOcx();
                MxDrawSelectionSet mxDrawSelectionSet = new MxDrawSelectionSet();
                mxDrawSelectionSet.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, null);
                int i = 0;
                while (i < mxDrawSelectionSet.Count)
                {
                    MxDrawEntity mxDrawEntity = mxDrawSelectionSet.Item(i);
                    if (!allEntitysDict2.ContainsKey(mxDrawEntity.handle))
                        mxDrawEntity.Erase();
                    i++;
                }
                axMxDrawX2.Cal("Mx_ClearUndoData");
                axMxDrawX2.UpdateDisplay();
                MxOperation.axMxDrawXCurrent = axMxDrawX2;
                MxOperation.axMxDrawX2 = axMxDrawX2;
                pretreateBook = new PretreatmentLayer();
                Fabric.IsComputeBookChartStep = true;
                pretreateBook.Start(1);
                Fabric.IsComputeBookChartStep = false;
                axMxDrawX2.UpdateDisplay();
                if (!pretreateBook.hasJSSPJ)
                {
                    string text = "在图纸中未找到：配筋计算值，继续审查将导致审查结果异常，是否继续审查，点击【是】继续审查，点击【否】退出本次审查？";
                    progressBarView.Hide();
                    if (MessageBox.Show(text, "警告", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    {
                        base.Close();
                        return;
                    }
                }
                progressBarView.Hide();
            }
            catch (Exception exception)
            {
                ApplicationLogHelper.Error(exception);
                MessageBox.Show("处理图纸遇到异常，可能是CAD支持功能异常，请按照以下提示，选择任意一种方式进行修复：\n1、关闭绘核通并退出杀毒软件，以管理员身份运行安装目录下的Reg.Bat文件\n2、卸载绘核通并退出杀毒软件，然后重新安装绘核通最新版本\n\n如通过以上措施仍不能修复，请在绘核通公众号或官方群内联系客服获取支持", "错误提示");
            }
        }

        private void openParam()
        {
            if (this.isPeijinSelect && this.isJssSelect)
            {
                ParamComputeBook setting = new ParamComputeBook(this.upNumber, this.lowNumber);
                setting.Owner = this;
                setting.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                if (setting.ShowDialog().Value)
                {
                    this.isNeedListen = false;
                    this.upNumber = setting.upNumber;
                    this.lowNumber = setting.lowNumber;
                    this.defaultGJInfo = setting.qsgj;
                    this.preProcessLiangPeiJin();
                    if (this.pretreate == null)
                        return;
                    if (!this.pretreate.hasGJMark || !this.pretreate.hasJMMark || !this.pretreate.hasJZBZMark || !this.pretreate.hasPJMark)
                    {
                        string text = "在图纸中未找到：";
                        if (!this.pretreate.hasJZBZMark)
                        {
                            text += "集中标注;";
                        }
                        if (!this.pretreate.hasPJMark)
                        {
                            text += "配筋标注;";
                        }
                        if (!this.pretreate.hasJMMark)
                        {
                            text += "截面标注;";
                        }
                        if (!this.pretreate.hasGJMark)
                        {
                            text += "箍筋标注;";
                        }
                        text += "\n\n继续审查将导致审查结果异常，请检测图纸是否正确，如图纸使用有自定义字体，请退出本次审查，在产品设置中添加字体、设置钢筋符号后再审查。\n\n是否继续审查，点击【是】继续审查，点击【否】退出本次审查？";
                        progressBarView.Hide();
                        if (MessageBox.Show(text, "警告", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        {
                            base.Close();
                            return;
                        }
                        progressBarView.Show();
                    }
                    this.preProcessJSS();
                    this.isDeleteStep = true;
                    this.isNeedListen = true;
                    this.setUI(3);
                    if (this.isAlertLayerClose)
                    {
                        this.openAlertLayerClose();
                        return;
                    }
                }
                else
                {
                    this.clearMask(1);
                    this.clearMask(2);
                    this.isPeijinSelect = false;
                    this.isJssSelect = false;
                    if (this.isAlertResult)
                    {
                        this.isAlertSelect = true;
                        this.isAlertSelectPJ = true;
                        this.isAlertSelectJSS = true;
                        return;
                    }
                }
            }
            else if (this.isAlertSelect && this.isPeijinLoad && this.isJssLoad)
            {
                this.openSelectAlert();
            }
        }

        private void drawCircle(AxMxDrawX curMxDrawX, MxDrawPoint centerPoint, int width, bool isJss)
        {
            MxDrawPoint mxDrawPoint = new MxDrawPointClass();
            MxDrawPoint mxDrawPoint2 = new MxDrawPointClass();
            curMxDrawX.LineWidth = 5.0;
            curMxDrawX.DrawColor = System.Drawing.Color.Red;
            if (isJss)
            {
                this.clearCircle(curMxDrawX, this.jssObject);
                this.jssBasicPoint = centerPoint;
            }
            else
            {
                this.clearCircle(curMxDrawX, this.pjtObject);
                this.peijinBasicPoint = centerPoint;
            }

            if (isJss)
            {
                this.jssObject.Add(curMxDrawX.DrawCircle(centerPoint.x, centerPoint.y, (double)width));
            }
            else
            {
                this.pjtObject.Add(curMxDrawX.DrawCircle(centerPoint.x, centerPoint.y, (double)width));
            }
            mxDrawPoint.x = centerPoint.x - (double)width;
            mxDrawPoint.y = centerPoint.y;
            mxDrawPoint2.x = centerPoint.x + (double)width;
            mxDrawPoint2.y = centerPoint.y;
            if (isJss)
            {
                this.jssObject.Add(curMxDrawX.DrawLine(mxDrawPoint.x, mxDrawPoint.y, mxDrawPoint2.x, mxDrawPoint2.y));
            }
            else
            {
                this.pjtObject.Add(curMxDrawX.DrawLine(mxDrawPoint.x, mxDrawPoint.y, mxDrawPoint2.x, mxDrawPoint2.y));
            }
            mxDrawPoint.y = centerPoint.y - (double)width;
            mxDrawPoint.x = centerPoint.x;
            mxDrawPoint2.y = centerPoint.y + (double)width;
            mxDrawPoint2.x = centerPoint.x;
            if (isJss)
            {
                this.jssObject.Add(curMxDrawX.DrawLine(mxDrawPoint.x, mxDrawPoint.y, mxDrawPoint2.x, mxDrawPoint2.y));
            }
            else
            {
                this.pjtObject.Add(curMxDrawX.DrawLine(mxDrawPoint.x, mxDrawPoint.y, mxDrawPoint2.x, mxDrawPoint2.y));
            }
            curMxDrawX.UpdateDisplay();
            this.checkBasicPoint();
        }

        private void checkBasicPoint()
        {
            if (this.peijinBasicPoint != null && this.jssBasicPoint != null)
            {
                if (MessageBox.Show("确认指定的两点表示的是同一竖向构件的同一角点？点击【是】确认并继续校对，点击【否】重新设置对齐点", "确认提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    this.isNeedListen = false;
                    this.isSetPoint = false;
                    this.clearCircle(this.axMxDrawX, this.pjtObject);
                    this.clearCircle(this.axMxDrawX2, this.jssObject);
                    base.progressBarView.Show();
                    this.beginJSSManualOverlayCheck();
                    return;
                }
                this.clearCircle(this.axMxDrawX, this.pjtObject);
                this.clearCircle(this.axMxDrawX2, this.jssObject);
                this.peijinBasicPoint = null;
                this.jssBasicPoint = null;
                string tip = "请人工指定对齐点，方法如下：\n\n第一步：在左侧的配筋图中【←】，指定任意一个竖向构件的角点（鼠标点击角点即可）\n第二步：在右侧的计算书中【→】，找到相同位置的竖向构件，并点击对应的角点\n\n提示：如需修改指定角点，在图中重新点击新的角点即可";
                base.openOperation(tip, "", 30);
                return;
            }
            else
            {
                if (this.peijinBasicPoint != null)
                {
                    string tip2 = "请在右侧的计算书中【→】，找到相同位置的竖向构件，并点击对应的角点";
                    base.openOperation(tip2, "", 30);
                    return;
                }
                if (this.jssBasicPoint != null)
                {
                    string tip3 = "请在左侧的配筋图中【←】，找到相同位置的竖向构件，并点击对应的角点";
                    base.openOperation(tip3, "", 30);
                }
                return;
            }
        }

        private void clearCircle(AxMxDrawX curMxDrawX, List<long> objectList)
        {
            foreach (long current in objectList)
            {
                ((MxDrawEntity)curMxDrawX.ObjectIdToObject(current)).Erase();
            }
            objectList.Clear();
            curMxDrawX.UpdateDisplay();
        }

        private void CheckClearType(AxMxDrawX curMxDrawX)
        {
            bool? isChecked;
            bool num = true;
            if (this.isDeleteStep && ((isChecked = this.rb_deleteAsLayer.IsChecked).GetValueOrDefault() == num && isChecked.HasValue && this.lastClearTypeString.Equals("deleteAsLayer") || (isChecked = this.rb_deleteAsRectangle.IsChecked).GetValueOrDefault() == num && isChecked.HasValue && this.lastClearTypeString.Equals("deleteAsRectangle")))
            {
                return;
            }
            isChecked = this.rb_deleteAsRectangle.IsChecked;
            if (!(isChecked.GetValueOrDefault() == num && isChecked.HasValue))
            {
                isChecked = this.rb_deleteAsLayer.IsChecked;
                if (!(isChecked.GetValueOrDefault() == num && isChecked.HasValue))
                {
                    return;
                }
                this.lastClearTypeString = "deleteAsLayer";
                curMxDrawX.DoCommand(1);
                return;
            }
            else
            {
                this.lastClearTypeString = "deleteAsRectangle";
                curMxDrawX.DoCommand(2);
                return;
            }
        }

        private void DeleteEntOrLayer(MxDrawEntity ent, AxMxDrawX curMxDrawX)
        {
            if (ent == null)
            {
                return;
            }
            bool? isChecked = this.rb_deleteAsLayer.IsChecked;
            bool num = true;
            if (isChecked.GetValueOrDefault() == num && isChecked.HasValue)
            {
                MxDrawSelectionSet mxDrawSelectionSet = new MxDrawSelectionSet();
                MxDrawResbuf mxDrawResbuf = new MxDrawResbuf();
                mxDrawResbuf.AddStringEx(ent.Layer, 8);
                mxDrawSelectionSet.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, mxDrawResbuf);
                for (int i = 0; i < mxDrawSelectionSet.Count; i++)
                {
                    mxDrawSelectionSet.Item(i).Erase();
                }
                return;
            }
            ent.Erase();
        }

        private void recoverDelete(object sender, RoutedEventArgs e)
        {
            if (this.closeListOCX.Count > 0)
            {
                string text = this.closeListOCX.Last<string>();
                if (text == "jisuanshu")
                {
                    this.axMxDrawX2.MakeCurrentOcx();
                    this.axMxDrawX2.DoCommand(3);
                }
                else
                {
                    this.axMxDrawX.MakeCurrentOcx();
                    this.axMxDrawX.DoCommand(3);
                }
                this.closeListOCX.RemoveAt(this.closeListOCX.Count - 1);
                return;
            }
            if (this.lastCloseOCX == "liangpeijin")
            {
                this.axMxDrawX2.MakeCurrentOcx();
                this.axMxDrawX2.DoCommand(3);
                this.lastCloseOCX = "jisuanshu";
                return;
            }
            this.axMxDrawX.MakeCurrentOcx();
            this.axMxDrawX.DoCommand(3);
            this.lastCloseOCX = "liangpeijin";
        }

        private void closeLayer(object sender, RoutedEventArgs e)
        {
            if (this.isAlertLayerClose)
            {
                this.openAlertLayerClose();
            }
        }

        private void closeRect(object sender, RoutedEventArgs e)
        {
            if (this.isAlertRectClose)
            {
                this.openAlertRectClose();
            }
        }

        private void openHelpJSS(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("http://www.help.example/doc_24.html");
            }
            catch (Exception exception)
            {
                ApplicationLogHelper.Error(exception);
                MessageBox.Show("打开文档失败，在你的电脑没有找到浏览器，请自行访问绘核通官网 WWW.HELP.EXAMPLE 查看", "错误提示");
            }
        }

#if false // beginCheck：保留 StructureCheckView_ComputeBook.BeginCheck.cs 中更完整的一份
        private void beginCheck(object sender, RoutedEventArgs e)
        {
            this.axMxDrawX.MakeCurrentOcx();
            IMxDrawSelectionSet mxDrawSelectionSet = new MxDrawSelectionSet();
            mxDrawSelectionSet.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, null);
            if (Commons.EntityCountPretreatedBefore < mxDrawSelectionSet.Count + 20 && MessageBox.Show("图纸可能没有关闭干扰元素，对审查速度和准确率有一定影响，是否需要继续审查？点击【是】继续审查，点击【否】关闭干扰后审查", "操作提示", MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                bool? isChecked = this.rb_deleteAsLayer.IsChecked;
                bool num = true;
                if (isChecked.GetValueOrDefault() == num && isChecked.HasValue)
                {
                    this.openAlertLayerClose();
                    return;
                }
                this.openAlertRectClose();
                return;
            }
            this.isAlertSelect = false;
            this.isDeleteStep = false;
            this.isNeedListen = false;
            this.axMxDrawX.ZoomAll();
            this.axMxDrawX2.ZoomAll();
            this.setUI(4);
            this.peiJinCheck();
        }
#endif

        private async void peiJinCheck()
        {
            await DoAsyncMainProcess(0, 80, "24-26/105", base.getEngineInPutData(1, true));
        }

#if false // DoAsyncMainProcess：保留 StructureCheckView_ComputeBook.BeginCheck.cs 中更完整的一份
        public async Task DoAsyncMainProcess(int meter, int step, string tip, EGInData engineInPutData)
        {
            await TaskEx.Run(delegate
            {
                this.DoMainProcess(meter, step, tip, engineInPutData);
            });
        }
#endif

        public void DoMainProcess(int meter, int step, string tip, EGInData engineInPutData)
        {
            int num = step * 12 / 13;
            int num2 = step * 2 / 65;
            int num3 = step * 3 / 65;
            int num4 = meter;
            EGBaseOutData eGBaseOutData;
            if (this.peijinBasicPoint != null & this.jssBasicPoint != null)
            {
                engineInPutData.FirstChartEngineOutData = beamChartEngineOutData;
                beamBookChartEngineOutData = new EGSTRBeamBookOutData();
                eGBaseOutData = beamBookChartEngineOutData;
                engineInPutData.SkuInfo = new SKUInfo(Fabric.CurSubject, Fabric.CurNode, Commons.ConstrutionClass);
                engineInPutData.UiInfo = new UIInfo();
                engineInPutData.UiInfo.IsNeedManualSelectOffsetPoint = true;
                Recognition recognition = new Recognition(engineInPutData, eGBaseOutData);
                recognition.ManualSelectTwoChartOffsetPoint(new XZPoint(this.peijinBasicPoint.x, this.peijinBasicPoint.y), new XZPoint(this.jssBasicPoint.x, this.jssBasicPoint.y));
                num4 += num;
            }
            else
            {
                if (Fabric.CurNode == XZ_ENodes.StructureTypeBeamBookCheck && Fabric.IsComputeBookChartStep)
                {
                    MxOperation.axMxDrawX2.MakeCurrentOcx();
                }
                else
                {
                    MxOperation.axMxDrawX1.MakeCurrentOcx();
                }
                if (Fabric.IsComputeBookChartStep)
                {
                    engineInPutData.FirstChartEngineOutData = beamChartEngineOutData;
                    beamBookChartEngineOutData = new EGSTRBeamBookOutData();
                    eGBaseOutData = beamBookChartEngineOutData;
                }
                else
                {
                    beamChartEngineOutData = new EGSTRBeamOutData();
                    eGBaseOutData = beamChartEngineOutData;
                }
                Recognition recognition2 = new Recognition(engineInPutData, eGBaseOutData);
                recognition2.DoRecognition(num4, num, this.checkTextInfo);
                num4 += num;
            }
            if (!Fabric.IsComputeBookChartStep)
            {
                this.structureBeamCheck = new StructureBeamCheck(eGBaseOutData);
                this.structureBeamCheck.Start(num4, num2, this.checkTextInfo);
            }
            else
            {
                this.PuteBookRelation = new StructureBeamBookCheck(eGBaseOutData);
                this.PuteBookRelation.Start(num4, num2, this.checkTextInfo);
            }
            if (!Fabric.IsComputeBookChartStep)
            {
                base.UIShow(this.axMxDrawX, num4, num3, tip);
                return;
            }
            base.UIShow(this.axMxDrawX2, num4, num3, tip);
            base.Dispatcher.Invoke((Action)delegate
            {
                this.showUpListDetail(false);
                base.progressBarView.Hide();
                this.setUI(5);
                if (this.isAlertResult)
                {
                    this.openAlertResult();
                }
            }, new object[0]);
        }
    }
}
