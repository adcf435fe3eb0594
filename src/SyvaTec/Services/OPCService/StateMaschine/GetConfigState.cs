/*
 * Loads the card's configuration when the OPC service comes online and turns it into the status
 * tree that the UI shows. EnterState starts an asynchronous read of the config container and sets
 * the state to Connecting. OnContainerReceived turns the reply into a received or a failed event
 * for the state machine. On success, the running config is stored and a status tree is built,
 * either from the config's own UI description or generated, and the machine moves on to register
 * for block changes. A disconnection or a failed read sends it to OfflineState.
 */
using DravaRia.StateMaschine;
using DravaRia.AtgCommunication;
using BsonParser;
using GenericUIModule;
using GenericUIModule.ViewModels;
using GenericUIModule.WidgetDescription;
using System;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using CommonUIInterface.UiTaskHandler;
using WendyBaseInterface.MetaDataHelper;
using CommonDeviceInterface.Device;
using IxveRa;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using CommonDeviceInterfaces.Device;
using RalveZo;
using System.Windows.Markup;
using PelraVia.GeneratedCode;
using SyvaTec.Services.OPCService.Profile;
using PelraVia;

namespace SyvaTec.Services.OPCService.StateMaschine
{
    public class GetConfigState : AbstractOPCBaseState
    {
        /// <summary>
        /// A connection lost while the read is pending drops the read; OfflineState starts a new
        /// one when it gets OnConnection.
        /// </summary>
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        /// <summary>
        /// A failed read is not retried here; the machine goes offline and reads again after the
        /// next connection.
        /// </summary>
        public AbstractState OnServiceConfigRecvFailed(OnServiceConfigRecvFailedEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnServiceConfigRecv(OnServiceConfigRecvEvent evt)
        {
            // The running config is stored before any UI metadata is built from it.
            this.Service.RunningConfig = evt.Cfg;
            var parser = new WendyStatusParser();

            // Uses the config's own UI description when one is present; otherwise a default status
            // tree is generated.
            var uiDoc = evt.Cfg?.ConfigBson.GetSubDocument("UI");
            if (uiDoc != null)
            {
                WriteAdditionalBsonElements(uiDoc);
                this.Service.StatusRoot = parser.GetStatusTree("root", uiDoc.Elements);
            }
            else
            {
                this.Service.StatusRoot = UpdateConfigStateHelper.GenerateUpdatedStatus(
                    "lblOpcService",
                    evt.Cfg,
                    WriteAdditionalBsonElements);
            }

            // The status tree is built before block-change registration starts.
            return new RegisterForBlockChangesState();
        }

        /// <summary>
        /// Both branches of OnServiceConfigRecv call this, so the Lan2Disabled notification and
        /// indicator exist whether the UI description came from the config or was generated.
        /// </summary>
        static void WriteAdditionalBsonElements(BsonDocument metaData)
        {
            // The data source reads the Enabled byte of the second port's IP config.
            var lan2IpEnabledSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<ComCardProIPConfig, byte>(
                TelterenComCardAddress.IpConfigLan2,
                x => x._Enabled, 
                (ushort)1, 
                255u);

            // "OpcUaLan2" matches OPCServiceProfile.OpcUaLan2TabId, so the notification is tied to
            // the LAN 2 settings tab.
            var tableNotificationUiPath =
                UIMetaDataPaths.EditorNotificationCondition("OpcUaLan2", "Info", "Lan2Disabled", 1);
            metaData.SetElement(tableNotificationUiPath + ".DS", lan2IpEnabledSource);
            metaData.SetElement(tableNotificationUiPath + ".I", true);
            metaData.SetElement(
                UIMetaDataPaths.EditorNotificationText("OpcUaLan2", "Info", "Lan2Disabled") + ".TT", 
                "lblLan2DisabledOpcUa");

            var opcUaLan2EnabledSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<NetworkServiceCfg, byte>(
                TelterenComCardAddress.OpcUaNetworkConfigLan2,
                x => x._Enabled,
                (ushort)1,
                255u);

            // Unlike WriteServiceInfos, no "UI." prefix is added here, because in the first branch
            // metaData is already the UI subdocument.
            var uiDiodeDisabledIndicatorPath = OPCServiceProfile.CPLan2DisabledBsonPath;
            // This indicator combines the second port's IP Enabled flag (DS) with the second OPC
            // UA port's Enabled flag (DS2).
            metaData.SetElement(uiDiodeDisabledIndicatorPath + ".DS", lan2IpEnabledSource);
            metaData.SetElement(uiDiodeDisabledIndicatorPath + ".DS2", opcUaLan2EnabledSource);
            metaData.SetElement(uiDiodeDisabledIndicatorPath + ".IS1", true);
            metaData.SetElement(uiDiodeDisabledIndicatorPath + ".LF", (byte)1);
            // The warning text uses the same label as the editor notification written above.
            metaData.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "Lan2Disabled") + ".TT", "lblLan2DisabledOpcUa");
        }

        public override void EnterState()
        {
            // The reply arrives through OnContainerReceived as a received or failed event; the
            // state shows Connecting until then.
            this.Service.EnhancedDataExechange.GetContainerAsync(GarnoTor.ComCardProContainerIDs.ConfigContainer, OnContainerReceived);
            this.Service.OnlineState = OnlineStateEnum.Connecting;
        }

        /// <summary>
        /// The reply is passed on as an event, so the state change goes through the context and not
        /// through this callback.
        /// </summary>
        void OnContainerReceived(Exception ex, DravaRia.AtgCommunication.AtgContainer container)
        {
            if (ex != null)
            {
                this.Context.OnStateMachineEvent(new OnServiceConfigRecvFailedEvent(ex));
            }
            else
            {
                    // The container is wrapped as a service config under the service name before
                    // it is handed on.
                    var evt = new OnServiceConfigRecvEvent(AbstractServiceConfig.CreateServiceConfig(container, OPCServiceImpl.ServiceName));
                    this.Context.OnStateMachineEvent(evt);
            }
        }
    }
}
