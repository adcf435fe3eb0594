using DravaRia.StateMaschine;
using CommonDeviceInterfaces.Device;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Carries the running config after a change; the public setter lets handlers replace it.
    /// </summary>
    public class OnRunningConfigChangedEvent : IStateMachineEvent
    {
        private IDeviceConfig _cfg;

        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if the running config has been changed.
        /// </summary>
        /// <param name="cfg">The updated config.</param>
        public OnRunningConfigChangedEvent(IDeviceConfig cfg)
        {
            Cfg = cfg;
        }

        public IDeviceConfig Cfg
        {
            get
            {
                return _cfg;
            }
            // Public, unlike the other events' setters, so any holder of the event can replace the
            // config.
            set
            {
                _cfg = value;
            }
        }
    }
}
