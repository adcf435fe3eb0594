/*
 * State with no connection: entering it drops the service's socket and marks it offline, and a
 * connection event starts a fresh config fetch through GetConfigState.
 */
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using DravaRia.StateMaschine;

namespace SyvaTec.Services.WebServerService.StateMachine
{
    /// <summary>
    /// Represents the offlinestate where no connection has been found
    /// </summary>
    public class OfflineState : AbstractWebServerBaseState
    {
        public AbstractState OnConnection(OnConnectionEvent evt)
        {
            return new GetConfigState();
        }


        public override void EnterState()
        {
            this.Service.AtgSocket = null;
            this.Service.OnlineState = OnlineStateEnum.Offline;
        }
    }

}
