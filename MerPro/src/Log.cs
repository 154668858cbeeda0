using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace MerPro
{
    /// <summary>The program's log: MerPro.log beside the program.</summary>
    public static class Log
    {
        public static readonly ILog Logger;

        static Log()
        {
            var appender = new FileAppender
            {
                File = Path.Combine(Path.GetDirectoryName(typeof(Log).Assembly.Location), "MerPro.log"),
                AppendToFile = true,
                Encoding = System.Text.Encoding.UTF8,
                Layout = new PatternLayout("%date %-5level %message%newline"),
            };
            appender.ActivateOptions();
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(Log).Assembly), appender);
            Logger = LogManager.GetLogger(typeof(Log));
        }
    }
}
