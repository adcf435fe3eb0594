/*
 * Loads the relay card's configuration through two chained asynchronous reads. EnterState asks for
 * the configuration container, its callback keeps it in _configContainer and asks for the metadata
 * container, and that callback raises one event carrying both. A failure of either read raises
 * OnConfigRecvFailedEvent, which waits, counts and restarts the chain from the configuration
 * container. OnConfigRecv stores the running configuration, rebuilds the status tree with its GUI
 * entries and fills it with the received blocks. It then always moves to
 * RegisterForBlockChangesState, even when one of those steps threw.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using JalbeVex;
using PelraVia.DefaultDataDescriptions;
using BsonParser;
using CommonDeviceInterface.Device;
using CommonUIInterface.UiTaskHandler;
using log4net;
using System;
using System.Linq;
using System.Threading;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using WendyProfileModule;
using WendyProfileModule.BasicMetaData;

namespace TalraRa.StateMachine
{
    /// <summary>
    /// Loads the card's configuration container and then its metadata container, builds the status
    /// tree from the metadata and then moves on to registering for block changes.
    /// </summary>
    public class GetConfigState : DixonRelayCardBaseState
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(GetConfigState));

        /// <summary>
        /// Counts failed loads since this state was entered; every new GetConfigState starts again
        /// at zero.
        /// </summary>
        private int _receiveFailedCount = 0;

        /// <summary>
        /// The configuration container, held until the metadata container has arrived too.
        /// </summary>
        private AtgContainer _configContainer;

        public GetConfigState()
        { }

        public AbstractState OnWaitDisconnection(OnWaitDisconnectionEvent evt)
        {
            return new WaitDisconnectState();
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OffineState();
        }

        public AbstractState OnConfigRecvFailed(OnConfigRecvFailedEvent evt)
        {
            // Backoff grows with the failure count; after the eleventh consecutive failure the card
            // is treated as needing maintenance.
            Thread.Sleep(new Random().Next(_receiveFailedCount * 100, _receiveFailedCount * 200));
            // The sleep above used the count before this increment. The first failure sleeps
            // Random.Next(0, 0), which is 0 ms, the second 100 to 199 ms, and the eleventh 1000 to
            // 1999 ms before the count reaches 11. Thread.Sleep holds whichever thread delivers
            // the event for that time.
            _receiveFailedCount++;
            if (_receiveFailedCount > 10)
            {
                return new MaintenanceState();
            }

            // Both containers are read again.
            Device.EnhancedDataExechange.GetContainerAsync(ConfigBsonHelper.ConfigContainerIndex, ConfigContainerRecv);
            return this;
        }

        public AbstractState OnConfigRecv(OnConfigRecvEvent evt)
        {
            var cfg = (WendyRelayConfig)evt.Cfg;
            try
            {
                // If storing the running configuration fails, the error is logged and shown, but
                // the status tree is still built from the received containers.
                Device.RunningConfig = cfg;
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Error while setting Running Cfg", ex);
                }
                UiTaskHandler.DoInGUISync(() => Device.MsgProvider.ShowMsg(Device.DisplayName, ex.GetType().Name + ": " + ex.Message, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error));
            }

            try
            {
                // The status metadata of the relay card lives in its metadata container.
                Device.BsonRoot = ProfileHelper.GetStatusMetaData(cfg.MetaContainer);
                BsonDocument bsonDocument = ProfileHelper.GetStatusMetaData(cfg.MetaContainer);
                CardInfoMetaData.InitCardInfo(bsonDocument);
                VersionInfo.AddVersionInfo(bsonDocument, "");
                // Besides the metadata, the tree carries an online flag and the configuration
                // state as an integer.
                bsonDocument.SetElement("GUI.Online.C", true);
                bsonDocument.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);
                if (Device.ConfigState == ConfigStateEnum.Unconfigured)
                {
                    // For an unconfigured card this formats to
                    // GUI.Notification.Config.Configuration.State.1.State; its .C flag turns the
                    // notification on, and the text key is set on the next line.
                    string prefix = string.Format("GUI.Notification.Config.{0}.State.{1}.State", "Configuration", 1);
                    bsonDocument.SetElement(prefix + ".C", true);
                    bsonDocument.SetElement(string.Format("GUI.Notification.Config.{0}.Text", "Configuration") + ".TT", "lblUnconfiguredMessageRC");
                }
                WendyStatusParser statusParser = new WendyStatusParser();
                // The tree is parsed from the document's elements at this point, so every GUI
                // entry has to be set before this call.
                Device.StatusRoot = statusParser.GetStatusTree("root", bsonDocument.Elements);
                // Every block of the configuration is pushed through the new tree once so it
                // starts with the received values.
                foreach (AbstractBlock block in cfg.ConfigContainer.AllBlocks.Select(x => x.Item2))
                {
                    Device.StatusRoot.HandleChange(block);
                }
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Error while Parsing meta data", ex);
                }
                UiTaskHandler.DoInGUISync(() => Device.MsgProvider.ShowMsg(Device.DisplayName, ex.GetType().Name + ": " + ex.Message, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error));
            }

            // Reached whether or not the steps above threw, so a failed parse still leads on to
            // registration with whatever StatusRoot holds.
            return new RegisterForBlockChangesState();
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.Initializing;

            Device.EnhancedDataExechange.GetContainerAsync(ConfigBsonHelper.ConfigContainerIndex, ConfigContainerRecv);
        }

        /// <summary>
        /// The configuration container has arrived: the metadata container is asked for next.
        /// </summary>
        private void ConfigContainerRecv(Exception ex, AtgContainer container)
        {
            if (ex == null)
            {
                // Kept in the field because the metadata callback receives only its own container.
                _configContainer = container;
                Device.EnhancedDataExechange.GetContainerAsync(ConfigBsonHelper.MetadataContainerIndex, MetaContainerRecv);
            }
            else
            {
                // A failure here skips the metadata read; the failure handler restarts from the
                // configuration container.
                Context.OnStateMachineEvent(new OnConfigRecvFailedEvent());
            }
        }

        private void MetaContainerRecv(Exception ex, AtgContainer container)
        {
            if (ex == null)
            {
                // Both containers reach OnConfigRecv together in one WendyRelayConfig.
                Context.OnStateMachineEvent(new OnConfigRecvEvent(new WendyRelayConfig() { ConfigContainer = _configContainer, MetaContainer = container }));
            }
            else
            {
                Context.OnStateMachineEvent(new OnConfigRecvFailedEvent());
            }
        }
    }
}
