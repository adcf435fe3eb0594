/*
 * Handles the virtual state of the web server service, marking it virtual and building its status
 * root from configuration alone.
 */
using DravaRia;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using WendyBaseInterface.Config;

namespace SyvaTec.Services.WebServerService.StateMachine
{
    internal class VirtualState : AbstractWebServerBaseState
    {
        public override void EnterState()
        {
            Service.OnlineState = OnlineStateEnum.Virtual;
            // Raising the event routes the current running config through OnRunningConfigChanged,
            // so entering builds the initial status.
            Context.OnStateMachineEvent(new OnRunningConfigChangedEvent(Service.RunningConfig));
        }

        public AbstractState OnRunningConfigChanged(OnRunningConfigChangedEvent evt)
        {
            Service.StatusRoot = UpdateConfigStateHelper.GenerateUpdatedStatus("lblWebServer", evt.Cfg, null, false);
            return this;
        }
    }
}
