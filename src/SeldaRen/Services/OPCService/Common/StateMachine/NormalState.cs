/*
 * Online state of the OPC service: entering it marks the service Online, and it stays here until
 * the loaded configuration is invalidated. A disconnection goes to OfflineState. A config send,
 * removal of the service config block, or a change to that block with a different revision goes to
 * GetConfigState to reload.
 */
using System;
using System.Linq;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SeldaRen.Services.OPCService.Common.StateMachine
{
    public class NormalState : AbstractOPCBaseState
    {

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnConfigSend(OnConfigSendEvent evt)
        {
            return new GetConfigState();
        }

        // enter/leave logic of State
        public override void EnterState()
        {
            Service.OnlineState = OnlineStateEnum.Online;
        }

        public override AbstractState OnBlockChanged(OnBlockChangedEvent evt)
        {
            var block = evt.Block;

            // Only the service config block is checked, by component and index. A missing running
            // config forces a reload, while an equal revision, for example 4 in both, falls
            // through to the base status update and stays in NormalState.
            if ((block.ComponentAddr == serviceConfigBlockAddr.Component) && (block.Index == serviceConfigBlockAddr.Index))
            {
                if ((Service?.RunningConfig == null) ||
                   (Service.RunningConfig.ConfigContainer.GetBlock<PelraVia.GeneratedCode.NetworkServiceCfg>(serviceConfigBlockAddr).Revision != block.Revision))
                    return new GetConfigState();
            }

            return base.OnBlockChanged(evt);
        }

        public AbstractState OnBlockRemoved(OnBlockRemovedEvent evt)
        {
            if ((evt.Component == serviceConfigBlockAddr.Component) && (evt.Index == serviceConfigBlockAddr.Index))
                return new GetConfigState();
            return this;
        }

    }
}
