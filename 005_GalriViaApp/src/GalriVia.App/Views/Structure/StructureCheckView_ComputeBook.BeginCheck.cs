using System.Windows;
using ElviTia;
using GalriVia.App.Common;

namespace GalriVia.App.Views.Structure
{
    // LiangJD 即梁配筋校对窗口 StructureCheckView_ComputeBook 的另一个名字
    public partial class StructureCheckView_ComputeBook : Controls.BaseClass
    {
#if false // watchTime：保留 StructureCheckView_ComputeBook.Point.cs 中的一份
        static System.Diagnostics.Stopwatch watchTime = new System.Diagnostics.Stopwatch();
#endif

        private async void beginCheck(object sender, RoutedEventArgs e)
        {
            if (powerCode != 200)
            {
                parsePower();
                return;
            }
            axMxDrawX.MakeCurrentOcx();
            var setTemp = new MxDrawSelectionSet();
            setTemp.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, null);
            if (Commons.EntityCountPretreatedBefore < setTemp.Count + 20 && MessageBox.Show("图纸可能没有关闭干扰元素，对审查速度和准确率有一定影响，是否需要继续审查？点击【是】继续审查，点击【否】关闭干扰后审查", "操作提示", MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                if (rb_deleteAsLayer.IsChecked == true)
                {
                    openAlertLayerClose();
                }
                else
                {
                    openAlertRectClose();
                }
                return;
            }
            isAlertSelect = false;
            isDeleteStep = false;
            isNeedListen = false;
            axMxDrawX.ZoomAll();
            axMxDrawX2.ZoomAll();
            setUI(4);
            //设置当前mxdrawxctrl为主窗口
            GalriVia.Common.Fabric.axMxDrawXCurrent = GalriVia.MX.Library.MxOperation.axMxDrawX1;
            axMxDrawX.MakeCurrentOcx();

            ElviTia.IMxDrawSelectionSet gss = (ElviTia.IMxDrawSelectionSet)new ElviTia.MxDrawSelectionSet();
            gss.Select2(ElviTia.MCAD_McSelect.mcSelectionSetAll, null, null, null, null);
            int bfb0 = System.Convert.ToInt32(System.Math.Max(gss.Count*1.5/30,30))+30;

            if (bfb0 <= 60)
            {
                checkTextInfo = $"审查中，预计时间{bfb0}秒，";
            }
            else
            {
                int second = (bfb0) / 60;
                checkTextInfo = $"审查中，预计时间{second}分钟，";
            }

            // 只换提示文字、进度保持当前值（另一版本的 SetProgessBarMethod.AddOfCurrent）
            GalriVia.Common.Fabric.SetProgessBar(checkTextInfo, (int)progressBarView.GetProgressBarValue());
            progressBarView.ShowInTaskbar = false;
            progressBarView.Show();

            string tempfoldertmp = System.IO.Path.GetTempPath() + "xzst";
            if (!System.IO.Directory.Exists(tempfoldertmp)) System.IO.Directory.CreateDirectory(tempfoldertmp);
            tmpFilePathLPJ = System.IO.Path.Combine(tempfoldertmp, System.DateTime.Now.ToString("yyyyMMddhhmmss") + "_tmplpj.dwg");
            tmpFilePathJSS = System.IO.Path.Combine(tempfoldertmp, System.DateTime.Now.ToString("yyyyMMddhhmmss") + "_tmpjss.dwg");
            if (!SaveAsDwgFile(tmpFilePathLPJ, false)) tmpFilePathLPJ = string.Empty;
            if (!SaveAsDwgFile(tmpFilePathJSS, true)) tmpFilePathJSS = string.Empty;

            var engineInPutData = new GalriVia.CM.Data.EngineInPut.EGInData();
            var organizeEngineInDataAPI = new GalriVia.App.BLL.OrganizeEngineInData(engineInPutData);
            organizeEngineInDataAPI.Start(1, 3, checkTextInfo);


            watchTime.Restart();
            try
            {
                await DoAsyncMainProcess(3, 47, checkTextInfo, engineInPutData);
            }
            catch (System.Exception error)
            {
                watchTime.Stop();

                System.Windows.MessageBox.Show("审查过程遇到错误，即将为你上报错误，感谢你的支持", "错误提示");

                new Views.Windows.ErrorBackView(tmpFilePathLPJ, tmpFilePathJSS,
                    30,
                    error.ToString())
                {
                    Owner = this, c1 = { IsChecked = true, IsEnabled = false }, c2 = { IsEnabled = false },
                    c3 = { IsEnabled = false }, c4 = { IsEnabled = false }, c5 = { IsEnabled = false },
                    c6 = { IsEnabled = false },
                    WindowStartupLocation = WindowStartupLocation.CenterOwner, ShowInTaskbar = false
                }.ShowDialog();
                initDataAndUI();
                loadFile(orignalFilePath, true, this.axMxDrawX);
                loadFile(orignalFilePathJSS, true, this.axMxDrawX2);
            }
        }

        private async void beginCheck1()
        {
            // 设置当前mxdrawxctrl为从窗口
            GalriVia.Common.Fabric.IsComputeBookChartStep = true;
            GalriVia.App.Common.Commons.ChartOrderNumber = GalriVia.Common.EnumRelation.XZ_ChartOrderNumber.Second;
            GalriVia.Common.Fabric.axMxDrawXCurrent = GalriVia.MX.Library.MxOperation.axMxDrawX2;
            axMxDrawX2.MakeCurrentOcx();

            var engineInPutData = new GalriVia.CM.Data.EngineInPut.EGInData();
            var organizeEngineInDataAPI = new GalriVia.App.BLL.OrganizeEngineInData(engineInPutData);
            organizeEngineInDataAPI.Start(50, 2, checkTextInfo);


            try
            {
                await DoAsyncMainProcess(52, 48, checkTextInfo, engineInPutData);
            }
            catch (System.Exception e) //异常处理
            {
                if (e.Message.Contains("FindTwoChartOffsetPointError"))
                {
                    progressBarView.Hide();
                    string msg = "自动叠图失败，请人工指定对齐点，方法如下：\n\n" +
                        "第一步：在左侧的配筋图中【←】，指定任意一个竖向构件的角点（鼠标点击角点即可）\n" +
                        "第二步：在右侧的计算书中【→】，找到相同位置的竖向构件，并点击对应的角点\n\n" +
                        "提示：如需修改指定角点，在图中重新点击新的角点即可";
                    openOperation(msg, "", 30);

                    isNeedListen = true;
                    isSetPoint = true;
                }
                else
                {
                    System.Windows.MessageBox.Show("审查过程遇到错误，即将为你上报错误，感谢你的支持", "错误提示2");
                    
                    new Views.Windows.ErrorBackView(tmpFilePathLPJ, tmpFilePathJSS,
                        30,
                        e.ToString())
                    {
                        Owner = this, c1 = { IsChecked = true, IsEnabled = false }, c2 = { IsEnabled = false },
                        c3 = { IsEnabled = false }, c4 = { IsEnabled = false }, c5 = { IsEnabled = false },
                        c6 = { IsEnabled = false },
                        WindowStartupLocation = WindowStartupLocation.CenterOwner, ShowInTaskbar = false
                    }.ShowDialog();
                    initDataAndUI();
                    loadFile(orignalFilePath, true, this.axMxDrawX);
                    loadFile(orignalFilePathJSS, true, this.axMxDrawX2);
                }
            }
        }

        private async void beginCheck2()
        {
            try
            {
                var engineInPutData = new GalriVia.CM.Data.EngineInPut.EGInData();
                await DoAsyncMainProcess(66, 34, checkTextInfo, engineInPutData);
            }
            catch (System.Exception error)
            {
                System.Windows.MessageBox.Show("审查过程遇到错误，即将为你上报错误，感谢你的支持", "错误提示2");

                new Views.Windows.ErrorBackView(tmpFilePathLPJ, tmpFilePathJSS,
                    30,
                    error.ToString())
                {
                    Owner = this, c1 = { IsChecked = true, IsEnabled = false }, c2 = { IsEnabled = false },
                    c3 = { IsEnabled = false }, c4 = { IsEnabled = false }, c5 = { IsEnabled = false },
                    c6 = { IsEnabled = false },
                    WindowStartupLocation = WindowStartupLocation.CenterOwner, ShowInTaskbar = false
                }.ShowDialog();
                initDataAndUI();
                loadFile(orignalFilePath, true, this.axMxDrawX);
                loadFile(orignalFilePathJSS, true, this.axMxDrawX2);
            }
        }

        async System.Threading.Tasks.Task DoAsyncMainProcess(int meter, int step, string tip, GalriVia.CM.Data.EngineInPut.EGInData engineInPutData)
        {
            await System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    DoMainProcess(meter,step,tip,engineInPutData);
                }
                catch (System.Exception error)
                {
                    throw error;
                }
            });

            return;
        }

#if false // POINT：保留 StructureCheckView_ComputeBook.Point.cs 中的一份
        public struct POINT
        {
            public int X;
            public int Y;
        }
#endif
    }
}
