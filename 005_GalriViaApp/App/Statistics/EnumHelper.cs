/*
 * Forwards an enum value to the GetDescription extension in GalriVia.Common, giving statistics
 * code a plain static call for the display name.
 */
using System;
using GalriVia.Common;

namespace GalriVia.App.Statistics
{
    /// <summary>枚举的说明文字（行为统计记录的窗口与按钮名）</summary>
    public static class EnumHelper
    {
        /// <summary>枚举值的 [Description]，没有时为枚举名（即 GalriVia.Common 的 GetDescription 扩展方法）</summary>
        public static string GetDescription(Enum value)
        {
            return value.GetDescription();
        }
    }
}
