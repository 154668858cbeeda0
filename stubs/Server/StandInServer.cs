// Base of the stand-in servers in stubs/: an HttpListener on 127.0.0.1 that hands each request to handle.
using System;
using System.Net;
using System.Threading;

namespace Stubs
{
    public abstract class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public string Url { get; private set; }

        protected StandInServer(int port)
        {
            Url = string.Format("http://127.0.0.1:{0}/", port);
            listener.Prefixes.Add(Url);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => handle(context));
                    }
                    catch (Exception)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        protected abstract void handle(HttpListenerContext context);

        protected static void reply(HttpListenerContext context, int status, string type, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
