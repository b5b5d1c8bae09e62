using System;

namespace GalriVia.App.Common
{
    /// <summary>
    /// 启动时读取的机器信息（一次读取，全局一份）
    /// </summary>
    public class MachineInfo
    {
        private static MachineInfo instance;

        public string MachineName { get; set; }
        public string UserName { get; set; }
        public bool Is64BitOperatingSystem { get; set; }
        public int ProcessorCount { get; set; }
        public string ClrVersion { get; set; }

        /// <summary>本机信息（第一次调用时读取）</summary>
        public static MachineInfo I()
        {
            if (instance == null)
            {
                instance = new MachineInfo
                {
                    MachineName = Environment.MachineName,
                    UserName = Environment.UserName,
                    Is64BitOperatingSystem = Environment.Is64BitOperatingSystem,
                    ProcessorCount = Environment.ProcessorCount,
                    ClrVersion = Environment.Version.ToString(),
                };
            }
            return instance;
        }
    }
}
