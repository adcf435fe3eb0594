using System;
using DravaRia.StateMaschine;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Carries when the update was requested, as supplied by the caller; nothing here converts it.
    /// </summary>
    public class OnUpdateRequestedEvent : IStateMachineEvent
    {
        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if a update of all device relevant GUI element is sucessfully requested.
        /// </summary>
        /// <param name="time">The time when the update was requested.</param>
        public OnUpdateRequestedEvent(DateTime time)
        {
            Time = time;
        }

        /// <summary>
        /// Set once in the constructor; the kind of the given DateTime, local or UTC, is kept
        /// unchanged.
        /// </summary>
        public DateTime Time { get; private set; }
    }
}
