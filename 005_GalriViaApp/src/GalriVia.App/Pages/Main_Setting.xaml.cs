/*
 * Edits the Setting section of layer.ini in HttpUtility.INI_PATH: reference folders (Path), shx
 * fonts (Font), check mode (Auto) and characters read as rebar of a chosen grade (GJSymbol).
 * loadLayerInfo has to run first, because it fills the list controls and the m_paths, m_fonts and
 * m_symbols sets from the INI. Every add or remove handler changes one set and its control, then
 * rewrites that whole key from the set. Font files are copied into or deleted from the shx folder
 * under the application base directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Button = System.Windows.Controls.Button;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;
using GalriVia.Common;
using System.Runtime.InteropServices;
using GalriVia.App.Model.Structure;

namespace GalriVia.App.Pages
{
    /// <summary>
    /// Main_Setting.xaml 的交互逻辑
    /// </summary>
    public partial class Main_Setting : Page
    {
        #region 文件是否占用
        /// <summary>
        /// Flags for _lopen in IsFileInUse: open for reading and writing without denying access to
        /// other openers.
        /// </summary>
        public const int OF_READWRITE = 0x0000002;
        public const int OF_SHARE_DENY_NONE = 0x0000040;
        /// <summary>
        /// Value _lopen returns when it cannot open the file.
        /// </summary>
        public readonly IntPtr HFILE_ERROR = new IntPtr(-1);
        [DllImport("kernel32.dll")]
        public static extern IntPtr _lopen(string lpPathName, int iReadWrite);
        [DllImport("kernel32.dll")]
        public static extern bool CloseHandle(IntPtr hObject);
        #endregion

        public MainWindow ParentWindow { get => _parentWin; set => _parentWin = value; }

        /// <summary>
        /// Reference paths shown in lst_path; the set blocks exact duplicates on add and is what
        /// savePath writes out.
        /// </summary>
        private HashSet<string> m_paths = new HashSet<string>();
        /// <summary>
        /// Font paths shown in lst_fonts and written by savFont.
        /// </summary>
        private HashSet<string> m_fonts = new HashSet<string>();
        /// <summary>
        /// Built-in and custom symbols bound to symbolList; saveGJSymbol writes back only the
        /// custom ones.
        /// </summary>
        private HashSet<GJSymbol> m_symbols = new HashSet<GJSymbol>();
        private MainWindow _parentWin;

        public Main_Setting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 加载图层读取数据
        /// </summary>
        public void loadLayerInfo()
        {
            Ini INIClass = new Ini(Path.Combine(HttpUtility.INI_PATH, "layer.ini"));
            String path = INIClass.Read("Setting", "Path");
            String font = INIClass.Read("Setting", "Font");
            String AUTO = INIClass.Read("Setting", "Auto");
            string gjSymbol = INIClass.Read("Setting", "GJSymbol");

            // A missing Auto key means manual mode and "0" is written back so the key exists. "0"
            // means manual and any other value means automatic.
            if (string.IsNullOrEmpty(AUTO))
            {
                cb_autocheck.IsChecked = false;
                cb_manualcheck.IsChecked = true;
                INIClass.Write("Setting", "Auto", "0");
            }
            else if (AUTO.Trim().Equals("0"))
            {
                //手动
                cb_autocheck.IsChecked = false;
                cb_manualcheck.IsChecked = true;
            }
            else
            {
                //自动
                cb_autocheck.IsChecked = true;
                cb_manualcheck.IsChecked = false;
            }

            // Path is a comma-joined list with a trailing comma as savePath writes it. For
            // example, "A,B," splits into A, B and an empty piece, which is skipped.
            string[] pathes = path.Split(',');
            foreach (string p in pathes)
            {
                if (!string.IsNullOrEmpty(p))
                {
                    lst_path.Items.Add(p);
                    m_paths.Add(p);
                }
            }

            string[] fonts = font.Split(',');
            foreach (string f in fonts)
            {
                // A font is listed only if a file of the same name exists in the shx folder.
                // Entries whose file is gone are left out of the list and set, and the next
                // savFont drops them from the INI.
                if (!string.IsNullOrEmpty(f) && File.Exists(AppDomain.CurrentDomain.BaseDirectory + "shx\\" + Path.GetFileName(f)))
                {
                    lst_fonts.Items.Add(f);
                    m_fonts.Add(f);
                }
            }

            // Built-in records have four comma-separated fields: grade, character, type and
            // visibility flag. Records are joined by @sep@, and flag 0 makes an entry Hidden.
            string defaultSymbols = "一级钢筋," + "%%130" + ",系统内置,0@sep@" +
                                  "二级钢筋," + "%%131" + ",系统内置,0@sep@" +
                                  "三级钢筋," + "%%132" + ",系统内置,0@sep@" +
                                  "四级钢筋," + "%%133" + ",系统内置,0@sep@" +
                                  "一级钢筋," + @"\U+0082" + ",系统内置,0@sep@" +
                                  "二级钢筋," + @"\U+0083" + ",系统内置,0@sep@" +
                                  "三级钢筋," + @"\U+0084" + ",系统内置,0@sep@" +
                                  "四级钢筋," + @"\U+0085" + ",系统内置,0";

            if (string.IsNullOrWhiteSpace(gjSymbol))
            {
                gjSymbol = defaultSymbols;
            }
            //合并系统内置符号与自定义符号
            else if (gjSymbol.Length >= 5)
            {
                //移除末尾的分隔符@sep@
                gjSymbol = gjSymbol.Substring(0, gjSymbol.Length - 5);

                gjSymbol = defaultSymbols + "@sep@" + gjSymbol;
            }
            else
            {
                // A non-blank value shorter than one separator holds no complete record, so the
                // built-in list replaces it and is written back to the key.
                gjSymbol = defaultSymbols;
                INIClass.Write("Setting", "GJSymbol", defaultSymbols);
            }

            // Records that do not split into exactly four fields are skipped; flag "1" gives
            // Visible and any other flag Hidden.
            string[] gjSymbolArr = gjSymbol.Split(new[] { "@sep@" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in gjSymbolArr)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    string[] arr = s.Split(',');
                    if (arr.Length == 4)
                    {
                        GJSymbol symbol = new GJSymbol();
                        symbol.Grade = arr[0];
                        symbol.Character = arr[1];
                        symbol.Type = arr[2];
                        symbol.IsVisible = arr[3].Equals("1") ? Visibility.Visible : Visibility.Hidden;
                        m_symbols.Add(symbol);
                    }
                }
            }

            // A HashSet sends no change notifications, so every later edit to m_symbols calls
            // symbolList.Items.Refresh.
            symbolList.ItemsSource = m_symbols;
        }


        /// <summary>
        /// 添加参照路径
        /// </summary>
        private void btn_addPath_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog fileD = new FolderBrowserDialog();
            fileD.Description = "选择要添加的外部参照路径，请精确到具体目录。\n特别提醒：确保需参照的文件在此目录中";
            if (fileD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //获取选择的文件
                string path = fileD.SelectedPath;
                // Exact string comparison, so the same folder spelled differently counts as a new
                // path.
                if (!m_paths.Contains(path))
                {
                    lst_path.Items.Add(path);
                    m_paths.Add(path);
                    //保存参照路径
                    savePath();
                }
                else
                {
                    MessageBox.Show("此参照路径已存在，无需重复添加", "错误提示");
                }
            }
        }

        /// <summary>
        /// 删除外部参照
        /// </summary>
        private void btn_delPath_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no row is selected; the set and the list are updated before the
            // key is rewritten.
            if (lst_path.SelectedIndex != -1)
            {
                m_paths.Remove(lst_path.SelectedItem.ToString());
                lst_path.Items.RemoveAt(lst_path.SelectedIndex);

                //保存参照路径
                savePath();
            }
        }

        /// <summary>
        /// 保存参照路径
        /// </summary>
        private void savePath()
        {
            Ini INIClass = new Ini(Path.Combine(HttpUtility.INI_PATH, "layer.ini"));

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach (string p in m_paths)
            {
                // Every path gets a trailing comma, e.g. paths A and B become "A,B,", the form
                // loadLayerInfo splits.
                builder.Append(p + ",");
            }
            INIClass.Write("Setting", "Path", builder.ToString());

            MessageBox.Show("设置成功，本次设置需重启产品后生效", "操作提示");
        }

        /// <summary>
        /// 添加字体文件
        /// </summary>
        private void btn_addFont_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog fileD = new OpenFileDialog();
            fileD.Multiselect = false;
            fileD.Title = "选择要添加的字体";
            fileD.Filter = "shx文件(*.shx)|*.shx";
            if (fileD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //获取选择的文件
                string path = fileD.FileName;
                // The duplicate check looks only for the file name in the shx folder, so a
                // different file with the same name is refused.
                string newPath = AppDomain.CurrentDomain.BaseDirectory + "shx\\" + Path.GetFileName(path);
                if (!File.Exists(newPath))
                {
                    if (moveFont(fileD.FileName))
                    {
                        // Stores the destination path in the shx folder, not the path the user
                        // picked.
                        lst_fonts.Items.Add(newPath);
                        m_fonts.Add(newPath);

                        //保存字体
                        savFont();
                    }
                    else
                    {
                        MessageBox.Show("添加失败，可能缺少权限或字体正在被使用", "错误提示");
                    }
                }
                else
                {
                    MessageBox.Show("此字体已存在或已支持此字体，无需重复添加", "错误提示");
                }

            }
        }

        /// <summary>
        /// 删除字体文件
        /// </summary>
        private void btn_delFont_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst_fonts.SelectedIndex != -1)
                {
                    // The path is rebuilt in the shx folder from the selected entry's file name,
                    // so the delete always targets the shx copy.
                    string path = AppDomain.CurrentDomain.BaseDirectory + "shx\\" + Path.GetFileName(lst_fonts.SelectedItem.ToString());
                    if (moveFont(path, false))
                    {
                        m_fonts.Remove(path);
                        lst_fonts.Items.RemoveAt(lst_fonts.SelectedIndex);

                        //保存字体
                        savFont();
                    }
                    else
                    {
                        MessageBox.Show("删除失败，可能缺少权限或字体正在被使用", "错误提示");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the removal is logged and no message is shown.
                ApplicationLogHelper.Error(ex);
            }
        }

        /// <summary>
        /// 移动字体文件
        /// </summary>
        /// <param name="path">字体文件路径</param>
        /// <param name="isCopy">移动还是删除</param>
        private bool moveFont(string path, bool isCopy = true)
        {
            // Copy mode copies path into the shx folder under its file name, overwriting, and
            // creates the folder if needed; delete mode deletes the file of that name in shx.
            // false comes only from a failure inside the try blocks, and a missing source returns
            // true with nothing done.
            if (isCopy && File.Exists(path))
            {
                string newPath = AppDomain.CurrentDomain.BaseDirectory + "shx\\" + Path.GetFileName(path);
                if (File.Exists(newPath))
                {
                    // This copy is outside the try, so a failure here reaches the caller as an
                    // exception instead of false.
                    File.Copy(path, newPath, true);
                }
                else
                {
                    try
                    {
                        String shxFolder = AppDomain.CurrentDomain.BaseDirectory + "shx\\";
                        if (!Directory.Exists(shxFolder))
                        {
                            Directory.CreateDirectory(shxFolder);
                        }
                        File.Copy(path, newPath, true);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            else if (!isCopy && File.Exists(path))
            {
                string newPath = AppDomain.CurrentDomain.BaseDirectory + "shx\\" + Path.GetFileName(path);
                if (File.Exists(newPath))
                {
                    try
                    {
                        File.Delete(newPath);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool IsFileInUse(string filePath)
        {
            bool inUse = false;
            // The open fails with HFILE_ERROR when read-write access is refused, which is reported
            // as in use; the handle is closed either way.
            IntPtr vHandle = _lopen(filePath, OF_READWRITE | OF_SHARE_DENY_NONE);
            if (vHandle == HFILE_ERROR)
            {
                inUse = true;
            }
            CloseHandle(vHandle);
            return inUse;
        }

        /// <summary>
        /// 保存字体
        /// </summary>
        private void savFont()
        {
            Ini INIClass = new Ini(Path.Combine(HttpUtility.INI_PATH, "layer.ini"));

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach (string f in m_fonts)
            {
                // Every font path gets a trailing comma, the same format as the Path key.
                builder.Append(f + ",");
            }
            INIClass.Write("Setting", "Font", builder.ToString());

            MessageBox.Show("操作成功，本次设置需重启产品后生效", "操作提示");
        }

        private void btn_save_Click(object sender, RoutedEventArgs e)
        {
            // Rejects blank input and any character already stored. The check compares both the
            // typed text and its StringToUnicode form, since custom characters are stored
            // converted.
            if (tb_GJSymbol.Text.Trim().Length < 1)
            {
                MessageBox.Show("请输入或粘贴需要识别为钢筋的字符", "错误提示");
                return;
            }
            else if (m_symbols.Where(a => a.Character.Equals(tb_GJSymbol.Text.Trim())).Count() > 0
                || m_symbols.Where(a => a.Character.Equals(GalriVia.App.Common.FileOperateProxy.StringToUnicode(tb_GJSymbol.Text.Trim()))).Count() > 0)
            {
                MessageBox.Show("该字符已被设置，请勿重复设置", "错误提示");
                return;
            }

            GJSymbol symbol = new GJSymbol();
            symbol.Grade = ((ComboBoxItem)GjGrade.SelectedItem).Content.ToString();
            // Stored in converted form from the untrimmed text, while the duplicate check above
            // used the trimmed text.
            symbol.Character = GalriVia.App.Common.FileOperateProxy.StringToUnicode(tb_GJSymbol.Text);
            m_symbols.Add(symbol);

            // Needed because the bound HashSet does not notify the list of the new entry.
            symbolList.Items.Refresh();
            tb_GJSymbol.Text = "";

            //保存
            saveGJSymbol();

            MessageBox.Show("设置成功，该字符将被识别为" + symbol.Grade, "结果提示");
        }

        private void removeGJChractor(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // The button's CommandParameter carries its row's character.
            var character = btn.CommandParameter.ToString();

            // Removes every entry with that character. A removed built-in comes back on the next
            // loadLayerInfo, because saveGJSymbol never writes built-ins and loading always adds
            // them.
            m_symbols.RemoveWhere(a => a.Character.Equals(character));

            symbolList.Items.Refresh();

            //保存
            saveGJSymbol();
        }

        /// <summary>
        /// 保存钢筋符号
        /// </summary>
        private void saveGJSymbol()
        {
            Ini INIClass = new Ini(Path.Combine(HttpUtility.INI_PATH, "layer.ini"));

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach (GJSymbol gj in m_symbols)
            {
                // Only entries of type 自定义 are written, each as four fields plus @sep@, the layout
                // loadLayerInfo strips and splits; the flag is always 1, so custom entries load as
                // Visible.
                if (gj.Type.Equals("自定义"))
                {
                    builder.Append(gj.Grade + "," + gj.Character + "," + gj.Type + ",1" + "@sep@");
                }
            }
            INIClass.Write("Setting", "GJSymbol", builder.ToString());
        }

        private void cb_autocheck_Click(object sender, RoutedEventArgs e)
        {
            // The two boxes act as a pair: clicking one checks it, unchecks the other and writes
            // Auto as 1 here or 0 in the manual handler.
            cb_manualcheck.IsChecked = false;
            cb_autocheck.IsChecked = true;
            Ini INIClass = new Ini(Path.Combine(HttpUtility.INI_PATH, "layer.ini"));
            INIClass.Write("Setting", "Auto", "1");
        }

        private void cb_manualcheck_Click(object sender, RoutedEventArgs e)
        {
            cb_manualcheck.IsChecked = true;
            cb_autocheck.IsChecked = false;
            Ini INIClass = new Ini(Path.Combine(HttpUtility.INI_PATH, "layer.ini"));
            INIClass.Write("Setting", "Auto", "0");
        }
    }
}
