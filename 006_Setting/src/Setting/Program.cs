/*
 * Console program that reads a code from machine.ini next to the working directory. When that code
 * equals the MD5 of signTag, it sends a hardware fingerprint and the GalriVia.App.exe product
 * version to the setup API. It prints which outcome happened. Afterwards it always writes the
 * product version into the same ini key.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Text;


namespace GetMachineInfo
{
    public class Program
    {
        /// <summary>
        /// These static initializers run WMI and environment queries once, before Main starts. An
        /// exception here happens outside Main's try block.
        /// </summary>
        static string machineName = GetMachineName();
        static string machineMac = GetLocalMac();
        static string machineCPU = GetCpuSerialNum();
        static string machineDisk = GetDiskVolumeSerialNumber();
        static string machineBIOS = GetBIOSSerialNumber();
        static string machineOS = GetOSVersion();
        static string machineVersion = GetGalriViaVersion();

        static string signTag = "SIGN_TAG_PLACEHOLDER";

        static void Main(string[] args)
        {
            try
            {
                Ini ini = new Ini(Environment.CurrentDirectory + "\\machine.ini");

                String InstallCode = ini.Read("Setting", "Code");

                // GetMD5 drops leading zeros per byte, so the stored code must use that same
                // unpadded hex form to match.
                if (InstallCode == GetMD5(signTag))
                {
                    if (countInstall())
                    {
                        Console.WriteLine("Count YES");
                    }
                    else
                    {
                        Console.WriteLine("Count NO.1");
                    }
                }
                else
                {
                    Console.WriteLine("Count NO.2");
                }

                // This runs after either branch, so the next run compares the version string, not
                // the earlier code, against the hash.
                ini.Write("Setting", "Code", machineVersion);
            }
            catch
            {
                Console.WriteLine("Count NO.3");
            }
        }

        // 登记系统安装记录
        private static bool countInstall()
        {
            bool status = false;

            if (HttpUtilitycs.LocalConnectionStatus())
            {
                NameValueCollection VarPost = new NameValueCollection();
                // The sign field is the two-digit-per-byte MD5 of all six hardware strings
                // concatenated, always 32 hex characters. For example, a byte 0x0A contributes
                // "0a".
                String MachineID = GetMD5X2(machineName + machineMac + machineCPU + machineDisk + machineBIOS + machineOS);

                VarPost.Add("machineName", machineName);
                VarPost.Add("machineMac", machineMac);
                VarPost.Add("machineCPU", machineCPU);
                VarPost.Add("machineDisk", machineDisk);
                // The baseboard serial is sent under the key machineBord.
                VarPost.Add("machineBord", machineBIOS);
                VarPost.Add("machineOs", machineOS);
                VarPost.Add("channel", "galrivia");
                VarPost.Add("version", machineVersion);
                VarPost.Add("sign", MachineID);
                string result = HttpUtilitycs.Post(HttpUtilitycs.API_URL_2019 + HttpUtilitycs.API_SETUP, VarPost, 10000);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    MachineInfo info;
                    info = JsonConvert.DeserializeObject<MachineInfo>(result);
                    // A null reply or any code other than 200 leaves status false. Malformed JSON
                    // throws here and reaches Main's catch as Count NO.3.
                    if (info != null && info.code == 200)
                    {
                        status = true;
                    }
                }
            }

            return status;
        }

        /// <summary> 获取主机名 </summary>
        public static string GetMachineName()
        {
            return Environment.GetEnvironmentVariable("COMPUTERNAME");
        }

        /// <summary> 获取计算机的网卡的mac 地址 </summary>
        public static string GetLocalMac()
        {
            string str = "";
            //获取多个物理网卡的mac 地址
            ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration");
            //逐个读取 Mac 地址
            foreach (ManagementObject mo in mos.Get())
            {
                // Every IP-enabled adapter overwrites str, so the MAC of the last one enumerated
                // wins. The result is empty if none is enabled.
                if (mo["IPEnabled"].ToString() == "True")
                {
                    str = mo["MacAddress"].ToString();
                }
            }
            return str;
        }

        /// <summary>
        /// 获取硬盘ID  
        /// </summary>
        /// <returns>硬盘ID</returns>  
        public static string GetDiskVolumeSerialNumber()
        {
            // Reads the volume serial of logical disk C:, not a physical drive serial.
            ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"c:\"");
            disk.Get();
            return disk.GetPropertyValue("VolumeSerialNumber").ToString();
        }

        /// <summary>  
        /// 获取CPU号  
        /// </summary>  
        /// <returns>CPU号</returns>  
        public static string GetCpuSerialNum()
        {
            string cpuNum = null;
            ManagementClass cimobject = new ManagementClass("win32_Processor");
            foreach (ManagementObject mo in cimobject.GetInstances())
            {
                // Only the first processor instance is used, and the loop breaks right after it.
                // With no instances, the method returns null.
                cpuNum = (string)(mo.Properties["Processorid"].Value.ToString());
                break;
            }
            return cpuNum;
        }

        /// <summary>
        /// 获取主板序列号
        /// </summary>
        /// <returns></returns>
        public static string GetBIOSSerialNumber()
        {
            ManagementClass cimobject1 = new ManagementClass("Win32_BaseBoard");
            ManagementObjectCollection moc1 = cimobject1.GetInstances();
            string serialNumber = null;
            foreach (ManagementObject mo in moc1)
            {
                // Takes the serial of the first Win32_BaseBoard instance only. The result is null
                // when none exists.
                serialNumber = (string)(mo.Properties["SerialNumber"].Value.ToString());
                break;
            }
            return serialNumber;
        }

        /// <summary>
        /// 获取系统版本 win32_OperatingSystem
        /// </summary>
        /// <returns></returns>
        public static string GetOSVersion()
        {
            SelectQuery totalMemoryQuery = new SelectQuery("select *from win32_OperatingSystem");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(totalMemoryQuery);
            string str = "";
            foreach (ManagementObject item in searcher.Get())
            {
                // Keeps the Version of the last operating system instance returned.
                str = item["Version"].ToString();
            }
            return str;
        }

        public static string GetMD5(string myString)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] fromData = Encoding.UTF8.GetBytes(myString);
            byte[] targetData = md5.ComputeHash(fromData);
            string byte2String = null;

            for (int i = 0; i < targetData.Length; i++)
            {
                // Format "x" writes no padding, so a byte 0x0A becomes "a" and the result can be
                // shorter than 32 characters.
                byte2String += targetData[i].ToString("x");
            }
            return byte2String;
        }

        public static string GetMD5X2(string myString)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] fromData = Encoding.UTF8.GetBytes(myString);
            byte[] targetData = md5.ComputeHash(fromData);
            string byte2String = null;

            for (int i = 0; i < targetData.Length; i++)
            {
                // Format "x2" pads each byte to two digits, giving a fixed 32-character string.
                byte2String += targetData[i].ToString("x2");
            }
            return byte2String;
        }

        public static string GetGalriViaVersion()
        {
            string fileName = Environment.CurrentDirectory + "\\GalriVia.App.exe";
            string version = "";

            FileInfo file = null;

            try
            {
                file = new FileInfo(fileName);
                if (file != null && file.Exists)
                {
                    // ProductVersion comes from the executable's version resource. A missing file
                    // or any exception leaves version empty.
                    version = FileVersionInfo.GetVersionInfo(fileName).ProductVersion;
                }
            }
            catch
            {

            }

            return version;
        }
    }
}
