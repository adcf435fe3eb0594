namespace SyvaTec.Services.SystemLog.SystemLogExtensionExtended;

/// <summary>
/// Where log entries are read from: a file, an archive or a live stream.
/// </summary>
public enum LogSource {
    LogFile,
    ZipFile,
    Live
}
