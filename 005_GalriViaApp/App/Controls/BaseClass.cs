/*
 * Base window for the client's dialogs. On construction it fills a BehaviorEntity with the client
 * version, the opening time and a click list that subclasses append to. It also runs the licence
 * check for SkuId (30 unless overridden): CheckUserPowerInfo posts the token, SkuId and device id
 * with an MD5 sign and boils the reply down to powerCode. parsePower then turns powerCode into a
 * message, a device binding through BindMac, a renewal QR pop-up or closing the window.
 * CheckUserPowerInfo has to run before parsePower, because powerCode starts at 404, which
 * parsePower treats as a network error. readUserFont rebuilds Commons.userFont from fixed escapes
 * and the user's GJSymbol setting.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalriVia.App.Common;
using GalriVia.App.Model.Structure;
using GalriVia.Common;
using Newtonsoft.Json;
using GalriVia.App.Statistics;

namespace GalriVia.App.Controls
{
    /// <summary>
    /// 客户端窗口的基类（XAML 根元素 controls:BaseClass）：记录本窗口的打开时间与点击（行为统计）
    /// </summary>
    public class BaseClass : Window
    {
        /// <summary>本窗口的行为记录</summary>
        protected BehaviorEntity behavior = new BehaviorEntity();
        /// <summary>本窗口内的点击（按钮、图标的说明文字）</summary>
        protected List<string> m_Clicks = new List<string>();

        #region 权限（审查窗口：本窗口产品 SkuId 的使用权限）
        /// <summary>本窗口审查的产品；梁配筋校对为 30</summary>
        protected virtual int SkuId => 30;
        /// <summary>
        /// powerCode is either the server's code or a local split of 1302 into 13021, 13022 or
        /// 13023; 404 stands for "no usable answer".
        /// </summary>
        protected int powerCode = 404;
        protected int powerExpDays = 0;
        protected int powerUnbindNum = 0;
        #endregion

        public BaseClass()
        {
            behavior.Version = Commons.APP_VERSION;
            behavior.Opentime = DateTimeOffset.Now.ToUnixTimeSeconds();
            // The list is shared by reference, so clicks added to m_Clicks later also appear in
            // behavior.Click.
            behavior.Click = m_Clicks;
        }

        /// <summary>把窗口（句柄）提到前台：审查窗口在提示框、进度窗之后取回焦点</summary>
        [DllImport("user32.dll")]
        protected static extern bool SetForegroundWindow(int hWnd);

        /// <summary>给窗口内容盖上半透明的灰色蒙版（弹出续费、客服二维码之前）</summary>
        protected void addGrayLayer()
        {
            // The content is detached before it goes into the grid, because a WPF element can have
            // only one parent; the second grid, drawn on top, is black at alpha 100 of 255.
            UIElement currentContent = Content as UIElement;
            Content = null;
            Grid grid = new Grid();
            grid.Children.Add(currentContent);
            grid.Children.Add(new Grid { Background = new SolidColorBrush(Color.FromArgb(100, 0, 0, 0)) });
            Content = grid;
        }

        /// <summary>弹出二维码窗口（标题、两行说明，空串保持默认）</summary>
        protected void openScan(string title, string textLine1, string textLine2)
        {
            var scan = new Views.Pop.Scan();
            scan.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            scan.Owner = this;
            // An empty string keeps the pop-up's default text; ShowDialog blocks until the pop-up
            // closes.
            if (title != "")
                scan.popTitle.Content = title;
            if (textLine1 != "")
                scan.textLine1.Text = textLine1;
            if (textLine2 != "")
                scan.textLine2.Text = textLine2;
            scan.ShowDialog();
        }

        public void CheckUserPowerInfo()
        {
            // Resetting to 404 first means every early return (no network, empty reply, null
            // result) leaves the 404 state behind.
            powerCode = 404;
            if (!HttpUtility.LocalConnectionStatus())
            {
                return;
            }
            // The sign is the MD5 of token + SkuId + device id in that order, and the same three
            // values are also posted as separate fields.
            string Sign = HttpUtility.GetMD5X2(HttpUtility.TOKEN + SkuId.ToString() + HttpUtility.GetDevice());

            NameValueCollection postValues = new NameValueCollection();
            postValues.Add("token", HttpUtility.TOKEN);
            postValues.Add("skuId", SkuId.ToString());
            postValues.Add("device", HttpUtility.GetDevice());
            postValues.Add("sign", Sign);

            var response = HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + HttpUtility.API_SUB_AccountCheckPower, postValues, 45000);

            if (string.IsNullOrWhiteSpace(response))
            {
                return;
            }

            var tempRet = JsonConvert.DeserializeObject<CheckUserPowerInfoRet>(response);

            if (tempRet == null)
            {
                return;
            }

            switch (tempRet.code)
            {
                case 200:
                    // expireDate is parsed as yyyyMMdd at midnight, and t.Days truncates, so an
                    // expiry 2.5 days away gives powerExpDays = 2.
                    TimeSpan t = DateTime.ParseExact(tempRet.data.expireDate, "yyyyMMdd", CultureInfo.CurrentCulture) - DateTime.Now;
                    powerCode = 200;
                    powerExpDays = t.Days;
                    break;
                case 1302:
                    // For example, allNode 3, useNode 3 and unbindNumber 2 gives 13022 with
                    // powerUnbindNum 2; a free node would give 13021 instead.
                    if (tempRet.data.allNode - tempRet.data.useNode > 0)
                    {
                        powerCode = 13021;
                    }
                    else
                    {
                        if (tempRet.data.unbindNumber > 0)
                        {
                            powerCode = 13022;
                            powerUnbindNum = tempRet.data.unbindNumber;
                        }
                        else
                        {
                            powerCode = 13023;
                        }
                    }
                    break;
                default:
                    // Any other code is kept as is and handled by parsePower.
                    powerCode = tempRet.code;
                    break;
            }
        }

        protected void parsePower()
        {
            if (powerCode == 404)
            {
                MessageBox.Show("网络异常，请检测网络后重试", "错误提示");
                this.Close();
                return;
            }
            else if (powerCode == 1101 || powerCode == 1102)     //未登录
            {
                MessageBox.Show("登录信息过期，请重新登录后再试", "错误提示");
                this.Close();
                return;
            }
            else if (powerCode == 13021)
            {
                // "0" binds a free slot; the 13022 branch below passes "1" to re-bind. The value
                // is posted as Isremove and added to the sign.
                if (MessageBox.Show("你的账号未授权当前设备使用，是否授权该设备使用？", "授权提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    BindMac("0", SkuId);
                }
                else
                {
                    this.Close();
                }
            }
            else if (powerCode == 13022)
            {
                if (MessageBox.Show(string.Format("当前设备没有使用权限，但你可重新授权给当前设备使用，本月还可重新授权{0}次，是否需要重新授权？", powerUnbindNum), "授权提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    BindMac("1", SkuId);
                }
                else
                {
                    this.Close();
                }
            }
            else if (powerCode == 13023)
            {
                MessageBox.Show("对不起，当前设备没有使用权限", "错误提示");
                this.Close();
            }
            else
            {
                if (powerCode == 1501)
                {
                    // The gray layer goes on before the modal QR pop-up; in the 1501 branch and
                    // the 200 branch below, the window stays open afterwards.
                    addGrayLayer();
                    openScan("过期提醒", "你的账号使用权限已过期", "微信扫描二维码可实时续费开通");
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
        }

        protected void BindMac(string remove, int skuid)
        {
            string title = "提示";
            // Maps result codes to messages, and any code missing here falls back to entry 0. The
            // 403 message is also used for local failures: no network, an empty reply or a null
            // result.
            Dictionary<int, string> dict = new Dictionary<int, string>();
            dict.Add(10, @"登录信息过期，请重新登录后再试");
            dict.Add(403, @"登录失败，请检测网络后重试");
            dict.Add(404, @"系统正在更新，请过一会再试");
            dict.Add(200, @"设备授权成功，你已可以在该设备使用当前功能");
            dict.Add(1101, @"登录信息过期，请重新登录后再试");
            dict.Add(1201, @"请求失败：请联系客服获取帮助，错误码 1201");
            dict.Add(1301, @"请求失败：请联系客服获取帮助，错误码 1301");
            dict.Add(1501, @"请求失败：请联系客服获取帮助，错误码 1501");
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

            //执行验证
            string Sign = HttpUtility.GetMD5X2(HttpUtility.TOKEN.ToString() + skuid.ToString() + HttpUtility.GetDevice() + remove);

            NameValueCollection postValues = new NameValueCollection();
            postValues.Add("token", HttpUtility.TOKEN);
            postValues.Add("skuId", skuid.ToString());
            postValues.Add("device", HttpUtility.GetDevice());
            postValues.Add("Isremove", remove);
            postValues.Add("sign", Sign);

            var response = HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + HttpUtility.API_SUB_LiangQiangtiaoBind, postValues, 45000);

            if (string.IsNullOrWhiteSpace(response))
            {
                MessageBox.Show(dict[403], title);
                this.Close();
                return;
            }

            var tempRet = JsonConvert.DeserializeObject<BindMacRet>(response);

            if (tempRet == null)
            {
                MessageBox.Show(dict[403], title);
                this.Close();
                return;
            }

            switch (tempRet.code)
            {
                case 200:
                    // On success the licence state is read again, so powerCode reflects the new
                    // binding before the message is shown.
                    CheckUserPowerInfo();
                    MessageBox.Show(dict[tempRet.code], title);
                    break;
                default:
                    if (dict.ContainsKey(tempRet.code))
                    {
                        MessageBox.Show(dict[tempRet.code], title);
                    }
                    else
                    {
                        MessageBox.Show(dict[0], title);
                    }
                    // Every non-200 reply closes the window after its message.
                    this.Close();
                    break;
            }

           
        }

        /// <summary>读取用户设置的钢筋符号（设置 -> GJSymbol），审查窗口加载时调用</summary>
        protected void readUserFont()
        {
            // The map is rebuilt from scratch on each call: the fixed escapes, in both the \U+XXXX
            // and \UXXXX forms, map to %%130–%%133, and user entries are then added only where the
            // key is not already present.
            Commons.userFont.Clear();

            Commons.userFont.Add(@"\U+0082", "%%130");
            Commons.userFont.Add(@"\U+0083", "%%131");
            Commons.userFont.Add(@"\U+0084", "%%132");
            Commons.userFont.Add(@"\U+0085", "%%133");

            Commons.userFont.Add(@"\U0082", "%%130");
            Commons.userFont.Add(@"\U0083", "%%131");
            Commons.userFont.Add(@"\U0084", "%%132");
            Commons.userFont.Add(@"\U0085", "%%133");
            Ini ini = new Ini(Path.Combine(HttpUtility.INI_PATH, "layer.ini"));
            var gjSymbol = ini.Read(@"Setting", @"GJSymbol");
            if (!string.IsNullOrWhiteSpace(gjSymbol) && gjSymbol.Length >= 5)
            {
                // The last five characters are cut off before splitting on "@sep@", which is
                // itself five characters long; a string shorter than five is skipped entirely.
                gjSymbol = gjSymbol.Substring(0, gjSymbol.Length - 5);
                //每条自定义钢筋都以@sep@进行隔离，判断是否已经存在
                foreach (var item1 in gjSymbol.Split(new string[] { "@sep@" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (!string.IsNullOrEmpty(item1))
                    {
                        //内容内部以英文逗号隔离，逐个判断是否已存在
                        var val = item1.Split(',');
                        // An entry is used only if it has exactly four comma-separated parts. The
                        // first names the grade (一级 to 四级钢筋, mapped to %%130–%%133), the second is
                        // the symbol text, and the other two are ignored. For example,
                        // "二级钢筋,X,a,b" maps "X" to %%131.
                        if (val.Length == 4)
                        {
                            if (val[0] == @"一级钢筋")
                            {
                                if (!string.IsNullOrWhiteSpace(val[1]))
                                {
                                    if (!Commons.userFont.ContainsKey(val[1]))
                                    {
                                        Commons.userFont.Add(val[1], "%%130");
                                    }
                                }
                            }
                            else if (val[0] == @"二级钢筋")
                            {
                                if (!string.IsNullOrWhiteSpace(val[1]))
                                {
                                    if (!Commons.userFont.ContainsKey(val[1]))
                                    {
                                        Commons.userFont.Add(val[1], "%%131");
                                    }
                                }
                            }
                            else if (val[0] == @"三级钢筋")
                            {
                                if (!string.IsNullOrWhiteSpace(val[1]))
                                {
                                    if (!Commons.userFont.ContainsKey(val[1]))
                                    {
                                        Commons.userFont.Add(val[1], "%%132");
                                    }
                                }
                            }
                            else if (val[0] == @"四级钢筋")
                            {
                                if (!string.IsNullOrWhiteSpace(val[1]))
                                {
                                    if (!Commons.userFont.ContainsKey(val[1]))
                                    {
                                        Commons.userFont.Add(val[1], "%%133");
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
