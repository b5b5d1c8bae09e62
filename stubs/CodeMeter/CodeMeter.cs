// STAND-IN for the CodeMeter runtime API (Wibu-Systems' WibuCmNET, namespace CodeMeter), which no
// package registry serves. It holds only the members that GetMachineInfo calls. It stands in for a
// licence runtime, so it always refuses: no access to a CodeMeter subsystem and no box is ever found.
namespace CodeMeter
{
    public enum CmAccessOption { Local, Lan }

    public enum CmGetBoxesOption { AllPorts }

    public enum CmError { CMERROR_NO_ERROR = 0, CMERROR_BOX_NOT_FOUND = 104 }

    public class CmAccess
    {
        public enum Option { AccessEnforceRefCount }
    }

    public class CmAccess2
    {
        public CmAccess.Option Ctrl { get; set; }
    }

    public class HCMSysEntry { }

    public class CmBoxInfo
    {
        public ushort BoxMask { get; set; }
        public uint SerialNumber { get; set; }
    }

    public class Api
    {
        private CmError lastError = CmError.CMERROR_NO_ERROR;

        /// <summary>No CodeMeter runtime is here: access is always refused.</summary>
        public HCMSysEntry CmAccess2(CmAccessOption option, CmAccess2 access)
        {
            lastError = CmError.CMERROR_BOX_NOT_FOUND;
            return null;
        }

        public CmBoxInfo[] CmGetBoxes(HCMSysEntry entry, CmGetBoxesOption option)
        {
            lastError = CmError.CMERROR_BOX_NOT_FOUND;
            return new CmBoxInfo[0];
        }

        public CmError CmGetLastErrorCode2()
        {
            return lastError;
        }

        public bool CmRelease(HCMSysEntry entry)
        {
            return entry != null;
        }
    }
}
