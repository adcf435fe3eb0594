/*
 * First check after connecting: reads block (20, 1) as an Info block and compares its interface
 * version with 0.1.4.3. An exact match hands over to CheckBootloaderState. Any other version
 * removes the device from its parent container in the current project, on the GUI thread, and goes
 * offline. A read error, or a block that is not an Info, counts as a failure. Failures are retried
 * until there are more than ten, after which MaintenanceState follows.
 */
using System;
using log4net;
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using DevStatus = GenericUIModule.ViewModels;
using PelraVia.GeneratedCode;
using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Device;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface.UiTaskHandler;
using System.Runtime.CompilerServices;

namespace LanviVia.StateMachine
{
    public class CheckVersionState : WendyTempProcBaseState
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CheckVersionState));

        private int _receiveFailedCount;
        private IProjectManager _projectManager;
        
        public CheckVersionState()
        {
            _projectManager = ServiceLocator.Current.GetInstance<IProjectManager>();
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OffineState();
        }

        public AbstractState OnVersionInfoReceivedFailed(OnVersionInfoReceivedFailedEvent evt)
        {
            // The counting matches CheckBootloaderState: the request from EnterState plus ten
            // retries, and the eleventh failure switches to MaintenanceState.
            _receiveFailedCount++;
            if (_receiveFailedCount > 10)
                return new MaintenanceState();
            
            Device.EnhancedDataExechange.GetBlockAsync(20, 1, InfoRecv);
            return this;
        }

        public AbstractState OnVersionInfoReceived(OnVersionInfoReceivedEvent evt)
        {
            if (evt.Major == 0 && evt.Minor == 1 && evt.Build == 4 && evt.Revision == 3)
                return new CheckBootloaderState();
            else
            {
                // The removal runs on the GUI thread through the synchronous variant before
                // OffineState is returned. A device with no parent container is left where it is.
                UiTaskHandler.DoInGUISync(() =>
                {
                    var container = _projectManager.CurrentProject.GetParent(Device);
                    if (container != null)
                        container.RemoveDevice(Device);
                }, false);
                return new OffineState();
            }
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.Connecting;
            Device.EnhancedDataExechange.GetBlockAsync(20, 1, InfoRecv);
        }

        private void InfoRecv(Exception ex, AbstractBlock block)
        {
            // If ex is null but the block is not an Info, the failed event is posted with a null
            // exception.
            var info = block as Info;
            if (ex == null && info != null)
                Context.OnStateMachineEvent(new OnVersionInfoReceivedEvent(info.Interfaceversion.Major, info.Interfaceversion.Minor, info.Interfaceversion.Build, info.Interfaceversion.Revision));
            else
                Context.OnStateMachineEvent(new OnVersionInfoReceivedFailedEvent(ex));
        }
    }
}
