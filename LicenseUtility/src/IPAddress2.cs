using System;
using System.Text;
using System.Management;
using System.Collections;
using System.Linq;
using System.Net;

namespace LicenseUtility {
    public class IPAddress2
    {
        public readonly IPAddress Address;
        public readonly IPAddress Subnet;
        public readonly string DeviceName;
        public readonly byte[] MacAddress;
        public readonly string MacString;
        
        /// <summary>
        /// 表示を文字列にして返します。
        /// 例：192.168.10.10/255.255.255.0 00-13-20-0D-76-C0 圧縮フォルダ
        /// </summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            text.Append(this.Address.ToString());
            text.Append("/");
            text.Append(this.Subnet.ToString());
            text.Append("\t");
            // This prints hyphens, such as 00-13-20-0D-76-C0, while MacString keeps the colon form
            // WMI returned.
            text.Append(System.BitConverter.ToString(this.MacAddress));
            text.Append("\t");
            text.Append(this.DeviceName);
            return text.ToString();
        }
        
        private IPAddress2(IPAddress ip, IPAddress sub, string name, string mac)
        {
            this.Address = ip;
            this.Subnet = sub;
            this.DeviceName = name;
            this.MacString = mac;
            byte[] b = new byte[6];
            // The MAC text must hold at least six colon-separated hex pairs, such as
            // "00:13:20:0D:76:C0". Fewer parts throws IndexOutOfRangeException, a non-hex part
            // throws FormatException, and a null mac throws before any byte is set.
            string[] ss = mac.Split(":".ToCharArray());
            for (int i = 0; i < 6; i++)
            {
                b[i] = System.Convert.ToByte(ss[i], 16);
            }
            this.MacAddress = b;
        }
        
        public static IPAddress2[] GetIPAddress()
        {
            //"Win32_NetworkAdapterConfiguration"問い合わせのための準備
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            //IPEnabelがTrue = TCP/IPが有効であると判定
            
            ManagementObjectSearcher moReturn = new ManagementObjectSearcher("Select Description,IPAddress,IPSubnet,MACAddress from Win32_NetworkAdapterConfiguration where IPEnabled=True");
            
            ManagementObjectCollection moReturn2 = moReturn.Get();
            ArrayList ret = new ArrayList();

            //Win32_NetworkAdapterConfigurationのコレクションを列挙する
            foreach (ManagementObject mo in moReturn2)
            {
                string Description = (string)mo["Description"];
                string macAddress = (string)mo["MACAddress"];
                Array ipAddress = (Array)mo["IPAddress"];
                Array subNetmask = (Array)mo["IPSubnet"];
                IEnumerator ip_enu = ipAddress.GetEnumerator();
                IEnumerator sb_enu = subNetmask.GetEnumerator();
                // Addresses and subnets are paired by position, and the loop stops at the end of
                // the shorter array.
                while(ip_enu.MoveNext() && sb_enu.MoveNext()){
                    System.Net.IPAddress ip = System.Net.IPAddress.Parse(ip_enu.Current.ToString());
                    string subnet = sb_enu.Current.ToString();
                    // An IPv6 entry's subnet is its prefix length, such as "64": it becomes a 16-byte mask.
                    System.Net.IPAddress sb = ip.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6 ? System.Net.IPAddress.Parse(subnet)
                        : new System.Net.IPAddress(Enumerable.Range(0, 16).Select(i => (byte)(0xFF00 >> Math.Min(8, Math.Max(0, int.Parse(subnet) - 8 * i)))).ToArray());
                    IPAddress2 a = new IPAddress2(ip, sb, Description, macAddress);
                    ret.Add(a);
                }
                // The WMI objects are disposed by hand because the query path uses no using
                // blocks.
                mo.Dispose();
            }
            moReturn2.Dispose();
            moReturn.Dispose();
            mc.Dispose();
            return (IPAddress2[])ret.ToArray(typeof(IPAddress2));
        }

        /// <summary>
        /// ブロードキャストの可能性のあるアドレスを作成。
        /// </summary>
        public IPAddress GetBroadcastAddress()
        {
            // Byte by byte, so an IPv6 address and its mask are read whole as well.
            byte[] an = Address.GetAddressBytes();
            byte[] sb = Subnet.GetAddressBytes();
            for (int i = 0; i < an.Length; i++)
            {
                an[i] |= (byte)(sb[i] ^ byte.MaxValue);
            }
            return new IPAddress(an);
        }
    }
}
