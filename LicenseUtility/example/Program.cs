using System;
using System.Configuration;
using System.Net;
using LicenseUtility;

namespace LicenseExample
{
    /// <summary>
    /// LicenseExample.exe email-or-licence-key app-id: prints this machine's ids and addresses and
    /// what the licence server answers to each of License's calls.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string key = args.Length > 0 ? args[0] : "user@example.com";
            string appId = args.Length > 1 ? args[1] : "1";
            UseServer(ConfigurationManager.AppSettings["LicenseServer"]);
            Console.WriteLine("hardware id: " + License.GetHardwareUnique());
            Console.WriteLine("mac: " + License.getMac());
            Console.WriteLine("all macs: " + string.Join(", ", License.getMacAll()));
            foreach (IPAddress2 ip in IPAddress2.GetIPAddress())
            {
                Console.WriteLine("ip: " + ip + "\tbroadcast " + ip.GetBroadcastAddress());
            }
            Console.WriteLine("checkout: " + License.getCheckoutUrl(Guid.NewGuid()));
            Console.WriteLine("trial token: \"" + License.trial(key, appId) + "\"");
            string id;
            Console.WriteLine("check: " + License.check(key, appId, out id) + " id " + id);
            Console.WriteLine("transaction: " + License.transaction(key, "1"));
            Console.WriteLine("infotop: " + License.infotop(key, "1", "1", "1"));
            Console.WriteLine("infotop by email: " + License.infotop(key, "buyer@example.com"));
            Console.WriteLine("unregist: " + License.unregist(key, appId));
            Console.WriteLine("limit date: " + License.getLimitDate(key, appId).ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>Hands License's requests for http://license-server.example to server; none when it is empty.</summary>
        public static void UseServer(string server)
        {
            if (string.IsNullOrEmpty(server)) return;
            WebRequest.RegisterPrefix("http://license-server.example", new Redirect(server.TrimEnd('/')));
        }

        private class Redirect : IWebRequestCreate
        {
            private readonly string server;
            public Redirect(string server) { this.server = server; }
            public WebRequest Create(Uri uri) { return WebRequest.CreateDefault(new Uri(server + uri.PathAndQuery)); }
        }
    }
}
