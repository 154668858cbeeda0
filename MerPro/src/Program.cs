using System;
using System.Configuration;
using System.Net;
using System.Windows.Forms;

namespace MerPro
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            UseServer(ConfigurationManager.AppSettings["MercariServer"]);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }

        /// <summary>Hands the requests for Mercari's hosts to server; none when it is empty.</summary>
        public static void UseServer(string server)
        {
            if (string.IsNullOrEmpty(server)) return;
            var redirect = new Redirect(server.TrimEnd('/'));
            WebRequest.RegisterPrefix("https://api.mercari.jp", redirect);
            WebRequest.RegisterPrefix("https://www.mercari.com", redirect);
        }

        private class Redirect : IWebRequestCreate
        {
            private readonly string server;

            public Redirect(string server)
            {
                this.server = server;
            }

            public WebRequest Create(Uri uri)
            {
                return WebRequest.CreateDefault(new Uri(server + uri.PathAndQuery));
            }
        }
    }
}
