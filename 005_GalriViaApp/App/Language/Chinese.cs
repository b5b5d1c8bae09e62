/*
 * Holds fixed Chinese prompt and title strings as public instance fields, so a caller creates an
 * instance and reads the text it needs for error dialogs about the CAD control, the network,
 * configuration and update checks.
 */
namespace GalriVia.App.Language
{
    /// <summary>界面提示文字（中文）</summary>
    public class Chinese
    {
        public string cadExceptionText = "CAD 控件初始化失败，请重新安装后再试。";
        public string errorTitle = "错误";
        public string comTitle1 = "提示";
        public string comTitle2 = "错误提示";
        public string netWorkError = "网络连接失败，请检查网络后重试";
        public string checkConfigError = "获取配置信息失败，请检查网络后重启产品";
        public string checkUpdateError = "检查更新失败，请检查网络后重试";
        public string ocxNotRegister = "CAD 控件未注册：请退出杀毒软件，以管理员身份运行安装目录下的 reg.bat 后重启产品";
    }
}
