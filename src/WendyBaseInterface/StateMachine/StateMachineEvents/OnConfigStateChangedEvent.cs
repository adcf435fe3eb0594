using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Carries the new configuration state; the value is fixed at construction and cannot be
    /// changed afterwards.
    /// </summary>
    public class OnConfigStateChangedEvent : IStateMachineEvent
    {
        private ConfigStateEnum _configState;

        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if the configuration state is changed.
        /// </summary>
        public OnConfigStateChangedEvent(ConfigStateEnum configState)
        {
            ConfigState = configState;
        }

        /// <summary>
        /// Read-only from outside because the setter is private; only the constructor assigns it.
        /// </summary>
        public ConfigStateEnum ConfigState
        {
            get
            {
                return _configState;
            }
            private set
            {
                _configState = value;
            }
        }
    }
}
