/*
 * Passes PDF export and the CAD \U+XXXX escaping straight to IFile.
 */
namespace GalriVia.App.Common
{
    /// <summary>
    /// 文件操作的代理（即 IFile 的导出 PDF 与字符转写）
    /// </summary>
    public static class FileOperateProxy
    {
        public static void CovertStringToPdf(string text, string outFile, string title)
        {
            IFile.CovertStringToPdf(text, outFile, title);
        }

        public static string StringToUnicode(string str)
        {
            return IFile.StringToUnicode(str);
        }
    }
}
