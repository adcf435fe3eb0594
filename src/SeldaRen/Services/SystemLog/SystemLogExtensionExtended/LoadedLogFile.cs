/*
 * Pairs a log event file with a read flag, which starts false unless the constructor is told
 * otherwise.
 */
namespace SeldaRen.Services.SystemLog.SystemLogExtensionExtended
{
    public class LoadedLogFile
    {
        public bool AlreadyRead { get; set; }
        public LogEventFile LogEventFile { get; set; }

        public LoadedLogFile(LogEventFile logEventFile, bool alreadyRead = false)
        {
            this.LogEventFile = logEventFile;
            this.AlreadyRead = alreadyRead;
        }
    }
}
