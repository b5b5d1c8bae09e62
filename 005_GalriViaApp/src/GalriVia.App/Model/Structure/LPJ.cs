/*
 * LPJRoot wraps a code, info text and an LPJData payload, whose checkId comes with two LPJItem
 * lists of the same shape, result and unkonwn. Each LPJItem holds an error code and message,
 * liangId, alertMsg, kuaNum, and two string lists, liangPosition and jssPosition.
 */
using System.Collections.Generic;

namespace GalriVia.App.Model.Structure
{
    public class LPJRoot
    {
        public int code { get; set; }
        public string info { get; set; }
        public LPJData data { get; set; }
    }

    public class LPJData
    {
        public int checkId { get; set; }
        public List<LPJItem> result { get; set; }

        public List<LPJItem> unkonwn { get; set; }
    }

    public class LPJItem
    {
        public int id { get; set; }
        public int errorCode { get; set; }
        public string message { get; set; }
        public string liangId { get; set; }
        public string alertMsg { get; set; }
        public int kuaNum { get; set; }
        public List<string> liangPosition { get; set; }
        public List<string> jssPosition { get; set; }


    }
}
