using DravaRia.StateMaschine;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Payload-free marker event; its type alone tells the state machine to wait for the
    /// disconnect.
    /// </summary>
    public class OnWaitDisconnectionEvent : IStateMachineEvent
    {
        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if the station start waiting for a disconnection.
        /// </summary>
        public OnWaitDisconnectionEvent()
        {
        }
    }
}
