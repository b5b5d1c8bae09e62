/*
 * Lists the user's purchased products and opens their management and recharge pages in an external
 * handler. The constructor fetches every product in one request without paging, maps each into an
 * AllProductsRecord and binds the list. Per-row Manage buttons read the URL from their own row's
 * record. The upgrade buttons request an account link from the server, append a jump target and
 * open it. Each URL passes through ToWebUrl, so only absolute http or https addresses are
 * launched.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using GalriVia.Common;
using static GalriVia.Common.EnumRelation;
using GalriVia.App.Statistics;
using GalriVia.App.Views.Windows;

namespace GalriVia.App.Views
{
    public partial class MyProduct : Page
    {
        private PersonalCenter _parentWin = null;
        public PersonalCenter ParentWindow
        {
            get { return this._parentWin; }
            set { this._parentWin = value; }
        }

        /// <summary>
        /// Shared click-tracking list received by reference; each button handler appends one
        /// element description before acting.
        /// </summary>
        private List<string> this_Clicks;

        public MyProduct(ref List<string> m_Clicks)
        {
            this.this_Clicks = m_Clicks;
            InitializeComponent();

            // The product list is fetched synchronously during construction, so the page is built
            // only after the request returns or times out after 45000 ms.
            List<GetProduct> getProduct = new List<GetProduct>();
            List<AllProductsRecord> allProducts = new List<AllProductsRecord>();

            NameValueCollection reqPara = new NameValueCollection();
            reqPara.Add("token", HttpUtility.TOKEN.ToString());
            string retStr = HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + HttpUtility.API_GETALLPRODUCT, reqPara, 45000);
            // On an empty reply or "-1000" the constructor returns early and ListBox_AllProducts
            // is left without an ItemsSource.
            if (retStr == "" || retStr == "-1000") return;
            GetProductRet retObj = JsonConvert.DeserializeObject<GetProductRet>(retStr);
            if (null == retObj)
            {
                MessageBox.Show("登录失败，服务器连接不上，请检查网络后再试！");
                return;
            }
            switch (retObj.errorcode)
            {
                case -1:
                    getProduct = retObj.product;
                    for (int i = 0; i < getProduct.Count; i++)
                    {
                        AllProductsRecord allProductsRecord = new AllProductsRecord();
                        allProductsRecord.ProductName = getProduct[i].product_name;

                        allProductsRecord.BuyPoints = getProduct[i].node_buy;
                        allProductsRecord.UsedPoints = getProduct[i].node_use.ToString();

                        // exp_date is expected as YYYYMMDD; inserting at 4 and then at 7 (shifted
                        // by the first dash) yields YYYY-MM-DD.
                        allProductsRecord.EndDate = getProduct[i].exp_date;
                        allProductsRecord.EndDate = allProductsRecord.EndDate.Insert(4, "-");
                        allProductsRecord.EndDate = allProductsRecord.EndDate.Insert(7, "-");

                        // Raw URLs are stored unchecked here; ToWebUrl validates them only when
                        // the row's button is clicked.
                        allProductsRecord.ManageOperater = getProduct[i].manage_url; allProductsRecord.BuyOperater = getProduct[i].buy_url;

                        if (allProductsRecord != null)
                        {
                            allProducts.Add(allProductsRecord);
                        }
                    }
                    break;
                case 1: MessageBox.Show("系统维护中,请稍后重试!"); break;
                case 10: MessageBox.Show("token不正确!"); break;
            }

            // On errorcode 1 or 10 the message is shown and an empty list is still bound.
            this.ListBox_AllProducts.ItemsSource = allProducts;
        }

        /// <summary>
        /// 最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ParentWindow.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ParentWindow.Close();
        }


        /// <summary>
        /// Opens the management URL of the row whose button was clicked.
        /// </summary>
        private void ManageOperater_Click(object sender, RoutedEventArgs e)
        {
            this_Clicks.Add(EnumHelper.GetDescription(WindowElements.PERSONAL_CENTER_MYPRODUCT_BTN_NODEAUTHORIZATION));
            // ContainerFromElement walks up from the clicked button to its ListBoxItem, whose
            // Content is the bound AllProductsRecord for that row.
            AllProductsRecord allProductsRecord = ((ListBoxItem)this.ListBox_AllProducts.ContainerFromElement((Button)sender)).Content as AllProductsRecord;
            try
            {
                string manageUrl = ToWebUrl(allProductsRecord.ManageOperater);
                // A null here means the stored URL was not an absolute http or https address, so
                // nothing is launched.
                if (manageUrl == null)
                {
                    MessageBox.Show("打开失败，请稍后再试");
                    return;
                }
                System.Diagnostics.Process.Start(manageUrl);
            }
            catch (Exception err)
            {
                Console.WriteLine("审查记录中下载文件失败!" + err.Message);
                MessageBox.Show("打开失败，请稍后再试");
            }
        }

        private void upgradeOrdinaryMember_Click(object sender, RoutedEventArgs e)
        {
            this_Clicks.Add(EnumHelper.GetDescription(WindowElements.PERSONAL_CENTER_MYPRODUCT_BTN_BUYBAGA));
            // The ordinary and one-star upgrade buttons both open the USER recharge target; only
            // the recorded click differs.
            this.openRechargeUrl(XZ_ERechargeType.USER);
        }

        private void upgradeOneStarMember_Click(object sender, RoutedEventArgs e)
        {
            this_Clicks.Add(EnumHelper.GetDescription(WindowElements.PERSONAL_CENTER_MYPRODUCT_BTN_BUYBAGB));
            this.openRechargeUrl(XZ_ERechargeType.USER);
        }

        private void upgradeTwoStarMember_Click(object sender, RoutedEventArgs e)
        {
            this_Clicks.Add(EnumHelper.GetDescription(WindowElements.PERSONAL_CENTER_MYPRODUCT_BTN_BUYSTANDARDBAGB));
            // Only the two-star upgrade opens the PAY target.
            this.openRechargeUrl(XZ_ERechargeType.PAY);
        }

        /// <summary>
        /// 跳转充值界面
        /// </summary>
        private void openRechargeUrl(XZ_ERechargeType type)
        {
            #region 构建请求并获取结果
            NameValueCollection reqPara = new NameValueCollection();
            reqPara.Add("token", HttpUtility.TOKEN);
            string retStr = HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + "/api/v3.1.0/account/link", reqPara, 45000);
            if (retStr == "" || retStr == "-1000") return;
            ACCRet retObj = JsonConvert.DeserializeObject<ACCRet>(retStr);
            if (null == retObj)
            {
                new UserPermissionMessage("系统提示", "登录失败，服务器连接不上，请检查网络后再试！", "确定") { Owner = this.ParentWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner }.ShowDialog();
                return;
            }
            switch (retObj.errorcode)
            {
                case -1:
                    // USER maps to payuser, PAY to pay and TERMINAL to refill; any other value
                    // leaves jump null.
                    string jump = null;
                    if (type == XZ_ERechargeType.USER)
                    {
                        jump = "payuser";
                    }
                    else if (type == XZ_ERechargeType.PAY)
                    {
                        jump = "pay";
                    }
                    else if (type == XZ_ERechargeType.TERMINAL)
                    {
                        jump = "refill";
                    }
                    // The returned url must already hold a query string, since the jump parameter
                    // is appended with an ampersand, and the combined string must still pass
                    // ToWebUrl.
                    string rechargeUrl = string.IsNullOrEmpty(retObj.url) ? null : ToWebUrl(retObj.url + (jump == null ? "" : "&jump=" + jump));
                    if (rechargeUrl != null)
                    {
                        // With a valid URL but no jump value, nothing is opened and no message is
                        // shown.
                        if (jump != null)
                        {
                            System.Diagnostics.Process.Start(rechargeUrl);
                        }
                    }
                    else
                    {
                        new UserPermissionMessage("系统提示", "打开失败，请稍后再试！", "确定") { Owner = this.ParentWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner }.ShowDialog();
                    }
                    break;
                case 1:
                    new UserPermissionMessage("系统提示", "系统维护，请稍后再试！", "确定") { Owner = this.ParentWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner }.ShowDialog();
                    break;
                case 10:
                    new UserPermissionMessage("系统提示", "登录信息已过期，请重新登录!", "确定") { Owner = this.ParentWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner }.ShowDialog();
                    break;
            }
            #endregion
        }

        /// <summary>
        /// Returns the normalised absolute URI only for absolute http or https addresses, and null
        /// for anything else, including null input.
        /// </summary>
        private static string ToWebUrl(string url)
        {
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                return uri.AbsoluteUri;
            return null;
        }
    }
}
