/*
 * Event that reports a failed file list request to the state machine, carrying the exception that
 * caused it.
 */
using DravaRia.StateMaschine;
using System;

namespace SyvaTec.SdCardEvents
{
    public class FileListReceivedFailedEvt : IStateMachineEvent
    {
        public FileListReceivedFailedEvt(Exception ex)
        {
            Exception = ex;
        }

        public Exception Exception { get; }
    }
}
