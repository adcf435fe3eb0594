/*
 * Loads the device's configuration container and turns it into the running configuration and the
 * status tree. EnterState requests the container asynchronously. ContainerRecv turns the reply
 * into a received or failed event, posted through the state machine context, and the matching
 * handler below runs on that event. Failed receives repeat the same request until the count passes
 * ten. A received config is applied and its status metadata is extended with helper data sources
 * and GUI flags. The metadata is parsed into Device.StatusRoot, and the machine then moves on to
 * block change registration.
 */
using System;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using GenericUIModule.ViewModels;
using log4net;
using BsonParser;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using VersionInfo = PelraVia.DefaultDataDescriptions.VersionInfo;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.UiMessages;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.Config;
using WendyBaseInterface.StatusParser;
using WendyBaseInterface;
using WendyProfileModule;

namespace IxveRa.StateMachine
{
    public class GetConfigState : WendyComCardBaseState
    {
        private static readonly ILog log = LogManager.GetLogger
            (typeof(GetConfigState));
        /// <summary>
        /// Counts failed receives for this state instance; it is never reset, so failures add up
        /// across retries.
        /// </summary>
        private int _receiveFailedCount;

        public GetConfigState()
        {
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnConfigRecvFailed(OnServiceConfigRecvFailedEvent evt)
        {
            _receiveFailedCount++;
            if (log.IsErrorEnabled)
            {
                log.Error($"Error while receiving configuration ({_receiveFailedCount}. attempt)", evt.Ex);
            }
            // Because the check follows the increment, failures one to ten retry and the eleventh
            // returns MaintenanceState.
            if (_receiveFailedCount > 10)
            {
                // Two many errors, switch to maintenance mode
                return new MaintenanceState();
            }
            // Retry to receive config
            Device.EnhancedDataExechange.GetContainerAsync(
                1,
                ContainerRecv);
            return this;
        }

        public AbstractState OnConfigRecv(OnServiceConfigRecvEvent evt)
        {
            try
            {
                // A failure to apply the config is only logged and shown; the metadata steps below
                // still run on evt.Cfg.
                Device.RunningConfig = evt.Cfg;
            }
            catch (Exception de)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Error while setting Running Cfg", de);
                }
                UiTaskHandler.DoInGUISync(() =>
                {
                    Device.MsgProvider.ShowMsg(
                        Device.DisplayName,
                        $"{de.GetType().Name}: {de.Message}",
                        ErrorLevelEnum.Error);
                }, false);
            }

            try
            {
                BsonDocument mdDoc = new BsonDocument();
                // If the metadata cannot be read, the exception is swallowed and mdDoc stays an
                // empty document, so the helper entries below still go into a status tree.
                try
                {
                    Device.BsonRoot = MetaDataHelper.GetStatusMetaData(evt.Cfg.ConfigContainer);
                    mdDoc = MetaDataHelper.GetStatusMetaData(evt.Cfg.ConfigContainer);
                }
                catch
                {
                }
                // Each data source binds a status manager block address to one field of that block
                // and is stored in the metadata under a Helper key before parsing.
                var ldosDs = BlockDataSourceHelper.CreateBlockDataSource
                    <LicenseStatusBlock, byte>(
                    new BlockAddress((byte)BlockAddress.COMPONENT_STATUSMANAGER, (byte)StandardComponentIndex.LicenseStatus, 0),
                    blk => blk._IsValid);
                mdDoc.SetElement("Helper.HasValidLicense.DS", ldosDs);
                var wendyStatusAddr = new BlockAddress(
                    (byte)BlockAddress.COMPONENT_STATUSMANAGER,
                    (byte)StandardComponentIndex.WendyStatus,
                    0);
                var sdCardDetDs = BlockDataSourceHelper.CreateBlockDataSource
                    <WendyStatus, byte>(
                    wendyStatusAddr,
                    blk => blk._SDCardDetected);
                mdDoc.SetElement("Helper.SDCardDetected.DS", sdCardDetDs);
                var sdCardErrDs = BlockDataSourceHelper.CreateBlockDataSource
                    <WendyStatus, ushort>(
                    wendyStatusAddr,
                    blk => blk._SDCardError);
                mdDoc.SetElement("Helper.SDCardError.DS", sdCardErrDs);
                var sdCardUseDs = BlockDataSourceHelper.CreateBlockDataSource
                    <WendyStatus, byte>(
                    wendyStatusAddr,
                    blk => blk._SDCardUsedSpace);
                mdDoc.SetElement("Helper.SDCardUsedSpace.DS", sdCardUseDs);
                VersionInfo.AddVersionInfo(mdDoc, "");
                // Thread information is only added when the device has debug status enabled.
                if (Device.ShowDebugStatus)
                {
                    ThreadInformationHelper.AddThreadInformation(mdDoc);
                }
                VersionInfo.AddVersionInfo(mdDoc, "");
                mdDoc.SetElement("GUI.Online.C", true);
                mdDoc.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);
                // For an unconfigured device the configuration notification is switched on; the
                // format call yields the key
                // GUI.Notification.Config.Configuration.State.1.State.C.
                if (Device.ConfigState == CommonDeviceInterface.Device.ConfigStateEnum.Unconfigured)
                {
                    mdDoc.SetElement(string.Format("GUI.Notification.Config.{0}.State.{1}.State", "Configuration", 1) + ".C",
                        true);
                    mdDoc.SetElement(string.Format("GUI.Notification.Config.{0}.Text", "Configuration") + ".TT", "lblUnconfiguredMessageCC");
                }
                // This info notification is written with state false on every received config,
                // under the key GUI.Notification.Info.ModbusNotInSync.State.1.State.C.
                mdDoc.SetElement(string.Format("GUI.Notification.Info.{0}.State.{1}.State", "ModbusNotInSync", 1) + ".C",
                        false);
                mdDoc.SetElement(string.Format("GUI.Notification.Info.{0}.Text", "ModbusNotInSync") + ".TT",
                    "lblModbusNotInSyncMessageCC");
                var parser = new WendyStatusParser();
                // StatusRoot is only replaced when nothing in this try throws; otherwise the
                // previous tree stays in place.
                Device.StatusRoot = parser.GetStatusTree("root", mdDoc.Elements);
            }
            catch (Exception pe)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Error while Parsing meta data", pe);
                }
                UiTaskHandler.DoInGUISync(() =>
                {
                    Device.MsgProvider.ShowMsg(
                        Device.DisplayName,
                        $"{pe.GetType().Name}: {pe.Message}",
                        ErrorLevelEnum.Error);
                }, false);
            }
            // Also reached after either error path, so block registration follows even a config
            // that failed to apply or parse.
            return new RegisterForBlockChangesState();
        }

        public override void EnterState()
        {
            // Marks the device as connecting before the request; the reply arrives later through
            // ContainerRecv.
            Device.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Connecting;
            Device.EnhancedDataExechange.GetContainerAsync(
                1,
                ContainerRecv);
        }

        /// <summary>
        /// Runs as the asynchronous completion callback and only turns the result into a state
        /// machine event; with no Context the result is dropped.
        /// </summary>
        private void ContainerRecv(Exception ex, AtgContainer container)
        {
            if (ex == null)
            {
                AbstractServiceConfig cfg = AbstractServiceConfig.CreateServiceConfig(container, WendyComCardDevice.ServiceName);
                Context?.OnStateMachineEvent(new OnServiceConfigRecvEvent(cfg));
            }
            else if (ex is MalformedBlockException)
            {
                // A malformed block counts as a received but empty config carrying only the
                // service name, so the machine proceeds instead of retrying.
                Context?.OnStateMachineEvent(new OnServiceConfigRecvEvent(new AbstractServiceConfig(WendyComCardDevice.ServiceName)));
            }
            else
            {
                // an Error ocurred
                Context?.OnStateMachineEvent(new OnServiceConfigRecvFailedEvent(ex));
            }
        }
    }
}
