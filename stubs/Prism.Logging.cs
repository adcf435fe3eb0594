// Stand-in for Prism.Logging (Prism's logging abstractions, not served here): the interfaces and the
// level that the program's Log4NetLogger implements.
using System;
using System.Collections.Generic;

namespace Prism.Logging
{
    public enum Level
    {
        Emergency,
        Alert,
        Critical,
        Error,
        Warning,
        Notice,
        Information,
        Debug
    }

    public interface ILogger
    {
        void Log(string message, IDictionary<string, string> properties);
    }

    public interface IAnalyticsService
    {
        void TrackEvent(string name, IDictionary<string, string> properties);
    }

    public interface ICrashesService
    {
        void Report(Exception ex, IDictionary<string, string> properties);
    }
}
