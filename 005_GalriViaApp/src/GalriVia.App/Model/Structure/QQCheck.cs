/*
 * QZCheck1 wraps a code, info text and a QZData1 payload whose checkId comes with result and warn
 * lists of QZResult1. Each QZResult1 has an id, a code, a title and message, a path list, and two
 * nested parts: QZPlane1 with group, path, center and a sign string, and QZDetail1 with group,
 * path, center and an integer sample.
 */
using System.Collections.Generic;

namespace GalriVia.App.Model.Structure
{
    public class QZCheck1
    {
        public int code { get; set; }
        public string info { get; set; }
        public QZData1 data { get; set; }
    }

    public class QZData1
    {
        public int checkId { get; set; }
        public List<QZResult1> result { get; set; }
        public List<QZResult1> warn { get; set; }
    }

    public class QZResult1
    {
        public int id { get; set; }
        public int code { get; set; }
        public string title { get; set; }
        public string message { get; set; }
        public List<string> path { get; set; }
        public QZPlane1 plane { get; set; }
        public QZDetail1 detail { get; set; }

    }

    public class QZPlane1
    {
        public string group { get; set; }
        public List<string> path { get; set; }
        public string center { get; set; }
        public string sign { get; set; }

    }
    public class QZDetail1
    {
        public string group { get; set; }
        public List<string> path { get; set; }
        public string center { get; set; }
        public int sample { get; set; }

    }


}
