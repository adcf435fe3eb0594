/*
 * Loads the "UserConfiguration" service config from the device and turns it into the status tree
 * that the GUI binds to. EnterState requests the config container asynchronously and marks the
 * service Busy. The callback raises either a success or a failure event, so the result is handled
 * by the state machine and not inside the callback. On success the "UI" sub-document is extended
 * with data sources read from the UserOverallStatus block, parsed into a status tree and stored on
 * the service. The machine then moves to the state that the subclass picks.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using SyvaTec.Services.UserConfiguration.StateMaschine;
using BsonParser;
using CommonUIInterface.UiTaskHandler;
using GenericUIModule.ViewModels;
using GenericUIModule.WidgetDescription;
using System;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace SyvaTec.Services.UserConfiguration.StateMaschine
{
    public abstract class AbstractUpdateConfigState : AbstractUserConfigurationBaseState
    {
        /// <summary>
        /// A disconnection or a failed config receive during loading both fall back to
        /// OfflineState, whose OnConnection starts loading again through InitialLoadConfigState.
        /// </summary>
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
            StatusParser p = new WendyStatusParser();

            BsonDocument uiDoc = null;
            // A missing config, or a config without a "UI" sub-document, gives an empty document
            // instead, so the header and user data sources below are still added and a tree is
            // still built.
            if (evt.Cfg != null)
            {
                uiDoc = evt.Cfg.ConfigBson.GetSubDocument("UI");
            }
            if (uiDoc == null)
            {
                uiDoc = new BsonDocument();
            }

            // Every data source below reads the UserOverallStatus block at this address, which is
            // the same as (0x4, 0x15) registered in RegisterForBlockChangesState, so changes to
            // that block reach the tree built here.
            BlockAddress userStatHeader = new BlockAddress(4, 21);
            uiDoc.SetElement(UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_NAME("1") + ".TT", "lblLastChange");
            uiDoc.SetElement(UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_VALUE("1") + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<UserOverallStatus, Time>(userStatHeader, x => x._LastChangeTime, 12));
            uiDoc.SetElement(UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_NAME("2") + ".TT", "lblLastChangeByUser");
            uiDoc.SetElement(UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_VALUE("2") + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<UserOverallStatus, string>(userStatHeader, x => x._LastChangeAuthor, 32));

            string path = "GUI.Users";

            uiDoc.SetElement(path + ".UsedItems.DS",
                BlockDataSourceHelper.CreateBlockDataSource<UserOverallStatus, ushort>(userStatHeader, x => x._UsedItems));

            // One group of data sources per user slot, from 0 to MAX_ALLOWED_USERS - 1; for slot 2
            // the prefix is "GUI.Users.Items.2.", which gives keys such as
            // "GUI.Users.Items.2.LoginName.DS".
            for (int i = 0; i < UserConfigurationImpl.MAX_ALLOWED_USERS; i++)
            {
                string subpath = String.Format("{0}.Items.{1}.", path, i);

                uiDoc.SetElement(subpath + "LoginName.DS",
                    BlockDataSourceHelper.CreateBlockDataSource<UserOverallStatus, string>(userStatHeader, x => x._Items[i]._LoginName, 32));
                uiDoc.SetElement(subpath + "FirstName.DS",
                    BlockDataSourceHelper.CreateBlockDataSource<UserOverallStatus, string>(userStatHeader, x => x._Items[i]._FirstName, 32));
                uiDoc.SetElement(subpath + "LastName.DS",
                    BlockDataSourceHelper.CreateBlockDataSource<UserOverallStatus, string>(userStatHeader, x => x._Items[i]._LastName, 32));
                uiDoc.SetElement(subpath + "Role.DS",
                    BlockDataSourceHelper.CreateBlockDataSource<UserOverallStatus, UserRoleType>(userStatHeader, x => x._Items[i]._Role));
                uiDoc.SetElement(subpath + "AccountEnabled.DS",
                    BlockDataSourceHelper.CreateBlockDataSource<UserOverallStatus, byte>(userStatHeader, x => x._Items[i]._AccountEnabled, 1, 1));
                uiDoc.SetElement(subpath + "AccountLocked.DS",
                    BlockDataSourceHelper.CreateBlockDataSource<UserOverallStatus, byte>(userStatHeader, x => x._Items[i]._AccountLocked, 1, 1));
                uiDoc.SetElement(subpath + "ForcePasswordChange.DS",
                    BlockDataSourceHelper.CreateBlockDataSource<UserOverallStatus, byte>(userStatHeader, x => x._Items[i]._ForcePasswordChange, 1, 1));
            }

            AbstractStatusElement statusRoot = p.GetStatusTree("root", uiDoc.Elements);

            // The tree is assigned on the GUI thread, the same thread on which OnBlockChanged
            // later calls HandleChange on it.
            UiTaskHandler.DoInGUISync(() => Service.StatusRoot = statusRoot);


            return NextStateIfSuccessful;
        }

        /// <summary>
        /// Read once after each successful load; UpdateConfigState leads to NormalState, while
        /// InitialLoadConfigState leads to RegisterForBlockChangesState.
        /// </summary>
        public abstract AbstractState NextStateIfSuccessful {
            get;
        }

        public override void EnterState()
        {
            // The reply arrives in OnContainerReceived. Busy is replaced only by the EnterState of
            // a later state, for example Idle in NormalState.
            Service.EnhancedDataExechange.GetContainerAsync(GarnoTor.ComCardProContainerIDs.ConfigContainer, OnContainerReceived);
            Service.State = CommonDeviceInterface.Device.StateEnum.Busy;
        }

        private void OnContainerReceived(Exception ex, AtgContainer container)
        {
            // The exception is carried inside the failure event, and the handlers on this state
            // react to both outcomes.
            if (ex != null)
            {
                Context.OnStateMachineEvent(new OnServiceConfigRecvFailedEvent(ex));
            }
            else
            {
                OnServiceConfigRecvEvent evt = new OnServiceConfigRecvEvent(
                    AbstractServiceConfig.CreateServiceConfig(container, "UserConfiguration"));
                Context.OnStateMachineEvent(evt);
            }
        }
    }
}
