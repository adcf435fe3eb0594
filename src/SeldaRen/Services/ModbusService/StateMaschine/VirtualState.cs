/*
 * State for a virtual key. Entering it marks the service virtual and raises a config-changed event
 * with the current running config, so the status tree is generated at once. Later config changes
 * regenerate the tree without leaving the state.
 */
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using CommonDeviceInterface.Device;
using WendyBaseInterface;

namespace SeldaRen.Services.ModbusService.StateMaschine
{
  public class VirtualState : AbstractModbusBaseState
  {
    public override void EnterState()
    {
      Service.OnlineState = OnlineStateEnum.Virtual;
      this.Context.OnStateMachineEvent(new OnRunningConfigChangedEvent(Service.RunningConfig));
    }

    public AbstractState OnRunningConfigChanged(OnRunningConfigChangedEvent evt)
    {
      Service.StatusRoot = UpdateConfigStateHelper.GenerateUpdatedStatus("lblModbusService", evt.Cfg, Service.ConfigState);
      return this;
    }

  }
}
