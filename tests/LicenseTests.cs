using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using LicenseUtility;
using Stubs;
using Xunit;

namespace Tests
{
    public class LicenseTests
    {
        /// <summary>
        /// One server serves the whole class. UseServer points the license client at it before any
        /// test calls License.
        /// </summary>
        private static readonly LicenseServer server = Start();

        private static LicenseServer Start()
        {
            var started = new LicenseServer(Stand.FreePort());
            started.Start();
            LicenseExample.Program.UseServer(started.Url);
            return started;
        }

        [Fact]
        public void TheLicenceServersRefusalsReachTheCallers()
        {
            // Each call below must turn the server's refusal into its own failure value: "" for
            // trial, "0" for the id, false for unregist, DateTime.MinValue for the limit date.
            Assert.Equal("", License.trial("user@example.com", "1"));
            string id;
            Assert.Equal(LicenseServer.RefusedStatus, License.check("KEY-1", "1", out id));
            Assert.Equal("0", id);
            Assert.Equal(LicenseServer.RefusedStatus, License.transaction("KEY-1", "T1"));
            Assert.Equal(LicenseServer.RefusedStatus, License.infotop("KEY-1", "I1", "U1", "O1"));
            Assert.Equal(LicenseServer.RefusedStatus, License.infotop("KEY-1", "buyer@example.com"));
            Assert.False(License.unregist("KEY-1", "1"));
            Assert.Equal(DateTime.MinValue, License.getLimitDate("user@example.com", "1"));
        }

        [Fact]
        public void TheCheckoutUrlNamesTheGuid()
        {
            Guid guid = Guid.NewGuid();
            Assert.Equal("http://license-server.example/app/licenses/checkout/" + guid, License.getCheckoutUrl(guid));
        }

        [Fact]
        public void MacsHardwareIdAndAddressesAreThisMachines()
        {
            // Only 6-byte physical addresses count. They are formatted as lower-case hyphenated
            // hex, for example "0a-1b-2c-3d-4e-5f".
            var macs = NetworkInterface.GetAllNetworkInterfaces().Select(n => n.GetPhysicalAddress().GetAddressBytes())
                .Where(b => b.Length == 6).Select(b => BitConverter.ToString(b).ToLowerInvariant()).ToArray();
            Assert.Equal(macs, License.getMacAll());
            // getMac is expected to be the last of those addresses.
            if (macs.Length > 0) Assert.Equal(macs.Last(), License.getMac());
            // The hardware id is upper-case hex with no separators.
            Assert.Matches("^([0-9A-F]{2})+$", License.GetHardwareUnique());

            var addresses = NetworkInterface.GetAllNetworkInterfaces().SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address.ToString().Split('%')[0]).ToList();
            foreach (IPAddress2 ip in IPAddress2.GetIPAddress())
            {
                Assert.Contains(ip.Address.ToString(), addresses);
                Assert.Contains(BitConverter.ToString(ip.MacAddress).ToLowerInvariant(), macs);
                Assert.StartsWith(ip.Address + "/" + ip.Subnet + "\t", ip.ToString());
                byte[] address = ip.Address.GetAddressBytes(), mask = ip.Subnet.GetAddressBytes();
                // Broadcast is address OR NOT mask, byte by byte. An address byte of 10 stays 10
                // under mask byte 255 and becomes 255 under mask byte 0.
                Assert.Equal(new IPAddress(address.Select((b, i) => (byte)(b | ~mask[i])).ToArray()), ip.GetBroadcastAddress());
            }
        }
    }
}
