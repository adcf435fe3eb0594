using DravaRia.StateMaschine;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Payload-free marker event; receiving its type is the whole signal that the config went out.
    /// </summary>
    public class OnConfigSendEvent : IStateMachineEvent
    {
        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if the config has been sent to the device.
        /// </summary>
        public OnConfigSendEvent()
        {
        }
    }
}
