/*
 * File-level helpers: reading and writing appSettings in the executable's config, writing text to
 * an A4 PDF through iTextSharp with the system SimSun font, and escaping characters as CAD \U+XXXX
 * codes. Both config methods refresh the appSettings section, so a read that follows a write sees
 * the saved value.
 */
using System.Configuration;
using System.IO;
using System.Text;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace GalriVia.App.Common
{
    /// <summary>
    /// 文件：程序配置（appSettings）的读写、文字导出 PDF、字符转 CAD 的 \U+XXXX 写法
    /// </summary>
    public static class IFile
    {
        /// <summary>读取程序配置 appSettings 的值，没有时为 null</summary>
        public static string GetAppSettingsValue(string key)
        {
            // RefreshSection makes the next read come from disk instead of the cached section, so
            // values saved by SetAppSettingsConfig show up.
            ConfigurationManager.RefreshSection("appSettings");
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>写入程序配置 appSettings（有则改，无则加）并保存</summary>
        public static void SetAppSettingsConfig(string key, string value)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (config.AppSettings.Settings[key] != null)
                config.AppSettings.Settings[key].Value = value;
            else
                config.AppSettings.Settings.Add(key, value);
            // Modified mode saves only the changed settings; the refresh after it drops the stale
            // cached section.
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>把审查结果文字写成 PDF：标题居中，正文逐行（宋体）</summary>
        public static void CovertStringToPdf(string text, string outFile, string title)
        {
            // The ",0" suffix picks the first face in the .ttc collection; IDENTITY_H with
            // EMBEDDED lets Chinese text render and embeds the font in the PDF.
            BaseFont baseFont = BaseFont.CreateFont(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Fonts), "simsun.ttc") + ",0", BaseFont.IDENTITY_H, BaseFont.EMBEDDED);
            Document document = new Document(PageSize.A4);
            // FileMode.Create overwrites an existing file at outFile.
            using (FileStream stream = new FileStream(outFile, FileMode.Create))
            {
                PdfWriter.GetInstance(document, stream);
                document.Open();
                Paragraph head = new Paragraph(title, new Font(baseFont, 16, Font.BOLD));
                head.Alignment = Element.ALIGN_CENTER;
                head.SpacingAfter = 12;
                document.Add(head);
                Font font = new Font(baseFont, 11);
                // CRLF is folded to LF before splitting, so each text line becomes one paragraph;
                // null text gives one empty paragraph.
                foreach (string line in (text ?? "").Replace("\r\n", "\n").Split('\n'))
                {
                    document.Add(new Paragraph(line, font));
                }
                document.Close();
            }
        }

        /// <summary>每个字符写成 CAD 文字的 \U+XXXX（四位大写十六进制）</summary>
        public static string StringToUnicode(string str)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in str ?? "")
            {
                // Each UTF-16 code unit is written separately, so 'A' → \U+0041, and a character
                // outside the BMP becomes two escapes, one for each half of its surrogate pair.
                sb.Append("\\U+").Append(((int)c).ToString("X4"));
            }
            return sb.ToString();
        }
    }
}
