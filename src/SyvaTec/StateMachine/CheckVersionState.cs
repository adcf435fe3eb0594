/*
 * Reads the device's interface version from block 20, index 1, and accepts only version 2.0.0.0.
 * EnterState sets the online state to connecting and requests the block; the InfoRecv callback
 * turns the reply into a received or failed event, and the handlers below consume it. A failed
 * read requests the same block again, counting failures on this instance. An accepted version is
 * stored, the device's status root is replaced with one helper node, and the machine moves on to
 * authentication; a rejected version removes the device and goes offline.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using BsonParser;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonUIInterface.UiTaskHandler;
using GenericUIModule.ViewModels;
using log4net;
using CommonServiceLocator;
using System;
using RalveZo;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyBaseInterface.StatusParser;

namespace SyvaTec.StateMachine
{
    public class CheckVersionState : TelterenSystemBaseState
    {
        private IProjectManager _projectManager;
        private int _receiveFailedCount = 0;

        public CheckVersionState()
            : base()
        {
            _projectManager = ServiceLocator.Current.GetInstance<IProjectManager>();
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnVersionInfoReceivedFailed(OnVersionInfoReceivedFailedEvent evt)
        {
            // The counter is never reset, so ten retries are issued before giving up; for example,
            // failures one to ten each request the block again.
            _receiveFailedCount++;

            // After the eleventh failed read the device goes to maintenance instead of offline.
            if (_receiveFailedCount > 10)
            {
                return new MaintenanceState();
            }

            // Returning this keeps the state, so the next reply reaches these same handlers.
            SystemDevice.EnhancedDataExechange.GetBlockAsync(20, 1, (ex, block) => InfoRecv(ex, block));
            return this;
        }

        public AbstractState OnVersionInfoReceived(OnVersionInfoReceivedEvent evt)
        {
            // Any other version removes the device from its container on the UI thread and goes
            // offline.
            if (evt.Major == 2 && evt.Minor == 0 && evt.Build == 0 && evt.Revision == 0)
            {
                // The version is stored only after all four parts match.
                SystemDevice.InterfaceVersion = new PelraVia.GeneratedCode.VersionInfo() { Major = evt.Major, Minor = evt.Minor, Build = evt.Build, Revision = evt.Revision };

                // This replaces any status root the device already held with the single helper
                // node.
                AddSystemProgramStateHelper();

                return new AuthenticationState();
            }

            UiTaskHandler.DoInGUISync(() =>
            {
                // When the device has no parent container, nothing is removed, but the state still
                // goes offline.
                IDeviceContainer container = _projectManager.CurrentProject.GetParent(SystemDevice);
                if (container != null)
                {
                    container.RemoveDevice(SystemDevice);
                }
            });

            return new OfflineState();
        }

        /// <summary>
        /// Adds one status node, taken from the 4-byte status flags of the LAN1 status block and
        /// masked with the unlocked system program state bit.
        /// </summary>
        private void AddSystemProgramStateHelper()
        {
            BsonDocument content = new BsonDocument();
            var constants = new ComCardProStatusConst();
            BlockDataSource systemProgramStateMask = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, uint>(
                TelterenComCardAddress.Lan1Status,
                s => s._StatusFlags,
                4,
                constants._SYSTEM_PROG_STATE_UNLOCKED);
            content.SetElement("Helper.SystemProgramStateUnlocked.DS", systemProgramStateMask);
            var statusParser = new WendyStatusParser();
            SystemDevice.StatusRoot = statusParser.GetStatusTree("root", content.Elements);
        }

        public override void EnterState()
        {
            SystemDevice.OnlineState = OnlineStateEnum.Connecting;

            // The reply arrives later through InfoRecv, so EnterState returns without waiting.
            SystemDevice.EnhancedDataExechange.GetBlockAsync(20, 1, (ex, block) => InfoRecv(ex, block));
        }

        /// <summary>
        /// A missing block or one of another type also counts as a failed read.
        /// </summary>
        private void InfoRecv(Exception ex, AbstractBlock block)
        {
            // An exception, a null block or a block of another type all take the failed path; the
            // failed event carries the exception, which may be null.
            if (ex == null && block is InfoComCardPro info)
            {
                Context.OnStateMachineEvent(
                    new OnVersionInfoReceivedEvent(
                        info.Interfaceversion.Major,
                        info.Interfaceversion.Minor,
                        info.Interfaceversion.Build,
                        info.Interfaceversion.Revision));
            }
            else
            {
                Context.OnStateMachineEvent(new OnVersionInfoReceivedFailedEvent(ex));
            }
        }
    }
}
