/*
 * Pairs a LogEventFile with an AlreadyRead flag; the constructor leaves the flag false unless the
 * caller passes true.
 */
namespace SyvaTec.Services.SystemLog.SystemLogExtensionExtended
{
    public class LoadedLogFile
    {
        public bool AlreadyRead { get; set; }

        public LogEventFile LogEventFile { get; set; }

        public LoadedLogFile(LogEventFile logEventFile, bool alreadyRead = false)
        {
            LogEventFile = logEventFile;
            AlreadyRead  = alreadyRead;
        }
    }
}
