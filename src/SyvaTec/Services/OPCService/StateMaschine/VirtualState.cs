/*
 * Marks the service Virtual and immediately raises a running-config-changed event. Its handler
 * rebuilds StatusRoot from that config and stays in this state.
 */
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SyvaTec.Services.OPCService.StateMaschine
{
	public class VirtualState : AbstractOPCBaseState
	{
		public override void EnterState()
		{
			Service.OnlineState = OnlineStateEnum.Virtual;
			Context.OnStateMachineEvent(new OnRunningConfigChangedEvent(Service.RunningConfig));
		}

		public AbstractState OnRunningConfigChanged(OnRunningConfigChangedEvent evt)
		{
			Service.StatusRoot = UpdateConfigStateHelper.GenerateUpdatedStatus("lblOpcService", evt.Cfg);
			return this;
		}
	}
}
