using System;
using DravaRia.StateMaschine;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Failure event keeping the exception raised while receiving card info.
    /// </summary>
    public class OnCardInfoReceivedFailedEvent : IStateMachineEvent
    {
        private Exception _exception;

        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if the card info reception failed.
        /// </summary>
        public OnCardInfoReceivedFailedEvent(Exception exception)
        {
            Exception = exception;
        }

        /// <summary>
        /// Named like its type, System.Exception; assigned only through the constructor and may be
        /// null.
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
