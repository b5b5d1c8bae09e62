/*
 * Registers this machine with a remote service, then checks for a local CodeMeter licence
 * container. Main hides the console, runs UpdateData, ignores its boolean result, and then calls
 * CheckMeter. UpdateData gathers identifiers from the environment and WMI, signs their
 * concatenation with GetMD5, posts them with the client version through HttpUtilitycs, and reads
 * the JSON reply into MachineInfo. CheckMeter asks GetBoxListing for containers and launches a
 * script when none are found or the query fails.
 */
using System;
using System.Linq;
using System.Management;
using System.Text;
using CodeMeter;
using System.Security.Cryptography;
using System.Collections.Specialized;
using Newtonsoft.Json;
using System.IO;
using System.Diagnostics;

namespace GetMachineInfo
{
    public class Program
    {
        static void Main(string[] args) {
            //隐藏本窗口
            ConsoleHelper.hideConsole("");
            //更新机器信息
            bool res = UpdateData();            
            //检查加密狗
            CheckMeter();            
        }

        //检查加密狗
        public static void CheckMeter() {
            String meters = null;
            // GetBoxListing returns -1 on any failure and 0 when no container is present, so both
            // cases start the script.
            int cmRes = GetBoxListing(CmAccessOption.Local, out meters, false);

            if (cmRes <= 0) {
                using (Process pc = new Process()) {
                    // The script path is built from the working directory, not the executable's
                    // folder.
                    String reInport = Environment.CurrentDirectory + @"\reinportUpdate.cmd";
                    pc.StartInfo.FileName = reInport;
                    pc.StartInfo.UseShellExecute = false;
                    pc.StartInfo.CreateNoWindow = true;
                    pc.StartInfo.RedirectStandardOutput = true;
                    // The script is started without waiting for it; disposing the Process object
                    // afterwards does not stop it.
                    pc.Start();
                }
            }
        }

        /// <summary>
        /// Opens local CodeMeter access, lists containers on all ports, and builds serials as
        /// mask-serial pairs joined by '|', e.g. two boxes with mask 3 and serials 1001 and 1002
        /// give "3-1001|3-1002". Returns the container count, or -1 on failure.
        /// </summary>
        public static int GetBoxListing(CodeMeter.CmAccessOption subsystem, out string serials, bool logging)
        {
            CmBoxInfo[] boxListing;
            CodeMeter.Api api = new CodeMeter.Api();
            HCMSysEntry hCMSysEntry = null;
            serials = "";
            CmAccess2 cmA2 = new CmAccess2();
            cmA2.Ctrl = CmAccess.Option.AccessEnforceRefCount;
            hCMSysEntry = api.CmAccess2(subsystem, cmA2);
            // A null handle means access failed; there is nothing to release, so it returns at
            // once.
            if (hCMSysEntry == null)
                return -1;
            boxListing = api.CmGetBoxes(hCMSysEntry, CmGetBoxesOption.AllPorts);
            if(boxListing.Length == 0)
            {
                // An empty list is accepted only when the last error is box-not-found; it then
                // falls through to release and returns 0.
                if (CmError.CMERROR_BOX_NOT_FOUND != api.CmGetLastErrorCode2())
                {
                    api.CmRelease(hCMSysEntry);
                    return -1;
                }
 
            }
            else
            {
                for (int index = 0; index < boxListing.Length; ++index)
                {
                    serials = serials + boxListing[index].BoxMask + "-" + boxListing[index].SerialNumber;
                    if (index < boxListing.Length - 1)
                        serials = serials + "|";
                }
            }

            // A failed release returns -1 even when boxes were found and serials was already
            // filled.
            if (!api.CmRelease(hCMSysEntry))
            {
                return -1;
            }

            return boxListing.Length;
        }

        //更新机器信息
        private static bool UpdateData() {
            NameValueCollection nameValue = new NameValueCollection();
            // The sign is the MD5 of all six values joined in this exact order with no separators;
            // a null value adds nothing. Each getter is called again below, so every WMI query
            // runs twice.
            String machinedata = GetMachineName() + GetLocalMac() + GetCpuSerialNum() + GetDiskVolumeSerialNumber() + GetBIOSSerialNumber() + GetOSVersion();
            String Sign = GetMD5(machinedata);
            nameValue.Add("machineName", GetMachineName());
            nameValue.Add("machineMac", GetLocalMac());
            nameValue.Add("machineCPU", GetCpuSerialNum());
            nameValue.Add("machineDisk", GetDiskVolumeSerialNumber());
            nameValue.Add("machineBord", GetBIOSSerialNumber());
            nameValue.Add("machineOs", GetOSVersion());
            nameValue.Add("channel", "galrivia");
            nameValue.Add("version", PrintFileVersionInfo());
            nameValue.Add("sign", Sign);
            String res = HttpUtilitycs.Post(HttpUtilitycs.API_URL_2019 + HttpUtilitycs.API_SETUP, nameValue);
            // An empty reply or "-1000" counts as failure before any JSON parsing is tried.
            if (res == "" || res == "-1000") {
                return false;
            }
            MachineInfo mi = JsonConvert.DeserializeObject<MachineInfo>(res);
            if (mi == null) {
                return false;
            }
            // Only code 200 counts as success; any other code returns false.
            switch (mi.code) {
                case 200:
                    return true;
                default:
                    return false;
            }
        }

        //获取计算机名
        public static String GetMachineName() {
            // Returns null if the variable is not set.
            return Environment.GetEnvironmentVariable("COMPUTERNAME"); 
        }

        //获取MAC
         public static String GetLocalMac() {
            string mac = null;  
            // Every adapter is scanned and each IP-enabled one overwrites mac, so the last such
            // adapter wins; null if none is enabled.
            ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration");  
            ManagementObjectCollection queryCollection = query.Get();  
            foreach (ManagementObject mo in queryCollection)  
            {  
                if (mo["IPEnabled"].ToString() == "True")  
                    mac = mo["MacAddress"].ToString();  
            }  
            return mac;  
        }

         //C盘系列号
        public static String GetDiskVolumeSerialNumber()
        {

           ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");

                // Reads the volume serial of drive C: only.
                ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"c:\"");

                disk.Get();

                return disk.GetPropertyValue("VolumeSerialNumber").ToString();
        }

        //CPU序列号
        public static String GetCpuSerialNum() {
            String cpuSerialNum = null;  
            ManagementClass mClass = new ManagementClass("win32_Processor");  
            ManagementObjectCollection moc = mClass.GetInstances();

            // Only the first processor's ProcessorId is taken; null if WMI returns no instances.
            foreach (ManagementObject mo in moc)
            {
                cpuSerialNum = mo.Properties["Processorid"].Value.ToString();
                break;
            }
            return cpuSerialNum;
        }

        //获取主板序列号
        public static String GetBIOSSerialNumber() {
            ManagementClass mc = new ManagementClass("Win32_BaseBoard");

            ManagementObjectCollection moc = mc.GetInstances();
            String serialNumber = null;
            // Only the first baseboard's serial is taken; null if there is none.
            foreach (ManagementObject mo in moc)
            {
                //传说中的主板唯一序列号  
                serialNumber = mo.Properties["SerialNumber"].Value.ToString();
                break;
            }
            return serialNumber;
        }

        //获取windows系统
        public static String GetOSVersion() {
            String sql = "select *from win32_OperatingSystem";
            SelectQuery sq = new SelectQuery(sql);
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(sq);
            String os_ver = ""; 
            // The last operating-system instance's Version string is kept; an empty string if none
            // is returned.
            foreach (ManagementObject mo in searcher.Get())
            {
                os_ver = mo["Version"].ToString();
            }
          
            return os_ver;
        
        }

        /// <summary>
        /// Hashes the UTF-8 bytes with MD5 and writes each of the 16 bytes as two lower-case hex
        /// digits, e.g. byte 0x0A becomes "0a", giving 32 characters.
        /// </summary>
        public static String GetMD5(String myString) {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] fromData = System.Text.Encoding.UTF8.GetBytes(myString);
            byte[] targetData = md5.ComputeHash(fromData);
            String byte2String = null;
            for (int i = 0; i < targetData.Length; i++)
            {
                byte2String += targetData[i].ToString("x2");
            }
            return byte2String;
        }
       
       //获得客户端版本
        public static String PrintFileVersionInfo() {
            // Returns the ProductVersion of the client executable in the working directory, or
            // null when the file is missing or the path is rejected by FileInfo.
            String exePath = Environment.CurrentDirectory+"\\GalriVia.App.exe";
            String ver = "";
            FileInfo file = null; 
            try
            {
                file = new FileInfo(exePath);
            }
            catch (Exception) {
                
            }
            if (file != null && file.Exists) {
             
                System.Diagnostics.FileVersionInfo fileversion = System.Diagnostics.FileVersionInfo.GetVersionInfo(exePath);
                ver = fileversion.ProductVersion;
                return ver;
                
            }
            return null;
        }
    }
}
