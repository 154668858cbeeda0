// Stand-in for the licence server that LicenseUtility.License calls, which can't be reached here.
// It answers every route License calls in the XML shape License reads, and always refuses: no
// trial token, a refusing status, no unregistration, no limit date.
using System;
using System.Net;
using System.Security;
using System.Text;

namespace Stubs
{
    public class LicenseServer : StandInServer
    {
        public const string RefusedStatus = "NG";
        public LicenseServer(int port) : base(port)
        {
        }

        /// <summary>Routes: /app/licenses/{route}/{key}/..., the key echoed so that License reads the refusal as its own.</summary>
        protected override void handle(HttpListenerContext context)
        {
            string[] parts = context.Request.Url.AbsolutePath.Split('/');
            string route = parts.Length > 3 ? parts[3] : "";
            string key = SecurityElement.Escape(parts.Length > 4 ? WebUtility.UrlDecode(parts[4]) : "");
            string xml;
            switch (route)
            {
                case "trial":
                    xml = "<result><email>" + key + "</email><msg></msg><limit></limit></result>";
                    break;
                case "check":
                case "transaction":
                case "infotop":
                    xml = "<result><email>" + key + "</email><msg>License refused</msg><status>" + RefusedStatus + "</status><id>0</id></result>";
                    break;
                case "unregist":
                    xml = "<result id=\"" + key + "\" limit=\"\" msg=\"Unregistration refused\" />";
                    break;
                case "show":
                    xml = "<license email=\"" + key + "\" limit=\"\" />";
                    break;
                default:
                    reply(context, 404, "text/plain", new byte[0]);
                    return;
            }
            reply(context, 200, "application/xml; charset=utf-8", Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?><response>" + xml + "</response>"));
        }
    }
}
