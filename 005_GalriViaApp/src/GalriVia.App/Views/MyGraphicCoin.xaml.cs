/*
 * Shows the signed-in user's coin transaction history one page at a time, seven records per page.
 * The constructor loads page 1, and page_Turn posts the token and page number to the money-record
 * API, then binds the reformatted rows to ListBox_GraphicCoin. The page dropdown, the
 * previous/next buttons and SelectionChanged all route through page_Turn. The isInit flag
 * suppresses the extra fetch caused by the dropdown's first selection, and every button or
 * selection press is appended to the shared click list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalriVia.Common;
using GalriVia.App.Statistics;
using static GalriVia.Common.EnumRelation;
using GalriVia.App.Views.Windows;
using System.Collections.Specialized;
using Newtonsoft.Json;

namespace GalriVia.App.Views
{
    public partial class MyGraphicCoin : Page
    {
        private PersonalCenter _parentWin = null;
        public PersonalCenter ParentWindow
        {
            get { return this._parentWin; }
            set { this._parentWin = value; }
        }

        /// <summary>
        /// Click-tracking list passed in by reference from the constructor; each user action
        /// appends an element description to it.
        /// </summary>
        private List<string> this_Clicks;
        private List<GraphicCoin> graphicCoinList;
        private List<GetMoney> getMoneyList;
        /// <summary>
        /// Cleared by the previous/next buttons and never set back to true in this class, so once
        /// either button is used, later dropdown selections record no click of their own.
        /// </summary>
        private bool isSelection = true;
        /// <summary>
        /// True only between the initial load and the first SelectionChanged it triggers; page_Turn
        /// uses it to skip re-fetching page 1.
        /// </summary>
        private bool isInit = false;

        public MyGraphicCoin(ref List<string> m_Clicks)
        {
            this.this_Clicks = m_Clicks;
            InitializeComponent();
            // 初始化
            this.page_Turn(TurnType.InitPage, 1);
        }

        /// <summary>
        /// 选择翻页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GraphicCoin_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // During initialisation the selection comes from code, not the user, so no click is
            // recorded; page_Turn then sees isInit and returns without a request.
            if (this.isSelection)
                if (!this.isInit)
                    this_Clicks.Add(EnumHelper.GetDescription(WindowElements.PERSONAL_CENTER_MYCOIN_BTN_APPOINTPAGE));
            // 翻页
            int selectGrapicCoin = this.SelectGraphicCoin.SelectedIndex + 1;
            // SelectedIndex is zero-based and the API page_num is one-based, so index 2 requests
            // page 3.
            this.page_Turn(TurnType.TurnPage, selectGrapicCoin);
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
        /// 上一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void previousPage_Click(object sender, RoutedEventArgs e)
        {
            this.isSelection = false;
            this_Clicks.Add(EnumHelper.GetDescription(WindowElements.PERSONAL_CENTER_CHECKRECORD_BTN_PREVIOUSPAGE));
            // Setting SelectedIndex raises SelectionChanged, which performs the actual fetch; this
            // handler only moves the index or shows the first-page notice when already at index 0.
            int previousPage = this.SelectGraphicCoin.SelectedIndex - 1;
            if (previousPage >= 0) { this.SelectGraphicCoin.SelectedIndex = previousPage; }
            else new UserPermissionMessage("翻页提示", "当前页已是首页!", "确定") { Owner = this._parentWin, WindowStartupLocation = WindowStartupLocation.CenterOwner }.ShowDialog();
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nextPage_Click(object sender, RoutedEventArgs e)
        {
            this.isSelection = false;
            this_Clicks.Add(EnumHelper.GetDescription(WindowElements.PERSONAL_CENTER_MYCOUPON_BTN_NEXTPAGE));
            // The bound is the number of dropdown items, which equals all_page; on a single-page
            // result the dropdown is empty and hidden.
            int nextPage = this.SelectGraphicCoin.SelectedIndex + 1;
            if (nextPage < this.SelectGraphicCoin.Items.Count) { this.SelectGraphicCoin.SelectedIndex = nextPage; }
            else new UserPermissionMessage("翻页提示", "当前页已是尾页!", "确定") { Owner = this._parentWin, WindowStartupLocation = WindowStartupLocation.CenterOwner }.ShowDialog();
        }

        /// <summary>
        /// 页面翻页
        /// </summary>
        /// <param name="type">翻页类型</param>
        /// <param name="currentIndex">翻到的页数</param>
        private void page_Turn(TurnType type, int currentIndex)
        {
            // InitPage arms isInit and fetches; the first TurnPage after it only clears the flag,
            // because page 1 is already shown.
            if (type == TurnType.InitPage)
                this.isInit = true;
            else if (type == TurnType.TurnPage)
                if (this.isInit == true)
                {
                    this.isInit = false;
                    return;
                }

            this.graphicCoinList = new List<GraphicCoin>();
            this.getMoneyList = new List<GetMoney>();

            // page_size is fixed at 7 here, so all_page from the server is computed against that
            // size.
            NameValueCollection reqPara = new NameValueCollection();
            reqPara.Add("token", HttpUtility.TOKEN.ToString());
            reqPara.Add("page_num", currentIndex.ToString());
            reqPara.Add("page_size", "7");
            string retStr = HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + HttpUtility.API_GETALLMONEYRECORD, reqPara, 45000);
            // An empty reply or "-1000" returns before ItemsSource is touched, leaving the
            // previous page on screen; during initialisation the page dropdown is then never
            // built.
            if (retStr == "" || retStr == "-1000") return;
            GetMoneyRet retObj = JsonConvert.DeserializeObject<GetMoneyRet>(retStr);
            if (null == retObj)
            {
                MessageBox.Show("登录失败，服务器连接不上，请检查网络后再试！");
                return;
            }
            switch (retObj.errorcode)
            {
                // Success is signalled by errorcode -1; any other listed code shows a message and
                // falls through to bind an empty list.
                case -1:
                    getMoneyList = retObj.money;
                    for (int i = 0; i < getMoneyList.Count; i++)
                    {
                        GraphicCoin its = new GraphicCoin();
                        its.Event = getMoneyList[i].money_detail;

                        // money_time is expected as 14 digits; each Insert index counts the
                        // characters added before it, so YYYYMMDDhhmmss becomes YYYY-MM-DD
                        // hh:mm:ss. A shorter string makes Insert throw.
                        its.Date = getMoneyList[i].money_time;
                        its.Date = its.Date.Insert(4, "-");
                        its.Date = its.Date.Insert(7, "-");
                        its.Date = its.Date.Insert(10, " ");
                        its.Date = its.Date.Insert(13, ":");
                        its.Date = its.Date.Insert(16, ":");

                        its.Money = getMoneyList[i].money_change;
                        its.Balance = getMoneyList[i].money_result;

                        if (its != null)
                        {
                            this.graphicCoinList.Add(its);
                        }
                    }
                    break;
                case 1: MessageBox.Show("系统维护中,请稍后重试!"); break;
                case 10: MessageBox.Show("token不正确!"); break;
                case 20: MessageBox.Show("page_num错误!"); break;
                case 30: MessageBox.Show("page_size错误!"); break;
            }

            this.ListBox_GraphicCoin.ItemsSource = graphicCoinList;

            // The dropdown is filled only on the initial load, with one entry per server page;
            // setting SelectedIndex to 0 fires SelectionChanged, which the isInit flag absorbs.
            if (type == TurnType.InitPage)
            {
                if (retObj.all_page > 1)
                {
                    for (int i = 0; i < retObj.all_page; i++)
                    {
                        this.SelectGraphicCoin.Items.Add("第" + (i + 1) + "页");
                    }
                    this.SelectGraphicCoin.SelectedIndex = 0;
                }
                else
                {
                    // With one page or fewer, all paging controls are hidden instead of being
                    // populated.
                    this.previousPage.Visibility = Visibility.Hidden;
                    this.nextPage.Visibility = Visibility.Hidden;
                    this.SelectGraphicCoin.Visibility = Visibility.Hidden;
                }
            }
        }
    }
}
