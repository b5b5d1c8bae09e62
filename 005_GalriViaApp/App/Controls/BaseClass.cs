using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalriVia.App.Common;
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

        public BaseClass()
        {
            behavior.Version = Commons.APP_VERSION;
            behavior.Opentime = DateTimeOffset.Now.ToUnixTimeSeconds();
            behavior.Click = m_Clicks;
        }

        /// <summary>把窗口（句柄）提到前台：审查窗口在提示框、进度窗之后取回焦点</summary>
        [DllImport("user32.dll")]
        protected static extern bool SetForegroundWindow(int hWnd);

        /// <summary>给窗口内容盖上半透明的灰色蒙版（弹出续费、客服二维码之前）</summary>
        protected void addGrayLayer()
        {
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
            if (title != "")
                scan.popTitle.Content = title;
            if (textLine1 != "")
                scan.textLine1.Text = textLine1;
            if (textLine2 != "")
                scan.textLine2.Text = textLine2;
            scan.ShowDialog();
        }
    }
}
