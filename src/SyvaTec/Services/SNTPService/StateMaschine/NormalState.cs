/*
 * Steady state of the SNTP service: it marks the service Normal on entry and returns to
 * OfflineState on disconnect. It re-reads the config through GetConfigState after a config send,
 * or when the config block at component 11, index 17 changes revision or is removed. All other
 * block changes go to the base handler.
 */
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SyvaTec.Services.SNTPService.StateMaschine
{
    public class NormalState : AbstractSNTPBaseState
    {
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnConfigSend(OnConfigSendEvent evt)
        {
            return new GetConfigState();
        }
        
        public override AbstractState OnBlockChanged(OnBlockChangedEvent evt)
        {
            var receivedBlock = evt.Block;
            if (receivedBlock.ComponentAddr == serviceConfigBlockAddr.Component &&
                receivedBlock.Index == serviceConfigBlockAddr.Index)
            {
                //if the block is the config block and we do not be aware of this block
                if (Service?.RunningConfig == null ||
                    Service.RunningConfig.ConfigContainer.GetBlock<SNTPCfg>(serviceConfigBlockAddr).Revision != receivedBlock.Revision)
                {
                    //go to get config state
                    return new GetConfigState();
                }
            }

            return base.OnBlockChanged(evt);
        }

        public AbstractState OnBlockRemoved(OnBlockRemovedEvent evt)
        {
            if (evt.Component == serviceConfigBlockAddr.Component &&
                evt.Index == serviceConfigBlockAddr.Index)
            {
                return new GetConfigState();
            }

            return this;
        }

        public override void EnterState() => Service.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Normal;

        /// <summary>
        /// Update ticks are accepted without any action.
        /// </summary>
        public AbstractState OnUpdateRequested(OnUpdateRequestedEvent evt) => this;
    }
}
