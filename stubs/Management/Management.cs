// STAND-IN for WMI as System.Management reaches it on Windows (Mono's System.Management throws
// NotImplementedException). It holds only the members that Setting and GetMachineInfo call, and answers
// the five WMI classes they read from this Linux machine's own facts:
//   Win32_NetworkAdapterConfiguration  MacAddress, IPEnabled   /sys/class/net/<if>/address, operstate (loopback left out)
//   Win32_LogicalDisk (deviceid="c:")  VolumeSerialNumber      the first 8 hex digits of /etc/machine-id
//   Win32_Processor                    ProcessorId             /proc/cpuinfo: x86 CPUID 1 EDX:EAX, ARM MIDR_EL1
//   Win32_BaseBoard                    SerialNumber            /sys/class/dmi/id/board_serial ("" when not readable)
//   Win32_OperatingSystem              Version                 Environment.OSVersion
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class SelectQuery
    {
        public SelectQuery(string queryString)
        {
            QueryString = queryString;
        }

        public string QueryString { get; }

        /// <summary>
        /// Only the class name after FROM is used. Unlike WMI, this stub ignores any WHERE clause,
        /// so a filtered query still returns every instance of the class.
        /// </summary>
        internal string ClassName => Regex.Match(QueryString, @"\bfrom\s*(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
    }

    public class ManagementObjectSearcher
    {
        private readonly SelectQuery query;

        public ManagementObjectSearcher(string queryString) : this(new SelectQuery(queryString)) { }

        public ManagementObjectSearcher(SelectQuery query)
        {
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(Wmi.Instances(query.ClassName));
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(IEnumerable<Dictionary<string, object>> instances)
        {
            objects = instances.Select(p => new ManagementObject(p)).ToList();
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class PropertyData
    {
        internal PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    public class PropertyDataCollection
    {
        private readonly Dictionary<string, object> values;

        internal PropertyDataCollection(Dictionary<string, object> values)
        {
            this.values = values;
        }

        public PropertyData this[string propertyName]
        {
            get
            {
                if (!values.TryGetValue(propertyName, out object value))
                    throw new ManagementException("Not found");
                return new PropertyData(value);
            }
        }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message) { }
    }

    public class ManagementObject
    {
        private readonly string path;
        private Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>An object path such as win32_logicaldisk.deviceid="c:"; Get() binds it.</summary>
        public ManagementObject(string path)
        {
            // System.Management binds a path-constructed object on first property access. This
            // stub leaves the values empty until Get() is called, so reading a property before
            // Get() throws Not found.
            this.path = path;
        }

        internal ManagementObject(Dictionary<string, object> values)
        {
            this.values = values;
        }

        public PropertyDataCollection Properties => new PropertyDataCollection(values);

        public object this[string propertyName] => Properties[propertyName].Value;

        public object GetPropertyValue(string propertyName)
        {
            return this[propertyName];
        }

        public void Get()
        {
            // Only a single-key path of the form class.key=value or class.key="value" is
            // understood, and the value is compared case-insensitively. WMI also accepts namespace
            // prefixes, single-quoted values and several keys, which here end in a
            // ManagementException.
            Match m = Regex.Match(path, @"^(\w+)\.(\w+)=""?([^""]*)""?$");
            string key = m.Groups[2].Value, wanted = m.Groups[3].Value;
            values = Wmi.Instances(m.Groups[1].Value)
                .FirstOrDefault(p => p.TryGetValue(key, out object v) && string.Equals(v as string, wanted, StringComparison.OrdinalIgnoreCase))
                ?? throw new ManagementException("Not found");
        }
    }

    public class ManagementClass : ManagementObject
    {
        private readonly string className;

        public ManagementClass(string path) : base(path)
        {
            className = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(Wmi.Instances(className));
        }
    }

    /// <summary>The instances of the WMI classes read, from this machine's facts.</summary>
    internal static class Wmi
    {
        private static readonly string[] EdxFlags =
            "fpu vme de pse tsc msr pae mce cx8 apic - sep mtrr pge mca cmov pat pse36 pn clflush - dts acpi mmx fxsr sse sse2 ss ht tm ia64 pbe".Split(' ');

        public static IEnumerable<Dictionary<string, object>> Instances(string className)
        {
            switch (className.ToLowerInvariant())
            {
                case "win32_networkadapterconfiguration":
                    foreach (string dir in Directory.GetDirectories("/sys/class/net").OrderBy(d => d))
                    {
                        if (Read(Path.Combine(dir, "type")) == "772")
                            continue;
                        yield return Props("MacAddress", Read(Path.Combine(dir, "address")).ToUpperInvariant(),
                            "IPEnabled", Read(Path.Combine(dir, "operstate")) == "up");
                    }
                    break;
                case "win32_logicaldisk":
                    yield return Props("DeviceID", "C:", "VolumeSerialNumber", Read("/etc/machine-id").PadRight(8, '0').Substring(0, 8).ToUpperInvariant());
                    break;
                case "win32_processor":
                    yield return Props("ProcessorId", ProcessorId());
                    break;
                case "win32_baseboard":
                    yield return Props("SerialNumber", Read("/sys/class/dmi/id/board_serial"));
                    break;
                case "win32_operatingsystem":
                    yield return Props("Version", Environment.OSVersion.Version.ToString());
                    break;
                default:
                    throw new ManagementException("Invalid class");
            }
        }

        private static string ProcessorId()
        {
            var cpu = new Dictionary<string, string>();
            foreach (string line in File.ReadLines("/proc/cpuinfo").TakeWhile(l => l.Trim() != ""))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                    cpu[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            long Num(string key) => cpu.TryGetValue(key, out string v) ? Convert.ToInt64(v, v.StartsWith("0x") ? 16 : 10) : 0;
            if (cpu.ContainsKey("cpu family"))
            {
                long family = Num("cpu family"), model = Num("model");
                long eax = Num("stepping") | (model & 0xF) << 4 | Math.Min(family, 0xF) << 8 | (model >> 4) << 16 | Math.Max(family - 0xF, 0) << 20;
                string[] flags = (cpu.TryGetValue("flags", out string f) ? f : "").Split(' ');
                long edx = Enumerable.Range(0, 32).Where(i => flags.Contains(EdxFlags[i])).Sum(i => 1L << i);
                return edx.ToString("X8") + eax.ToString("X8");
            }
            long midr = Num("CPU implementer") << 24 | Num("CPU variant") << 20 | 0xF << 16 | Num("CPU part") << 4 | Num("CPU revision");
            return midr.ToString("X16");
        }

        private static string Read(string file)
        {
            try
            {
                return File.ReadAllText(file).Trim();
            }
            catch (Exception)
            {
                return "";
            }
        }

        private static Dictionary<string, object> Props(params object[] pairs)
        {
            var props = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < pairs.Length; i += 2)
                props[(string)pairs[i]] = pairs[i + 1];
            return props;
        }
    }
}
