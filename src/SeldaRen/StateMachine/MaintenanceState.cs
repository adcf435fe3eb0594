/*
 * Entering this state marks the device as being in maintenance, and a disconnection leads back to
 * the offline state.
 */
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SeldaRen.StateMachine
{
    public class MaintenanceState : WendySystemBaseState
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
