using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using log4net;
using System.Data;
using ElviTia;
using AxMxDrawXLib;
using Newtonsoft.Json;
using System.Net;
using System.Data.Common;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Collections.Generic;
using Newtonsoft.Json.Serialization;
using GalriVia.App.Common;
using GalriVia.App.CAD;
using GalriVia.App.Controls;
using GalriVia.App.Service;
using GalriVia.App.Model.Structure;
using GalriVia.Common;
using GalriVia.CM.Data.EngineInPut;
using GalriVia.Common.DataStructure;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.AppEntity;
using GalriVia.Common.AppEntity.Structure;
using GalriVia.Common.Relation;
using static GalriVia.Common.EnumRelation;
using GalriVia.Common.DataStructure.EngineOutPut;
using GalriVia.CM.Data.EngineOutPut;
using GalriVia.EngineControl;

using log4net.Config;
using System.Runtime.CompilerServices;

namespace GalriVia.App.Views.Structure
{
    /// <summary>
    /// StructureCheckView_ComputeBook.xaml 的交互逻辑
    /// </summary>
    public partial class StructureCheckView_ComputeBook : BaseClass
    {
#if false // DoAsyncMainProcess：保留 StructureCheckView_ComputeBook.BeginCheck.cs 中更完整的一份（带异常转抛）
        /// <summary>
        /// 异步审查主流程
        /// </summary>
        public async Task DoAsyncMainProcess(int meter, int step, string tip, EGInData engineInPutData)
        {
            await Task.Factory.StartNew(() =>
            {
                DoMainProcess(meter, step, tip, engineInPutData);
            }, TaskCreationOptions.None);
        }
#endif
        /// <summary>
        /// 审查主流程
        /// </summary>
        public void DoMainProcess(int meter, int step, string tip, EGInData engineInPutData)
        {
            int recognitionStep = step * 12 / 13;
            int checkStep = step * 2 / 65;
            int showStep = step * 3 / 65;
            int progressValue = meter;
            XZEngineData outData = null;
            if (this.peijinBasicPoint != null && this.jssBasicPoint != null)
            {
                engineInPutData.FirstChartEngineOutData = beamChartEngineOutData;
                this.beamBookChartEngineOutData = new StructureBookOutData();
                outData = beamBookChartEngineOutData;
                engineInPutData.SkuInfo = new SKUInfo(Fabric.CurSubject, Fabric.CurNode, Fabric.maxHandleCount, Fabric.IsComputeBookChartStep, Fabric.ConstrutionClass);
                engineInPutData.SkuInfo.IsNeedManualSelectOffsetPoint = true;
                Recognition recognition = new Recognition(engineInPutData, outData);
                XZPoint peijinPoint = new XZPoint(this.peijinBasicPoint.x, this.peijinBasicPoint.y);
                XZPoint jssPoint = new XZPoint(this.jssBasicPoint.x, this.jssBasicPoint.y);
                recognition.ManualSelectTwoChartOffsetPoint(peijinPoint, jssPoint);
                progressValue += recognitionStep;
            }
            else
            {
                if (Fabric.CurNode == XZ_ENodes.City && Fabric.IsComputeBookChartStep)
                {
                    Fabric.axMxDrawXBook.MakeCurrentOcx();
                }
                else
                {
                    Fabric.axMxDrawX1.MakeCurrentOcx();
                }
                if (Fabric.IsComputeBookChartStep)
                {
                    engineInPutData.FirstChartEngineOutData = beamChartEngineOutData;
                    this.beamBookChartEngineOutData = new StructureBookOutData();
                    outData = beamBookChartEngineOutData;
                }
                else
                {
                    this.beamChartEngineOutData = new StructureForceCheckOutData();
                    outData = beamChartEngineOutData;
                }
                Recognition recognition2 = new Recognition(engineInPutData, outData);
                recognition2.DoRecognition(progressValue, recognitionStep, this.checkTextInfo);
                progressValue += recognitionStep;
            }
            if (Fabric.IsComputeBookChartStep)
            {
                PuteBookRelation = new StructureBeamBookCheck(outData);
                PuteBookRelation.Start(progressValue, checkStep, checkTextInfo);
            }
            else
            {
                structureBeamCheck = new StructureBeamCheck(outData);
                structureBeamCheck.Start(progressValue, checkStep, checkTextInfo);
            }
            if (!Fabric.IsComputeBookChartStep)
            {
                UIShow(axMxDrawX, progressValue, showStep, tip);
            }
            else
            {
                UIShow(axMxDrawX2, progressValue, showStep, tip);
                Dispatcher.Invoke(new Action(delegate
                {
                    showUpListDetail(false);
                    progressBarView.Hide();
                    setUI(5);
                    if (isAlertResult)
                    {
                        openAlertResult();
                    }
                }));
            }
        }

        public void UIShow(AxMxDrawX amd, int meter, int step, string tip)
        {
            int one = step * 1 / 2;

            int progressValue = meter;
            try
            {
                if (!Fabric.DebugStatus && Fabric.IsComputeBookChartStep == true)
                {
                    structureBeamCheck.unUsedTextList.Clear();
                    PuteBookRelation.unUsedTextList.Clear();
                }
                progressValue += one;
                Fabric.SetProgessBar(tip, progressValue, 0);

                if (!Fabric.IsComputeBookChartStep)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        beginCheck1();
                    }));
                }
                else
                {
                    SubmitDataToServer(PuteBookRelation.postData, structureBeamCheck.unUsedTextList);
#if false // 识别构件的绘制（DrawLpjResult）按另一版本的构件模型（XZAppWall.LineList、语义关系表）写成，见下
                    if (!beamChartEngineOutData.IsDebugEngineOutPut)
                    {
                        DrawLpjResult();
                        DrawJssResult();
                    }
#endif
                    Fabric.IsComputeBookChartStep = false;
                    Commons.ChartOrderNumber = XZ_ChartOrderNumber.First;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 提交数据到服务器
        /// </summary>
        private void SubmitDataToServer(string jsonStr, List<GalriVia.Common.PublicEntity.XZText> unUsedTextList)
        {
            if (!HttpUtility.LocalConnectionStatus())
            {
                if (MessageBox.Show("网络异常，无法完成审查，请检测网络后重试。点击【是】重试，点击【否】退出审查", "错误提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    SubmitDataToServer(jsonStr, unUsedTextList);
                    return;
                }
                else
                {
                    Close();
                    return;
                }
            }
            watchTime.Stop();
            checkSeconds = watchTime.ElapsedMilliseconds;
            string sign = HttpUtility.GetMD5X2(HttpUtility.TOKEN + HttpUtility.APP_VERSION + HttpUtility.GetDevice() + fileName + upNumber.ToString());
            NameValueCollection data = new NameValueCollection();
            data.Add("token", HttpUtility.TOKEN);
            data.Add("version", HttpUtility.APP_VERSION);
            data.Add("device", HttpUtility.GetDevice());
            data.Add("fileName", fileName);
            data.Add("percent", upNumber.ToString());
            data.Add("percent2", lowNumber.ToString());
            data.Add("defaultGJ", defaultGJInfo);
            data.Add("times", checkSeconds.ToString());
            data.Add("data", jsonStr.ToString());
            data.Add("sign", sign);
            string url = HttpUtility.API_URL_2018 + "/api/v3.4.8/check/liangpeijin/yongliang/build.php";
            string jsonResult = HttpUtility.HttpPostNew(url, data, 300000);
            if (string.IsNullOrWhiteSpace(jsonResult))
            {
                if (MessageBox.Show("网络异常，无法完成审查，请检测网络后重试。点击【是】重试，点击【否】退出审查", "错误提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    SubmitDataToServer(jsonStr, unUsedTextList);
                    return;
                }
                else
                {
                    Close();
                    return;
                }
            }
            if (BindResultData(jsonResult, true))
            {
                int maxDataLength = jsonResult.Length / 62000;
                maxDataLength++;
                OCXUI.writeUserData(axMxDrawX, "xzjssupnum", upNumber.ToString());
                OCXUI.writeUserData(axMxDrawX, "xzjsslownum", lowNumber.ToString());
                OCXUI.writeUserData(axMxDrawX, "xzjsscount", maxDataLength.ToString());
                OCXUI.writeUserData(axMxDrawX2, "xzjsscount", maxDataLength.ToString());
                for (int i = 0; i < maxDataLength; i++)
                {
                    if (i != maxDataLength - 1)
                    {
                        OCXUI.writeUserData(axMxDrawX2, "xzstjss" + i, jsonResult.Substring(i * maxData, maxData));
                        OCXUI.writeUserData(axMxDrawX, "xzstjss" + i, jsonResult.Substring(i * maxData, maxData));
                    }
                    else
                    {
                        OCXUI.writeUserData(axMxDrawX2, "xzstjss" + i, jsonResult.Substring(i * maxData, jsonResult.Length % maxData));
                        OCXUI.writeUserData(axMxDrawX, "xzstjss" + i, jsonResult.Substring(i * maxData, jsonResult.Length % maxData));
                    }
                }
                axMxDrawX.UpdateDisplay();
                axMxDrawX2.UpdateDisplay();
                backUpFile();
            }
        }
        /// <summary>
        /// 绑定审查结果
        /// </summary>
        private bool BindResultData(string jsondata, bool isNewFile)
        {
            ResultRoot data = JsonConvert.DeserializeObject<ResultRoot>(jsondata);
            if (data == null)
            {
                return false;
            }
            else
            {
                if (isNewFile)
                {
                    //token无效 操作失败
                    if (data.code == 1101)
                    {
                        System.Windows.Forms.MessageBox.Show("登录信息过期，请重新登录后再试，本次审查无效。", "错误提示");
                    }
                    else if (data.code == 1301)
                    {
                        System.Windows.Forms.MessageBox.Show("当前设备未授权，请确认是否已被其它设备占有使用权限，或账号在别处登录使用，本次审查无效。", "错误提示");
                    }
                    else if (data.code == 1801)
                    {
                        System.Windows.Forms.MessageBox.Show("你的账号使用权限已过期，请续费后再使用，本次审查无效。", "错误提示");
                        ThreadPool.QueueUserWorkItem(new WaitCallback((obj) =>
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                this.addGrayLayer();
                                this.openScan("过期提醒", "微信扫描二维码可实时续费开通", "续费后关闭产品重新打开即可使用");
                            }));
                        }), null);
                    }
                    else
                    {
                        if (Convert.ToInt16(data.code) != 200)
                        {
                            System.Windows.Forms.MessageBox.Show("提交审查时遇到错误，本次审查无效。请联系客服，错误码：" + data.code, "错误提示");
                        }
                    }
                    checkedId = Convert.ToInt32(data.data.checkId);
                    checkIdList.Add(checkedId);
                }
                foreach (var item in data.data.result)
                {
                    if (item.errorCode == 3001)
                    {
                        this.lowStripList.Add(item);
                    }
                    else if (item.errorCode == 3002)
                    {
                        this.upStripList.Add(item);
                    }
                }
                //未识别有问题的检测出来并加入最后一项
                foreach (var item in data.data.unkonwn)
                {
                    this.warningStripList.Add(item);
                }
                isResultStep = true;
                axMxDrawX2.SelectModified += selectNotice2;
                axMxDrawX.SelectModified += selectNotice;
                return true;
            }
        }
        /// <summary>
        /// 备份本地文件
        /// </summary>
        private void backUpFile()
        {
            string _dir = Path.GetTempPath() + "xzst";
            if (!Directory.Exists(_dir))
            {
                Directory.CreateDirectory(_dir);
            }
            lastFilePath = Path.Combine(_dir, DateTime.Now.ToString("yyyyMMddhhmmss") + "_liangtmp.dwg");
            lastFilePathJSS = Path.Combine(_dir, DateTime.Now.ToString("yyyyMMddhhmmss") + "_jsstmp.dwg");
            if (SaveAsDwgFile(lastFilePath, false) && SaveAsDwgFile(lastFilePathJSS, true))
            {
                uploadFile(lastFilePath, lastFilePathJSS);
            }
        }
        /// <summary>
        /// 文件上传
        /// </summary>
        /// <param name="fileName"></param>
        private void uploadFile(string fileName, string jssFileName)
        {
            if (!HttpUtility.LocalConnectionStatus()) return;
            try
            {
                WebClient wc = new WebClient();
                byte[] ret = wc.UploadFile(HttpUtility.UPLOAD_URL, "POST", fileName);
                byte[] jssRet = wc.UploadFile(HttpUtility.UPLOAD_URL, "POST", jssFileName);
                string rr = Encoding.Default.GetString(ret);
                string rr2 = Encoding.Default.GetString(jssRet);
                UploadRet up = JsonConvert.DeserializeObject<UploadRet>(rr);
                UploadRet up2 = JsonConvert.DeserializeObject<UploadRet>(rr2);
                if (Convert.ToInt32(up.errorcode) == -1 && Convert.ToInt32(up2.errorcode) == -1)
                {
                    if (!HttpUtility.LocalConnectionStatus()) return;
                    string sign = HttpUtility.GetMD5X2(HttpUtility.TOKEN.ToString() + checkedId.ToString() + up.file_info.ToString() + up2.file_info.ToString());
                    NameValueCollection nv = new NameValueCollection();
                    nv.Add("token", HttpUtility.TOKEN);
                    nv.Add("checkId", checkedId.ToString());
                    nv.Add("liangFile", up.file_info);
                    nv.Add("jssFile", up2.file_info);
                    nv.Add("sign", sign);
                    HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + "/api/v3.4.8/check/liangpeijin/yongliang/save/handle", nv, 45000);
                }
            }
            catch (Exception ex)
            {
                ApplicationLogHelper.Error(ex);
            }
        }


#if false // 建设图检测（beginJSSCheck、beginJSSManualOverlayCheck）：另一版本引擎的功能，要用的 XZRecMatch、XZRecUtils、
          // LightCadArxUtils、LpOverlayRecognitionResult、modifyX 在任何文件里都没有；第一张图之后接着识别计算书图的是
          // StructureCheckView_ComputeBook.BeginCheck.cs 的 beginCheck1，人工对齐之后再审的是其 beginCheck2（UIShow、checkBasicPoint 改为调用它们）
        /// <summary>
        /// 开始建设图检测
        /// </summary>
        private async void beginJSSCheck()
        {
            HttpUtility.Init();
            await Task.Factory.StartNew(() =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    tipMessage(0, "正在联网检测建设图数据，请稍后");
                }));
                string sign = HttpUtility.GetMD5X2(HttpUtility.TOKEN + HttpUtility.APP_VERSION + HttpUtility.GetDevice() + fileName + defaultGJInfo);
                NameValueCollection data = new NameValueCollection();
                data.Add("token", HttpUtility.TOKEN);
                data.Add("version", HttpUtility.APP_VERSION);
                data.Add("device", HttpUtility.GetDevice());
                data.Add("fileName", fileName);
                data.Add("defaultGJ", defaultGJInfo);
                data.Add("data", PuteBookRelation.postData);
                data.Add("sign", sign);
                string url = HttpUtility.API_URL_2018 + "/api/v3.4.8/check/liangpeijin/yongliang/build.php";
                string jsonResult = HttpUtility.HttpPostNew(url, data, 300000);
                if (!string.IsNullOrWhiteSpace(jsonResult))
                {
                    if (jsonResult.Length > 100)
                    {
                        int maxDataLength = (int)(jsonResult.Length / maxData);
                        maxDataLength++;
                        OCXUI.writeUserData(this.axMxDrawX2, XMLTAG_BUILD_JSS_COUNT, maxDataLength.ToString());
                        for (int i = 0; i < maxDataLength; i++)
                        {
                            if (i != maxDataLength - 1)
                            {
                                OCXUI.writeUserData(this.axMxDrawX2, XMLTAG_BUILD_JSS + i, jsonResult.Substring(i * maxData, maxData));
                            }
                            else
                            {
                                OCXUI.writeUserData(this.axMxDrawX2, XMLTAG_BUILD_JSS + i, jsonResult.Substring(i * maxData, jsonResult.Length % maxData));
                            }
                        }
                        Fabric.BJSSways = false;
                    }
                }
                this.Dispatcher.Invoke(new Action(() =>
                {
                    tipMessage(0, "联网检测建设图数据结束，本次用时" + ((double)checkSeconds / (double)1000).ToString("0.00") + "秒。");
                }));
                if (Fabric.CurNode == XZ_ENodes.City)
                {
                    //修正 重新绘图开始
                    Thread.Sleep(3000);
                    if (Fabric.CurNode == XZ_ENodes.City)
                    {
                        Fabric.axMxDrawXBook.MakeCurrentOcx();
                    }
                    else
                    {
                        Fabric.axMxDrawX1.MakeCurrentOcx();
                    }
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        modifyX.ModifyInfo("修正数据", new Action(() =>
                        {
                            beginJSSManualOverlayCheck();
                        }), false);
                    }));
                }
            });
        }


        /// <summary>
        /// 开始建设图检测(比较方式：手动叠加。适用于理清关联后的检测)
        /// </summary>
        private async void beginJSSManualOverlayCheck()
        {
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    if (6 == Fabric.CurSubject)
                    {
                        return;
                    }
                    HttpUtility.Init();
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        tipMessage(0, "正在联网检测建设图数据，请稍后");
                        string jsonStr = LpOverlayRecognitionResult.SerializeObject();
                        string sign = HttpUtility.GetMD5X2(ConSet.ClientSign(HttpUtility.TOKEN, HttpUtility.APP_VERSION, HttpUtility.GetDevice(), fileName, defaultGJInfo, jsonStr.Length.ToString()));

                        NameValueCollection data = new NameValueCollection();
                        data.Add("token", HttpUtility.TOKEN);
                        data.Add("version", HttpUtility.APP_VERSION);
                        data.Add("device", HttpUtility.GetDevice());
                        data.Add("fileName", fileName);
                        data.Add("defaultGJ", defaultGJInfo);
                        data.Add("data", jsonStr);
                        data.Add("checkType", "overlay");
                        data.Add("sign", sign);
                        string url = HttpUtility.API_URL_2018 + "/api/v3.4.8/check/liangpeijin/yongliang/build.php";
                        string jsonResult = HttpUtility.HttpPostNew(url, data, 300000);
                        if (!String.IsNullOrWhiteSpace(jsonResult))
                        {
                            if (jsonResult.Length > 80)
                            {
                                int maxDataLength = (int)(jsonResult.Length / maxData);
                                maxDataLength++;
                                OCXUI.writeUserData(this.axMxDrawX2, XMLTAG_BUILD_JSS_COUNT_02, maxDataLength.ToString());
                                for (int i = 0; i < maxDataLength; i++)
                                {
                                    if (i != maxDataLength - 1)
                                    {
                                        OCXUI.writeUserData(this.axMxDrawX2, XMLTAG_BUILD_JSS_02 + i, jsonResult.Substring(i * maxData, maxData));
                                    }
                                    else
                                    {
                                        OCXUI.writeUserData(this.axMxDrawX2, XMLTAG_BUILD_JSS_02 + i, jsonResult.Substring(i * maxData, jsonResult.Length % maxData));
                                    }
                                }
                                Fabric.BJSSways = false;
                            }
                            else if (jsonResult.Length == 80)//本次建设图检测已修正所有问题
                            {
                                Fabric.BJSSways = true;
                            }
                        }
                        tipMessage(0, "联网检测建设图数据结束，本次用时" + ((double)checkSeconds / (double)1000).ToString("0.00") + "秒。");
                    }));

                }
                catch (Exception ex)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        ConSet.ShowLabelMessageOnCadTextBox(axMxDrawX, -1, "本次审查已恢复。由于数据修正过程出现错误只产生部分修正结果。");
                    }));
                    throw ex;
                }
                finally
                {
                    Fabric.Log.Info("200438.建设图检测调试1");
                    if (modifyX != null)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            modifyX.CloseInfoWindow();
                        }));
                    }
                    Fabric.Log.Info("200438.建设图检测调试2");
                    if (Fabric.CurSubject == 6)
                    {
                        Fabric.Log.Info("200438.建设图检测调试3");
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.progressBarView.Hide();
                            this.tipMessage(1, $"结束，共用时{((double)this.checkSeconds / (double)1000).ToString("0.00")}秒。");
                            if (Fabric.AlterResult != null) Fabric.AlterResult.Invoke($"识别完成，共用时{((double)checkSeconds / (double)1000).ToString("0.00")}秒！", true);
                        }));
                        if (XZRecUtils.RecCADCurMemoryTriggerMintoRelease())
                        {
                            Fabric.Log.Info("200438.建设图检测调试4");
                            GalriVia.Common.LightCadArxUtils.PDebug?.ReleaseVariable();
                            GalriVia.Common.LightCadArxUtils.PDebug?.ReleaseVariableByObjectList(Fabric.SetProgessBarAndClearVariable);
                            GalriVia.Common.LightCadArxUtils.PDebug?.ReleaseVariableByObjectList(Fabric.SetProgessBar);
                            Fabric.Log.Info("200438.建设图检测调试5");
                        }
                        else
                        {
                            Fabric.Log.Info("200438.建设图检测调试6");
                            Fabric.SetProgessBar(Grid_ComputeBook_NAME + $"结束，共用时{((double)this.checkSeconds / (double)1000).ToString("0.00")}秒。", 100 , (int)GalriVia.Common.LightCadArxUtils.PerformanceDictKey.RecMakeResult); 
                        }
                        Fabric.Log.Info("200438.建设图检测调试7");
                    }
                    if (Fabric.CurNode == XZ_ENodes.City || (Fabric.CurNode == XZ_ENodes.Province && 7 == Fabric.CurSubject))
                    {
                        Fabric.Log.Info("200438.建设图检测调试8");
                        List<EntityObject> readyPlaceInfo = XZRecMatch.ReadyPlaceInfo(this.axMxDrawX2);
                        if (readyPlaceInfo.Count > 0)
                        {
                            List<AbstractOwnerPair> list =null;
                            if (PuteBookRelation != null)
                            {
                                XZRecMatch.MoveObjectListFromObject(readyPlaceInfo,
                                    PuteBookRelation.PointList[PuteBookRelation.PointList.Count - 1] as EntityObject);
                                list = XZRecMatch.NeedAreaLinkList(readyPlaceInfo,
                                PuteBookRelation.PointList);
                            }
                            if (list != null && list.Count > 0)
                            {
                                XZRecMatch.StructureMatchResultIsCut = false;
                                this.UpdateFlagging(list);
                            }
                        }
                        Fabric.Log.Info("200438.建设图检测调试9");
                    }
                }
            });
        }

#endif

#if false // DrawLpjResult：按另一版本的构件模型写成（XZAppWall.LineList、XZ_BeamRow.CrossList、引擎输出的语义关系表），
          // 结构检查类给出的是 XZSEWall、XZComBeamRow；识别引擎替身也不给出构件
        /// <summary>
        /// 绘制梁配筋图结果
        /// </summary>
        private void DrawLpjResult()
        {
            axMxDrawX.MakeCurrentOcx();
            ConSet.DebugMakeAllElementColorGray(axMxDrawX);
            axMxDrawX.DrawCADColorIndex = 5;
            axMxDrawX.LineType = "Continuous";
            foreach (XZAppWall wall in structureBeamCheck.wallList)
            {
                XZSemantic semantic = (XZSemantic)beamChartEngineOutData.SemanticRelationDic.First(pair => pair.Key.handle == wall.handle).Key;
                if (((XZGeometryEnity)semantic).GeometryType == XZ_GeometryType.Polyline)
                {
                    ConSet.DrawObjectByHandle(wall.LineList[0].handle, axMxDrawX.DrawCADColorIndex, Fabric.axMxDrawX1);
                }
                else
                {
                    if (((XZGeometryEnity)semantic).GeometryType == XZ_GeometryType.Line
                        && wall.LineList.Find(line => line.Type != XZ_ECadItem.Line) == null)
                    {
                        foreach (XZObject line in wall.LineList)
                        {
                            ConSet.DrawObjectByHandle(line.handle, axMxDrawX.DrawCADColorIndex, Fabric.axMxDrawX1);
                        }
                        continue;
                    }
                    DrawPLArea(axMxDrawX, wall.Points, true);
                }
            }
            foreach (XZAppPillar pillar in structureBeamCheck.pillarList)
            {
                XZSemantic semantic = (XZSemantic)beamChartEngineOutData.SemanticRelationDic.First(pair => pair.Key.handle == pillar.handle).Key;
                if (((XZGeometryEnity)semantic).GeometryType == XZ_GeometryType.Polyline)
                {
                    ConSet.DrawObjectByHandle(pillar.LineList[0].handle, axMxDrawX.DrawCADColorIndex, Fabric.axMxDrawX1);
                }
                else
                {
                    if (((XZGeometryEnity)semantic).GeometryType == XZ_GeometryType.Line
                        && pillar.LineList.Find(line => line.Type != XZ_ECadItem.Line) == null)
                    {
                        foreach (XZObject line in pillar.LineList)
                        {
                            ConSet.DrawObjectByHandle(line.handle, axMxDrawX.DrawCADColorIndex, Fabric.axMxDrawX1);
                        }
                        continue;
                    }
                    DrawPLArea(axMxDrawX, pillar.Points, true);
                }
            }
            foreach (XZ_BeamRow beamRow in structureBeamCheck.allRowBeamList)
            {
                foreach (XZ_BeamCross beamCross in beamRow.CrossList)
                {
                    short colorIndex = 2;
                    foreach (XZAppBeam beam in beamCross.BeamList)
                    {
                        if (beam.IsMainBeam)
                        {
                            colorIndex = 3;
                        }
                        axMxDrawX.DrawCADColorIndex = colorIndex;
                        if (((XZGeometryEnity)beam.SemanticsObj).GeometryType == XZ_GeometryType.Arc)
                        {
                            ConSet.DrawObjectByHandle(beam.TopLineList[0].handle, axMxDrawX.DrawCADColorIndex, Fabric.axMxDrawX1);
                            ConSet.DrawObjectByHandle(beam.BottomLineList[0].handle, axMxDrawX.DrawCADColorIndex, Fabric.axMxDrawX1);
                        }
                        else
                        {
                            axMxDrawX.DrawLine(beam.TopLineList[0].MinPoint.x, beam.TopLineList[0].MinPoint.y, beam.TopLineList[0].MaxPoint.x, beam.TopLineList[0].MaxPoint.y);
                            axMxDrawX.DrawLine(beam.BottomLineList[0].MinPoint.x, beam.BottomLineList[0].MinPoint.y, beam.BottomLineList[0].MaxPoint.x, beam.BottomLineList[0].MaxPoint.y);
                        }
                    }
                }
            }
            if (Fabric.DebugStatusText)
            {
                foreach (XZAppTextGroup textGroup in structureBeamCheck.haveUsedMarkList)
                {
                    foreach (XZText text in textGroup.TextList)
                    {
                        ((MxDrawEntity)axMxDrawX.HandleToObject(text.handle)).colorIndex = MCAD_COLOR.mcWhite;
                    }
                    if (textGroup is XZAppConcentratedMark)
                    {
                        foreach (XZObject markLine in textGroup.MarkLineList)
                        {
                            ((MxDrawEntity)axMxDrawX.HandleToObject(markLine.handle)).colorIndex = MCAD_COLOR.mcWhite;
                        }
                    }
                }
            }
        }
#endif
    }
}
