using DravaRia.StateMaschine;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Payload-free marker event; its type alone tells the state machine the registration
    /// succeeded.
    /// </summary>
    public class OnContainerChangedRegisteredEvent : IStateMachineEvent
    {
        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if the container change is registered successfully.
        /// </summary>
        public OnContainerChangedRegisteredEvent()
        {
        }
    }
}
