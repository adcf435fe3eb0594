/*
 * Disconnected state of the OPC service: entering it clears the service socket and marks it
 * Offline, and a connection event starts a config load through GetConfigState.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SeldaRen.Services.OPCService.Common.StateMachine
{
    public class OfflineState : AbstractOPCBaseState
    {
        // IStateMachineEvent handler
        public AbstractState OnConnection(OnConnectionEvent evt)
        {
            return new GetConfigState();
        }

        // enter/leave logic of State
        public override void EnterState()
        {
            Service.AtgSocket = null;
            Service.OnlineState = OnlineStateEnum.Offline;
        }
    }
}
