/*
 * Pages through a history of check records fetched from a server and shows them as rows in a list
 * box. initData loads page 1, and selectPage posts a signed request to one of two endpoints chosen
 * by selectFunCob, then turns the result code into either data or a message box. On success,
 * loadData converts the returned DataItem entries into ReviewRecord rows and, on a first load,
 * fills the page selector. The flags isFirstSelect and isWindowload keep the selector and
 * type-combo change events from firing requests while the page fills those controls itself.
 * Grid_MouseEnter records the hovered row, which reviewCheckResult then opens in a modal view.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Specialized;
using System.Windows.Input;
using System.Windows.Media;
using Newtonsoft.Json;
using GalriVia.Common;
using GalriVia.App.Model.Structure;

namespace GalriVia.App.Pages
{
    /// <summary>
    /// Main_CheckHistory.xaml 的交互逻辑
    /// </summary>
    public partial class Main_CheckHistory : Page
    {
        /// <summary>
        /// Owner of the result dialogs, hidden while one is open; it must be set before
        /// reviewCheckResult runs.
        /// </summary>
        private MainWindow _parentWin;
        public MainWindow ParentWindow { get => _parentWin; set => _parentWin = value; }
        /// <summary>
        /// Raw entries from the last response with code 200; replaced on each success and read by
        /// loadData.
        /// </summary>
        private List<DataItem> m_checkHostoryList;
        public List<DataItem> CheckHostory { get => m_checkHostoryList; set => m_checkHostoryList = value; }

        /// <summary>
        /// Position of the list row last hovered, set by Grid_MouseEnter; starts at 0.
        /// </summary>
        private int index = new int();
        /// <summary>
        /// Sent as a request parameter and also part of the signed string.
        /// </summary>
        private int pageSize = 10;
        /// <summary>
        /// True until loadData has filled the page selector. While it is true, pageChange sends no
        /// request and loadData rebuilds the selector items; skuChange sets it back to true.
        /// </summary>
        private bool isFirstSelect = true;
        /// <summary>
        /// Lets skuChange pass over the first selection change it receives.
        /// </summary>
        private bool isWindowload = true;
        /// <summary>
        /// Rows bound to ListBox_ReviewRecords; rebuilt for each page, so index refers to the
        /// current page.
        /// </summary>
        private List<ReviewRecord> reviewRecordsList = new List<ReviewRecord>();

        public Main_CheckHistory()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Requests page 1 only while isFirstSelect is set; after a successful first load, further
        /// calls do nothing.
        /// </summary>
        public void initData()
        {
            // 初始化首页
            if (isFirstSelect)
            {
                selectPage(1);
            }
        }

        /// <summary>
        /// 翻页函数
        /// </summary>
        /// <param name="toPageNo">目标页码</param>
        private void selectPage(int toPageNo)
        {
            string caption = "提示";
            // Messages keyed by result code. The 403 entry also covers local failures: no
            // connection, an empty response or a response that deserializes to null.
            Dictionary<int, string> codeToMsg = new Dictionary<int, string>();
            codeToMsg.Add(10, "登录信息过期，请重新登录后再试");
            codeToMsg.Add(403, "登录失败，请检测网络后重试");
            codeToMsg.Add(404, "系统正在更新，请过一会再试");
            codeToMsg.Add(1101, "登录信息过期，请重新登录后再试");
            codeToMsg.Add(1201, "请求失败：请联系客服获取帮助，错误码 1201");
            codeToMsg.Add(1301, "请求失败：请联系客服获取帮助，错误码 1301");
            codeToMsg.Add(1401, "请求失败：请联系客服获取帮助，错误码 1401");
            codeToMsg.Add(0, "登录失败：请联系客服获取帮助，错误码 0001");
            if (!HttpUtility.LocalConnectionStatus())
            {
                MessageBox.Show(codeToMsg[403], caption);
                return;
            }
            
            string result = "";
            NameValueCollection paramesters = new NameValueCollection();
            paramesters.Add("token", HttpUtility.TOKEN);
            paramesters.Add("pageSize", pageSize.ToString());
            paramesters.Add("pageNo", toPageNo.ToString());
            // The signature is GetMD5X2 of token, page size and page number joined as text; for
            // page 3 with size 10 the input is TOKEN + "10" + "3".
            String sign = HttpUtility.GetMD5X2(HttpUtility.TOKEN + pageSize.ToString() + toPageNo.ToString());
            paramesters.Add("sign", sign);
            // loadData and reviewCheckResult branch on this same index, choosing which record
            // fields to read.
            if (selectFunCob.SelectedIndex == 0)
            {
                //强条审查
                result = HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + "/api/v3.3.5/history/liangqiangtiao", paramesters, 45000);
            }
            else
            {
                //配筋校审
                result = HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + "/api/v3.3.5/history/liangjiaodui", paramesters, 45000);
            }
            // On any failure here the earlier rows and selector stay as they were.
            if (string.IsNullOrEmpty(result))
            {
                MessageBox.Show(codeToMsg[403], caption);
                return;
            }
            CheckHistory jo = JsonConvert.DeserializeObject<CheckHistory>(result);
            if (jo == null)
            {
                MessageBox.Show(codeToMsg[403], caption);
                return;
            }
            // Only 200 loads rows. Each listed error code shows its own message, and any other
            // code shows the message stored under 0.
            switch (jo.code)
            {
                case 200:
                    m_checkHostoryList = jo.data.data;
                    // Passes the server's total page count and the requested page so the selector
                    // can show both.
                    loadData(jo.data.totalPage, toPageNo);
                    break;
                case 10:
                    if (codeToMsg.ContainsKey(jo.code))
                    {
                        MessageBox.Show(codeToMsg[jo.code], caption);
                    }
                    else
                    {
                        MessageBox.Show(codeToMsg[0], caption);
                    }
                    break;
                case 403:
                    if (codeToMsg.ContainsKey(jo.code))
                    {
                        MessageBox.Show(codeToMsg[jo.code], caption);
                    }
                    else
                    {
                        MessageBox.Show(codeToMsg[0], caption);
                    }
                    break;
                case 404:
                    if (codeToMsg.ContainsKey(jo.code))
                    {
                        MessageBox.Show(codeToMsg[jo.code], caption);
                    }
                    else
                    {
                        MessageBox.Show(codeToMsg[0], caption);
                    }
                    break;
                case 1101:
                    if (codeToMsg.ContainsKey(jo.code))
                    {
                        MessageBox.Show(codeToMsg[jo.code], caption);
                    }
                    else
                    {
                        MessageBox.Show(codeToMsg[0], caption);
                    }
                    break;
                case 1201:
                    if (codeToMsg.ContainsKey(jo.code))
                    {
                        MessageBox.Show(codeToMsg[jo.code], caption);
                    }
                    else
                    {
                        MessageBox.Show(codeToMsg[0], caption);
                    }
                    break;
                case 1301:
                    if (codeToMsg.ContainsKey(jo.code))
                    {
                        MessageBox.Show(codeToMsg[jo.code], caption);
                    }
                    else
                    {
                        MessageBox.Show(codeToMsg[0], caption);
                    }
                    break;
                case 1401:
                    if (codeToMsg.ContainsKey(jo.code))
                    {
                        MessageBox.Show(codeToMsg[jo.code], caption);
                    }
                    else
                    {
                        MessageBox.Show(codeToMsg[0], caption);
                    }
                    break;
                default:
                    MessageBox.Show(codeToMsg[0], caption);
                    break;
            }
        }

        /// <summary>
        /// 解析数据
        /// </summary>
        /// <param name="p">总页数</param>
        /// <param name="c">当前页码</param>
        private void loadData(int p, int c)
        {
            reviewRecordsList = new List<ReviewRecord>();
            for(int i = 0;i < m_checkHostoryList.Count;i++)
            {
                ReviewRecord temp = new ReviewRecord();
                temp.Name = m_checkHostoryList[i].fileName;
                temp.Date = m_checkHostoryList[i].checkTime;
                temp.StrongStripNumber = m_checkHostoryList[i].checkNum.ToString();
                // The first type keeps only fileURL, the second only liangFile and jssFile; the
                // unused fields stay null.
                if (selectFunCob.SelectedIndex == 0)
                {
                    temp.Type = "梁平法施工图强条审查";
                    temp.fileURL = m_checkHostoryList[i].fileURL;
                }
                else
                {
                    temp.Type = "梁平法施工图配筋校对";
                    temp.liangFile = m_checkHostoryList[i].liangFile;
                    temp.jssFile = m_checkHostoryList[i].jssFile;
                }
                reviewRecordsList.Add(temp);
            }
            ListBox_ReviewRecords.ItemsSource = reviewRecordsList;
            // Selector items are rebuilt only on a first load. For example, totalPage 3 gives
            // three entries "第1页" to "第3页", and totalPage 0 still gives a single "第1页".
            if(isFirstSelect == true)
            {
                SelectReviewRecord.Items.Clear();
                if (p > 0)
                {
                    for (int i = 0; i < p; i++)
                    {
                        SelectReviewRecord.Items.Add("第" + (i + 1).ToString() + "页");
                    }
                }
                else
                {
                    SelectReviewRecord.Items.Add("第1页");
                }
            }
            // Setting the selection fires pageChange. On a first load isFirstSelect is still true
            // here, so no second request is sent. On later pages the selection already equals c -
            // 1, because pageChange asked for SelectedIndex + 1.
            SelectReviewRecord.SelectedIndex = c - 1;
            // Cleared only after the selection is set, so the step above cannot trigger a request.
            if (isFirstSelect== true)
            {
                isFirstSelect = false;
            }
        }

        /// <summary>
        /// 点击对应选项翻页
        /// </summary>
        private void pageChange(object sender, SelectionChangedEventArgs e)
        {
            // Converts the zero-based selection to a page number, for example index 2 requests
            // page 3.
            if (!isFirstSelect)
            {
                selectPage(SelectReviewRecord.SelectedIndex + 1);
            }
        }

        /// <summary>
        /// 切换审查类型后重新加载首页
        /// </summary>
        private void skuChange(object sender, SelectionChangedEventArgs e)
        {
            // The first call only clears isWindowload. Later type switches reset isFirstSelect and
            // reload page 1, so loadData rebuilds the selector for the new type. If no page has
            // loaded yet, nothing is requested.
            if (!isWindowload)
            {
                if (!isFirstSelect)
                {
                    isFirstSelect = true;
                    selectPage(1);
                }
            }
            else
            {
                isWindowload = false;
            }
        }

        /// <summary>
        /// Opens the record at index in a view that matches the selected type. The parent is hidden
        /// while ShowDialog blocks and is shown again when the dialog closes.
        /// </summary>
        private void reviewCheckResult(object sender, RoutedEventArgs e)
        {
            if (selectFunCob.SelectedIndex == 0)
            {
                Views.Structure.StructureCheckView reviewResult = new Views.Structure.StructureCheckView(HttpUtility.personal_userInfo, reviewRecordsList[index].fileURL, reviewRecordsList[index].Name);
                ParentWindow.Visibility = Visibility.Hidden;
                reviewResult.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                reviewResult.Owner = ParentWindow;
                reviewResult.ShowDialog();
                ParentWindow.Visibility = Visibility.Visible;
            }
            else
            {
                Views.Structure.StructureCheckView_ComputeBook reviewResult = new Views.Structure.StructureCheckView_ComputeBook(HttpUtility.personal_userInfo, reviewRecordsList[index].liangFile, reviewRecordsList[index].jssFile, reviewRecordsList[index].Name);
                ParentWindow.Visibility = Visibility.Hidden;
                reviewResult.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                reviewResult.Owner = ParentWindow;
                reviewResult.ShowDialog();
                ParentWindow.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Climbs the visual tree from obj's parent and returns the first ancestor of type T; obj
        /// itself is not tested, and the result is null if no ancestor matches.
        /// </summary>
        public T GetParentObject<T>(DependencyObject obj) where T : FrameworkElement
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);
            while (parent != null)
            {
                if (parent is T)
                {
                    return (T)parent;
                }

                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }

        /// <summary>
        /// Stores the position of the ListBoxItem holding the hovered Grid; IndexFromContainer
        /// gives -1 when the element is not one of this list box's containers.
        /// </summary>
        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            //获取源对象
            var image = e.OriginalSource as Grid;
            //获取源对象的父容器
            var checkPanle = GetParentObject<ListBoxItem>(image);
            index = ListBox_ReviewRecords.ItemContainerGenerator.IndexFromContainer(checkPanle);
        }
    }

    /// <summary>
    /// One display row built by loadData; StrongStripNumber holds checkNum as text.
    /// </summary>
    public class ReviewRecord
    {
        public string Name { get; set; }
        public string Date { get; set; }
        public string Type { get; set; }
        public string StrongStripNumber { get; set; }
        public string fileURL { get; set; }
        public string liangFile { get; set; }
        public string jssFile { get; set; }
    }
}
