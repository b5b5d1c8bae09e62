/*
 * LQTCheckRoot has errorcode and check_id rather than the code, info and data used by the other
 * envelopes, and splits entries into unkown and error lists. Both lists use LQTErrorOrWarn, which
 * groups LQTClassList rows under a class id, title and info; each row has an error id, liangId,
 * kuaNum, a description and string positions.
 */
using System.Collections.Generic;

namespace GalriVia.App.Model.Structure
{
    public class LQTCheckRoot
    {
        public int errorcode { get; set; }
        public int check_id { get; set; }

        public List<LQTErrorOrWarn> unkown { get; set; }
        public List<LQTErrorOrWarn> error { get; set; }
    }

    public class LQTErrorOrWarn
    {
        public int classId { get; set; }
        public string classTitle { get; set; }
        public string classInfo { get; set; }
        public List<LQTClassList> classList { get; set; }
    }

    public class LQTClassList
    {
        public int errorId { get; set; }
        public string liangId { get; set; }                 // 引线所在的那个跨的ID
        public int kuaNum { get; set; }
        public string description { get; set; }
        public List<string> position { get; set; }        //引线所在处 的坐标   不是引线指向的位置
    }
}
