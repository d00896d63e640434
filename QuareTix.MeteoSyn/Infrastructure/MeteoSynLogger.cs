/*
 * Sets up log4net once from a built-in XML template. Output goes to a size-limited rolling file
 * and to the console, at a level chosen from command-line flags.
 */
namespace QuareTix.MeteoSyn.Infrastructure
{
    using log4net;
    using log4net.Repository;
    using log4net.Config;
    using System.Xml;
    using System.IO;
    using System.Linq;

    public static class MeteoSynLogger
    {
        /// <summary>
        /// The template takes the log file path as {0} and the root level as {1}. The file rolls at
        /// 100 KB and keeps two backups.
        /// </summary>
        private const string DefaultConfig = @"<log4net>
<appender name='LogFileAppender' type='log4net.Appender.RollingFileAppender'>
  <layout type='log4net.Layout.PatternLayout'>
    <!-- Print the date in ISO 8601 format -->
    <conversionPattern value='%date [%thread|%logger] - %message%newline' />
  </layout>
  <file value='{0}' />
  <appendToFile value='true' />
  <rollingStyle value='Size' />
  <maxSizeRollBackups value='2' />
  <maximumFileSize value='100KB' />
</appender>
<appender name='ConsoleAppender' type='log4net.Appender.ConsoleAppender'>
  <layout type='log4net.Layout.PatternLayout'>
    <conversionPattern value='%-4timestamp [%thread|%logger] %-5level - %message%newline' />
  </layout>
</appender>
<root>
  <level value='{1}' />
  <appender-ref ref='LogFileAppender' />
  <appender-ref ref='ConsoleAppender' />
</root>
</log4net>";

        public static void ConfigureLogger(string path)
        {
            // Once a configuration is in place, later calls change nothing.
            if (LogManager.GetRepository().Configured) return;

            // The log goes to a "log" folder beside the directory of the given path. For
            // "C:\app\bin\x.exe" that is "C:\app\bin\..\log\meteosyn5.log".
            string logPath = Path.Combine(Path.Combine(Path.GetDirectoryName(path), "..", "log"), "meteosyn5.log");

            string logLevel = "ERROR";

            string[] args = System.Environment.GetCommandLineArgs();

            if (args.Contains("-lwarn"))
            {
                logLevel = "WARN";
            }
            if (args.Contains("-linfo"))
            {
                logLevel = "INFO";
            }
            // Later checks override earlier ones, so "-ldebug" wins over "-linfo", which wins over
            // "-lwarn".
            if (args.Contains("-ldebug"))
            {
                logLevel = "DEBUG";
            }

            XmlDocument log4netConfig = new XmlDocument();
            log4netConfig.LoadXml(string.Format(DefaultConfig, logPath, logLevel));

            XmlConfigurator.Configure(log4netConfig.DocumentElement);
        }

    }
}
