/*
 * Result wraps a code, info text and an ItemList whose checkId comes with result and warn lists of
 * Item. Each Item holds an id, mold, code, title, message and two string lists, path1 and path2.
 * UploadRet carries a file_info string and an errorcode.
 */
using System.Collections.Generic;

namespace GalriVia.App.Model.Structure
{
    public class Result
    {
        public int code { get; set; }
        public string info { get; set; }
        public ItemList data { get; set; }
    }

    public class ItemList
    {
        public int checkId { get; set; }
        public List<Item> result { get; set; }
        public List<Item> warn { get; set; }
    }


    public class Item
    {
        public int id { get; set; }
        public int mold { get; set; }
        public int code { get; set; }
        public string title { get; set; }
        public string message { get; set; }
        public List<string> path1 { get; set; }
        public List<string> path2 { get; set; }
    }

    public class UploadRet
    {
        public string file_info;
        public int errorcode;
    }

}
