/*
 * A state machine event carrying one exception. The constructor stores it without checking, so
 * null is kept as is, and it is read-only afterwards.
 */
using DravaRia.StateMaschine;
using System;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    public class OnRackInfoReceivedFailedEvent : IStateMachineEvent
    {
        public Exception OccurredException { get; }

        public OnRackInfoReceivedFailedEvent(Exception ex)
        {
            OccurredException = ex;
        }
    }
}
