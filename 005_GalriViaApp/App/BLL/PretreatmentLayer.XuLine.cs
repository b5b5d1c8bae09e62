/*
 * Returns one of two shared Commons lists, choosing again by IsComputeBookChartStep on every read,
 * so the result changes when that flag changes.
 */
using System.Collections.Generic;
using GalriVia.App.Common;

namespace GalriVia.App.BLL
{
    public partial class PretreatmentLayer
    {
        /// <summary>清洗时找到的虚线句柄（计算书对比图一步为第二张图的）</summary>
        public List<string> xuLineHandleList
        {
            get { return Commons.IsComputeBookChartStep ? Commons.xuLineHandleList2 : Commons.xuLineHandleList1; }
        }
    }
}
