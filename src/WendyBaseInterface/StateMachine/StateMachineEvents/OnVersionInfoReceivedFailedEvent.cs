using DravaRia.StateMaschine;
using System;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Failure event keeping the exception from receiving the version info.
    /// </summary>
    public class OnVersionInfoReceivedFailedEvent : IStateMachineEvent
    {
        private Exception _exception;

        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if the reception of the version info failed with an exception.
        /// </summary>
        public OnVersionInfoReceivedFailedEvent(Exception exception)
        {
            Exception = exception;
        }

        /// <summary>
        /// Assigned only through the constructor; nothing here checks it, so handlers should allow
        /// for null.
        /// </summary>
        public Exception Exception
        {
            get
            {
                return _exception;
            }
            private set
            {
                _exception = value;
            }
        }
    }
}
