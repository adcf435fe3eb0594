using DravaRia.StateMaschine;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Payload-free marker event; carrying no data, it relies on the state machine acting on its
    /// type.
    /// </summary>
    public class OnConnectionEvent : IStateMachineEvent
    {
        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if connection to device is established.
        /// </summary>
        public OnConnectionEvent()
        {
        }
    }
}
