using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using GalvetoBaseInterface.StateMachine.StateMachineEvents;

namespace SeldaRen.StateMachine
{
    /// <summary>
    /// Terminal state after repeated version failures; only a disconnection leaves it.
    /// </summary>
    public class MaintenanceState : GalvetoSystemBaseState
    {
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public override void EnterState()
        {
            SystemDevice.OnlineState = OnlineStateEnum.MAINTENANCESTATE;
        }
    }
}
