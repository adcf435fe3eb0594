/*
 * Runs the configuration step of the card's connection state machine: on entry it marks the device
 * as connecting and asks for the config container asynchronously, and the callback turns the
 * answer into a received or failed event raised on the state's context. A received config is
 * stored on the device, its status metadata plus two GUI flags become the status tree, and the
 * machine moves on to registering for block changes. A failed receipt is logged and requested
 * again until the failure count passes 10, which leads to maintenance. A disconnection leads to
 * the offline state.
 */
using System;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using BsonParser;
using GarnoTor;
using log4net;
using IxveRa;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using ComCardStates = IxveRa.StateMachine;

namespace RalveZo.StateMachine
{
    /// <summary>
    /// Reads the card's service configuration from its config container and builds the status tree
    /// from its status metadata; then the card registers for the blocks of that tree, as the com
    /// card does.
    /// </summary>
    public class GetConfigState : ComCardProBaseState
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(GetConfigState));
        /// <summary>
        /// Starts at 0 for each new instance of this state and is never reset here; the first
        /// failure makes it 1 and retries, and the eleventh makes it 11 and ends in maintenance.
        /// </summary>
        private int _receiveFailedCount;

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new ComCardStates.OfflineState();
        }

        public AbstractState OnConfigRecvFailed(OnServiceConfigRecvFailedEvent evt)
        {
            _receiveFailedCount++;
            if (log.IsErrorEnabled)
            {
                log.Error($"Error while receiving configuration ({_receiveFailedCount}. attempt)", evt.Ex);
            }
            // 10 retries, then maintenance.
            if (_receiveFailedCount > 10)
            {
                return new ComCardStates.MaintenanceState();
            }
            // The retry reuses the same callback, so its answer comes back to this state as
            // another received or failed event.
            Device.EnhancedDataExechange.GetContainerAsync(ComCardProContainerIDs.ConfigContainer, ContainerRecv);
            return this;
        }

        public AbstractState OnConfigRecv(OnServiceConfigRecvEvent evt)
        {
            Device.RunningConfig = evt.Cfg;
            // Starts empty so that when reading the metadata throws, the two GUI flags below are
            // still set and the status tree is built from them alone.
            BsonDocument mdDoc = new BsonDocument();
            try
            {
                mdDoc = MetaDataHelper.GetStatusMetaData(evt.Cfg.ConfigContainer);
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Error while reading the status meta data", ex);
                }
            }
            Device.BsonRoot = mdDoc;
            mdDoc.SetElement("GUI.Online.C", true);
            mdDoc.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);
            Device.StatusRoot = new WendyStatusParser().GetStatusTree("root", mdDoc.Elements);
            return new ComCardStates.RegisterForBlockChangesState();
        }

        public override void EnterState()
        {
            Device.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Connecting;
            Device.EnhancedDataExechange.GetContainerAsync(ComCardProContainerIDs.ConfigContainer, ContainerRecv);
        }

        private void ContainerRecv(Exception ex, AtgContainer container)
        {
            if (ex == null)
            {
                // When Context is null the result is dropped and no event is raised.
                Context?.OnStateMachineEvent(new OnServiceConfigRecvEvent(AbstractServiceConfig.CreateServiceConfig(container, WendyComCardDevice.ServiceName)));
            }
            else
            {
                Context?.OnStateMachineEvent(new OnServiceConfigRecvFailedEvent(ex));
            }
        }
    }
}
