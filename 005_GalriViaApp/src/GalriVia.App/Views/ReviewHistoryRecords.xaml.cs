/*
 * Shows the signed-in user's drawing-check history as a paged list inside the PersonalCenter
 * window. page_Turn posts the token and a page number to the check-history API and turns each
 * returned record into a display row. On the first load it also fills the page selector. Changing
 * the selector, or pressing previous or next (which only move the selector), drives every later
 * fetch through SelectionChanged. Each user action appends a description to the click list shared
 * by reference from the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using GalriVia.Common;
using Newtonsoft.Json;
using AxMxDrawXLib;
using Microsoft.Win32;
using System.Windows.Threading;
using GalriVia.App.Statistics;
using static GalriVia.Common.EnumRelation;
using GalriVia.App.Views.Windows;
using GalriVia.App.Controls;

namespace GalriVia.App.Views
{
    /// <summary>
    /// ReviewHistoryRecords.xaml
    /// </summary>
    public partial class ReviewHistoryRecords : Page
    {
        private PersonalCenter _parentWin;
        public PersonalCenter ParentWindow
        {
            get { return _parentWin; }
            set { _parentWin = value; }
        }


        /// <summary>
        /// Same list instance the caller passed by ref, so click descriptions added here are
        /// visible to the caller.
        /// </summary>
        List<string> this_Clicks;
        /// <summary>
        /// Raw records from the most recent successful response; replaced on every successful page
        /// load.
        /// </summary>
        private List<CheckHostory> m_checkHostoryList;
        public List<CheckHostory> CheckHostory
        {
            get { return m_checkHostoryList; }
            set
            {
                m_checkHostoryList = value;
            }
        }
        private List<ReviewRecords> reviewRecordsList;
        /// <summary>
        /// The constructor loads page 1 at once, after InitializeComponent, so the list box and
        /// page selector already exist.
        /// </summary>
        public ReviewHistoryRecords(ref List<string> m_Clicks)
        {
            this_Clicks = m_Clicks;
            InitializeComponent();
            page_Turn(TurnType.InitPage,1);
        }
        /// <summary>
        /// Set by the initial load so that the SelectionChanged raised when the selector is first
        /// set to index 0 does not fetch page 1 a second time.
        /// </summary>
        private bool isInit ;
        /// <summary>
        /// Cleared by the previous and next buttons, so the selection change they cause is not also
        /// logged as a direct page choice.
        /// </summary>
        bool isSelection = true;
        /// <summary>
        /// 改变页码点击
        /// </summary>
        private void ReviewRecord_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No click is logged for the selection change raised by the initial load.
            if (isSelection && !isInit)
            {
                this_Clicks.Add(EnumHelper.GetDescription(WindowElements.PERSONAL_CENTER_CHECKRECORD_BTN_APPOINTPAGE));
            }

            // SelectedIndex is zero-based and the API's page_num is one-based, so index 2 requests
            // page 3.
            int index = this.SelectReviewRecord.SelectedIndex + 1;
            page_Turn(TurnType.TurnPage, index);
        }

        /// <summary>
        /// 最小化
        /// </summary>
        private void btnMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _parentWin.WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// 关闭
        /// </summary>
        private void btnClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _parentWin.Close();
        }

        /// <summary>
        /// 上一页
        /// </summary>
        private void previousPage_Click(object sender, RoutedEventArgs e)
        {
            isSelection = false;
            this_Clicks.Add(EnumHelper.GetDescription(WindowElements.PERSONAL_CENTER_CHECKRECORD_BTN_PREVIOUSPAGE));
            //判断当前选择的页码是否为第一页
            int index = this.SelectReviewRecord.SelectedIndex - 1;
            // At index 0 this gives -1, so the user gets a dialog instead of a page change.
            if ( index >= 0)
            {
                this.SelectReviewRecord.SelectedIndex = index;
            }
            else
            {
                UserPermissionMessage ss = new UserPermissionMessage("翻页提示", "当前页已是首页!", "确定") { Owner = _parentWin, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                ss.ShowDialog();
            }
        }
        private void nextPage_Click(object sender, RoutedEventArgs e)
        {
            isSelection = false;
            this_Clicks.Add(EnumHelper.GetDescription(WindowElements.PERSONAL_CENTER_CHECKRECORD_BTN_NEXTPAGE));
            //判断当前页码是否为最后一页
            int index = this.SelectReviewRecord.SelectedIndex + 1;
            // With 5 pages, index 4 gives 5, which equals Items.Count, so the end-of-list dialog
            // is shown.
            if (index < this.SelectReviewRecord.Items.Count)
            {
                this.SelectReviewRecord.SelectedIndex = index;
            }
            else
            {
                UserPermissionMessage ss = new UserPermissionMessage("翻页提示", "当前页已是尾页!", "确定") { Owner = _parentWin, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                ss.ShowDialog();
            }
        }

        /// <summary>
        /// 翻页
        /// </summary>
        private void page_Turn(TurnType type,int currentIndex)
        {
            //初始化页码指针
            if (type == TurnType.InitPage)
            {
                // The initial load always fetches, whatever currentIndex is passed.
                this.isInit = true;
            }
            else if (type == TurnType.TurnPage && isInit)
            {
                // Consumes the one SelectionChanged raised by the initial SelectedIndex = 0, so
                // page 1 is not requested twice.
                isInit = false;
                return;
            }

            reviewRecordsList = new List<ReviewRecords>();
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("token", HttpUtility.TOKEN.ToString());
            parameters.Add("page_num", currentIndex.ToString());
            // Pages hold 7 records, and all_page in the response is counted against this size.
            parameters.Add("page_size", "7");
            parameters.Add("product_id", "10");
            // The third argument is 3 * 15 * 1000 = 45000.
            string Ret = HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + HttpUtility.API_CHECKHISTORY, parameters, 3 * 15 * 1000);
            // An empty reply or "-1000" leaves the current list and page selector untouched, with
            // no message shown.
            if (Ret == "" || Ret == "-1000") return;

            ReviewRecordsRet ret = JsonConvert.DeserializeObject<ReviewRecordsRet>(Ret);
            if (ret == null)
            {
                MessageBox.Show("登录失败，服务器连接不上，请检查网络后再试！");
                return;
            }
            // Only -1 fills rows. Codes 1 and 10 show a message, and any other code leaves the row
            // list empty.
            switch (ret.errorcode)
            {
                case 1:
                    MessageBox.Show("系统维护中,请稍后重试!");
                    break;
                case -1:
                    m_checkHostoryList = ret.checkhistory;

                    for (int i = 0; i < m_checkHostoryList.Count; i++)
                    {
                        ReviewRecords rrs = new ReviewRecords();
                        rrs.Name = m_checkHostoryList[i].check_name;
                        rrs.Date = m_checkHostoryList[i].check_date;
                        // Turns an eight-digit date into dashed form, e.g. "20190305" becomes
                        // "2019-0305" and then "2019-03-05". The second index counts the dash
                        // already inserted.
                        rrs.Date = rrs.Date.Insert(4, "-");
                        rrs.Date = rrs.Date.Insert(7, "-");
                        // use_time is divided by 1000 and given the 秒 suffix.
                        rrs.Duration = (m_checkHostoryList[i].use_time / 1000) + "秒";
                        rrs.StrongStripNumber = (m_checkHostoryList[i].error_num).ToString();
                        rrs.pictureUrl = m_checkHostoryList[i].file_url;

                        if (rrs != null) reviewRecordsList.Add(rrs);
                    }
                    break;
                case 10:
                    MessageBox.Show("token不正确!");
                    break;
            }

            // Assigned even on error codes, so a failed page shows an empty list rather than the
            // previous page.
            this.ListBox_ReviewRecords.ItemsSource = reviewRecordsList;

            // The page selector is built only once. Later page turns reuse its items.
            if (type == TurnType.InitPage)
            {
                //页码翻页
                if (ret.all_page > 1)
                {
                    for (int i = 0; i < ret.all_page; i++)
                    {
                        this.SelectReviewRecord.Items.Add("第" + (i + 1) + "页");
                    }
                    this.SelectReviewRecord.SelectedIndex = 0;
                }
                else
                {
                    // With one page or none, the paging controls are hidden. isInit then stays
                    // true, which is harmless because no selection can occur.
                    this.previousPage.Visibility = Visibility.Hidden;
                    this.nextPage.Visibility = Visibility.Hidden;
                    this.SelectReviewRecord.Visibility = Visibility.Hidden;
                }
            }
        }
    }
}
