/*
 * Severity levels for the system log, spaced by 10 from Off at 0 to Fatal at 50, so they compare
 * in numeric order. Each member has a resource key for its display name.
 */
using CommonDAVFramework.Attributes;

namespace SyvaTec.Services.SystemLog;

[EnumItemDisplayName(SysLogLevel.Off, "lblSeverityOff")]
[EnumItemDisplayName(SysLogLevel.Debug, "lblDebug")]
[EnumItemDisplayName(SysLogLevel.Info, "lblInfo")]
[EnumItemDisplayName(SysLogLevel.Warning, "lblWarning")]
[EnumItemDisplayName(SysLogLevel.Error, "lblError")]
[EnumItemDisplayName(SysLogLevel.Fatal, "lblFatal")]
public enum SysLogLevel {
    Off = 0,
    Debug = 10,
    Info = 20,
    Warning = 30,
    Error = 40,
    Fatal = 50
}
