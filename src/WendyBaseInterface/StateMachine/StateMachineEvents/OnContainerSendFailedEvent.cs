/*
 * Event signalling that sending a container failed, carrying the exception that was raised.
 */
using DravaRia.StateMaschine;
using System;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    public class OnContainerSendFailedEvent : IStateMachineEvent
    {
        private Exception _occurredException;

        /// <summary>
        /// The parameter shadows the field of the same name, so the value must be stored through
        /// the property, as it is here.
        /// </summary>
        public OnContainerSendFailedEvent(Exception _occurredException)
        {
            this.OccurredException = _occurredException;
        }

        public Exception OccurredException
        {
            get { return _occurredException; }
            private set { _occurredException = value; }
        }

    }
}
