namespace SyvaTec.Services.SystemLog.SystemLogExtensionExtended;

/// <summary>
/// Where log entries are read from: a file, an archive, a live stream or the device's syslog.
/// </summary>
public enum LogSource {
    LogFile,
    ZipFile,
    Live,
    DeviceSyslog
}
