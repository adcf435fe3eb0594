/*
 * Wraps an EventTypes value as a state-machine event, set by the constructor.
 */
using DravaRia.StateMaschine;
using System;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    public class OnEventsRegisteredEvent : IStateMachineEvent
    {

        EventTypes type;

        public OnEventsRegisteredEvent(EventTypes type)
        {
            this.type = type;
        }

        /// <summary>
        /// There is only a getter, so the type cannot change once the event is built.
        /// </summary>
        public EventTypes Type
        {
            get
            {
                return type;
            }
        }
    }
}
