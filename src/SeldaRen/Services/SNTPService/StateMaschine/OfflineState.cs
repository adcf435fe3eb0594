/*
 * Clears the service's socket and marks it offline. The next connection event starts reading the
 * config again.
 */
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SeldaRen.Services.SNTPService.StateMaschine
{
  public class OfflineState : AbstractSNTPBaseState
  {
    public AbstractState OnConnection(OnConnectionEvent evt)
    {
      return new GetConfigState();
    }

    public override void EnterState()
    {
      Service.AtgSocket = null;
      Service.OnlineState = OnlineStateEnum.Offline;
    }
  }
}
