/*
 * FeedBackRoot pairs a code and info text with a FeedBackResult made of public string fields:
 * token, machine details, version, error log, file info and sign.
 */
namespace GalriVia.App.Model.Structure
{
    public class FeedBackRoot
    {
        public int code;
        public string info;
        public FeedBackResult data;
    }

    public class FeedBackResult
    {
        public string token;
        public string machineOS;
        public string machineRAM;
        public string version;
        public string errorLog;
        public string fileInfo;
        public string sign;
    }
}
