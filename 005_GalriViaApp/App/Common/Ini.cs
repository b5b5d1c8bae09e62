/*
 * A managed INI reader and writer. Every Read and Write reloads the whole file, FindKey scans it
 * line by line for the key and for the end of its section, and Write rewrites the whole file.
 * Section and key names match without regard to case or surrounding spaces, and lines starting
 * with ';' are comments. If a key appears twice in a section, the first one wins. The constructor
 * creates the parent folder so that a later Write can create the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GalriVia.Common
{
    /// <summary>
    /// INI 配置文件（layer.ini）的读写：[节] 下的 键=值，节名、键名不分大小写，文件不存在时读为空、写时新建。
    /// 与控制台程序的 Ini 同一用法（Read/Write），这里用托管代码读写，不依赖 kernel32
    /// </summary>
    public class Ini
    {
        private string strPath;

        public Ini(string path)
        {
            strPath = path;
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                Directory.CreateDirectory(folder);
        }

        /// <summary>读取 [section] 下 key 的值，没有时为空串</summary>
        public string Read(string section, string key)
        {
            List<string> lines = ReadLines();
            int keyLine = FindKey(lines, section, key, out _);
            if (keyLine < 0)
                return "";
            string line = lines[keyLine];
            // Everything after the first '=' is the value, so a value may itself contain '='.
            string value = line.Substring(line.IndexOf('=') + 1).Trim();
            // 与 GetPrivateProfileString 一样去掉成对的引号
            if (value.Length >= 2 && (value[0] == '"' || value[0] == '\'') && value[value.Length - 1] == value[0])
                value = value.Substring(1, value.Length - 2);
            return value;
        }

        /// <summary>写入 [section] 下 key 的值：有则改，无则加（节也不存在时在文件末尾新建节）</summary>
        public void Write(string section, string key, string value)
        {
            List<string> lines = ReadLines();
            int keyLine = FindKey(lines, section, key, out int sectionEnd);
            string newLine = key + "=" + (value ?? "");
            if (keyLine >= 0)
            {
                lines[keyLine] = newLine;
            }
            else if (sectionEnd >= 0)
            {
                // Inserting at sectionEnd puts the new key right after the section's last key, or
                // after its header if it has no keys, ahead of blank lines and the next section.
                lines.Insert(sectionEnd, newLine);
            }
            else
            {
                // With no such section, the header and the key are appended at the end of the
                // file.
                lines.Add("[" + section + "]");
                lines.Add(newLine);
            }
            // Encoding.Default is used for both reading and writing, so the file keeps one
            // encoding through a round trip.
            File.WriteAllLines(strPath, lines, Encoding.Default);
        }

        private List<string> ReadLines()
        {
            if (!File.Exists(strPath))
                return new List<string>();
            return new List<string>(File.ReadAllLines(strPath, Encoding.Default));
        }

        /// <summary>键所在的行（无则 -1）；sectionEnd 为该节最后一个非空行之后的位置（无此节则 -1）</summary>
        private static int FindKey(List<string> lines, string section, string key, out int sectionEnd)
        {
            sectionEnd = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // Every header line switches the state: a matching header opens the section
                    // and any other closes it, so keys in later sections are never matched.
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                        sectionEnd = i + 1;
                    continue;
                }
                if (!inSection || line.Length == 0 || line.StartsWith(";"))
                    continue;
                // sectionEnd moves past every non-empty, non-comment line of the section, whether
                // or not that line holds the key.
                sectionEnd = i + 1;
                int eq = line.IndexOf('=');
                // eq > 0 skips lines with no '=' or with '=' first; the line "  Token = abc"
                // matches the key "token".
                if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
