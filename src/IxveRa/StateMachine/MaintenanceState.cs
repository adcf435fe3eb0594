/*
 * Holds the device in maintenance mode, which config loading enters after repeated receive
 * failures, and goes offline when the connection drops.
 */
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace IxveRa.StateMachine
{
    public class MaintenanceState : WendyComCardBaseState
    {
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public override void EnterState()
        {
            Device.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Maintenance;
        }
    }
}
