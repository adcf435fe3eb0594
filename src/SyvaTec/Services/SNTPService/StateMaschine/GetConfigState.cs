/*
 * Reads the device's config container asynchronously on entry, marks the service Pending and turns
 * the socket callback into a state machine event. A received config becomes RunningConfig and a
 * status tree, after which the machine moves on to RegisterForBlockChangesState. A failed read or
 * a disconnect sends it to OfflineState.
 */
using System;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using SyvaTec.Services.SNTPService.StateMaschine;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace SyvaTec.Services.SNTPService.StateMaschine
{
    public class GetConfigState : AbstractSNTPBaseState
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
            // Assigned even when Cfg is null, which clears any earlier config.
            Service.RunningConfig = evt.Cfg;
            
            if (evt.Cfg != null)
            {
                var parser = new WendyStatusParser();
                // When the config carries a UI BSON node, the status tree is parsed from its
                // elements; otherwise, or when Cfg is null, UpdateConfigStateHelper builds the
                // tree.
                if (evt.Cfg.ConfigBson.GetElement("UI") is BsonParser.BsonNode ui)
                {
                    Service.StatusRoot = parser.GetStatusTree("root", ui.Elements);
                    return new RegisterForBlockChangesState();
                }  
            }
            
            Service.StatusRoot = UpdateConfigStateHelper.GenerateUpdatedStatus("lblSNTPClient", evt.Cfg);
            return new RegisterForBlockChangesState();
        }
        
        public override void EnterState()
        {
            Service.EnhancedDataExechange.GetContainerAsync(GarnoTor.ComCardProContainerIDs.ConfigContainer, OnContainerReceived);
            Service.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Pending;
        }

        /// <summary>
        /// Results are posted as events, so the success or failure handlers above run on the state
        /// machine thread.
        /// </summary>
        private void OnContainerReceived(Exception ex, AtgContainer container)
        {
            // this method is executed in the thread of the Atg_Socket, outside the statemachine thread. 
            // please avoid to get properties of meta data helper or other properties of the service context
            // do not handle blocks in this thread
            if (ex != null)
            {
                Context.OnStateMachineEvent(new OnServiceConfigRecvFailedEvent(ex));
            }
            else
            {
                var evt = new OnServiceConfigRecvEvent(AbstractServiceConfig.CreateServiceConfig(container, SNTPServiceImpl.ServiceName));
                Context.OnStateMachineEvent(evt);
            }
        }
    }
}
