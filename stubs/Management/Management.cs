// Stand-in for System.Management (WMI), which throws NotImplementedException under Mono: just the
// members that LicenseUtility's License and IPAddress2 call, answering their four queries
// (Win32_NetworkAdapterConfiguration, Win32_BIOS, Win32_OperatingSystem, Win32_LogicalDisk) from
// this machine's own data. LicenseUtility builds with it off Windows only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace System.Management
{
    public class ManagementScope
    {
        public ManagementScope(string path) { }
        public void Connect() { }
    }

    public class ObjectQuery
    {
        public readonly string QueryString;
        public ObjectQuery(string query) { QueryString = query; }
    }

    public class PropertyData
    {
        public string Name { get; internal set; }
        public object Value { get; internal set; }
    }

    public class ManagementObject : IDisposable
    {
        private readonly Dictionary<string, object> properties;

        internal ManagementObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        /// <summary>The instance a path names; only Win32_LogicalDisk, the system volume, is known.</summary>
        public ManagementObject(string path)
        {
            if (!path.StartsWith("Win32_LogicalDisk")) throw new ManagementException("Not found");
            properties = new Dictionary<string, object> { { "DeviceID", "C:" }, { "VolumeSerialNumber", Machine.VolumeSerial() } };
        }

        public object this[string name] { get { return GetPropertyValue(name); } }

        public object GetPropertyValue(string name)
        {
            object value;
            return properties.TryGetValue(name, out value) ? value : null;
        }

        public IEnumerable<PropertyData> Properties
        {
            get { return properties.Select(p => new PropertyData() { Name = p.Key, Value = p.Value }); }
        }

        public void Dispose() { }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> objects;
        internal ManagementObjectCollection(List<ManagementObject> objects) { this.objects = objects; }
        public IEnumerator GetEnumerator() { return objects.GetEnumerator(); }
        public void Dispose() { }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string query;
        public ManagementObjectSearcher(string query) { this.query = query; }
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query) { this.query = query.QueryString; }
        public ManagementObjectCollection Get() { return new ManagementObjectCollection(Machine.Instances(query.Split(' ').SkipWhile(w => w != "from").ElementAtOrDefault(1))); }
        public void Dispose() { }
    }

    public class ManagementClass : IDisposable
    {
        private readonly string name;
        public ManagementClass(string name) { this.name = name; }
        public ManagementObjectCollection GetInstances() { return new ManagementObjectCollection(Machine.Instances(name)); }
        public void Dispose() { }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message) { }
    }

    /// <summary>This machine's data in the shape of the WMI classes.</summary>
    internal static class Machine
    {
        public static List<ManagementObject> Instances(string wmiClass)
        {
            var list = new List<ManagementObject>();
            switch (wmiClass)
            {
                case "Win32_NetworkAdapterConfiguration":
                    List<string[]> inet6Fields = inet6();
                    foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        byte[] mac = nic.GetPhysicalAddress().GetAddressBytes();
                        var ipv4 = nic.GetIPProperties().UnicastAddresses.Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork).ToList();
                        // IPv6 addresses follow, with their prefix lengths as subnets, as WMI gives them.
                        var ipv6 = inet6Fields.Where(f => f[5] == nic.Name).ToList();
                        if (mac.Length != 6 || ipv4.Count == 0) continue;
                        list.Add(new ManagementObject(new Dictionary<string, object>
                        {
                            { "Description", nic.Description },
                            { "MACAddress", string.Join(":", mac.Select(b => b.ToString("X2"))) },
                            { "IPAddress", ipv4.Select(a => a.Address.ToString()).Concat(ipv6.Select(f => new System.Net.IPAddress(Enumerable.Range(0, 16).Select(i => Convert.ToByte(f[0].Substring(2 * i, 2), 16)).ToArray()).ToString())).ToArray() },
                            { "IPSubnet", ipv4.Select(a => a.IPv4Mask.ToString()).Concat(ipv6.Select(f => Convert.ToInt32(f[2], 16).ToString())).ToArray() },
                        }));
                    }
                    break;
                case "Win32_BIOS":
                    list.Add(new ManagementObject(new Dictionary<string, object> { { "SerialNumber", read("/sys/class/dmi/id/product_serial") } }));
                    break;
                case "Win32_OperatingSystem":
                    list.Add(new ManagementObject(new Dictionary<string, object> { { "SerialNumber", read("/etc/machine-id") } }));
                    break;
            }
            return list;
        }

        /// <summary>The fields of /proc/net/if_inet6 (address, index, prefix length, scope, flags, device), since Mono gives no prefix length.</summary>
        private static List<string[]> inet6()
        {
            return File.Exists("/proc/net/if_inet6") ? File.ReadAllLines("/proc/net/if_inet6").Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToList() : new List<string[]>();
        }

        private static string read(string file)
        {
            try
            {
                string text = File.ReadAllText(file).Trim();
                return text.Length > 0 ? text : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>The system volume's device number, from the mount of "/", as 8 hex digits.</summary>
        public static string VolumeSerial()
        {
            string[] device = File.ReadAllLines("/proc/self/mountinfo").Select(l => l.Split(' ')).First(f => f[4] == "/")[2].Split(':');
            return (int.Parse(device[0]) << 8 | int.Parse(device[1])).ToString("X8");
        }
    }
}
