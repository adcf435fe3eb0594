using DravaRia.StateMaschine;
using System.Linq;
using WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Wraps one log entry from the device; only the constructor assigns it.
    /// </summary>
    public class OnLogEventEvent : IStateMachineEvent
    {
        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if a Event has been received from the device.
        /// </summary>
        /// <param name="logEvent">The log event received.</param>
        public OnLogEventEvent(WendyLogEvent logEvent)
        {
            Event = logEvent;
        }

        public WendyLogEvent Event { get; private set; }
    }
}
