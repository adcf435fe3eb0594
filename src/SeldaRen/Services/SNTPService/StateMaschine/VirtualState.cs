/*
 * Marks the service as virtual and posts its current running config to itself. Each
 * OnRunningConfigChangedEvent then rebuilds the status tree from that event's config, and the
 * state stays VirtualState.
 */
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SeldaRen.Services.SNTPService.StateMaschine
{
  public class VirtualState : AbstractSNTPBaseState
  {
    public override void EnterState()
    {
      Service.OnlineState = OnlineStateEnum.Virtual;
      Context.OnStateMachineEvent(new OnRunningConfigChangedEvent(Service.RunningConfig));
    }

    public AbstractState OnRunningConfigChanged(OnRunningConfigChangedEvent evt)
    {
      Service.StatusRoot = UpdateConfigStateHelper.GenerateUpdatedStatus("lblSNTPClient", evt.Cfg, Service.ConfigState);
      return this;
    }
  }
}
