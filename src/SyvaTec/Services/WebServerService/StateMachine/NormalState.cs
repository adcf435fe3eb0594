/*
 * Online state of the web server service: entering it marks the service online, and it watches the
 * web server configuration block. A changed revision of that block, its removal or a sent config
 * leads back to GetConfigState to reload; disconnection goes offline; other block changes are
 * passed to the status tree.
 */
using System;
using System.Linq;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using RalveZo;
using SyvaTec.Services.WebServerService;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using CommonUIInterface.UiTaskHandler;

namespace SyvaTec.Services.WebServerService.StateMachine
{
    /// <summary>
    /// Main state, whileing in this state Partner components are monitored for changes
    /// </summary>
    class NormalState : AbstractWebServerBaseState
    {
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnConfigSend(OnConfigSendEvent evt)
        {
            return new GetConfigState();
        }

        public override void EnterState()
        {
            this.Service.OnlineState = OnlineStateEnum.Online;
        }

        public override AbstractState OnBlockChanged(OnBlockChangedEvent evt)
        {
            var blk = evt.Block;
            if (blk.ComponentAddr == TelterenComCardAddress.WebServerConfig.Component
                && blk.Index == TelterenComCardAddress.WebServerConfig.Index)
            {

                // If the running config or its block is missing, the null revision differs from
                // the block's, so the config is fetched again; stored revision 3 with incoming 4
                // also refetches, while equal revisions fall through to the status update.
                if (Service?.RunningConfig?.ConfigContainer?.GetBlock<WebServerCfg>(TelterenComCardAddress.WebServerConfig)?.Revision != blk.Revision)
                {
                    return new GetConfigState();
                }
            }

            return base.OnBlockChanged(evt);
        }
        public AbstractState OnBlockRemoved(OnBlockRemovedEvent evt)
        {
            if (evt.Component == TelterenComCardAddress.WebServerConfig.Component
                && evt.Index == TelterenComCardAddress.WebServerConfig.Index)
            {
                return new GetConfigState();
            }
            return this;
        }
    }
}
