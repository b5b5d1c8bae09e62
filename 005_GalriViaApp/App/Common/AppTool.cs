/*
 * Starts a downloaded file through the shell and deletes a downloaded file or whole directory.
 */
using System.Diagnostics;
using System.IO;

namespace GalriVia.Common
{
    /// <summary>
    /// 升级程序的启动与下载临时文件的清理
    /// </summary>
    public static class AppTool
    {
        /// <summary>启动程序（下载的升级安装包）</summary>
        public static void Start(string filePath)
        {
            Process.Start(new ProcessStartInfo(filePath) { UseShellExecute = true });
        }

        /// <summary>删除下载的临时文件或目录</summary>
        public static void DeleteTempFolder(string path)
        {
            // A file path is checked before a directory. A directory is removed with all of its
            // contents, and a path that is neither is ignored.
            if (File.Exists(path))
                File.Delete(path);
            else if (Directory.Exists(path))
                Directory.Delete(path, true);
        }
    }
}
