using System;
using System.Text;
using System.Management;
using System.Collections;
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
                while(ip_enu.MoveNext() && sb_enu.MoveNext()){
                    System.Net.IPAddress ip = System.Net.IPAddress.Parse(ip_enu.Current.ToString());
                    System.Net.IPAddress sb = System.Net.IPAddress.Parse(sb_enu.Current.ToString());
                    IPAddress2 a = new IPAddress2(ip, sb, Description, macAddress);
                    ret.Add(a);
                }
            }
            return (IPAddress2[])ret.ToArray(typeof(IPAddress2));
        }

        /// <summary>
        /// ブロードキャストの可能性のあるアドレスを作成。
        /// </summary>
        public IPAddress GetBroadcastAddress()
        {
            uint ip = BitConverter.ToUInt32(Address.GetAddressBytes(), 0);
            uint sb = BitConverter.ToUInt32(Subnet.GetAddressBytes(), 0);
            uint an = ip | (sb ^ uint.MaxValue);
            return new IPAddress(an);
        }
    }
}
