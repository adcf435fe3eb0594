using DravaRia.StateMaschine;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Payload-free marker event; the state machine switches on its type alone.
    /// </summary>
    public class OnDisconnectionEvent : IStateMachineEvent
    {
        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if the connection to the device is lost.
        /// </summary>
        public OnDisconnectionEvent()
        {
        }
    }
}
