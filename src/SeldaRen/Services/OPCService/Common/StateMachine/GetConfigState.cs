/*
 * Loads the OPC service's configuration and builds the status tree shown for it. EnterState asks
 * for container 1 asynchronously and marks the service Pending. The callback turns the result into
 * a failure event or a received event posted to the state machine. A failed receive or a
 * disconnection leads to OfflineState, and a received config, even a null one, leads to
 * RegisterForBlockChangesState.
 */
using System;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using GenericUIModule.ViewModels;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace SeldaRen.Services.OPCService.Common.StateMachine
{
    public class GetConfigState : AbstractOPCBaseState
    {
        // IStateMachineEvent handler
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
            // remember config (null is receiving failed)
            Service.RunningConfig = evt.Cfg;

            // If the config BSON has a UI element, it yields the status tree directly; otherwise,
            // including when Cfg is null, the helper below builds one from the config and
            // ConfigState.
            if (evt.Cfg != null)
            {
                var statParser = new WendyStatusParser();
                BsonParser.BsonNode statusElement = evt.Cfg.ConfigBson.GetElement("UI") as BsonParser.BsonNode;
                if (statusElement != null)
                {
                    Service.StatusRoot = statParser.GetStatusTree("root", statusElement.Elements);
                    return new RegisterForBlockChangesState();
                }
            }

            Service.StatusRoot = UpdateConfigStateHelper.GenerateUpdatedStatus("lblOpcService", evt.Cfg, Service.ConfigState);

            return new RegisterForBlockChangesState();
        }

        // enter/leave logic of State
        public override void EnterState()
        {
            Service.EnhancedDataExechange.GetContainerAsync(1, OnContainerReceived);
            Service.OnlineState = OnlineStateEnum.Pending;
        }
        private void OnContainerReceived(Exception ex, AtgContainer container)
        {
            if (ex != null)
            {
                Context.OnStateMachineEvent(new OnServiceConfigRecvFailedEvent(ex));
                return;
            }
            // The created config is passed on as the event's Cfg, and OnServiceConfigRecv also
            // handles a null value.
            var evt = new OnServiceConfigRecvEvent(AbstractServiceConfig.CreateServiceConfig(container, "OPCService"));
            Context.OnStateMachineEvent(evt);
        }
    }
}
