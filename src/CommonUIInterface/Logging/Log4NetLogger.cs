/*
 * Adapts Prism's logging, analytics and crash interfaces to a single log4net logger. The static
 * constructor configures log4net once, before first use. It reads log4net.config from the working
 * directory, falls back to the application base directory, and watches the file for changes. Log
 * maps a Level or Category property to a log4net method. Report writes only the exception message,
 * and TrackEvent does nothing.
 */
using log4net.Config;
using log4net.Util;
using Prism.Logging;
using System;
using System.Collections.Generic;
using System.IO;

namespace CommonUIInterface.Logging
{
    public class Log4NetLogger : ILogger, IAnalyticsService, ICrashesService
    {
        private static readonly log4net.ILog Logger;

        static Log4NetLogger()
        {
            FileInfo fileInfo = new FileInfo("log4net.config");
            if (!fileInfo.Exists)
                fileInfo = new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config"));

            Properties.MyAssemblyInfo myAssemblyInfo = new Properties.MyAssemblyInfo();
            // These global context properties are set here so that layout patterns can reference
            // VersionName and tab.
            log4net.GlobalContext.Properties["VersionName"] = myAssemblyInfo.InformationalVersion;
            log4net.GlobalContext.Properties["tab"] = "\t";
            XmlConfigurator.ConfigureAndWatch(fileInfo);

            Logger = log4net.LogManager.GetLogger(typeof(Log4NetLogger));
        }

        public void Log(string message, IDictionary<string, string> properties)
        {
            // A null dictionary is replaced so that the lookups below need no null checks.
            if (properties == null)
                properties = new Dictionary<string, string>();

            Level level;
            // Level takes precedence over Category, and whichever key is used is removed from the
            // caller's dictionary. For example, {Level=Error} logs through Error and leaves the
            // dictionary empty. If neither key parses, the level falls back to Debug.
            if (properties.ContainsKey("Level") && Enum.TryParse(properties["Level"], out level))
                properties.Remove("Level");
            else if (properties.ContainsKey("Category") && Enum.TryParse(properties["Category"], out level))
                properties.Remove("Category");
            else
                level = Level.Debug;

            switch (level)
            {
                case Level.Emergency:
                case Level.Alert:
                case Level.Critical:
                    Logger.Fatal(message);
                    break;

                case Level.Error:
                    Logger.Error(message);
                    break;

                case Level.Warning:
                    Logger.Warn(message);
                    break;

                case Level.Notice:
                case Level.Information:
                    Logger.Info(message);
                    break;

                case Level.Debug:
                    Logger.Debug(message);
                    break;

                // Any other value, such as a numeric string parsed into an undefined Level, is
                // logged at Info.
                default:
                    Logger.Info(message);
                    break;
            }
        }

        public void Report(Exception ex, IDictionary<string, string> properties)
        {
            // Only the message is written, without the stack trace or the properties.
            Logger.Error(ex.Message);
        }

        public void TrackEvent(string name, IDictionary<string, string> properties)
        {
        }
    }
}
