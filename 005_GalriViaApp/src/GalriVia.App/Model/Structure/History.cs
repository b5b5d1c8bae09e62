/*
 * CheckHistory wraps a code, info text and a HistoryData page. HistoryData carries paging numbers
 * (page size, page number, total count, total pages) and a list typed DataItem. HistoryDataItem
 * describes one past check by id, two file strings, a file name, a count and a time kept as text.
 */
using System.Collections.Generic;

namespace GalriVia.App.Model.Structure
{
    public class CheckHistory
    {
        public int code { get; set; }
        public string info { get; set; }
        public HistoryData data { get; set; }
    }


    public class HistoryData
    {
        public int pageSize { get; set; }
        public int pageNo { get; set; }
        public int totalCount { get; set; }
        public int totalPage { get; set; }
        public List<DataItem> data { get; set; }
    }


    public class HistoryDataItem
    {
        public int checkId { get; set; }
        public string file1 { get; set; }
        public string file2 { get; set; }
        public string fileName { get; set; }
        public int checkNum { get; set; }
        public string checkTime { get; set; }
    }

}
