/*
 * Reads hardware and OS identifiers through WMI queries and caches each one in a static field
 * after its first call. Each getter tests its cache for null, so an empty string from a failed
 * read is cached too and never retried. GetDevice joins the board, CPU, BIOS and UUID strings in
 * that fixed order and hashes them with Encryption.GetMD5X2. BaseClass posts that hash as the
 * device field in its requests.
 */
using System;
using System.Management;

namespace GalriVia.App.Common
{
    /// <summary>
    /// 本机设备信息（WMI），第一次读取后缓存；读不到时为空串
    /// </summary>
    public static class Device
    {
        /// <summary>启动时读取的机器信息</summary>
        public static MachineInfo MACHINE_INFO;

        private static string boardID, cpuSerialNumber, biosSerialNumber, memerySize, osVersion, osUUID, device;

        /// <summary>主板序列号</summary>
        public static string GetBoardID()
        {
            return boardID ?? (boardID = WmiValue("Win32_BaseBoard", "SerialNumber"));
        }

        /// <summary>CPU 号</summary>
        public static string GetCPUSerialNumber()
        {
            return cpuSerialNumber ?? (cpuSerialNumber = WmiValue("Win32_Processor", "ProcessorId"));
        }

        /// <summary>BIOS 序列号</summary>
        public static string GetBIOSSerialNumber()
        {
            return biosSerialNumber ?? (biosSerialNumber = WmiValue("Win32_BIOS", "SerialNumber"));
        }

        /// <summary>物理内存（GB）</summary>
        public static string GetMemerySize()
        {
            if (memerySize == null)
            {
                string bytes = WmiValue("Win32_ComputerSystem", "TotalPhysicalMemory");
                // TotalPhysicalMemory is in bytes; dividing by 1024 three times and rounding to
                // one decimal turns 17179869184 into "16GB". A value that fails to parse is cached
                // as an empty string.
                memerySize = double.TryParse(bytes, out double size) ? Math.Round(size / 1024 / 1024 / 1024, 1) + "GB" : "";
            }
            return memerySize;
        }

        /// <summary>系统版本 win32_OperatingSystem.Version</summary>
        public static string GetOsVersion()
        {
            return osVersion ?? (osVersion = WmiValue("Win32_OperatingSystem", "Version"));
        }

        /// <summary>本机 UUID</summary>
        public static string GetOsUUID()
        {
            return osUUID ?? (osUUID = WmiValue("Win32_ComputerSystemProduct", "UUID"));
        }

        /// <summary>设备号：主板、CPU、BIOS、UUID 拼接后的 MD5，提交时的 device</summary>
        public static string GetDevice()
        {
            // The result depends on the order of the four parts, so reordering them changes the
            // device id sent to the server.
            return device ?? (device = Encryption.GetMD5X2(GetBoardID() + GetCPUSerialNumber() + GetBIOSSerialNumber() + GetOsUUID()));
        }

        private static string WmiValue(string wmiClass, string property)
        {
            try
            {
                // The query returns the first instance whose property is not null; any WMI
                // exception is swallowed and the method returns an empty string.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT " + property + " FROM " + wmiClass))
                {
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        object value = mo[property];
                        if (value != null)
                            return value.ToString().Trim();
                    }
                }
            }
            catch
            {
            }
            return "";
        }
    }
}
