/*
 * Data classes for the JSON reply of the setup endpoint: a status code, a message and a nested
 * block of machine fields.
 */
namespace GetMachineInfo
{
    public class MachineInfo
    {
        /// <summary>
        /// countInstall treats 200 as success.
        /// </summary>
        public int code;
        public string info;
        public machineData data;
    }

    public class machineData
    {
        public string machineName;
        public string machineMac;
        public string machineCPU;
        public string machineDisk;
        public string machineBord;
        public string machineOS;
    }
}
