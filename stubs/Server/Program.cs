// Starts a stand-in server on 127.0.0.1: "StubServer.exe mercari [port]" or "StubServer.exe license [port]".
using System;
using System.Threading;

namespace Stubs
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string kind = args.Length > 0 ? args[0] : "mercari";
            int port = args.Length > 1 ? int.Parse(args[1]) : (kind == "license" ? 18081 : 18080);
            if (kind == "license")
            {
                var server = new LicenseServer(port);
                server.Start();
                Console.WriteLine(server.Url);
            }
            else
            {
                var server = new MercariServer(port);
                server.Start();
                Console.WriteLine(server.Url);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
