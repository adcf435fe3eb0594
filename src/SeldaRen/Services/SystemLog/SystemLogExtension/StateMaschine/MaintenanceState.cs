/*
 * State for a connection that needs maintenance: entering it flags the extension as
 * OnlineNeedsMaintenance, and a disconnection moves to the offline state.
 */
using WendyBaseInterface.StateMachine.StateMachineEvents;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.LogMessages;
using System.ComponentModel.Composition;

namespace SeldaRen.Services.SystemLog.SystemLogExtension.StateMaschine
{
    public class MaintenanceState : AbstractSystemLogBaseState
    {
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public override void EnterState()
        {
            Service.State = StateEnum.OnlineNeedsMaintenance;
        }
    }
}
