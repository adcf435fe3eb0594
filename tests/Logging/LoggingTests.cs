/*
 * Sets up a ForceRollingFileAppender the way the program's log configuration does, rolling by size
 * at 1 KB with up to ten backups, then writes forty 100-character messages into a fresh temporary
 * folder. The test checks that a first backup file appeared and that the live file stayed small;
 * the finally block closes the appender and deletes the folder.
 */
using System;
using System.IO;
using CommonUIInterface.Logging;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DeviceUtility.Tests.Logging
{
    /// <summary>
    /// The program's log file appender (CommonUIInterface), set up as DeviceUtility's log4net.config sets it: rolled by
    /// size, with backups.
    /// </summary>
    [TestClass]
    public class LoggingTests
    {
        [TestMethod]
        public void ForceRollingFileAppender_RollsByTheConfiguredSize()
        {
            // A GUID-named folder keeps test runs from sharing log files.
            var folder = Path.Combine(Path.GetTempPath(), "DeviceUtility.Tests.Logging." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var file = Path.Combine(folder, "DeviceUtility.log");
            var appender = new ForceRollingFileAppender
            {
                File = file,
                AppendToFile = true,
                RollingStyle = RollingFileAppender.RollingMode.Size,
                MaxSizeRollBackups = 10,
                MaximumFileSize = "1KB",
                StaticLogFileName = true,
                Layout = new PatternLayout("%message%newline")
            };
            try
            {
                appender.ActivateOptions();
                // Forty lines of 100 characters plus a newline come to about 4 KB, roughly four
                // times the 1 KB limit, so at least one roll must happen.
                for (int i = 0; i < 40; i++)
                    appender.DoAppend(new LoggingEvent(typeof(LoggingTests), null, "Test", log4net.Core.Level.Info, new string('x', 100), null));
                appender.Close();

                Assert.IsTrue(File.Exists(file + ".1"), "no backup: the log was not rolled");
                // About 4 KB was written in total, so a live file under 2 KB shows that it started
                // over after a roll.
                Assert.IsTrue(new FileInfo(file).Length < 2048);
            }
            finally
            {
                // This releases the file even when an append or an assertion fails before the
                // first Close.
                appender.Close();
                Directory.Delete(folder, true);
            }
        }
    }
}
