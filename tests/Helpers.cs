using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MerPro;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A fresh Mercari stand-in for each test that asks, with MerPro's requests handed to it.</summary>
    public static class Stand
    {
        private static MercariServer server;
        public static readonly int Port = FreePort();

        public static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static MercariServer Mercari()
        {
            if (server == null) MerPro.Program.UseServer("http://127.0.0.1:" + Port);
            server?.Dispose();
            server = new MercariServer(Port);
            server.Start();
            return server;
        }

        public static Account Seller()
        {
            return new Account() { Email = "seller@example.com", Password = "password" };
        }

        public static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "merpro-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>A picture file (PNG) in folder.</summary>
        public static string Picture(string folder, string name)
        {
            string file = Path.Combine(folder, name);
            using (var bitmap = new System.Drawing.Bitmap(32, 32))
            {
                bitmap.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            }
            return file;
        }

        /// <summary>Pumps the window's messages until done holds, or fails after a minute.</summary>
        public static void Until(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddMinutes(1);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out");
                // Pumps messages so the WhenShown and AnswerMessageBoxes timers and other UI work
                // can run on this thread while it waits. The 20 ms sleep keeps the loop from
                // spinning.
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>A MainForm on the stand-in with its data folder at dataPath, loaded as at start.</summary>
        public static MainForm Form(string dataPath)
        {
            var form = new MainForm();
            // Set before Show, because the first Show raises Load and anything read then must come
            // from this folder.
            form.Set("dataPath", dataPath);
            form.Show();
            return form;
        }

        /// <summary>Answers each message box with its first button (OK, or Yes) and records its text, until the timer is stopped.</summary>
        public static Timer AnswerMessageBoxes(System.Collections.Generic.List<string> seen)
        {
            var timer = new Timer() { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Message boxes are found by type name. Their text is read from a private field
                // where it exists, and otherwise from the title.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name.Contains("MessageBox"));
                if (box == null) return;
                seen.Add(box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(box) as string ?? box.Text);
                // The leftmost button is taken as the first one, meaning OK or Yes.
                box.Controls.OfType<Button>().OrderBy(b => b.Left).First().PerformClick();
            };
            timer.Start();
            return timer;
        }

        /// <summary>Runs act on the dialog of type T once it is shown (and when holds), then presses its OK (or Cancel) button.</summary>
        public static void WhenShown<T>(Action<T> act, bool ok = true, Func<bool> when = null) where T : Form
        {
            var timer = new Timer() { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog == null || (when != null && !when())) return;
                // Stopped before act runs, so one dialog is handled only once even if act pumps
                // messages or opens another window.
                timer.Stop();
                act(dialog);
                (ok ? (Button)dialog.AcceptButton : (Button)dialog.CancelButton).PerformClick();
            };
            timer.Start();
        }
    }

    public static class Reflect
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

        public static T Get<T>(this object o, string name)
        {
            // The name must match a field on the object's runtime type exactly. Private fields of
            // a base class are not found, and a missing field throws NullReferenceException.
            return (T)o.GetType().GetField(name, Flags).GetValue(o);
        }

        public static void Set(this object o, string name, object value)
        {
            o.GetType().GetField(name, Flags).SetValue(o, value);
        }

        public static object Call(this object o, string name, params object[] args)
        {
            // Takes the first method with this name and argument count whose parameters accept
            // each non-null argument. A null argument matches any parameter type, so same-arity
            // overloads can be confused when nulls are passed.
            MethodInfo method = o.GetType().GetMethods(Flags).First(m => m.Name == name && m.GetParameters().Length == args.Length
                && m.GetParameters().Zip(args, (p, a) => a == null || p.ParameterType.IsInstanceOfType(a)).All(x => x));
            try
            {
                return method.Invoke(o, args);
            }
            catch (TargetInvocationException ex)
            {
                // Unwraps the reflection wrapper so tests see and assert on the exception the
                // method itself threw.
                throw ex.InnerException;
            }
        }
    }
}
