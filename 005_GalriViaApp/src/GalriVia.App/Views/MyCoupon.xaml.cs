/*
 * Fetches the account's coupons from the server during construction, turns each one into a
 * CouponRecord and binds them to ListBox_Coupon. An 8-character expiry value is reformatted with
 * dashes before binding. The minimize and close handlers act on ParentWindow when it is set,
 * otherwise on the hosting window.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using GalriVia.Common;

namespace GalriVia.App.Views
{
    /// <summary>
    /// 个人中心-优惠券：账号的优惠券
    /// </summary>
    public partial class MyCoupon : Page
    {
        private PersonalCenter _parentWin = null;
        public PersonalCenter ParentWindow
        {
            get { return this._parentWin; }
            set { this._parentWin = value; }
        }

        private List<string> this_Clicks;

        /// <summary>
        /// The ref parameter lets the page keep the caller's list object itself, so changes made
        /// through either reference are visible to both.
        /// </summary>
        public MyCoupon(ref List<string> m_Clicks)
        {
            this.this_Clicks = m_Clicks;
            InitializeComponent();
            this.loadCoupon();
        }

        private void loadCoupon()
        {
            List<CouponRecord> coupons = new List<CouponRecord>();
            NameValueCollection reqPara = new NameValueCollection();
            reqPara.Add("token", HttpUtility.TOKEN);
            // This is a blocking call made inside the constructor. The page is not ready until it
            // returns.
            string retStr = HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + HttpUtility.API_GETCOUPON, reqPara, 45000);
            // Returns before binding on these two values. The list keeps no ItemsSource and no
            // message box appears.
            if (retStr == "" || retStr == "-1000") return;
            GetCouponRet retObj = JsonConvert.DeserializeObject<GetCouponRet>(retStr);
            if (null == retObj)
            {
                MessageBox.Show("登录失败，服务器连接不上，请检查网络后再试！");
                return;
            }
            // Coupons are read only for errorcode -1. For 1, 10 or any other code, the empty list
            // is still bound below.
            switch (retObj.errorcode)
            {
                case -1:
                    foreach (GetCoupon item in retObj.coupon)
                    {
                        CouponRecord record = new CouponRecord { Name = item.coupon_name, Money = item.coupon_money, State = item.coupon_state, EndDate = item.exp_date };
                        // Only an exactly 8-character value is changed; anything else is shown as
                        // received. For example, "ABCDEFGH" becomes "ABCD-EFGH" after Insert(4),
                        // then "ABCD-EF-GH" after Insert(7), because the first dash has shifted
                        // the later characters by one.
                        if (!string.IsNullOrEmpty(record.EndDate) && record.EndDate.Length == 8)
                        {
                            record.EndDate = record.EndDate.Insert(4, "-").Insert(7, "-");
                        }
                        coupons.Add(record);
                    }
                    break;
                case 1: MessageBox.Show("系统维护中,请稍后重试!"); break;
                case 10: MessageBox.Show("token不正确!"); break;
            }
            this.ListBox_Coupon.ItemsSource = coupons;
        }

        private Window ownerWindow()
        {
            // The cast lets the parent window be used when it is set; otherwise the page's hosting
            // window is used.
            return (Window)this._parentWin ?? Window.GetWindow(this);
        }

        private void btnMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ownerWindow().WindowState = WindowState.Minimized;
        }

        private void btnClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ownerWindow().Close();
        }
    }
}
