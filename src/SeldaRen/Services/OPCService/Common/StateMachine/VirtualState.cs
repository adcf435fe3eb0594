/*
 * Runs the service with no device connection: entering this state marks it Virtual and builds the
 * status tree from the running configuration. Each later running-config change rebuilds the tree
 * and stays in this state.
 */
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace SeldaRen.Services.OPCService.Common.StateMachine
{
    public class VirtualState : AbstractOPCBaseState
    {
        public override void EnterState()
        {
            Service.OnlineState = OnlineStateEnum.Virtual;
            // Raising the event at once makes OnRunningConfigChanged build the tree from the
            // current config.
            Context.OnStateMachineEvent(new OnRunningConfigChangedEvent(Service.RunningConfig));
        }
        public AbstractState OnRunningConfigChanged(OnRunningConfigChangedEvent evt)
        {
            Service.StatusRoot = UpdateConfigStateHelper.GenerateUpdatedStatus("lblOpcService", evt.Cfg, Service.ConfigState);
            return this;
        }
    }
}
