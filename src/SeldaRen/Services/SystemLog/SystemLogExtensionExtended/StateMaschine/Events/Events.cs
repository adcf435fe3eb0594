using DravaRia.StateMaschine;
using System;
using System.Collections.Generic;

namespace SeldaRen.Services.SystemLog.SystemLogExtensionExtended.StateMaschine.Events
{
    /// <summary>
    /// Event that is raised when the log files were loaded successfully
    /// </summary>
    public class LogFilesLoadedEvt : IStateMachineEvent
    {
        /// <summary>
        /// The sequence is stored as given and never enumerated here, so a lazy query runs again
        /// each time a consumer enumerates it.
        /// </summary>
        public LogFilesLoadedEvt(IEnumerable<SystemLogItemExtended> logItems)
        {
            LogItems = logItems;
        }

        /// <summary>
        /// The loaded log items
        /// </summary>
        public IEnumerable<SystemLogItemExtended> LogItems { get; }
    }

    /// <summary>
    /// Event that is raised when it was not possible to load the log files
    /// </summary>
    public class LogFilesLoadFailedEvt : IStateMachineEvent
    {
        /// <summary>
        /// The exception is stored as passed, and nothing here checks it for null.
        /// </summary>
        public LogFilesLoadFailedEvt(Exception ex)
        {
            Exception = ex;
        }

        /// <summary>
        /// Exception that happend during loading operation
        /// </summary>
        public Exception Exception { get; }
    }
}
