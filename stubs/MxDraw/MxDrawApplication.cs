// STAND-IN for the MxDraw CAD control (MxDrawXLib, here namespace ElviTia), a CAD system that is not
// rebuilt. This file holds the control's application object, through which a program registers its MxDraw
// licence (InitMxDrawOcx) and sets the control's options (Iniset) before the control is made. The stand-in
// keeps nothing it is given and checks nothing: the real control validates the registration itself.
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
        public void InitMxDrawOcx(string sRegPath, string sCompany, string sProduct, string sPhone, string sKey) { }

        public bool Iniset(string sIni) => true;
    }
}
