using DravaRia.StateMaschine;
using WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol;


namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Wraps a streaming notification from the device so it can pass through the state machine.
    /// </summary>
    public class OnDataStreamingEvent : IStateMachineEvent
    {
        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if the there data streaming signals are sent.
        /// </summary>
        /// <param name="_cardEvent">Event that occurred.</param>
        public OnDataStreamingEvent(DataStreamingEvent _cardEvent)
        {
            CardEvent = _cardEvent;
        }

        /// <summary>
        /// Assigned once in the constructor; the private setter keeps handlers from swapping the
        /// wrapped event.
        /// </summary>
        public DataStreamingEvent CardEvent { get; private set; }
    }
}
