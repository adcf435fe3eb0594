/*
 * Fetches the device configuration container, then stores it as the running configuration and
 * rebuilds the status tree from the container's status metadata before moving on to
 * RegisterForBlockChangesState. EnterState starts an asynchronous request for container 1. Its
 * callback, ContainerRecv, turns the outcome into either OnConfigRecvEvent or
 * OnConfigRecvFailedEvent on the state machine context, so the handlers below run as events rather
 * than inside the callback. Failed requests are retried with a growing random delay, and after too
 * many failures the machine gives up and goes to MaintenanceState.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.DefaultDataDescriptions;
using BsonParser;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterface;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.Regions;
using GenericUIModule.ViewModels;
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

namespace WendyMonitorModule.StateMachine
{
    public class GetConfigState : WendyMonitorBaseState
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(GetConfigState));

        private IConfigProfileManager _configProfileManager;

        /// <summary>
        /// Counts failed container requests for this state instance. It sets both the length of the
        /// retry delay and the give-up limit.
        /// </summary>
        private int _receiveFailedCount = 0;

        public GetConfigState()
        {
            _configProfileManager = ServiceLocator.Current.GetInstance<IConfigProfileManager>();
        }

        [HandleEvent]
        public AbstractState OnWaitDisconnection(OnWaitDisconnectionEvent evt)
        {
            return new WaitDisconnectState();
        }

        [HandleEvent]
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OffineState();
        }

        [HandleEvent]
        public AbstractState OnConfigRecvFailed(OnConfigRecvFailedEvent evt)
        {
            // The delay grows with the failure count. The first failure waits 0 ms, because
            // Random.Next(0, 0) returns 0, and the third waits 200 to 399 ms. The sleep blocks the
            // thread delivering the event. After the increment, the eleventh failure exceeds 10
            // and ends the retries.
            Thread.Sleep(new Random().Next(_receiveFailedCount * 100, _receiveFailedCount * 200));
            _receiveFailedCount++;
            if (_receiveFailedCount > 10)
            {
                return new MaintenanceState();
            }

            // Re-issues the same container request, and its result comes back through
            // ContainerRecv again.
            Device.EnhancedDataExechange.GetContainerAsync(1, ContainerRecv);

            return this;
        }

        [HandleEvent]
        public AbstractState OnConfigRecv(OnConfigRecvEvent evt)
        {
            // The two try blocks are independent. If setting the running configuration fails, the
            // error is logged and shown, but metadata parsing still runs, and either way the
            // machine continues to RegisterForBlockChangesState.
            try
            {
                Device.RunningConfig = evt.Cfg;
            }
            catch (Exception ex)
            {
                if (GetConfigState.log.IsErrorEnabled)
                {
                    GetConfigState.log.Error("Error while setting Running Cfg", ex);
                }
                UiTaskHandler.DoInGUISync(() => this.Device.MsgProvider.ShowMsg(this.Device.DisplayName, ex.GetType().Name + ": " + ex.Message, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error, new double?()), false, new TimeSpan?());
            }

            try
            {
                Device.BsonRoot = ProfileHelper.GetStatusMetaData(evt.Cfg.ConfigContainer);
                BsonDocument bsonDocument = ProfileHelper.GetStatusMetaData(evt.Cfg.ConfigContainer);
                CardInfoMetaData.InitCardInfo(bsonDocument);
                ((IDebugStatusSource)this.Device)?.AddDebugStatusFlags(bsonDocument);

                VersionInfo.AddVersionInfo(bsonDocument, "");
                bsonDocument.SetElement("GUI.Online.C", true);
                bsonDocument.SetElement("GUI.ConfigState.C", (int)this.Device.ConfigState);
                // Only an unconfigured device gets a notification under
                // GUI.Notification.Config.Configuration.State.1.State with text key
                // lblUnconfiguredMessage.
                if (this.Device.ConfigState == ConfigStateEnum.Unconfigured)
                {
                    string prefix = string.Format("GUI.Notification.Config.{0}.State.{1}.State", "Configuration", 1);
                    bsonDocument.SetElement(prefix + ".C", true);
                    bsonDocument.SetElement(string.Format("GUI.Notification.Config.{0}.Text", "Configuration") + ".TT", "lblUnconfiguredMessage");
                }
                GenericUIModule.ViewModels.StatusParser statusParser = new WendyStatusParser();
                this.Device.StatusRoot = statusParser.GetStatusTree("root", bsonDocument.Elements);
                // Once the tree is built, every block already in the container is passed through
                // HandleChange, so the tree holds the container's values without waiting for block
                // updates.
                foreach (AbstractBlock block in evt.Cfg.ConfigContainer.AllBlocks.Select(x => x.Item2))
                    this.Device.StatusRoot.HandleChange(block);
            }
            catch (Exception ex)
            {
                if (GetConfigState.log.IsErrorEnabled)
                {
                    GetConfigState.log.Error("Error while Parsing meta data", ex);
                }
                UiTaskHandler.DoInGUISync(() => this.Device.MsgProvider.ShowMsg(this.Device.DisplayName, ex.GetType().Name + ": " + ex.Message, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error, new double?()), false, new TimeSpan?());
            }

            return new RegisterForBlockChangesState();
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.Initializing;

            Device.EnhancedDataExechange.GetContainerAsync(1, ContainerRecv);
        }

        /// <summary>
        /// Callback for GetContainerAsync, where a null exception means success. It only raises
        /// events and leaves all state changes to the handlers.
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
