/*
 * Fetches the account's orders from the server inside the constructor and binds them as
 * OrderRecord items to ListBox_Order. The minimize and close buttons always act on whatever window
 * hosts the page, because this page keeps no parent reference.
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
    /// 个人中心-我的订单：账号的购买记录
    /// </summary>
    public partial class MyOrder : Page
    {
        /// <summary>由地址打开（个人中心 flag 6）</summary>
        public MyOrder()
        {
            // The XAML must be built first, because loadOrder assigns ListBox_Order.
            InitializeComponent();
            this.loadOrder();
        }

        private void loadOrder()
        {
            List<OrderRecord> orders = new List<OrderRecord>();
            NameValueCollection reqPara = new NameValueCollection();
            reqPara.Add("token", HttpUtility.TOKEN);
            string retStr = HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + HttpUtility.API_GETORDER, reqPara, 45000);
            // Leaves before binding on these two results, so the list remains unbound.
            if (retStr == "" || retStr == "-1000") return;
            GetOrderRet retObj = JsonConvert.DeserializeObject<GetOrderRet>(retStr);
            if (null == retObj)
            {
                MessageBox.Show("登录失败，服务器连接不上，请检查网络后再试！");
                return;
            }
            // Rows are added only for errorcode -1. Codes 1 and 10 show a notice, and other codes
            // are silent. ItemsSource is still set afterwards, to an empty list when no rows were
            // added.
            switch (retObj.errorcode)
            {
                case -1:
                    foreach (GetOrder item in retObj.order)
                    {
                        orders.Add(new OrderRecord { OrderNo = item.order_no, ProductName = item.product_name, Money = item.order_money, Date = item.order_time, State = item.order_state });
                    }
                    break;
                case 1: MessageBox.Show("系统维护中,请稍后重试!"); break;
                case 10: MessageBox.Show("token不正确!"); break;
            }
            this.ListBox_Order.ItemsSource = orders;
        }

        private Window ownerWindow()
        {
            // Unlike the message and coupon pages, there is no parent-window field to prefer, so
            // the hosting window is found each time.
            return Window.GetWindow(this);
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
