/*
 * Plain classes describing a check response: BanCheckAPI carries a numeric code, an info string
 * and a BanData payload, whose checkId comes with a list of BanResult entries. Each BanResult
 * pairs an error code and texts with draw and model values in three shapes: BanPath and BanSection
 * hold lists of strings, and BanCenter holds a single string for each.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GalriVia.App.Model.Structure
{
    /// <summary>
    /// 平法板的API
    /// </summary>
    public class BanCheckAPI
    {

        public int code { get; set; }
        public string info { get; set; }
        public BanData data { get; set; }

    }

    public class BanData
    {
        public int checkId { get; set; }
        public List<BanResult> result { get; set; }
    }
    public class BanResult
    {
        public int id { get; set; }
        public int errorCode { get; set; }
        public string errorDesc { get; set; }
        public BanPath path { get; set; }
        public BanCenter center { get; set; }
        public BanSection section { get; set; }
        public string message { get; set; }
    }
    public class BanPath
    {
        public List<string> draw { get; set; }
        public List<string> model { get; set; }
    }
    public class BanCenter
    {
        public string draw { get; set; }
        public string model { get; set; }
    }

    public class BanSection
    {
        public List<string> draw { get; set; }
        public List<string> model { get; set; }
    }
}
