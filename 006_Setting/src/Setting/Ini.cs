/*
 * Reads and writes values in a Windows INI file through the kernel32 private-profile functions.
 * The constructor stores the path and creates its folder if missing, so later writes have a
 * directory to land in.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace GetMachineInfo
{
    public class Ini
    {
        private string strPath;

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string defVal, StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string value, string filePath);

        public Ini(string path)
        {
            strPath = path;
            string folder = Path.GetDirectoryName(path);
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// Returns an empty string when the section or key is absent, because the empty default is
        /// passed in. The buffer holds up to 2,550,000 characters, and longer values are cut to
        /// fit.
        /// </summary>
        public string Read(string section, string key)
        {
            StringBuilder stringBuilder = new StringBuilder(2550000);
            GetPrivateProfileString(section, key, "", stringBuilder, 2550000, strPath);
            return stringBuilder.ToString();
        }

        public void Write(string section, string key, string value)
        {
            WritePrivateProfileString(section, key, value, strPath);
        }
    }
}
