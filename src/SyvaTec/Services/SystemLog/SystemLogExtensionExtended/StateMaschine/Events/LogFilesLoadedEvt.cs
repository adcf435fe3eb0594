/*
 * Events that a system-log state machine receives when loading log files ends: one carries the
 * loaded items, the other carries the exception that made loading fail.
 */
using System;
using System.Collections.Generic;
using DravaRia.StateMaschine;
using SeldaRen.Services.SystemLog.SystemLogExtensionExtended;

namespace SyvaTec.Services.SystemLog.SystemLogExtensionExtended.StateMaschine.Events
{
    public class LogFilesLoadedEvt : IStateMachineEvent
    {
        public IEnumerable<SystemLogItemExtended> LogItems { get; }

        public LogFilesLoadedEvt(IEnumerable<SystemLogItemExtended> logItems)
        {
            LogItems = logItems;
        }
    }
    
    public class LogFilesLoadFailedEvt : IStateMachineEvent
    {
        public Exception Exception { get; }

        public LogFilesLoadFailedEvt(Exception ex)
        {
            Exception = ex;
        }
    }
}
