/*
 * Marks the device as in maintenance on entry and leaves only on disconnection, moving to
 * OfflineState.
 */
using CommonDeviceInterface.Device;
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SyvaTec.StateMachine
{
    public class MaintenanceState : TelterenSystemBaseState
    {

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public override void EnterState()
        {
            SystemDevice.OnlineState = OnlineStateEnum.Maintenance;
        }
    }
}
