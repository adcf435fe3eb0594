/*
 * Provides one shared log4net logger that writes update progress to a size-rolled file in the
 * application's logs folder. The static constructor sets the file path from IAppFolder through the
 * service locator. The first read of UpdateLogger fetches the named logger, then attaches the file
 * appender, sets the DEBUG level and marks the repository as configured.
 */
using System.Windows;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using CommonUIInterface.Logging;
using CommonAdministrativeInterface.Settings;
using CommonServiceLocator;

namespace SystemBootLoaderModule.Logging
{
    public static class SystemUpdateLogger
    {
        public readonly static string LOG_FILENAME = "\\SystemUpdate.log";

        private static ILog _updateLogger = null;

        static SystemUpdateLogger()
        {
            SystemUpdateLogger.LOG_FILENAME = ServiceLocator.Current.GetInstance<IAppFolder>().LogsFolder + "\\SystemUpdate.log";
        }

        public static ILog UpdateLogger
        {
            get
            {
                if (_updateLogger == null)
                {
                    _updateLogger = LogManager.GetLogger("UpdateLogger");
                    InitLog4NetLogger();
                }
                return _updateLogger;
            }
        }

       
        private static void InitLog4NetLogger()
        {
            var appender = CreateAppender("SystemUpdateLogger", SystemUpdateLogger.LOG_FILENAME);
            // Reading UpdateLogger here does not recurse, because the field was assigned just
            // before this method was called, so the getter returns it directly.
            var logger = (Logger)UpdateLogger.Logger;

            logger.Level = logger.Hierarchy.LevelMap["DEBUG"];
            logger.AddAppender(appender);
            logger.Repository.Configured = true;
        }

        private static IAppender CreateAppender(string appenderName, string fileName)
        {
            var patternLayout = new PatternLayoutHeader();
            patternLayout.ConversionPattern = "%date [%thread] [%level] [%-30.30type] - %message%newline";
            patternLayout.ActivateOptions();

            var appender = new RollingFileAppender();
            appender.Name = appenderName;
            appender.File = fileName;
            // The file is overwritten rather than appended to when the appender activates. Up to
            // 10 backups are kept, rolled by size, while the active file keeps its fixed name.
            appender.AppendToFile = false;
            appender.MaxSizeRollBackups = 10;
            appender.RollingStyle = RollingFileAppender.RollingMode.Size;
            appender.StaticLogFileName = true;
            appender.Layout = patternLayout;
            appender.ActivateOptions();

            return appender;
        }

    }
}
