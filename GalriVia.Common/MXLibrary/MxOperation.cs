/*
 * Keeps static references to the three CAD controls, separate from Fabric's control fields. Also
 * provides two string helpers: escape decoding and width-limited truncation.
 */
using System.Text.RegularExpressions;
using AxMxDrawXLib;

namespace GalriVia.MX.Library
{
    /// <summary>界面上的三个 CAD 控件：主图、计算书对比图、第三张图</summary>
    public static class MxOperation
    {
        public static AxMxDrawX axMxDrawX1;
        public static AxMxDrawX axMxDrawX2;
        public static AxMxDrawX axMxDrawX3;
    }

    /// <summary>字符串工具</summary>
    public static class IString
    {
        /// <summary>把 \uXXXX 形式的 Unicode 转义（用户字体表的键）转成字符</summary>
        public static string UnicodeToString(string unicode)
        {
            if (string.IsNullOrEmpty(unicode))
                return unicode;
            return Regex.Replace(unicode, @"\\u([0-9a-fA-F]{4})", m => ((char)System.Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
        }

        /// <summary>按显示宽度截取（汉字等全角字符占 2，其余占 1）：超过 length 时截到 length 以内并加 "..."</summary>
        public static string subString(string str, int length)
        {
            if (string.IsNullOrEmpty(str))
                return str;
            int width = 0;
            foreach (char c in str)
                width += c > 0xFF ? 2 : 1;
            if (width <= length)
                return str;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            width = 0;
            foreach (char c in str)
            {
                int w = c > 0xFF ? 2 : 1;
                // Leaves room for the three dots. With length 5, "ab中文" (width 6) keeps a and b
                // (width 2) and returns "ab..."; a length of 3 or less leaves only "...".
                if (width + w > length - 3)
                    break;
                sb.Append(c);
                width += w;
            }
            return sb.Append("...").ToString();
        }
    }
}
