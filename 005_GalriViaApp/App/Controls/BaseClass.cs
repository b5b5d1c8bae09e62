using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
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
    }
}
