/*
 * CheckUserPowerInfoRet wraps a code, info and UserPowerInfo (node counts, unbind count, expiry
 * date as text); BindMacRet holds only a code.
 */
namespace GalriVia.App.Model.Structure
{
    public class CheckUserPowerInfoRet
    {
        public int code;
        public string info;

        public UserPowerInfo data;
    }

    public class UserPowerInfo
    {
        public int allNode;
        public int useNode;
        public int unbindNumber;
        public string expireDate;
        
    }


    public class BindMacRet
    {
        public int code;
    }

}
