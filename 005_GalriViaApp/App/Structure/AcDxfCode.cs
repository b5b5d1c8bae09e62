namespace GalriVia.App.Views.Structure
{
    /// <summary>
    /// 选择集过滤条件（MxDrawResbuf.AddStringEx）用的 DXF 组码
    /// </summary>
    public static class AcDxfCode
    {
        public enum acDxfCode
        {
            /// <summary>图层名</summary>
            acdxfcode_Layer = 8,
        }
    }
}
