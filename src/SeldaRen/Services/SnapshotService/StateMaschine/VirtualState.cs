/*
 * Puts the service in virtual mode and at once raises a running-config-changed event with the
 * current config; its handler rebuilds StatusRoot and stays in this state, as it does for any
 * later such event.
 */
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SeldaRen.Services.SnapshotService.StateMaschine
{
    public class VirtualState : AbstractSnapshotBaseState
    {
        public override void EnterState()
        {
            Service.OnlineState = OnlineStateEnum.Virtual;


            this.Context.OnStateMachineEvent(new OnRunningConfigChangedEvent(Service.RunningConfig));
        }

        public AbstractState OnRunningConfigChanged(OnRunningConfigChangedEvent evt)
        {
            Service.StatusRoot = UpdateConfigStateHelper.GenerateUpdatedStatus("lblSnapshotService", evt.Cfg, Service.ConfigState);
            return this;
        }
    }
}
