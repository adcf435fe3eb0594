/*
 * Puts the audit-log service into the virtual online state and replays its running config through
 * OnRunningConfigChanged. That handler rebuilds StatusRoot from the config and stays in this
 * state.
 */
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using DravaRia.StateMaschine;

namespace SyvaTec.Services.AuditLogService.StateMachine
{
    internal class VirtualState :
        AbstractAuditLogBaseState
    {
        public override void EnterState()
        {
            Service.OnlineState = OnlineStateEnum.Virtual;
            Context.OnStateMachineEvent(new OnRunningConfigChangedEvent(Service.RunningConfig));
        }

        public AbstractState OnRunningConfigChanged(OnRunningConfigChangedEvent evt)
        {
            Service.StatusRoot = UpdateConfigStateHelper.GenerateUpdatedStatus("lblAuditLog", evt.Cfg);
            return this;
        }
    }
}
