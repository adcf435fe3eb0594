using DravaRia.StateMaschine;
using System.Linq;
using WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Wraps one system event from the device; the constructor parameter shares the field's name.
    /// </summary>
    public class OnSystemEventEvent : IStateMachineEvent
    {
        private WendyEvent _event;

        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if a event has been received from the device.
        /// </summary>
        /// <param name="_event">The received event</param>
        public OnSystemEventEvent(WendyEvent _event)
        {
            // This assigns through the property; the bare name refers to the parameter, which
            // hides the field.
            Event = _event;
        }

        public WendyEvent Event
        {
            get
            {
                return _event;
            }
            private set
            {
                _event = value;
            }
        }
    }
}
