/*
 * Event that reports that receiving a file part failed, carrying the exception that caused the
 * failure.
 */
using DravaRia.StateMaschine;
using System;

namespace SyvaTec.SdCardEvents
{
    public class FilePartReceivedFailedEvt : IStateMachineEvent
    {
        public FilePartReceivedFailedEvt(Exception ex)
        {
            Exception = ex;
        }

        public Exception Exception { get; }
    }
}
