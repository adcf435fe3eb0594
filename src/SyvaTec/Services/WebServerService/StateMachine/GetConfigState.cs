/*
 * Fetches the web server configuration container asynchronously on entry and marks the service
 * pending; the callback turns the result into a received or failed event for the state machine. A
 * received config becomes the running config, its status tree is built, and the machine moves on
 * to registering for block changes; a failure or disconnection goes offline.
 */
using System;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using SyvaTec.Services.WebServerService;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SyvaTec.Services.WebServerService.StateMachine
{
    /// <inheritdoc />
    /// <summary>
    /// while in this state a complete configuration container will be received and evaluated
    /// </summary>
    public class GetConfigState : AbstractWebServerBaseState
    {
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnServiceConfigRecvFailed(OnServiceConfigRecvFailedEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnServiceConfigRecv(OnServiceConfigRecvEvent evt)
        {
            Service.RunningConfig = evt.Cfg;
            // A BSON node under "UI" in the config supplies the status tree directly; otherwise a
            // generated status with a header and, when unconfigured, a notification is used.
            if (evt.Cfg is AbstractServiceConfig abstractServiceConfig &&  abstractServiceConfig.ConfigBson.GetElement("UI") is BsonParser.BsonNode node)
            {
                var parser = new WendyBaseInterface.StatusParser.WendyStatusParser();
                Service.StatusRoot = parser.GetStatusTree("root", node.Elements);
                return new RegisterForBlockChangesState();
            }

            Service.StatusRoot = UpdateConfigStateHelper.GenerateUpdatedStatus("lblWebServer",evt.Cfg);

            return new RegisterForBlockChangesState();
        }

        public override void EnterState()
        {
            Service.EnhancedDataExechange.GetContainerAsync(WebServerServiceImpl.WebServerServiceContainer, OnContainerReceived);
            this.Service.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Pending;
        }

        private void OnContainerReceived(Exception ex, AtgContainer container)
        {
            if (ex != null)
            {
                // Errors are not thrown from the callback but reported as an event, so the state
                // machine decides the next state.
                Context.OnStateMachineEvent(new OnServiceConfigRecvFailedEvent(ex));
                return;
            }

            var evt = new OnServiceConfigRecvEvent(AbstractServiceConfig.CreateServiceConfig(container, global::SyvaTec.Services.WebServerService.WebServerServiceImpl.ServiceName));
            Context.OnStateMachineEvent(evt);
        }
    }
}
