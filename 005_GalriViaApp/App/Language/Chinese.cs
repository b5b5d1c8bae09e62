namespace GalriVia.App.Language
{
    /// <summary>界面提示文字（中文）</summary>
    public class Chinese
    {
        public string cadExceptionText = "CAD 控件初始化失败，请重新安装后再试。";
        public string errorTitle = "错误";
    }
}
