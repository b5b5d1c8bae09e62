using System;
using System.ComponentModel;
using System.Reflection;

namespace GalriVia.App.Statistics
{
    /// <summary>枚举的说明文字（行为统计记录的窗口与按钮名）</summary>
    public static class EnumHelper
    {
        /// <summary>枚举值的 [Description]，没有时为枚举名</summary>
        public static string GetDescription(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute attribute = field == null ? null : field.GetCustomAttribute<DescriptionAttribute>();
            return attribute == null ? value.ToString() : attribute.Description;
        }
    }
}
