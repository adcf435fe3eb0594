/*
 * State for a device that has no real connection. Entering it marks the device Offline, and update
 * requests keep the machine in this state.
 */
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SyvaTec.StateMachine
{
    public class VirtualState : TelterenSystemBaseState
    {
        public override void EnterState()
        {
             base.SystemDevice.OnlineState = OnlineStateEnum.Offline;
        }

        /// <summary>
        /// Update requests are accepted and ignored.
        /// </summary>
        public AbstractState OnUpdateRequested(OnUpdateRequestedEvent evt)
        {
            return this;
        }
    }
}
