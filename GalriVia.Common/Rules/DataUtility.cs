/*
 * Shared static lists of recognition rules; they start empty and nothing in this file fills them.
 */
using System.Collections.Generic;
using GalriVia.EngineModel.RuleEntity;

namespace GalriVia.Common
{
    /// <summary>识别规则（由界面从配置文件读入）</summary>
    public static class DataUtility
    {
        public static List<SemanticsObject> GSemanticsObject = new List<SemanticsObject>();
        public static List<SemanticsItem> GSemanticsItemList = new List<SemanticsItem>();
    }
}
