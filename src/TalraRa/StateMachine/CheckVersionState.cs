using System;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface.UiTaskHandler;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace TalraRa.StateMachine
{
    /// <summary>
    /// First step after a connection: reads the info block and reads the configuration only from a
    /// card with the interface version 1.3.0.0, the one the factory accepts.
    /// </summary>
    public class CheckVersionState : DixonRelayCardBaseState
    {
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

        public AbstractState OnWaitDisconnection(OnWaitDisconnectionEvent evt)
        {
            return new WaitDisconnectState();
        }

        public AbstractState OnVersionInfoReceivedFailed(OnVersionInfoReceivedFailedEvent evt)
        {
            // 10 retries, then maintenance, as in GetConfigState.
            _receiveFailedCount++;
            if (_receiveFailedCount > 10)
            {
                return new MaintenanceState();
            }
            Device.EnhancedDataExechange.GetBlockAsync(20, 1, InfoRecv);
            return this;
        }

        public AbstractState OnVersionInfoReceived(OnVersionInfoReceivedEvent evt)
        {
            if (evt.Major == 1 && evt.Minor == 3 && evt.Build == 0 && evt.Revision == 0)
            {
                return new GetConfigState();
            }
            // A card with another interface is removed from the project on the GUI thread and the
            // device goes offline.
            UiTaskHandler.DoInGUISync(() =>
            {
                var container = _projectManager.CurrentProject.GetParent(Device);
                container?.RemoveDevice(Device);
            }, false);
            return new OffineState();
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.Connecting;
            Device.EnhancedDataExechange.GetBlockAsync(20, 1, InfoRecv);
        }

        private void InfoRecv(Exception ex, AbstractBlock block)
        {
            if (ex == null && block is Info info)
            {
                Context.OnStateMachineEvent(new OnVersionInfoReceivedEvent(info.Interfaceversion.Major, info.Interfaceversion.Minor, info.Interfaceversion.Build, info.Interfaceversion.Revision));
            }
            else
            {
                Context.OnStateMachineEvent(new OnVersionInfoReceivedFailedEvent(ex));
            }
        }
    }
}
