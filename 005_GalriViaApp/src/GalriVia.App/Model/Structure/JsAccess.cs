/*
 * Data shapes with no behavior of their own. Loginfo and LoginRetNoToken each pair an int code and
 * an info string with a payload. logdota carries token, machine OS and RAM, version, error log,
 * file info and sign strings. TokenValData carries the user's id, token, name, photo, subscription
 * flag, free days and two lists.
 */
using System.Collections.Generic;

namespace GalriVia.App.Model.Structure
{
    public class Loginfo
    {
        public int code;
        public string info;
        public logdota data;
    }

    public class logdota
    {
            public string token;
            public string machineOS;
            public string machineRAM;
            public string version;
            public string errorLog;
            public string fileInfo;
            public string sign;
    }

    //登陆cs类
    public class LoginRetNoToken
    {
        public int code;
        public string info;
        public TokenValData data;
    }

    public class TokenValData
    {
        public int userId;
        public string token;
        public string userName;
        public string userPhoto;
        public int wechatSubscribe;
        public int freeDays;
        public List<AgentCheck> agentCheck { get; set; }
        public List<ExpDate> expDate { get; set; }
    }
}
