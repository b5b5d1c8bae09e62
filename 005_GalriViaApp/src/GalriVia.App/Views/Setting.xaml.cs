/*
 * Settings window whose values all live in layer.ini under HttpUtility.INI_PATH. The values are
 * reference folder paths, shx font files, the auto or manual check mode, and rebar symbols. On
 * Window_Loaded, loadLayerInfo reads every key into in-memory sets and list controls. Each add or
 * delete handler first updates a set and its list, then rewrites that key in full from the set.
 * Fonts are also copied into, or deleted from, the shx folder under the application base
 * directory. Built-in rebar symbols are rebuilt at every load, and only the custom ones are
 * persisted. On closing, the owner window's original content is put back.
 */
using GalriVia.Common;
using static GalriVia.Common.EnumRelation;
using GalriVia.App.Controls;
using GalriVia.App.Statistics;
using GalriVia.App.Views.Windows;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace GalriVia.App.Views
{
    /// <summary>
    /// Setting.xaml 的交互逻辑
    /// </summary>
    public partial class Setting : BaseClass
    {
        /// <summary>
        /// Flags passed to _lopen by IsFileInUse: open for read/write without denying sharing to
        /// others.
        /// </summary>
        public const int OF_READWRITE = 2;
        public const int OF_SHARE_DENY_NONE = 0x40;
        /// <summary>
        /// The value _lopen returns when the file cannot be opened.
        /// </summary>
        public readonly IntPtr HFILE_ERROR = new IntPtr(-1);

        public Setting()
        {
            InitializeComponent();
            this.behavior.Window = EnumHelper.GetDescription(WindowType.FORM_SETTING_CENTER);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            loadLayerInfo();
        }
        /// <summary>
        /// Sets mirror the list boxes so duplicates can be rejected. Paths and fonts are compared
        /// as exact strings.
        /// </summary>
        HashSet<string> m_paths = new HashSet<string>();
        HashSet<string> m_fonts = new HashSet<string>();
        /// <summary>
        /// GJSymbol does not override Equals, so this set compares by reference. Duplicate symbols
        /// are instead rejected by Character in btn_save_Click.
        /// </summary>
        HashSet<GJSymbol> m_symbols = new HashSet<GJSymbol>();
        #region
        /// <summary>
        /// 判定是否是新版本
        /// </summary>
        /// <param name="ini"></param>
        /// <returns>False：不是新版本 True：是新版本</returns>
        private bool IsNewVersion(Ini ini)
        {
            // A blank thisVersion key marks the first run after installation. The marker is
            // written at once, so the method returns true only once per ini file.
            if (string.IsNullOrWhiteSpace(ini.Read("Setting", "thisVersion")))
            {
                ini.Write("Setting", "thisVersion", "V3.1.1");
                return true;
            }
            return false;
        }
        /// <summary>
        /// 加载层排布配置信息
        /// </summary>
        private void loadLayerInfo()
        {
            Ini ini = new Ini(Path.Combine(HttpUtility.INI_PATH,"layer.ini"));
            string path=ini.Read("Setting", "Path");
            string font = ini.Read("Setting", "Font");
            string history=ini.Read("Setting", "SaveHistory");
            string auto=ini.Read("Setting", "Auto");
            string symbols = ini.Read("Setting", "GJSymbol");
            // Saved lists end with a trailing comma, so Split yields an empty last element, which
            // the loops skip.
            string[] paths=path.Split(',');
            string[] fonts = font.Split(',');
            // On that first run the stored custom symbols are wiped before they are parsed.
            if (IsNewVersion(ini))
            {
                ini.Write("Setting", "GJSymbol", "");
                symbols=string.Empty;
            }
           
            foreach (string var in paths)
            {
                if (string.IsNullOrEmpty(var))
                    continue;
                lst_path.Items.Add(var);
                m_paths.Add(var);
            }
            foreach (string var in fonts)
            {
                if (string.IsNullOrEmpty(var)) continue;
                //添加字体是文件不存在，忽略加载
                if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"shx\" + Path.GetFileName(var)))
                {
                    continue;
                }

                lst_fonts.Items.Add(var);
                m_fonts.Add(var);
            }
            //判定当前是什么模式启动审图
            if (string.IsNullOrEmpty(auto) || auto.Trim().Equals("1"))
            {
                cb_autocheck.IsChecked = true;
                cb_manualcheck.IsChecked = false;
            }
            else
            {
                cb_autocheck.IsChecked = false;
                cb_manualcheck.IsChecked = true;
            }

            //初始化钢筋符号
            if (string.IsNullOrWhiteSpace(symbols))
            {
                // Each entry has four comma fields: grade, character, type and a visibility flag.
                // Entries are joined by "@sep@".
                symbols =
                    "一级钢筋,%%130,系统内置,0@sep@二级钢筋,%%131,系统内置,0@sep@三级钢筋,%%132,系统内置,0@sep@四级钢筋,%%133,系统内置,0@sep@一级钢筋,\\U+0082,系统内置,0@sep@二级钢筋,\\U+0083,系统内置,0@sep@三级钢筋,\\U+0084,系统内置,0@sep@四级钢筋,\\U+0085,系统内置,0";
            }else{
                // saveGJSymbol ends every custom entry with "@sep@", which is five characters.
                // Dropping them removes the trailing separator before the custom entries are
                // appended after the built-ins.
                symbols=symbols.Substring(0,symbols.Length-5);
                symbols =
                    "一级钢筋,%%130,系统内置,0@sep@二级钢筋,%%131,系统内置,0@sep@三级钢筋,%%132,系统内置,0@sep@四级钢筋,%%133,系统内置,0@sep@一级钢筋,\\U+0082,系统内置,0@sep@二级钢筋,\\U+0083,系统内置,0@sep@三级钢筋,\\U+0084,系统内置,0@sep@四级钢筋,\\U+0085,系统内置,0@sep@" + symbols;

            }
            // An entry without exactly four comma fields is dropped, so a symbol character
            // containing a comma would not load.
            string[] ss = symbols.Split(new string[] { "@sep@" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string var in ss)
            {
                if (string.IsNullOrEmpty(var))
                    continue;
                string[] array = var.Split(',');
                if (array.Length != 4) continue;
                GJSymbol gs = new GJSymbol();
                gs.Grade = array[0];
                gs.Character = array[1];
                gs.Type = array[2];
                // Built-ins carry "0" and get Hidden. Saved custom entries carry "1" and get
                // Visible.
                gs.IsVisible = (array[3].Equals("1") ? Visibility.Visible : Visibility.Hidden);
                m_symbols.Add(gs);
            }
            // The set itself is bound, so changes to it appear only after
            // symbolList.Items.Refresh().
            this.symbolList.ItemsSource = m_symbols;
        }
        /// <summary>
        /// 增加路径
        /// </summary>
        private void btn_addPath_Click(object sender, RoutedEventArgs e)
        {
            m_Clicks.Add(EnumHelper.GetDescription(WindowElements.SETTING_BTN_REFERENCE_ADD));
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            fbd.Description = "请选择文件路径";
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string path = fbd.SelectedPath;
                // Paths are rejected only on an exact string match. Folders written with different
                // case count as different.
                if (!m_paths.Contains(path))
                {
                    lst_path.Items.Add(path);
                    m_paths.Add(path);
                    savePath();
                }
                else
                {
                    UserPermissionMessage ss = new UserPermissionMessage("提示", "要添加的目录已经存在，请勿重复添加！", "确定") { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                    ss.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 删除路径
        /// </summary>
        private void btn_delPath_Click(object sender, RoutedEventArgs e)
        {
            m_Clicks.Add(EnumHelper.GetDescription(WindowElements.SETTING_BTN_REFERENCE_DEL));
            if (this.lst_path.SelectedIndex != -1)
            {
                // The entry is removed from the set by its text before it is removed from the
                // list, while SelectedItem is still valid.
                m_paths.Remove(this.lst_path.SelectedItem.ToString());
                lst_path.Items.RemoveAt(lst_path.SelectedIndex);
                this.savePath();
            }
        }
        /// <summary>
        /// 保存路径
        /// </summary>
        private void savePath()
        {
            Ini ini = new Ini(Path.Combine(HttpUtility.INI_PATH, "layer.ini"));
            StringBuilder sb = new StringBuilder();

            // Each path is followed by a comma, e.g. {"C:\a", "D:\b"} is saved as "C:\a,D:\b,".
            foreach (string var in m_paths)
            {
                sb.Append(var + ",");
            }

            ini.Write("Setting", "Path", sb.ToString());
        }
        /// <summary>
        /// 保存字体
        /// </summary>
        private void savFont()
        {
            Ini ini = new Ini(Path.Combine(HttpUtility.INI_PATH, "layer.ini"));
            StringBuilder sb = new StringBuilder();
            foreach (string var in m_fonts)
            {
                sb.Append(var + ",");
            }
            ini.Write("Setting", "Font", sb.ToString());
        }

        private void cb_saveHistory_Click(object sender, RoutedEventArgs e)
        {

        }

        #region 加载排布字体
        /// <summary>
        /// 增加字体
        /// </summary>
        private void btn_addFont_Click(object sender, RoutedEventArgs e)
        {
            m_Clicks.Add(EnumHelper.GetDescription(WindowElements.SETTING_BTN_FONTS_ADD));
            System.Windows.Forms.OpenFileDialog openFile = new System.Windows.Forms.OpenFileDialog();
            openFile.Multiselect = false;
            openFile.Title = "请选择文件";
            openFile.Filter = "shx文件(*.shx)|*.shx";
            if (openFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fileName = openFile.FileName;
                // The duplicate check uses the full source path. The same file name from another
                // folder instead triggers the overwrite prompt in moveFont.
                if (!m_fonts.Contains(fileName))
                {
                    // The font is listed and saved only if moveFont reports the copy succeeded or
                    // the overwrite was accepted.
                    if (moveFont(fileName))
                    {
                        lst_fonts.Items.Add(fileName);
                        m_fonts.Add(fileName);
                        savFont();

                    }
                }else
                {
                    UserPermissionMessage ss = new UserPermissionMessage("提示信息", "要添加的字体已经存在！", "确定"){Owner=this,WindowStartupLocation=WindowStartupLocation.CenterOwner};
                    ss.ShowDialog();
                }
            }
        }
        /// <summary>
        /// 删除字体
        /// </summary>
        private void btn_delFont_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_Clicks.Add(EnumHelper.GetDescription(WindowElements.SETTING_BTN_FONTS_DEL));
                if (this.lst_fonts.SelectedIndex != -1)
                {
                    // moveFont in delete mode removes the copy in the shx folder that matches the
                    // listed file name.
                    if (moveFont(lst_fonts.SelectedItem.ToString(), false))
                    {
                        m_fonts.Remove(this.lst_fonts.SelectedItem.ToString());
                        lst_fonts.Items.RemoveAt(lst_fonts.SelectedIndex);
                        this.savFont();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 复制到系统目录
        /// </summary>
        private bool moveFont(string path, bool isCopy = true)
        {
            //复制文件到本地
            if (isCopy && File.Exists(path))
            {
                // The local copy keeps only the file name, so fonts from different folders with
                // the same name share one destination.
                string hasCopy = AppDomain.CurrentDomain.BaseDirectory + @"shx\" + Path.GetFileName(path);
                if (File.Exists(hasCopy))
                {
                    UserPermissionMessage message = new UserPermissionMessage("提示信息","字体已存在，是否覆盖？","是","否"){Owner=this,WindowStartupLocation=WindowStartupLocation.CenterOwner};
                    message.ShowDialog();
                    // Choosing the second button, "否", returns false and the font is not added.
                    if (message.clickType == buttonClick.firstButton)
                    {
                        File.Copy(path, hasCopy, true);
                    }
                    else
                        return false;
                }
                else
                    File.Copy(path, hasCopy, true);
            }
            else if ((!isCopy) && File.Exists(path))
            {
                string hasCopy = AppDomain.CurrentDomain.BaseDirectory + @"shx\" + Path.GetFileName(path);
                // This message is only informational. File.Delete does not throw when the file is
                // missing, so the method still returns true and the entry is removed.
                if (!File.Exists(hasCopy))
                {
                    UserPermissionMessage ss = new UserPermissionMessage("提示", "系统目录下当前字体文件不存在，无需删除", "确定") { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                    ss.ShowDialog();
                }

                try
                {
                    File.Delete(hasCopy);
                }
                catch (Exception)
                {
                    UserPermissionMessage ss = new UserPermissionMessage("提示", "当前字体文件正在被使用，请重启软件后再删除.", "确定") { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                    ss.ShowDialog();
                    return false;
                }
            }
            else
            {
                // Reached when the source path no longer exists. Nothing is copied or deleted, and
                // callers leave their lists unchanged.
                return false;
            }

            return true;
        }
        #endregion

        public bool IsFileInUse(string filePath)
        {
            bool fileUse = false;

            // Opening with read/write access fails when another process holds the file
            // exclusively, so an error handle is treated as in use.
            IntPtr handle = _lopen(filePath, OF_READWRITE | OF_SHARE_DENY_NONE);

            if (handle == HFILE_ERROR)
            {
                fileUse = true;
            }
            CloseHandle(handle);
            return fileUse;
        }
        //访问文件或设备。  
        [DllImport("kernel32.dll")]
        public static extern IntPtr _lopen(string lpPathName, int iReadWrite);
        //关闭一个内核对象。  
        [DllImport("kernel32.dll")]
        public static extern bool CloseHandle(IntPtr hObject);




        /// <summary>
        /// 保存钢筋符号
        /// </summary>
        private void btn_save_Click(object sender, RoutedEventArgs e)
        {

            // Blank or whitespace-only input is rejected before any duplicate check or click
            // logging.
            if (this.tb_GJSymbol.Text.Trim().Length < 1)
            {
                UserPermissionMessage ss = new UserPermissionMessage("提示", "请输入钢筋符号字符或编码！", "确定") { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                ss.ShowDialog();
                return;
            }
            // Duplicates are detected by the trimmed text against each stored Character, built-in
            // entries included.
            if (this.m_symbols.Where(a => a.Character.Equals(this.tb_GJSymbol.Text.Trim())).Count() > 0)
            {
                UserPermissionMessage ss = new UserPermissionMessage("提示", "已添加相同钢筋符号，请修改后再添加！", "确定") { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                ss.ShowDialog();
                return;
            }

            m_Clicks.Add(EnumHelper.GetDescription(WindowElements.SETTING_BTN_GJSYMBOL_ADD));
            // The grade comes from the content of the selected combo item. Type keeps its default
            // "自定义", and IsVisible keeps its default, Visibility.Visible.
            var item = this.GjGrade.SelectedItem as ComboBoxItem;
            GJSymbol gs = new GJSymbol();
            gs.Grade = item.Content.ToString();
            gs.Character = this.tb_GJSymbol.Text;

            this.m_symbols.Add(gs);
            symbolList.Items.Refresh();
            this.tb_GJSymbol.Text = "";

            this.saveGJSymbol();

        }
        /// <summary>
        /// 删除钢筋符号
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var btn= sender as Button;
          // The delete button's CommandParameter carries the symbol's Character, and every entry
          // with that character is removed.
          string  character = btn.CommandParameter.ToString();
            m_symbols.RemoveWhere(a=>a.Character.Equals(character));

            symbolList.Items.Refresh();
            this.saveGJSymbol();
            m_Clicks.Add(EnumHelper.GetDescription(WindowElements.SETTING_BTN_GJSYMBOL_DEL));
        }

        /// <summary>
        /// 保存钢筋符号
        /// </summary>
        private void saveGJSymbol()
        {
            Ini ini = new Ini(Path.Combine(HttpUtility.INI_PATH, "layer.ini"));
            StringBuilder sb = new StringBuilder();
            foreach (GJSymbol var in m_symbols)
            {
                // Only custom entries are written, each with flag "1" and a trailing "@sep@".
                // Built-ins are regenerated by loadLayerInfo.
                if (var.Type.Equals("自定义"))
                    sb.Append(var.Grade + "," + var.Character + "," + var.Type + ",1" + "@sep@");
            }

            ini.Write("Setting", "GJSymbol", sb.ToString());
        }



        private void cb_autocheck_Click(object sender, RoutedEventArgs e)
        {
            // The two check boxes act as a pair: each click sets the other to the opposite state,
            // and Auto is always written from cb_autocheck.
            cb_manualcheck.IsChecked = !cb_autocheck.IsChecked;
            Ini ini = new Ini(Path.Combine(HttpUtility.INI_PATH, "layer.ini"));
            if ((bool)cb_autocheck.IsChecked)
            {
                ini.Write("Setting", "Auto", "1");
            }
            else
            {
                ini.Write("Setting", "Auto", "0");
            }
        }

        private void cb_manualcheck_Click(object sender, RoutedEventArgs e)
        {
            cb_autocheck.IsChecked = !cb_manualcheck.IsChecked;
            Ini ini = new Ini(Path.Combine(HttpUtility.INI_PATH, "layer.ini"));
            if ((bool)cb_autocheck.IsChecked)
            {
                ini.Write("Setting", "Auto", "1");
            }
            else
            {
                ini.Write("Setting", "Auto", "0");
            }
        }
        #endregion

       

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 关闭前
        /// </summary>
        private void BaseClass_Closing(object sender, CancelEventArgs e)
        {
            //把panel从所属窗口的grid上移除恢复到以前窗口的panel上
            Grid brierPanel = this.Owner.Content as Grid;
            // The owner's content is expected to be a Grid. Its first visual child is detached and
            // made the owner's content again, so the Grid is discarded.
            UIElement itemPanel = VisualTreeHelper.GetChild(brierPanel, 0) as UIElement;
            brierPanel.Children.Remove(itemPanel);
            this.Owner.Content = itemPanel;
        }
    }

    /// <summary>
    /// One row of the rebar symbol list. Type defaults to "自定义", which marks user-added symbols as
    /// custom, so saveGJSymbol persists them. Loaded built-ins are given "系统内置" instead.
    /// </summary>
    public class GJSymbol {
        string _Grade;

        public string Grade
        {
            get { return _Grade; }
            set { _Grade = value; }
        }
        string _character;

        public string Character
        {
            get { return _character; }
            set { _character = value; }
        }
        string _type="自定义";

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }
        private Visibility _isVisible;

        public Visibility IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }
    }

}
