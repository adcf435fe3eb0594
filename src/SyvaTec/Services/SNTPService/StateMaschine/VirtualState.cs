/*
 * Runs the SNTP service without a device. Entering sets OnlineState to Virtual and posts the
 * running config as a change event. Each OnRunningConfigChangedEvent rebuilds StatusRoot from that
 * config, and the state stays the same.
 */
using WendyBaseInterface.StateMachine.StateMachineEvents;
using DravaRia.StateMaschine;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Device;

namespace SyvaTec.Services.SNTPService.StateMaschine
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
            Service.StatusRoot =
                UpdateConfigStateHelper.GenerateUpdatedStatus(
                        "lblSNTPClient",
                        evt.Cfg,
                        null,
                        false);

            return this;
        }
    }

    
}
