/*
 * Shapes for the service's JSON reply: a status code, a message, and a nested record of machine
 * identifiers.
 */
using System;

namespace GetMachineInfo
{
    public class MachineInfo {
        public int code;
        public String info;
        public machineData data;
    }

    public class machineData {
        public String machineName;
        public String machineMac;
        public String machineCPU;
        public String machineDisk;
        public String machineBord;
        public String machineOS;
    }
}
