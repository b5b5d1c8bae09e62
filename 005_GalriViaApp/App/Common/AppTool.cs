/*
 * Launches a downloaded upgrade package only after Windows WinVerifyTrust accepts its Authenticode
 * signature, and deletes a downloaded temporary file. Start calls IsSigned. IsSigned copies a
 * WINTRUST_FILE_INFO into unmanaged memory and points a WINTRUST_DATA at it. It treats a zero
 * return as a valid signature. The unmanaged block is released in a finally block whether
 * verification returns or throws.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace GalriVia.Common
{
    /// <summary>
    /// 升级程序的启动与下载临时文件的清理
    /// </summary>
    public static class AppTool
    {
        /// <summary>启动程序（下载的升级安装包）；没有有效数字签名（Authenticode）的文件不启动</summary>
        public static void Start(string filePath)
        {
            // A file that fails verification never reaches Process.Start; the caller gets an
            // InvalidOperationException instead.
            if (!IsSigned(filePath))
                throw new InvalidOperationException("升级程序没有有效的数字签名：" + filePath);
            // UseShellExecute = true has the shell open the path, so a package that is not itself
            // an executable is opened by its associated program.
            Process.Start(new ProcessStartInfo(filePath) { UseShellExecute = true });
        }

        /// <summary>删除下载的临时文件</summary>
        public static void DeleteTempFolder(string path)
        {
            // A missing path is ignored rather than raising. A directory path fails File.Exists,
            // so only a single file is ever removed.
            if (File.Exists(path))
                File.Delete(path);
        }

        /// <summary>Windows 的 WinVerifyTrust 校验文件的签名完整且签名者受信任</summary>
        private static bool IsSigned(string filePath)
        {
            // cbStruct carries the struct's own size, which WinVerifyTrust reads to know which
            // layout it was given.
            WINTRUST_FILE_INFO file = new WINTRUST_FILE_INFO { cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)), pcwszFilePath = filePath };
            IntPtr pFile = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)));
            // The file info has to sit in unmanaged memory because WINTRUST_DATA holds only a
            // pointer to it. fDeleteOld is false because the block has just been allocated and
            // holds nothing yet.
            Marshal.StructureToPtr(file, pFile, false);
            try
            {
                WINTRUST_DATA data = new WINTRUST_DATA { cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_DATA)), dwUIChoice = WTD_UI_NONE, dwUnionChoice = WTD_CHOICE_FILE, pFile = pFile };
                Guid action = WINTRUST_ACTION_GENERIC_VERIFY_V2;
                // A zero status means the signature verified; any other status makes this return
                // false.
                return WinVerifyTrust(new IntPtr(-1), ref action, ref data) == 0;
            }
            finally
            {
                // DestroyStructure frees the unmanaged copy of the path string made by
                // StructureToPtr before the block itself is freed.
                Marshal.DestroyStructure(pFile, typeof(WINTRUST_FILE_INFO));
                Marshal.FreeHGlobal(pFile);
            }
        }

        /// <summary>
        /// These select no user interface and the pFile member of the data union.
        /// </summary>
        private const uint WTD_UI_NONE = 2;
        private const uint WTD_CHOICE_FILE = 1;
        private static readonly Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

        [DllImport("wintrust.dll", CharSet = CharSet.Unicode)]
        private static extern int WinVerifyTrust(IntPtr hwnd, ref Guid pgActionID, ref WINTRUST_DATA pWVTData);

        /// <summary>
        /// The Unicode charset makes pcwszFilePath marshal as a wide string, which the native
        /// struct expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WINTRUST_FILE_INFO
        {
            public uint cbStruct;
            public string pcwszFilePath;
            public IntPtr hFile;
            public IntPtr pgKnownSubject;
        }

        /// <summary>
        /// Only cbStruct, dwUIChoice, dwUnionChoice and pFile are set by IsSigned; every other
        /// field stays zero.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct WINTRUST_DATA
        {
            public uint cbStruct;
            public IntPtr pPolicyCallbackData;
            public IntPtr pSIPClientData;
            public uint dwUIChoice;
            public uint fdwRevocationChecks;
            public uint dwUnionChoice;
            public IntPtr pFile;
            public uint dwStateAction;
            public IntPtr hWVTStateData;
            public IntPtr pwszURLReference;
            public uint dwProvFlags;
            public uint dwUIContext;
            public IntPtr pSignatureSettings;
        }
    }
}
