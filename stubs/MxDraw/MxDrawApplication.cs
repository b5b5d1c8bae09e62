// STAND-IN for the MxDraw CAD control (MxDrawXLib, here namespace ElviTia), a CAD system that is not
// rebuilt. This file holds the control's application object, through which a program registers its MxDraw
// licence (InitMxDrawOcx) and sets the control's options (Iniset) before the control is made. The stand-in
// keeps what it is given and checks nothing: the real control validates the registration itself.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ElviTia
{
    [ComImport, Guid("4C9E1A2B-7D31-4F0E-9A57-0B6C2E8D1F60"), CoClass(typeof(MxDrawApplicationClass))]
    public interface MxDrawApplication
    {
        void InitMxDrawOcx(string sRegPath, string sCompany, string sProduct, string sPhone, string sKey);
        bool Iniset(string sIni);
    }

    public class MxDrawApplicationClass : MxDrawApplication
    {
        /// <summary>InitMxDrawOcx 收到的注册信息（路径、公司、产品、电话、密钥）</summary>
        public string[] Registration { get; private set; }
        /// <summary>Iniset 设下的选项（"名=值"，以逗号分隔）</summary>
        public Dictionary<string, string> Options { get; } = new Dictionary<string, string>();

        public void InitMxDrawOcx(string sRegPath, string sCompany, string sProduct, string sPhone, string sKey)
        {
            Registration = new[] { sRegPath, sCompany, sProduct, sPhone, sKey };
        }

        public bool Iniset(string sIni)
        {
            foreach (string item in (sIni ?? "").Split(','))
            {
                string[] pair = item.Split('=');
                if (pair.Length == 2)
                    Options[pair[0].Trim()] = pair[1].Trim();
            }
            return true;
        }
    }
}
