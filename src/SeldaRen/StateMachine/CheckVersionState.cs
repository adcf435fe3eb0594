using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonUIInterface.UiTaskHandler;
using log4net;
using System;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using SeldaRen.StateMachine.Events;
using PelraVia;
using BsonParser;
using DravaRia.AtgCommunication;
using WendyBaseInterface.StatusParser;
using CommonServiceLocator;
using SeldaRen;

namespace SeldaRen.StateMachine
{
    public class CheckVersionState : WendySystemBaseState
    {
        private IProjectManager _projectManager;
        /// <summary>
        /// Counts failures for this instance only; each new CheckVersionState starts again at zero.
        /// </summary>
        private int _receiveFailedCount;

        public CheckVersionState()
        {
            _projectManager = ServiceLocator.Current.GetInstance<IProjectManager>();
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        /// <summary>
        /// After eleven failed version reads the device enters maintenance instead of retrying.
        /// </summary>
        public AbstractState OnVersionInfoReceivedFailed(OnVersionInfoReceivedFailedEvent evt)
        {
            _receiveFailedCount++;
            if (_receiveFailedCount > 10)
            {
                return new MaintenanceState();
            }
            // The retry reuses InfoRecv, so its outcome comes back to this state as another
            // received or failed event.
            SystemDevice.EnhancedDataExechange.GetBlockAsync(BlockAddress.COMPONENT_INFO, 1, InfoRecv);
            return this;
        }

        public AbstractState OnVersionInfoReceived(OnVersionInfoReceivedEvent evt)
        {
            if (evt.Major == 1 && (evt.Minor >= 0 && evt.Minor <= 5) && evt.Build == 0 && evt.Revision == 0)
            {
                // The accepted version is stored on the device before the status helper is built
                // and the next state is returned.
                SystemDevice.InterfaceVersion = new VersionInfo()
                {
                    Major = evt.Major, Minor = evt.Minor, Build = evt.Build, Revision = evt.Revision
                };

                AddPasswordProtectionHelper();
                return new RegisterEventsState();
            }
            else
            {
                // Removal runs synchronously on the GUI thread; a device with no parent container
                // is left in place, and the state still goes offline.
                UiTaskHandler.DoInGUISync(() =>
                {
                    var parentContainer = _projectManager.CurrentProject.GetParent(SystemDevice);
                    parentContainer?.RemoveDevice(SystemDevice);
                });
                return new OfflineState();
            }
        }

        /// <summary>
        /// Builds a status tree with one entry reading the password enabled flag from the status
        /// flags of block 4, 1.
        /// </summary>
        private void AddPasswordProtectionHelper()
        {
            BsonDocument doc = new BsonDocument();
            ComCardStatusConst cardStatusConstCon = new ComCardStatusConst();

            BlockDataSource Data = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper
                .CreateBlockDataSource<WendyComCardStatus, UInt16>(new BlockAddress(4, 1, 0),
                    s => s._StatusFlags, 2, cardStatusConstCon._PASSWORD_ENABLED);

            doc.SetElement("Helper.ConfigurationInterface.PasswordProtected.DS", Data);
            WendyStatusParser parser = new WendyStatusParser();

            //Gets a Status Tree from the system status
            SystemDevice.StatusRoot = parser.GetStatusTree("root", doc.Elements);
        }

        public override void EnterState()
        {
            // The device shows as connecting before the first version read is started.
            SystemDevice.OnlineState = OnlineStateEnum.Connecting;
            SystemDevice.EnhancedDataExechange.GetBlockAsync(BlockAddress.COMPONENT_INFO, 1, InfoRecv);
        }

        private void InfoRecv(Exception ex, AbstractBlock block)
        {
            // A null block or any block other than Info counts as a failure, even when ex is null.
            if (ex == null && block is Info inf)
            {
                Context.OnStateMachineEvent(new OnVersionInfoReceivedEvent(inf.Interfaceversion.Major, inf.Interfaceversion.Minor, inf.Interfaceversion.Build, inf.Interfaceversion.Revision));
            }
            else
            {
                Context.OnStateMachineEvent(new OnVersionInfoReceivedFailedEvent(ex));
            }
        }
    }
}
