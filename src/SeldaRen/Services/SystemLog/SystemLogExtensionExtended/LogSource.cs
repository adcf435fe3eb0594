/*
 * Names the place system log data is read from: a log file, a zip file, or live.
 */
using System.IO.Compression;
using System.Windows;
using CommonDAVFramework;
using CommonDAVFramework.Attributes;
using SeldaRen.Services.SystemLog;


namespace SeldaRen.Services.SystemLog.SystemLogExtensionExtended
{
    public enum LogSource
    {
        LogFile,
        ZipFile,
        Live
    }
}
