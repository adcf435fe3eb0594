using System;
using DravaRia.StateMaschine;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Failure event that keeps which event type failed together with the exception that caused it.
    /// </summary>
    public class OnEventsRegisterFailedEvent : IStateMachineEvent
    {
        /// <summary>
        /// Stored as given; nothing here checks for null, so handlers should not assume an
        /// exception is present.
        /// </summary>
        public Exception OccurredException { get; }

        public EventTypes Type { get; }

        /// <summary>
        /// Fires if the registration of events failed.
        /// </summary>
        /// <param name="type">Event type.</param>
        /// <param name="ex">Exception.</param>
        public OnEventsRegisterFailedEvent(EventTypes type, Exception ex)
        {
            Type = type;
            OccurredException = ex;
        }
    }
}
