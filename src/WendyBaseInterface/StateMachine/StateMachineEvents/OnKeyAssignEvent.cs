using DravaRia.StateMaschine;
using CommonDeviceInterfaces.Device;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Carries the assigned device key; the private setter means only the constructor sets it.
    /// </summary>
    public class OnKeyAssignEvent : IStateMachineEvent
    {
        private IDeviceKey _key;

        /// <summary>
        /// Stored as passed in; the same key instance is shared with whoever created the event.
        /// </summary>
        public IDeviceKey Key
        {
            get
            {
                return _key;
            }
            private set
            {
                _key = value;
            }
        }

        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if the device key has been assigned successfully.
        /// </summary>
        /// <param name="key">The assigned key.</param>
        public OnKeyAssignEvent(IDeviceKey key)
        {
            Key = key;
        }
    }
}
