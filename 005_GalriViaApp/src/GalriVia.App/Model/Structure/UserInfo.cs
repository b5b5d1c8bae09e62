/*
 * LoginRet wraps info, code and a UserInfo with id, token, name, photo, flags and a day count. Its
 * agentCheck and expDate lists are properties while the rest are public fields; ExpDate keys by a
 * string skuId and AgentCheck by an int skuId.
 */
using System.Collections.Generic;

namespace GalriVia.App.Model.Structure
{
    public class LoginRet
    {
        public string info;
        public int code;

        public UserInfo data;

    }


    public class UserInfo
    {

        public int userId;

        public string token;

        public string userName;

        public string userPhoto;

        public List<AgentCheck> agentCheck{ get;set; }
        
        public int wechatSubscribe;

        public List<ExpDate> expDate{ get;set; }

        public int freeDays;

        public int window_open_login;      // 0:不显示   1：显示
    }

    public class ExpDate
    {
        public string skuId;
        public string date;
    }
    public class AgentCheck
    {
        public int skuId;
        public int number;
    }
}
