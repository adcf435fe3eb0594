/*
 * Loads and applies the card's configuration. On entry it requests container 1, and ContainerRecv
 * turns the reply into a received event or a failed event. A failure waits a growing random time
 * and then requests the container again, up to a maintenance limit. A received configuration
 * becomes the running configuration and is parsed into metadata. A fresh status tree is built from
 * it and fed every block. The state always moves on to RegisterForBlockChangesState, even when
 * either step threw.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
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
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using WendyProfileModule;
using WendyProfileModule.BasicMetaData;

namespace GalveTo.StateMachine
{
    /// <summary>
    /// Loads the card's configuration container (index 1), builds the status tree from its
    /// metadata and then moves on to registering for block changes.
    /// </summary>
    public class GetConfigState : DixonTempProcBaseState
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(GetConfigState));

        /// <summary>
        /// Counts failed container reads in this instance; the count also sets the backoff range.
        /// </summary>
        private int _receiveFailedCount = 0;

        public GetConfigState()
        { }

        public AbstractState OnWaitDisconnection(OnWaitDisconnectionEvent evt)
        {
            return new WaitDisconnectState();
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnConfigRecvFailed(OnConfigRecvFailedEvent evt)
        {
            // Backoff grows with the failure count; after the eleventh consecutive failure the card
            // is treated as needing maintenance.
            Thread.Sleep(new Random().Next(_receiveFailedCount * 100, _receiveFailedCount * 200));
            // Trace: with a count of 0 the range is Next(0, 0), which returns 0, so the first
            // retry is immediate. A count of 3 waits 300 to 399 ms. The increment comes after the
            // sleep, so the eleventh failure (count 11) ends in MaintenanceState. The sleep blocks
            // the handling thread.
            _receiveFailedCount++;
            if (_receiveFailedCount > 10)
            {
                return new MaintenanceState();
            }

            // The answer to this retry comes back through ContainerRecv, so the state returns
            // itself.
            Device.EnhancedDataExechange.GetContainerAsync(1, ContainerRecv);
            return this;
        }

        public AbstractState OnConfigRecv(OnConfigRecvEvent evt)
        {
            try
            {
                // If this throws, the error is logged and shown, but the metadata parse below
                // still runs.
                Device.RunningConfig = evt.Cfg;
            }
            catch (Exception e)
            {
                var ex = e;
                if (log.IsErrorEnabled)
                {
                    log.Error("Error while setting Running Cfg", ex);
                }
                // ShowMsg runs on the GUI thread through DoInGUISync, with the exception type and
                // message as the text.
                UiTaskHandler.DoInGUISync(() => Device.MsgProvider.ShowMsg(Device.DisplayName, ex.GetType().Name + ": " + ex.Message, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error));
            }

            try
            {
                // BsonRoot keeps its own unmodified parse; the document below gets the GUI keys.
                Device.BsonRoot = ProfileHelper.GetStatusMetaData(evt.Cfg.ConfigContainer);
                BsonDocument bsonDocument = ProfileHelper.GetStatusMetaData(evt.Cfg.ConfigContainer);
                CardInfoMetaData.InitCardInfo(bsonDocument);
                VersionInfo.AddVersionInfo(bsonDocument, "");
                // These GUI keys must be set before GetStatusTree below, which builds the tree
                // from the document's elements as they stand at that point.
                bsonDocument.SetElement("GUI.Online.C", true);
                bsonDocument.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);
                if (Device.ConfigState == ConfigStateEnum.Unconfigured)
                {
                    // Trace: the prefix becomes
                    // GUI.Notification.Config.Configuration.State.1.State, so the flag key is that
                    // prefix plus ".C". The text key is
                    // GUI.Notification.Config.Configuration.Text.TT, and its value is the resource
                    // name.
                    string prefix = string.Format("GUI.Notification.Config.{0}.State.{1}.State", "Configuration", 1);
                    bsonDocument.SetElement(prefix + ".C", true);
                    bsonDocument.SetElement(string.Format("GUI.Notification.Config.{0}.Text", "Configuration") + ".TT", "lblUnconfiguredMessage");
                }
                WendyStatusParser statusParser = new WendyStatusParser();
                // The new tree replaces whatever StatusRoot the device held before, including one
                // built in InitialState.
                Device.StatusRoot = statusParser.GetStatusTree("root", bsonDocument.Elements);
                // Every block of the configuration is pushed through the new tree once so it
                // starts with the received values.
                foreach (AbstractBlock block in evt.Cfg.ConfigContainer.AllBlocks.Select(x => x.Item2))
                {
                    Device.StatusRoot.HandleChange(block);
                }
            }
            catch (Exception e)
            {
                // An exception anywhere in the parse skips the steps after it. The error is logged
                // and shown, and the state still moves on.
                var ex = e;
                if (log.IsErrorEnabled)
                {
                    log.Error("Error while Parsing meta data", ex);
                }
                UiTaskHandler.DoInGUISync(() => Device.MsgProvider.ShowMsg(Device.DisplayName, ex.GetType().Name + ": " + ex.Message, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error));
            }

            return new RegisterForBlockChangesState();
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.Initializing;

            // This is the same container index that OnConfigRecvFailed requests on retry.
            Device.EnhancedDataExechange.GetContainerAsync(1, ContainerRecv);
        }

        /// <summary>
        /// Runs as the exchange's callback and only raises an event; any non-null ex counts as a
        /// failure.
        /// </summary>
        private void ContainerRecv(Exception ex, AtgContainer container)
        {
            if (ex == null)
            {
                Context.OnStateMachineEvent(new OnConfigRecvEvent(new WendyConfig() { ConfigContainer = container }));
            }
            else
            {
                Context.OnStateMachineEvent(new OnConfigRecvFailedEvent());
            }
        }
    }
}
