/*
 * State machine event carrying a DixonLogEvent. The event is set once in the constructor, since
 * its setter is private.
 */
using DravaRia.StateMaschine;
using WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol;

namespace DixonBaseInterface.StateMachine.StateMachineEvents
{
    public class OnDixonLogEventEvent : IStateMachineEvent
    {
        public OnDixonLogEventEvent(DixonLogEvent logEvent)
        {
            Event = logEvent;            
        }

        public DixonLogEvent Event { get; private set; }
    }

}
