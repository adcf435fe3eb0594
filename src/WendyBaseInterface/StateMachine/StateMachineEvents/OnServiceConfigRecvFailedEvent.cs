using DravaRia.StateMaschine;
using System;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Failure event keeping the exception from the service config reception for handlers to
    /// inspect.
    /// </summary>
    public class OnServiceConfigRecvFailedEvent : IStateMachineEvent
    {
        private Exception _ex;

        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if the reception of service config ended with an exception.
        /// </summary>
        /// <param name="ex">The exception that occured.</param>
        public OnServiceConfigRecvFailedEvent(Exception ex)
        {
            Ex = ex;
        }

        /// <summary>
        /// Set only through the constructor; no null check, so a null exception is passed on
        /// unchanged.
        /// </summary>
        public Exception Ex
        {
            get
            {
                return _ex;
            }
            private set
            {
                _ex = value;
            }
        }
    }
}
