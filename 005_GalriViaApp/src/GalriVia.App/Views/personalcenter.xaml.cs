/*
 * Runs the personal-center window: a menu of entries swaps sub-pages into the frame frmMain, and a
 * settings popup (pop_setting) edits the user's profile. The window keeps two pieces of state.
 * m_userInfo is also copied into the static HttpUtility.personal_userInfo before campaign or task
 * dialogs open. The click list m_Clicks comes from the base class and is passed by ref to every
 * sub-page the handlers create. Four markers (checkTip, messageTip, productTip, setTip) show which
 * entry is active: each handler shows its own marker and collapses the others. Opening settings
 * refreshes the user data from the server before showing the popup, and saving validates the form
 * before posting it.
 */
#region using

using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalriVia.App.Common;
using GalriVia.App.Views.Windows;
using GalriVia.Common;
using GalriVia.App.Statistics;
using GalriVia.App.Model.Structure;
using static GalriVia.Common.EnumRelation;

#endregion

namespace GalriVia.App.Views
{
    /// <summary>
    /// PersonalCenter.xaml 的交互逻辑
    /// </summary>
    public partial class PersonalCenter : Controls.BaseClass
    {
        /// <summary>
        /// The user record this window shows and edits. setting_MouseLeftButtonDown overwrites its
        /// fields in place when the server returns code 200, and Border_Loaded reads its userPhoto.
        /// </summary>
        private UserInfo m_userInfo;

        /// <summary>
        /// The optional flag picks a start action: 1 opens the settings popup, 2 and 3 open the
        /// campaign or task dialog modally, 4 to 6 navigate the frame to a page by relative URI,
        /// and 0 or any other value does nothing extra.
        /// </summary>
        public PersonalCenter(UserInfo _userinfo, int flag = 0)
        {
            InitializeComponent();
            // Sets the base class's behavior object to this window's type description before any
            // click can be added to m_Clicks.
            behavior.Window = EnumHelper.GetDescription(WindowType.FORM_PERSONAL_CENTER);
            m_userInfo = _userinfo;
            // Copies the record into the shared static; cases 2 and 3 and the activity and task
            // handlers set it again just before their dialogs open.
            HttpUtility.personal_userInfo = _userinfo;
            if (!String.IsNullOrEmpty(m_userInfo.userName.ToString()))
            {
                personName.Text = m_userInfo.userName;
                // The name box treats this exact string as its hint text. The colour only turns
                // black for a real name, so a name equal to the hint keeps the XAML foreground.
                if (personName.Text != "  2-4个中文字符")
                    personName.Foreground = System.Windows.Media.Brushes.Black;
            }
            // The flag is applied after InitializeComponent, so every named control already exists
            // when a case touches it.
            switch (flag)
            {
                case 1:
                    setTip.Visibility = Visibility.Visible;
                    // Comparing the enum's name with "Visible" has the same effect as comparing
                    // with Visibility.Visible; the same pattern recurs in every handler below.
                    if (messageTip.Visibility.ToString() == "Visible") { messageTip.Visibility = Visibility.Collapsed; }
                    if (productTip.Visibility.ToString() == "Visible") { productTip.Visibility = Visibility.Collapsed; }
                    if (checkTip.Visibility.ToString() == "Visible") { checkTip.Visibility = Visibility.Collapsed; }
                    // This opens the popup with whatever the form already holds; the server
                    // refresh and the position list filling happen only in
                    // setting_MouseLeftButtonDown.
                    pop_setting.IsOpen = true;
                    break;
                case 2:
                    HttpUtility.personal_userInfo = m_userInfo;
                    var actwindow = new XZ_Campaign()
                    {
                        Owner = this,
                        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                    };
                    // ShowDialog blocks, so the constructor does not return until the campaign
                    // dialog is closed.
                    actwindow.ShowDialog();
                    break;
                case 3:
                    HttpUtility.personal_userInfo = m_userInfo;
                    var taskwindow = new XZ_Task()
                    {
                        Owner = this,
                        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                    };
                    taskwindow.ShowDialog();
                    break;
                case 4:
                    // Pages reached by URI are built by the frame itself, so they do not get
                    // m_Clicks or ParentWindow the way pages built by the menu handlers do.
                    frmMain.Navigate(new Uri("MessageCenter.xaml", UriKind.Relative));
                    break;
                case 5:
                    frmMain.Navigate(new Uri("MyGraphicCoin.xaml", UriKind.Relative));
                    break;
                case 6:
                    frmMain.Navigate(new Uri("MyOrder.xaml", UriKind.Relative));
                    break;
                default:break;                    
            }
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is no longer down at the moment it runs;
                // the empty catch discards that exception so the click does nothing.
                this.DragMove();
            }
            catch
            {
            }
        }
       
        /// <summary>
        /// 图币
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void myCoin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The click is recorded before the page is built, so the list the new page receives
            // already contains this entry.
            m_Clicks.Add(EnumHelper.GetDescription(WindowElements.PERSONAL_CENTER_IMG_COIN));
            // The coin entry has no marker of its own, so all four markers are collapsed here and
            // none stays highlighted.
            if (pop_setting.IsOpen) pop_setting.IsOpen = false;
            if (checkTip.Visibility.ToString() == "Visible") { checkTip.Visibility = Visibility.Collapsed; }
            if (messageTip.Visibility.ToString() == "Visible") { messageTip.Visibility = Visibility.Collapsed; }
            if (productTip.Visibility.ToString() == "Visible") { productTip.Visibility = Visibility.Collapsed; }
            if (setTip.Visibility.ToString() == "Visible") { setTip.Visibility = Visibility.Collapsed; }

            // Passing the list by ref lets the page append to this window's click list instead of
            // a separate one.
            MyGraphicCoin mygc = new MyGraphicCoin(ref m_Clicks);
            frmMain.Content = mygc;
            // ParentWindow is set only after the page is placed in the frame, so the page's
            // constructor cannot rely on it.
            mygc.ParentWindow = this;
        }
        /// <summary>
        /// 查看历史记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void reviewRecord_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Does the same work as checkRecord_MouseLeftButtonDown, except that this handler adds
            // nothing to m_Clicks.
            if (pop_setting.IsOpen) pop_setting.IsOpen = false;
            ReviewHistoryRecords review = new ReviewHistoryRecords(ref m_Clicks);
            frmMain.Content = review;
            review.ParentWindow = this;
            checkTip.Visibility = Visibility.Visible;
            if (messageTip.Visibility.ToString() == "Visible") { messageTip.Visibility = Visibility.Collapsed; }
            if (productTip.Visibility.ToString() == "Visible") { productTip.Visibility = Visibility.Collapsed; }
            if (setTip.Visibility.ToString() == "Visible") { setTip.Visibility = Visibility.Collapsed; }
        }
        /// <summary>
        /// 消息中心
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void messageCenter_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The message center page replaces whatever page the frame held, and messageTip
            // becomes the only visible marker.
            m_Clicks.Add(EnumHelper.GetDescription(WindowElements.PERSONAL_CENTER_IMG_MESSAGECENTER));
            if (pop_setting.IsOpen) pop_setting.IsOpen = false;
            MessageCenter mc = new MessageCenter(ref m_Clicks);
            frmMain.Content = mc;
            mc.ParentWindow = this;
            messageTip.Visibility = Visibility.Visible;
            if (checkTip.Visibility.ToString() == "Visible") { checkTip.Visibility = Visibility.Collapsed; }
            if (productTip.Visibility.ToString() == "Visible") { productTip.Visibility = Visibility.Collapsed; }
            if (setTip.Visibility.ToString() == "Visible") { setTip.Visibility = Visibility.Collapsed; }
        }
        /// <summary>
        /// 个人设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void setting_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_Clicks.Add(EnumHelper.GetDescription(WindowElements.PERSONAL_CENTER_IMG_SETTING));
            // With no token, the server refresh is skipped and the popup opens with the data
            // already held locally.
            string token = HttpUtility.TOKEN;

            if (!String.IsNullOrEmpty(token))
            {
                HttpUtility.TOKEN = token;

                NameValueCollection parVal = new NameValueCollection();
                string ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                parVal.Add("token", token);
                parVal.Add("machineOS", HttpUtility.GetOsVersion());
                parVal.Add("version", ver);
                string mysign = HttpUtility.GetMD5X2(token.ToString() + HttpUtility.GetOsVersion().ToString() + ver.ToString());
                parVal.Add("sign", mysign);

                // An empty reply or "-1000" is treated as a failed request, and the handler
                // returns before the popup opens, so the click has no visible effect.
                string retStr = HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + "/api/v3.3.5/account/token", parVal, 45000);
                if (retStr == "" || retStr == "-1000")
                    return;

                LoginRetNoToken result = JsonConvert.DeserializeObject<LoginRetNoToken>(retStr);

                // Only code 200 updates the record. Every other code, listed or not, just writes
                // to the console and falls through to open the popup with the old data.
                switch (result.code)
                {
                    case 200:
                        Console.WriteLine("成功!");
                        m_userInfo.token = token;
                        m_userInfo.userId = result.data.userId;
                        m_userInfo.userName = result.data.userName;
                        m_userInfo.userPhoto = result.data.userPhoto;
                        m_userInfo.wechatSubscribe = result.data.wechatSubscribe;
                        break;
                    case 1101:
                        Console.WriteLine("TOKEN错误!");
                        break;
                    case 1102:
                        Console.WriteLine("TPKEN错误!");
                        break;
                    case 1201:
                        Console.WriteLine("操作系统版本参数错误!");
                        break;
                    case 1301:
                        Console.WriteLine("产品版本号参数错误!");
                        break;
                    case 1401:
                        Console.WriteLine("签名错误!");
                        break;
                }
            }
            // Refreshes the name box from the possibly updated record, using the same hint-text
            // rule as the constructor.
            if (!String.IsNullOrEmpty(m_userInfo.userName.ToString()))
            {
                personName.Text = m_userInfo.userName;
                if (personName.Text != "  2-4个中文字符")
                    personName.Foreground = System.Windows.Media.Brushes.Black;
            }

            // The position list is cleared and rebuilt from HttpUtility.DATA_POSITION each time,
            // so repeated opens do not add duplicates.
            position.Items.Clear();
            int bb = HttpUtility.DATA_POSITION.Count;
            foreach (var item in HttpUtility.DATA_POSITION)
            {
                position.Items.Add(item);
            }

            position.Items.Refresh();
            // setTip becomes the only visible marker before the popup is shown.
            setTip.Visibility = Visibility.Visible;
            if (messageTip.Visibility.ToString() == "Visible") { messageTip.Visibility = Visibility.Collapsed; }
            if (productTip.Visibility.ToString() == "Visible") { productTip.Visibility = Visibility.Collapsed; }
            if (checkTip.Visibility.ToString() == "Visible") { checkTip.Visibility = Visibility.Collapsed; }
            pop_setting.IsOpen = true;
        }
        private void saveSetting_Click(object sender, RoutedEventArgs e)
        {
            // Holds the reward parsed from the reply; it stays 0 when the reply has no money field
            // or its value is not an integer.
            int myTaskMoney = 0;
            m_Clicks.Add(EnumHelper.GetDescription(WindowElements.PERSONAL_CENTER_SETTING_BTN_SAVE));

            NameValueCollection parVal = new NameValueCollection();

            parVal.Add("token", HttpUtility.TOKEN.ToString());
            // Fields are checked in order: name, sex, birthday, company. The first failure shows a
            // message and returns without posting, and the popup stays open. The name box's hint
            // text counts as empty.
            if (personName.Text.ToString() == "" || personName.Text == "  2-4个中文字符")
            {
                System.Windows.MessageBox.Show("姓名不能为空!", "错误提示", MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.No, MessageBoxOptions.ServiceNotification);
                return;
            }
            else
            {
                parVal.Add("user_name", personName.Text.ToString());
            }
            if (male.IsChecked == true)
            {
                // Sex is sent as "1" when male is checked and "2" when female is checked; with
                // neither checked, the save stops.
                parVal.Add("user_sex", "1");
            }
            else if (feMale.IsChecked == true)
            {
                parVal.Add("user_sex", "2");
            }
            else
            {
                System.Windows.MessageBox.Show("性别不能为空!", "错误提示", MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.No, MessageBoxOptions.ServiceNotification);
                return;
            }
            if (birthday.Text.ToString() == "")
            {
                System.Windows.MessageBox.Show("生日不能为空!", "错误提示", MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.No, MessageBoxOptions.ServiceNotification);
                return;
            }
            else
            {
                // Dashes are removed so the server gets compact digits, for example "1990-05-12"
                // becomes "19900512".
                string Birthday = birthday.Text.ToString().Replace("-", string.Empty);
                parVal.Add("user_birthday", Birthday);
            }

            // The company box has its own hint text, which counts as empty the same way the name
            // hint does.
            if (currentCompany.Text.ToString() == "" || currentCompany.Text == "  全称，如：示例企业集团")
            {
                System.Windows.MessageBox.Show("当前单位不能为空!", "错误提示", MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.No, MessageBoxOptions.ServiceNotification);
                return;
            }
            else
            {
                parVal.Add("user_company", currentCompany.Text.ToString());
            }
            // The position is sent as shown in the combo box with no check, so it may be an empty
            // string.
            parVal.Add("user_position", position.Text.ToString());

            string resValue;
            string retStr = HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + HttpUtility.API_EDITUSERINFO, parVal, 45000);
            // On a failed request, or a reply without errorcode, the handler returns silently and
            // the popup stays open.
            if (retStr == "" || retStr == "-1000")
                return;
            JObject jo = JsonConvert.DeserializeObject(retStr) as JObject;
            if (jo == null || jo["errorcode"] == null)
                return;
            resValue = jo["errorcode"].ToString();
            int result;
            // If errorcode is not an integer, result is 0, which matches no case, so no message
            // appears and the popup still closes.
            bool IsInt = int.TryParse(resValue, out result);
            int.TryParse(jo["money"]?.ToString(), out myTaskMoney);
            // -1 means success. The listed codes each show a specific error message, but after any
            // of them the handler still checks the reward and closes the popup.
            switch (result)
            {
                case -1:
                    Console.WriteLine("成功!");
                    break;
                case 1:
                    System.Windows.MessageBox.Show("系统维护中,请稍后重试!", "错误提示", MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.No, MessageBoxOptions.ServiceNotification);
                    break;
                case 10:
                    System.Windows.MessageBox.Show("token不正确!", "错误提示", MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.No, MessageBoxOptions.ServiceNotification);
                    break;
                case 20:
                    System.Windows.MessageBox.Show("姓名不正确!", "错误提示", MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.No, MessageBoxOptions.ServiceNotification);
                    break;
                case 21:
                    System.Windows.MessageBox.Show("性别不正确!", "错误提示", MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.No, MessageBoxOptions.ServiceNotification);
                    break;
                case 22:
                    System.Windows.MessageBox.Show("生日不正确!", "错误提示", MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.No, MessageBoxOptions.ServiceNotification);
                    break;
                case 27:
                    System.Windows.MessageBox.Show("职务不正确!", "错误提示", MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.No, MessageBoxOptions.ServiceNotification);
                    break;
                case 25:
                    System.Windows.MessageBox.Show("单位不正确!", "错误提示", MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.No, MessageBoxOptions.ServiceNotification);
                    break;
            }
            // A positive reward is announced before the popup closes. For example, money "5" gives
            // "任务完成,已赠送5图币".
            if (myTaskMoney > 0)
            {
                // The handler already runs on the UI thread, so Invoke runs the delegate right
                // away, and the modal message blocks until it is dismissed.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    UserPermissionMessage upm = new UserPermissionMessage("消息提示", "任务完成,已赠送" + myTaskMoney + "图币", "确定")
                    {
                        Owner = this,
                        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                    };
                    upm.ShowDialog();
                    return;
                }));
            }
            pop_setting.IsOpen = false;
        }
        private void btnClosePopup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Closing from this button only hides the popup; edits stay in the controls until the
            // next settings open overwrites the name and position list.
            pop_setting.IsOpen = false;
        }
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                // Popup has no public way to follow its owner window, so its non-public
                // UpdatePosition is called through reflection each time the window moves. Any
                // failure, such as the method not being found, is swallowed.
                typeof(Popup).GetMethod("UpdatePosition",
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(pop_setting, null);
            }
            catch
            {

            }
        }
        private void Border_Loaded(object sender, RoutedEventArgs e)
        {

            // The photo is loaded only for a non-empty URL that does not contain
            // default_photo.png; otherwise the image defined in XAML stays.
            if (!string.IsNullOrEmpty(m_userInfo.userPhoto) && m_userInfo.userPhoto.IndexOf("default_photo.png") < 0)
            {
                BitmapImage bi3 = new BitmapImage();
                bi3.BeginInit();
                // The address must be absolute, because the Uri constructor is told
                // UriKind.Absolute.
                bi3.UriSource = new Uri(m_userInfo.userPhoto, System.UriKind.Absolute);
                // The image is decoded at 2048 pixels wide, and WPF scales the height to keep the
                // aspect ratio.
                bi3.DecodePixelWidth = 2048;
                bi3.EndInit();
                xzPhoto.Source = bi3;
            }
            // The history records page is the default frame content once the border loads; no
            // marker is changed here.
            ReviewHistoryRecords view = new ReviewHistoryRecords(ref m_Clicks);
            frmMain.Content = view;
            view.ParentWindow = this;
        }
        private void activity_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The settings popup is closed first so it does not stay open behind the modal
            // campaign dialog.
            pop_setting.IsOpen = false;
            HttpUtility.personal_userInfo = m_userInfo;
            var actwindow = new XZ_Campaign()
            {
                Owner = this,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
            };
            actwindow.ShowDialog();
        }

        private void task_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Follows the same steps as the activity handler, but opens the task dialog.
            pop_setting.IsOpen = false;
            HttpUtility.personal_userInfo = m_userInfo;
            var taskwindow = new XZ_Task()
            {
                Owner = this,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
            };
            taskwindow.ShowDialog();
        }
        /// <summary>
        /// 我的产品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void myProduct_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_Clicks.Add(EnumHelper.GetDescription(WindowElements.PERSONAL_CENTER_IMG_MYPRODUCT));
            if (pop_setting.IsOpen) pop_setting.IsOpen = false;
            // Builds the product page with the shared click list, then marks productTip as the
            // active entry.
            MyProduct mp = new MyProduct(ref m_Clicks);
            frmMain.Content = mp;
            mp.ParentWindow = this;
            productTip.Visibility = Visibility.Visible;
            if (checkTip.Visibility.ToString() == "Visible") { checkTip.Visibility = Visibility.Collapsed; }
            if (messageTip.Visibility.ToString() == "Visible") { messageTip.Visibility = Visibility.Collapsed; }
            if (setTip.Visibility.ToString() == "Visible") { setTip.Visibility = Visibility.Collapsed; }
        }
        /// <summary>
        /// 历史记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkRecord_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The click is recorded here, and the rest matches reviewRecord_MouseLeftButtonDown.
            m_Clicks.Add(EnumHelper.GetDescription(WindowElements.PERSONAL_CENTER_IMG_CHECKRECORD));
            if (pop_setting.IsOpen) pop_setting.IsOpen = false;
            ReviewHistoryRecords review = new ReviewHistoryRecords(ref m_Clicks);
            frmMain.Content = review;
            review.ParentWindow = this;
            checkTip.Visibility = Visibility.Visible;
            if (messageTip.Visibility.ToString() == "Visible") { messageTip.Visibility = Visibility.Collapsed; }
            if (productTip.Visibility.ToString() == "Visible") { productTip.Visibility = Visibility.Collapsed; }
            if (setTip.Visibility.ToString() == "Visible") { setTip.Visibility = Visibility.Collapsed; }
        }
        private void Calendar_SelectedDatesChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The calendar hides as soon as a date is picked. The date is written as yyyy-MM-dd,
            // for example "1990-05-12", which is the form saveSetting_Click strips dashes from.
            calender.Visibility = System.Windows.Visibility.Collapsed;
            string displayDate = String.Format("{0:yyyy-MM-dd}", calender.SelectedDate.Value);
            birthday.Text = displayDate;
        }
        private void calenderImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A second click on the image hides an open calendar instead of reopening it.
            if (calender.Visibility == System.Windows.Visibility.Visible)
            {
                calender.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }
            DateTime defaultdt;
            // If the birthday box is empty or cannot be parsed as a date, the calendar opens on a
            // fixed default date instead.
            if (birthday.Text.ToString() == "" || !DateTime.TryParse(birthday.Text.ToString(), out defaultdt))
            {
                defaultdt = DateTime.Parse("1975-03-02");
            }
            calender.DisplayDate = defaultdt;
            calender.Visibility = System.Windows.Visibility.Visible;

            birthday.Foreground = System.Windows.Media.Brushes.Black;//这里是关键
        }
        private void currentCompany_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The first click on hint text clears it and switches to black, so typing starts in an
            // empty box; real text is left untouched.
            if (currentCompany.Text == "  全称，如：示例企业集团")
            {
                currentCompany.Clear();
                currentCompany.Foreground = System.Windows.Media.Brushes.Black;
            }
        }
        private void personName_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Applies the same hint-clearing rule to the name box.
            if (personName.Text == "  2-4个中文字符")
            {
                personName.Clear();
                personName.Foreground = System.Windows.Media.Brushes.Black;
            }
        }
        private void birthday_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking into the birthday box hides an open calendar but leaves the text as it is.
            if (calender.Visibility == System.Windows.Visibility.Visible)
            {
                calender.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 续费
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void renew_Click(object sender, RoutedEventArgs e)
        {
            m_Clicks.Add(EnumHelper.GetDescription(WindowElements.PERSONAL_CENTER_BTN_RECHARGE));
            NameValueCollection parVal = new NameValueCollection();
            // Only the token is sent; the server reply says whether a renewal link is available.
            parVal.Add("token", HttpUtility.TOKEN);

            string retStr = HttpUtility.HttpPostNew(
                HttpUtility.API_URL_2018 + "/api/v3.1.0/account/link", 
                parVal, 
                45000);
            // A failed request returns silently, with no message to the user.
            if (retStr == "" || retStr == "-1000")
                return;

            ACCRet result = JsonConvert.DeserializeObject<ACCRet>(retStr);

            // A reply that deserializes to null is reported to the user as a connection failure.
            if (result == null)//json解析逻辑
            {
                UserPermissionMessage upm = new UserPermissionMessage("系统提示", "登录失败，服务器连接不上，请检查网络后再试！", "确定")
                {
                    Owner = this,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                };
                upm.ShowDialog();
                return;
            }
            switch (result.errorcode)
            {
                case -1:
                    // On success the link is opened with the system's default handler, and
                    // "&jump=payuser" is appended, so the returned url is expected to already
                    // carry a query string.
                    if (!String.IsNullOrEmpty(result.url))
                    {
                        System.Diagnostics.Process.Start(result.url + "&jump=payuser");
                        return;
                    }
                    else
                    {
                        UserPermissionMessage upm = new UserPermissionMessage("系统提示", "打开失败，请稍后再试！", "确定")
                        {
                            Owner = this,
                            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                        };
                        upm.ShowDialog();
                        return;
                    }
                // Codes 1 and 10 each show their own dialog; any other code falls through the
                // switch and nothing happens.
                case 1:
                    UserPermissionMessage upm_1 = new UserPermissionMessage("系统提示", "系统维护，请稍后再试！", "确定")
                    {
                        Owner = this,
                        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                    };
                    upm_1.ShowDialog();
                    break;
                case 10:
                    UserPermissionMessage upm_10 = new UserPermissionMessage("系统提示", "登录信息已过期，请重新登录!", "确定")
                    {
                        Owner = this,
                        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                    };
                    upm_10.ShowDialog();
                    break;
            }                    
        }
        /// <summary>
        /// 优惠卷
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void coupon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_Clicks.Add(EnumHelper.GetDescription(WindowElements.PERSONAL_CENTER_IMG_COUPON));

            // Like the coin handler, the coupon entry has no marker of its own, so all four
            // markers are collapsed.
            if (pop_setting.IsOpen) pop_setting.IsOpen = false;
            if (checkTip.Visibility.ToString() == "Visible") { checkTip.Visibility = Visibility.Collapsed; }
            if (messageTip.Visibility.ToString() == "Visible") { messageTip.Visibility = Visibility.Collapsed; }
            if (productTip.Visibility.ToString() == "Visible") { productTip.Visibility = Visibility.Collapsed; }
            if (setTip.Visibility.ToString() == "Visible") { setTip.Visibility = Visibility.Collapsed; }

            // The coupon page gets the shared click list by ref and this window as its parent.
            Views.MyCoupon mygc = new MyCoupon(ref m_Clicks);
            frmMain.Content = mygc;
            mygc.ParentWindow = this;
        }
        private void position_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only records the click; the selected value is read later by saveSetting_Click.
            m_Clicks.Add(EnumHelper.GetDescription(WindowElements.PERSONAL_CENTER_SETTING_BTN_SELECTTITLE));
        }
        private void checkRecord_MouseEnter(object sender, MouseEventArgs e)
        {
            // Entering a menu entry paints it with one opaque colour (alpha 255); the matching
            // leave handler restores a second colour.
            System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(255, 0, 102, 153);
            System.Windows.Media.Brush brushColor = new System.Windows.Media.SolidColorBrush(color);
            this.checkRecord.Background = brushColor;
        }
        private void checkRecord_MouseLeave(object sender, MouseEventArgs e)
        {
            // The colour painted on leave is the same for all six entries, so it matches their
            // resting background.
            System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(255, 31, 54, 109);
            System.Windows.Media.Brush brushColor = new System.Windows.Media.SolidColorBrush(color);
            this.checkRecord.Background = brushColor;
        }
        private void messageCenter_MouseEnter(object sender, MouseEventArgs e)
        {
            // The message center entry uses the same pair of hover colours.
            System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(255, 0, 102, 153);
            System.Windows.Media.Brush brushColor = new System.Windows.Media.SolidColorBrush(color);
            this.messageCenter.Background = brushColor;
        }
        private void messageCenter_MouseLeave(object sender, MouseEventArgs e)
        {
            System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(255, 31, 54, 109);
            System.Windows.Media.Brush brushColor = new System.Windows.Media.SolidColorBrush(color);
            this.messageCenter.Background = brushColor;
        }
        private void myProduct_MouseEnter(object sender, MouseEventArgs e)
        {
            // The product entry uses the same pair of hover colours.
            System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(255, 0, 102, 153);
            System.Windows.Media.Brush brushColor = new System.Windows.Media.SolidColorBrush(color);
            this.myProduct.Background = brushColor;
        }
        private void myProduct_MouseLeave(object sender, MouseEventArgs e)
        {
            System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(255, 31, 54, 109);
            System.Windows.Media.Brush brushColor = new System.Windows.Media.SolidColorBrush(color);
            this.myProduct.Background = brushColor;
        }
        private void setting_MouseEnter(object sender, MouseEventArgs e)
        {
            // The settings entry uses the same pair of hover colours.
            System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(255, 0, 102, 153);
            System.Windows.Media.Brush brushColor = new System.Windows.Media.SolidColorBrush(color);
            this.setting.Background = brushColor;
        }
        private void setting_MouseLeave(object sender, MouseEventArgs e)
        {
            System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(255, 31, 54, 109);
            System.Windows.Media.Brush brushColor = new System.Windows.Media.SolidColorBrush(color);
            this.setting.Background = brushColor;
        }
        private void myCoin_MouseEnter(object sender, MouseEventArgs e)
        {
            // The coin entry uses the same pair of hover colours.
            System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(255, 0, 102, 153);
            System.Windows.Media.Brush brushColor = new System.Windows.Media.SolidColorBrush(color);
            this.myCoin.Background = brushColor;
        }
        private void myCoin_MouseLeave(object sender, MouseEventArgs e)
        {
            System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(255, 31, 54, 109);
            System.Windows.Media.Brush brushColor = new System.Windows.Media.SolidColorBrush(color);
            this.myCoin.Background = brushColor;
        }
        private void coupon_MouseEnter(object sender, MouseEventArgs e)
        {
            // The coupon entry uses the same pair of hover colours, and its leave handler restores
            // the resting colour.
            System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(255, 0, 102, 153);
            System.Windows.Media.Brush brushColor = new System.Windows.Media.SolidColorBrush(color);
            this.coupon.Background = brushColor;
        }
        private void coupon_MouseLeave(object sender, MouseEventArgs e)
        {
            System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(255, 31, 54, 109);
            System.Windows.Media.Brush brushColor = new System.Windows.Media.SolidColorBrush(color);
            this.coupon.Background = brushColor;
        }
    }
}
