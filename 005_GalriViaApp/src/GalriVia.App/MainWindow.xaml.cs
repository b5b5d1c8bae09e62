/*
 * Runs the main window of the app. On load it reads stored settings, clears a temp cache and
 * starts background tasks for device info, daily counters and an ActiveX control check. It then
 * fetches remote config, which drives the notice, the update check and the popup fields, and
 * checks a saved token with the server. Login state lives in m_IsLogin and Commons.TOKEN;
 * loginSuccess and logoutUI set it and repaint the function page. Feature buttons open a check
 * window only after login; opening one hides this window and setting Commons.openChildWindow, and
 * closing it shows this window again.
 */
using System;
using System.IO;
using System.Windows;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Collections.Specialized;
using System.Net;

using GalriVia.App.Common;
using GalriVia.App.Views.Main;
using GalriVia.App.Model.Structure;
using GalriVia.App.Views.Pop;
using Newtonsoft.Json;
using GalriVia.App.Views.Structure;

using System.Threading.Tasks;
using Microsoft.Win32;
using System.Windows.Media.Imaging;
using GalriVia.App.Language;
using GalriVia.App.Views;
using GalriVia.App.Views.Windows;
using GalriVia.Common;
using GalriVia.MX.Library;
using Main_Setting = GalriVia.App.Pages.Main_Setting;
using Main_CheckHistory = GalriVia.App.Pages.Main_CheckHistory;

namespace GalriVia.App
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Only loginSuccess sets this to true and only logoutUI sets it to false. The feature
        /// buttons, the history tab and the user center all read it.
        /// </summary>
        protected Boolean m_IsLogin;

        // 极简版 - 功能页面
        protected Main_Function main_fuc_page;

        // 设置页面
        protected Main_Setting main_setting_page;

        //检查报告历史记录
        protected Main_CheckHistory main_history_page;

        /// <summary>
        /// Supplies the message and title strings for the message boxes shown by this window.
        /// </summary>
        Chinese language = new Chinese();

        /// <summary>
        /// setWindow shows the popup only when both values are 1. getAppConfig overwrites
        /// window_open, and loginSuccess overwrites window_open_login with the user's value, so a
        /// logged-out session keeps 1 for the login gate.
        /// </summary>
        int window_open = 0;
        int window_open_login = 1;

        /// <summary>
        /// Filled by getAppConfig. When they are blank, setWindow falls back to a simpler
        /// NotificationWindow constructor and skips the custom button.
        /// </summary>
        string window_title = "";
        string window_content = "";
        string window_btnVal = "";
        string window_btnUrl = "";

        /// <summary>
        /// Builds the three pages once and reuses them for every tab switch. Network work waits
        /// until initMain runs.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // Empties today's three log files before anything else logs in this run.
            if (Commons.DebugClearLog)
                clearAllLog();

            // 设置主页面
            main_fuc_page = new Main_Function();
            // Must run after main_fuc_page is created, because it subscribes to that page's
            // buttons.
            main_Func_Init();
            main_fuc_page.ParentWindow = this;

            // 设置设置页面
            main_setting_page = new Main_Setting();
            main_setting_page.loadLayerInfo();
            main_setting_page.ParentWindow = this;

            // 历史记录
            main_history_page = new Main_CheckHistory();
            main_history_page.ParentWindow = this;
        }

        private void clearAllLog()
        {
            // Zero-padded year-month-day, matching the per-day folder name in each log path.
            String currentDate = System.DateTime.Now.ToString("yyyy-MM-dd");

            String logPathEng = "\\Englog\\" + currentDate + "\\EngInfo.log";
            String logPathNor = "\\Infolog\\" + currentDate + "\\NormalInfo.log";
            String logPathErr = "\\Errorlog\\" + currentDate + "\\Exception.log";

            clearLog(logPathEng);
            clearLog(logPathNor);
            clearLog(logPathErr);
        }

        private void clearLog(String path)
        {
            // The path is rooted at the parent of the working directory. For example, a working
            // directory of C:\App\bin gives C:\App\Englog\<date>\EngInfo.log. When the file is
            // missing, the method returns without creating it.
            String logPath = Directory.GetParent(System.Environment.CurrentDirectory).FullName + path;
            if (!File.Exists(logPath))
                return;

            // FileShare.ReadWrite lets the open succeed while a logger still holds the file.
            // SetLength(0) empties it in place, so the file and its folder remain.
            FileStream fs = File.Open(logPath, System.IO.FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
            fs.Seek(0, 0);
            fs.SetLength(0);
            fs.Close();
        }

        private void minWindow(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void closeWindow(object sender, RoutedEventArgs e)
        {
            // While a check window is open this window is hidden and the flag is true, so the
            // close button does nothing. Otherwise it ends the whole application.
            if (!Commons.openChildWindow)
                Application.Current.Shutdown();
        }

        private void closeMain(object sender, CancelEventArgs e)
        {
            // 同步调用
            Application.Current.Dispatcher.Invoke((Action)(() => 
            {
                Application.Current.Shutdown();
            }));
        }

        private void main_Func_Init()
        {
            // 设置初始登录页面
            main_fuc_page.btn_Login.Click += new RoutedEventHandler(this.openLogIn);

            // 设置登录状态时的按钮
            main_fuc_page.btn_UserInfo.Click += new RoutedEventHandler(this.openUserCenter);
            main_fuc_page.btn_logout.Click += new RoutedEventHandler(this.logOut);
            main_fuc_page.btn_Notice.Click += new RoutedEventHandler(this.openNotice);

            main_fuc_page.btn_BeamRuleCheck.Click += new RoutedEventHandler(this.btn_BeamCheck);
            main_fuc_page.btn_BeamPeiJinCheck.Click += new RoutedEventHandler(this.btn_BeamBookCheck);
            main_fuc_page.btn_BeamSectionCheck.Click += new RoutedEventHandler(this.btn_BeamSectionCheck);
            main_fuc_page.btn_BanPeiJinCheck.Click += new RoutedEventHandler(this.btn_BanCheck);
            main_fuc_page.btn_WallCheck.Click += new RoutedEventHandler(this.btn_WallCheck);

            // getAppConfig later appends the group name and number after this version text.
            logo.Text += "V" + Commons.APP_VERSION;
        }

        private void initMain(object sender, RoutedEventArgs e)
        {
            // Must run first: it loads the saved token and may replace API_ROOT from the INI
            // domain, and every later request uses both values.
            localInit();

            // When offline, the UI shows the logged-out state and the method returns early. That
            // skips the config fetch, the token check and the popup.
            if (!HTTP.LocalConnectionStatus())
            {
                System.Windows.MessageBox.Show(language.netWorkError, language.comTitle1);

                logoutUI();
                return;
            }

            // This can block on a modal update dialog before the token check runs.
            getAppConfig();

            if (!string.IsNullOrEmpty(Commons.TOKEN))
            {
                // The signed string joins token, OS version and app version in that order, the
                // same order as the form fields. GetMD5X2 of that string goes in "sign".
                string strHash = Commons.TOKEN + Device.GetOsVersion() + Commons.APP_VERSION;

                NameValueCollection form = new NameValueCollection();
                form.Add("token", Commons.TOKEN);
                form.Add("machineOS", Device.GetOsVersion());
                form.Add("version", Commons.APP_VERSION);
                form.Add("sign", Encryption.GetMD5X2(strHash));

                // A blank response or a code other than 200 leads to logoutUI, which also erases
                // the token from the INI. Code 200 keeps the existing token and applies the
                // returned user data.
                var json = HTTP.Post(Commons.API_ROOT + "/api/v3.5.5/account/token", form, 45000);

                if (string.IsNullOrWhiteSpace(json))
                {
                    logoutUI();
                }
                else
                {
                    LoginRet ret = JsonConvert.DeserializeObject<LoginRet>(json);
                    if (ret.code == 200)
                    {
                        loginSuccess(ret.data, Commons.TOKEN);
                    }
                    else
                    {
                        logoutUI();
                    }
                }
            }
            else
            {
                logoutUI();
            }

            // Runs last, so window_open_login already holds the user's value when a token check
            // succeeded.
            setWindow();
        }

        private void mouseClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // WPF's DragMove throws when the left mouse button is not down; the empty catch
                // ignores that case.
                this.DragMove();
            }
            catch { }
        }

        private void tableChanged(object sender, SelectionChangedEventArgs e)
        {
            // Tab 0 shows the function page, tab 1 the check history and tab 2 the settings.
            int index = ((TabControl)sender).SelectedIndex;

            if (index == 0)
            {
                // 显示极简版
                MainFrame.Content = main_fuc_page;

                // 体检历史
            }
            else if (index == 1)
            {
                // The history tab needs a login. If the dialog fails, setting SelectedIndex to 0
                // raises SelectionChanged again, and that second call shows the function page.
                if (!m_IsLogin)
                {
                    if (loginFuc())
                    {
                        MainFrame.Content = main_history_page;
                        // initData runs on every visit, so the history reloads each time the tab
                        // is opened.
                        main_history_page.initData();
                    }
                    else
                        main_page_view.SelectedIndex = 0;
                }
                else
                {
                    MainFrame.Content = main_history_page;
                    main_history_page.initData();
                }
            }
            // 设置页面
            else if (index == 2)
            {
                MainFrame.Content = main_setting_page;
            }
        }

        private void setWindow()
        {
            // Constructor choice: with title and content it uses the two-argument form, with
            // content only the one-argument form, and with no content the default. The button is
            // added whenever its text is non-blank, even when the URL is empty.
            if (window_open == 1 && window_open_login == 1)
            {
                NotificationWindow notificationWindow;
                if (!string.IsNullOrWhiteSpace(window_content))
                {
                    if (!string.IsNullOrWhiteSpace(window_title))
                    {
                        notificationWindow = new NotificationWindow(window_title, window_content);
                    }
                    else
                    {
                        notificationWindow = new NotificationWindow(window_content);
                    }
                }
                else
                {
                    notificationWindow = new NotificationWindow();
                }
                if (!string.IsNullOrWhiteSpace(window_btnVal))
                {
                    notificationWindow.setUserBtn(window_btnVal, window_btnUrl);
                }

                notificationWindow.Show();
            }
        }

        // 添加半透明的灰色蒙版
        private void addGrayLayer()
        {
            // Content is detached first because a WPF element can have only one logical parent and
            // could not otherwise join the new Grid.
            UIElement currentContent = Content as UIElement;
            Content = null;

            // 创建一个 Grid 作为容器
            Grid grid = new Grid();
            grid.Children.Add(currentContent); // 将 MainWindow 内容添加到 Grid

            // 添加一个半透明的灰色蒙版
            Grid overlay = new Grid
            {
                Background = new SolidColorBrush(Color.FromArgb(100, 0, 0, 0)) // 半透明的黑色
            };
            // The overlay is added after the old content, so it draws on top. Alpha 100 of 255
            // makes it about 39% opaque black.
            grid.Children.Add(overlay); // 将蒙版添加到 Grid

            // Each call wraps whatever Content is current at that moment in a new Grid.
            Content = grid; // 将新的 Grid 内容应用到窗口
        }

        /// <summary>
        /// An empty argument keeps the text that Scan already shows, and the dialog is modal.
        /// </summary>
        private void openScan(String title, String textLine1, String textLine2)
        {
            Scan scan = new Scan();
            scan.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            scan.Owner = this;

            // 设置窗口内容
            if (title != "")
                scan.popTitle.Content = title;

            if (textLine1 != "")
                scan.textLine1.Text = textLine1;

            if (textLine2 != "")
                scan.textLine2.Text = textLine2;

            scan.ShowDialog();
        }

        private void openScanKeFu(String title, String textLine1, String textLine2)
        {
            Scan scan = new Scan();
            scan.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            scan.Owner = this;

            // 设置窗口内容
            if (title != "")
                scan.popTitle.Content = title;

            if (textLine1 != "")
                scan.textLine1.Text = textLine1;

            if (textLine2 != "")
                scan.textLine2.Text = textLine2;

            // Same as openScan, but the QR image is replaced with the bundled contact image.
            scan.erweima.Source = new BitmapImage(new Uri("pack://application:,,,/Images/wechat_kefu.jpg", UriKind.RelativeOrAbsolute));
            scan.ShowDialog();
        }

        private void contactUs(object sender, RoutedEventArgs e)
        {
            addGrayLayer();

            openScanKeFu("人工客服", "请用微信扫一扫添加客服为好友", "添加成功后，可实时向客服求助");
        }

        private void openUserCenter(object sender, RoutedEventArgs e)
        {
            // Does nothing when logged out.
            if (!m_IsLogin)
                return;

            addGrayLayer();

            openScan("访问个人中心", "微信扫描上方二维码", "在公众号内访问个人中心");
        }

        private void openLogIn(object sender, RoutedEventArgs e)
        {
            if (m_IsLogin)
                return;

            loginFuc();
        }

        /// <summary>
        /// Returns whether the modal login succeeded. A feature button that calls this only returns
        /// afterwards, so the user clicks again to open the check window. tableChanged uses the
        /// result to decide which page to show.
        /// </summary>
        protected bool loginFuc()
        {
            addGrayLayer();

            LogonView login = new LogonView();
            login.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            login.Owner = this;
            login.ShowDialog();

            if (login.isLogin)
            {
                // The token comes from the UserInfo returned by the dialog.
                loginSuccess(login.UserInfo, login.UserInfo.token);
                return true;
            }
            else
                return false;
        }

        private void loginSuccess(UserInfo userInfo, string token)
        {
            // Only the in-memory token is set here; this window writes the INI token only to erase
            // it.
            Commons.TOKEN = token;
            m_IsLogin = true;

            main_fuc_page.btn_UserInfo.Visibility = Visibility.Visible;
            main_fuc_page.btn_logout.Visibility = Visibility.Visible;
            main_fuc_page.btn_Login.Visibility = Visibility.Hidden;

            // Replaces the popup gate that setWindow reads.
            window_open_login = userInfo.window_open_login;

            try
            {
                // The name is cut by IString.subString with 24 as its limit. An empty name or any
                // exception falls back to "XZ" plus the user id.
                if (!string.IsNullOrEmpty(userInfo.userName))
                    main_fuc_page.lb_UserName.Content = IString.subString(userInfo.userName, 24);
                else
                    main_fuc_page.lb_UserName.Content = "XZ" + userInfo.userId.ToString();
            }
            catch
            {
                main_fuc_page.lb_UserName.Content = "XZ" + userInfo.userId.ToString();
            }

            try
            {
                // An empty photo URL, or one containing default_photo.png, shows the bundled
                // avatar. Otherwise the cache file name is GetMD5X2 of the URL under USER_PATH. A
                // cached file is reused, and a missing one is downloaded and saved under that
                // name. Any failure leaves the current avatar, because the catch is empty.
                if (!string.IsNullOrEmpty(userInfo.userPhoto) &&
                    userInfo.userPhoto.IndexOf("default_photo.png") < 0)
                {
                    string macAddr = Encryption.GetMD5X2(userInfo.userPhoto);
                    string userPhotoPath = System.IO.Path.Combine(Commons.USER_PATH, macAddr);

                    if (File.Exists(userPhotoPath))
                    {
                        main_fuc_page.img_Avatar.Source = new BitmapImage(new Uri(userPhotoPath));
                    }
                    else
                    {
                        System.Drawing.Image srcImage = System.Drawing.Image.FromStream(WebRequest.Create(userInfo.userPhoto).GetResponse().GetResponseStream());
                        string name = Encryption.GetMD5X2(userInfo.userPhoto);
                        string path = System.IO.Path.Combine(Commons.USER_PATH, name);
                        srcImage.Save(path);
                        main_fuc_page.img_Avatar.Source = new BitmapImage(new Uri(path));
                    }
                }
                else
                {
                    main_fuc_page.img_Avatar.Source = new BitmapImage(new Uri("pack://application:,,,/Images/main_func_avatar.png", UriKind.RelativeOrAbsolute));
                }
            }
            catch
            {

            }

            // Each entry's skuId selects the label that shows its date. skuId 30 fills both beam
            // labels, and other ids change nothing.
            if (userInfo.expDate.Count > 0)
            {
                foreach (ExpDate ed in userInfo.expDate)
                {
                    switch (Convert.ToInt32(ed.skuId))
                    {
                        case 10: // 梁挠度
                            main_fuc_page.lb_BeamRuleDate.Content = "[ " + ed.date + " ]";
                            break;
                        case 20: // 板配筋
                            main_fuc_page.lb_BanPeiJinDate.Content = "[ " + ed.date + "  ]";
                            break;
                        case 30: // 梁截面&&配筋
                            main_fuc_page.lb_BeamPeiJinDate.Content = "[ " + ed.date + " ]";
                            main_fuc_page.lb_BeamSectionDate.Content = "[ " + ed.date + "  ]";
                            break;
                        case 60: // 剪力墙
                            main_fuc_page.lb_WallDate.Content = "[ " + ed.date + "  ]";
                            break;
                    }
                }
            }

            // Runs after the labels are filled, so the page is already updated behind this modal
            // prompt.
            if (userInfo.wechatSubscribe == 0)
            {
                try
                {
                    addGrayLayer();

                    openScan("通知异常提醒", "此账号未绑定微信不能接收通知", "扫码关注并微信登录后自动修复");
                } catch { }
            }
        }

        private void logOut(object sender, RoutedEventArgs e)
        {
            if (System.Windows.MessageBox.Show("确定要退出当前登录账号吗？", "操作提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                logoutUI();
            }
        }
      
        // 未登陆时 USER使用默认的信息
        private void logoutUI()
        {
            // Erasing the saved token means the next start takes the logged-out path instead of
            // checking with the server.
            GalriVia.Common.Ini ini = new Ini(Commons.INI_FILE);
            ini.Write("Setting", "token", "");

            Commons.TOKEN = string.Empty;
            m_IsLogin = false;

            main_fuc_page.btn_UserInfo.Visibility = Visibility.Hidden;
            main_fuc_page.btn_logout.Visibility = Visibility.Hidden;
            main_fuc_page.btn_Login.Visibility = Visibility.Visible;

            // Resets every product date label, undoing what loginSuccess wrote.
            main_fuc_page.lb_BeamPeiJinDate.Content = "[ 登录后方可使用 ]";
            main_fuc_page.lb_BeamRuleDate.Content = "[ 登录后方可使用 ]";
            main_fuc_page.lb_BeamSectionDate.Content = "[ 登录后方可使用 ]";
            main_fuc_page.lb_BanPeiJinDate.Content = "[ 登录后方可使用 ]";
            main_fuc_page.lb_WallDate.Content = "[ 登录后方可使用 ]";

            main_fuc_page.lb_UserName.Content = "登录体验智能审图";
            main_fuc_page.img_Avatar.Source = new BitmapImage(new Uri("pack://application:,,,/Images/main_func_avatar.png"));
        }


        /*
         * 本地初始化操作【多程序】
         *      1. 清除缓存图片
         *      2. 机器信息采集
         *      3. 注册OCX 
         *      
         * */
        private void localInit()
        {
            GalriVia.Common.Ini ini = new Ini(Commons.INI_FILE);

            // A missing token leaves TOKEN empty, and initMain then takes the logged-out path.
            Commons.TOKEN = ini.Read("Setting", "token");

            string domain = ini.Read("Setting", "domain");
            // A non-blank domain in the INI replaces the default API root for every request.
            if (!string.IsNullOrWhiteSpace(domain))
            {
                Commons.API_ROOT = domain;
            }

            /* 缓存文件初始化 */
            string cachePath = Path.GetTempPath() + "valroren";
            if (Directory.Exists(cachePath))
                Directory.Delete(cachePath, true);

            /* 启动时 读取机器信息 */
            Device.MACHINE_INFO = MachineInfo.I();

            /*设备信息采集【多线程】*/
            Task poolDeviceInfo = new Task(() =>
            {
                Device.GetBoardID();
                Device.GetCPUSerialNumber();
                Device.GetBIOSSerialNumber();
                Device.GetMemerySize();
                Device.GetOsVersion();
                Device.GetOsUUID();
            });

            /* 重新计算30天使用倒计时 */
            Task software_daysUse = new Task(() =>
            {
                var iniFile = new Ini(Commons.INI_FILE);

                // Convert.ToInt32 of a null setting gives 0, so a missing value counts as not
                // first open.
                var isFirstOpen = Convert.ToInt32(IFile.GetAppSettingsValue("isfirst_open"));
                string dataTime = IFile.GetAppSettingsValue("currentDate");
                string currentDate = System.DateTime.Now.ToShortDateString();

                // The date is in the current culture's short format. When it differs from the
                // stored value, today's date is stored and both daily counters reset to "0".
                if (dataTime != currentDate)
                {
                    IFile.SetAppSettingsConfig("currentDate", currentDate);
                    // 以下两个步骤 是为了保险起见
                    IFile.SetAppSettingsConfig("isfirst_openOnDay", "0");
                    IFile.SetAppSettingsConfig("dayNums", "0");
                }

                // On first open outside debug mode, the saved token is erased from the INI and the
                // flag is set to 0. TOKEN was already read into memory earlier in localInit, so
                // the current run is unaffected.
                if (isFirstOpen == 1 && !Commons.DebugStatus)
                {
                    iniFile.Write("Setting", "token", "");
                    IFile.SetAppSettingsConfig("isfirst_open", "0");
                }
            });

            /* 验证OCX是否已经注册 */
            Task taskOCX = new Task(() =>
            {
                // A missing class id key under HKEY_CLASSES_ROOT means the control is not
                // registered.
                if (!checkOCXRegister("CLSID\\{74A777F8-7A8F-4e7c-AF47-7074828086E2}"))
                {
                    Process process = null;
                    String processPath = String.Format(System.Environment.CurrentDirectory + "\\");
                    process = new Process();

                    // OCX 是依附在EXE上的 
                    process.StartInfo.WorkingDirectory = processPath;
                    process.StartInfo.FileName = "reg.bat";
                    process.StartInfo.CreateNoWindow = false;
                    process.StartInfo.Verb = "runas"; // 以管理员方式打开
                    // Verb "runas" requests elevation, and it applies only with UseShellExecute
                    // true. A refused elevation or a start error is swallowed, and the re-check
                    // below then reports the problem.
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.CreateNoWindow = true;

                    try
                    {
                        process.Start();
                        // Waits at most 10000 ms for reg.bat before checking the registry again.
                        process.WaitForExit(10000);
                    }
                    catch { }

                    if (!checkOCXRegister("CLSID\\{74A777F8-7A8F-4e7c-AF47-7074828086E2}"))
                    {
                        System.Windows.MessageBox.Show(language.ocxNotRegister, language.comTitle2);
                    }
                }
            });

            // None of the three tasks is awaited, so initMain goes on to the network calls while
            // they run.
            poolDeviceInfo.Start();
            software_daysUse.Start();

            taskOCX.Start();
        }

        /// <summary>
        /// 验证OCX插件是否已经正确注册
        ///
        /// </summary>
        /// <returns></returns>
        private bool checkOCXRegister(String classId)
        {
            RegistryKey rkRoot = Registry.ClassesRoot;
            String classRoot = classId;
            // Returns true exactly when the subkey can be opened. Its values are not checked.
            RegistryKey clsidKey = rkRoot.OpenSubKey(classRoot);

            if (clsidKey != null)
                return true;
            else
                return false;
        }

        // 从服务器获取配置信息
        private void getAppConfig()
        {
            // The config's window_open and window_* fields set the popup; its notice fields set
            // the notice URL, cover image and title; its version fields drive the update dialog.
            string url = Commons.API_ROOT + "/api/bootup/config_2";

            try
            {
                NameValueCollection form = new NameValueCollection();

                // Any exception in the steps below, including a deserialize or version-parse
                // error, ends in the same config-error message box.
                var json = HTTP.Post(url, form, 45000);

                if (!string.IsNullOrWhiteSpace(json))
                {
                    ResultModel<BootUpLoadConfig> ret = JsonConvert.DeserializeObject<ResultModel<BootUpLoadConfig>>(json);

                    if (ret.code == 200)
                    {
                        Commons.NOTICE_URL = ret.data.notice_tourl;
                        Commons.QQ_GROUP_NAME = ret.data.qq_name;
                        Commons.QQ_GROUP_NUM = ret.data.qq_number;
                        logo.Text += "，" + ret.data.qq_name + " " + ret.data.qq_number;

                        window_open = ret.data.window_open;
                        window_title = ret.data.window_title;
                        window_content = ret.data.window_content;
                        window_btnVal = ret.data.window_btnVal;
                        window_btnUrl = ret.data.window_btnUrl;

                        if (!string.IsNullOrWhiteSpace(ret.data.notice_cover))
                        {
                            // The cache name is GetMD5X2 of the URL plus the text from its last
                            // dot. For example, ".../a.png" gives the hash followed by ".png". A
                            // URL with no dot makes Substring(-1) throw, which the outer catch
                            // reports as a config error.
                            string macAddr = Encryption.GetMD5X2(ret.data.notice_cover) + ret.data.notice_cover.Substring(ret.data.notice_cover.LastIndexOf("."));
                            string userPhotoPath = System.IO.Path.Combine(Commons.USER_PATH, macAddr);

                            if (File.Exists(userPhotoPath))
                            {
                                main_fuc_page.img_NoticeImg.Source = new BitmapImage(new Uri(userPhotoPath));
                            }
                            else
                            {
                                try
                                {
                                    // A failed download only leaves the notice image empty; the
                                    // inner catch keeps the rest of the config applied.
                                    System.Drawing.Image srcImage = System.Drawing.Image.FromStream(WebRequest.Create(ret.data.notice_cover).GetResponse().GetResponseStream());
                                    string name = Encryption.GetMD5X2(ret.data.notice_cover) + ret.data.notice_cover.Substring(ret.data.notice_cover.LastIndexOf("."));
                                    string path = System.IO.Path.Combine(Commons.USER_PATH, name);
                                    srcImage.Save(path);
                                    main_fuc_page.img_NoticeImg.Source = new BitmapImage(new Uri(path));
                                }
                                catch { }
                            }
                        }

                        main_fuc_page.lb_NoticeTitle.Content = ret.data.notice_title;

                        String checkServerVersion = new System.Version(ret.data.version_code).ToString(3);
                        
                        Boolean isForceUpdate = (Convert.ToInt32(ret.data.version_type) == 1) ? true : false;

                        // For example, app "1.2.2" against server "1.2.3" compares below 0 and
                        // opens the update dialog. A version_type of 1 makes it forced.
                        if (new System.Version(Commons.APP_VERSION).CompareTo(new System.Version(checkServerVersion)) < 0)
                        {
                            addGrayLayer();

                            CheckUpdateNew check = new CheckUpdateNew(ret.data.version_url, Commons.APP_VERSION, isForceUpdate, checkServerVersion);
                            check.Owner = this;
                            check.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            check.ShowDialog();
                        }


                    }
                    else
                    {
                        System.Windows.MessageBox.Show(language.checkConfigError, language.comTitle1);
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show(language.checkConfigError, language.comTitle1);
                }
            }
            catch
            {
                System.Windows.MessageBox.Show(language.checkConfigError, language.comTitle1);
            }
        }

        /// <summary>
        /// 检查软件是否有更新版本发布
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkVersion(object sender, RoutedEventArgs e)
        {
            // The manual check always shows the update dialog. When the server version is not
            // newer, the dialog gets an empty URL and force set to false.
            if (!HTTP.LocalConnectionStatus())
            {
                System.Windows.MessageBox.Show(language.netWorkError, language.comTitle1);
                return;
            }

            String url = Commons.API_ROOT + "/api/bootup/version";

            try
            {
                NameValueCollection form = new NameValueCollection();

                var json = HTTP.Post(url, form, 45000);
                
                if (string.IsNullOrWhiteSpace(json))
                {
                    System.Windows.MessageBox.Show(language.netWorkError, language.comTitle1);
                    return;
                }

                Update obj = JsonConvert.DeserializeObject<Update>(json);

                // Uses the same three-part trimming as getAppConfig, but reads the version from
                // the separate version endpoint's response.
                String checkServerVersion = new System.Version(obj.versionInfo.version).ToString(3);

                Boolean isForceUpdate = (Convert.ToInt32(obj.versionInfo.mold) == 1) ? true : false;

                if (new System.Version(Commons.APP_VERSION).CompareTo(new System.Version(checkServerVersion)) < 0)
                {
                    addGrayLayer();
                    CheckUpdateNew check = new CheckUpdateNew(obj.versionInfo.url, Commons.APP_VERSION, isForceUpdate, checkServerVersion);
                    check.Owner = this;
                    check.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    check.ShowDialog();
                }
                else
                {
                    addGrayLayer();

                    CheckUpdateNew check = new CheckUpdateNew("", Commons.APP_VERSION, false, checkServerVersion);
                    check.Owner = this;
                    check.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    check.ShowDialog();
                }
            }
            catch
            {
                System.Windows.MessageBox.Show(language.checkUpdateError, language.comTitle1);
            }
        }

        private void openHelpDoc(object sender, RoutedEventArgs e)
        {
            Win.openHelpUrl("https://www.help-docs.example/doc.html");
        }

        private void openNotice(object sender, RoutedEventArgs e)
        {
            // NOTICE_URL is set only by a successful getAppConfig, so before that the click does
            // nothing.
            if (!string.IsNullOrEmpty(Commons.NOTICE_URL))
                Win.openHelpUrl(Commons.NOTICE_URL);
        }

        // 梁挠度功能
        private void btn_BeamCheck(object sender, RoutedEventArgs e)
        {
            // Each feature button follows this pattern: show the login dialog and stop when logged
            // out; otherwise open the check window modeless, owned by this window, and hide this
            // window.
            if (!m_IsLogin)
            {
                loginFuc();
                return;
            }

            LiangQT liangQT = new LiangQT();
            liangQT.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            liangQT.Owner = this;
            // Closed must be hooked before Show so that closing the check window brings this
            // window back.
            liangQT.Closed += childWindowClose;

            liangQT.Show();

            // Hiding after Show keeps the check window on screen while this window disappears.
            hideWindow();
        }

        // 梁配筋
        private void btn_BeamBookCheck(object sender, RoutedEventArgs e)
        {
            if (!m_IsLogin)
            {
                loginFuc();
                return;
            }

            LiangPeiJin liangPeiJin = new LiangPeiJin();
            liangPeiJin.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            liangPeiJin.Owner = this;
            liangPeiJin.Closed += childWindowClose;

            liangPeiJin.Show();

            hideWindow();
        }

        // 梁截面
        private void btn_BeamSectionCheck(object sender, RoutedEventArgs e)
        {
            if (!m_IsLogin)
            {
                loginFuc();
                return;
            }

            LiangJieMian liangJieMian = new LiangJieMian();
            liangJieMian.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            liangJieMian.Owner = this;
            liangJieMian.Closed += childWindowClose;

            liangJieMian.Show();

            hideWindow();
        }

        // 板配筋
        private void btn_BanCheck(object sender, RoutedEventArgs e)
        {
            if (!m_IsLogin)
            {
                loginFuc();
                return;
            }

            BanPeiJin banPeiJin = new BanPeiJin();
            banPeiJin.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            banPeiJin.Owner = this;
            banPeiJin.Closed += childWindowClose;

            banPeiJin.Show();

            hideWindow();
        }

        // 强柱弱梁
        private void btn_QiangZhuCheck(object sender, RoutedEventArgs e)
        {
            if (!m_IsLogin)
            {
                loginFuc();
                return;
            }

            // This handler opens WallPlane, and btn_WallCheck opens Wall.
            WallPlane Wall = new WallPlane();
            Wall.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            Wall.Owner = this;
            Wall.Closed += childWindowClose;

            Wall.Show();

            hideWindow();
        }

        // 剪力墙
        private void btn_WallCheck(object sender, RoutedEventArgs e)
        {
            if (!m_IsLogin)
            {
                loginFuc();
                return;
            }

            Wall wall = new Wall();
            wall.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            wall.Owner = this;
            wall.Closed += childWindowClose;

            wall.Show();

            hideWindow();
        }

        private void childWindowClose(object sender, EventArgs e)
        {
            // Acts only when this window is hidden. It clears the flag so the close button shuts
            // the application again.
            if (this.Visibility == Visibility.Hidden)
            {
                Commons.openChildWindow = false;
                this.Show();
            }
        }

        private void hideWindow()
        {
            // Acts only when visible. Setting the flag keeps closeWindow from ending the
            // application while a check window is open.
            if (this.Visibility == Visibility.Visible)
            {
                Commons.openChildWindow = true;
                this.Hide();
            }
        }

    }
}
