using DravaRia.StateMaschine;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Payload-free marker event; unlike other failure events it carries no exception to inspect.
    /// </summary>
    public class OnContainerChangedRegisteredFailedEvent : IStateMachineEvent
    {
        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if the container change registration failed.
        /// </summary>
        public OnContainerChangedRegisteredFailedEvent()
        {
        }
    }
}
