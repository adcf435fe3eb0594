/*
 * Waits for a connection and then reloads the config through GetConfigState; on entry it clears
 * the socket and marks the service Offline.
 */
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using DravaRia.StateMaschine;

namespace SyvaTec.Services.AuditLogService.StateMachine
{
  internal class OfflineState : AbstractAuditLogBaseState
  {
    public AbstractState OnConnection(OnConnectionEvent evt)
    {
      return new GetConfigState();
    }

    public override void EnterState()
    {
      // Guarded because this state is also the error state and may be entered without a service in
      // the context.
      if (Service != null) {
        Service.AtgSocket = null;
        Service.OnlineState = OnlineStateEnum.Offline;
      }
    }
  }
}
