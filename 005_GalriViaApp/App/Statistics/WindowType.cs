/*
 * Names the windows that statistics records can refer to, each with a Chinese Description that
 * EnumHelper.GetDescription reads.
 */
using System.ComponentModel;

namespace GalriVia.App.Statistics
{
    /// <summary>行为统计中记录的窗口</summary>
    internal enum WindowType
    {
        [Description("活动任务")]
        FORM_CAMPAIGN_TASK,
        [Description("个人中心")]
        FORM_PERSONAL_CENTER,
        [Description("设置中心")]
        FORM_SETTING_CENTER,
    }
}
