/*
 * Members get the values 0 to 7 in declaration order, so inserting or reordering them changes any
 * stored numeric value.
 */
namespace GalriVia.App.Views.Architecture
{
    /// <summary>建筑审查的错误类别（条文编号；U 开头为提示）</summary>
    public enum ArchitectureClass
    {
        CLASS050517,
        CLASS050518,
        CLASS050529,
        CLASS050530,
        CLASS060403,
        CLASS070305,
        CLASSU1001,
        CLASSU1002,
    }
}
