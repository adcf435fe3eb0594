using System;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface.UiTaskHandler;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace IxveRa.StateMachine
{
    /// <summary>
    /// First connection step: reads the info block and goes on only when the card's interface
    /// version is one this device accepts (CheckInterfaceVersion).
    /// </summary>
    public class CheckVersionState : WendyComCardBaseState
    {
        private int _receiveFailedCount;
        private IProjectManager _projectManager;

        public CheckVersionState()
        {
            _projectManager = ServiceLocator.Current.GetInstance<IProjectManager>();
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnVersionInfoReceivedFailed(OnVersionInfoReceivedFailedEvent evt)
        {
            _receiveFailedCount++;
            // 10 retries, then maintenance, as in GetConfigState.
            if (_receiveFailedCount > 10)
            {
                return new MaintenanceState();
            }
            Device.EnhancedDataExechange.GetBlockAsync(20, 1, InfoRecv);
            return this;
        }

        public AbstractState OnVersionInfoReceived(OnVersionInfoReceivedEvent evt)
        {
            if (Device.CheckInterfaceVersion(evt.Major, evt.Minor, evt.Build, evt.Revision))
            {
                return new RegisterEventsState();
            }
            // A card with another interface is removed from the project on the GUI thread and the
            // device goes offline.
            UiTaskHandler.DoInGUISync(() =>
            {
                var container = _projectManager.CurrentProject.GetParent(Device);
                container?.RemoveDevice(Device);
            }, false);
            return new OfflineState();
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.Connecting;
            Device.EnhancedDataExechange.GetBlockAsync(20, 1, InfoRecv);
        }

        private void InfoRecv(Exception ex, AbstractBlock block)
        {
            // The ComCard Pro (RalveZo.TelterenComCardDevice) answers with its own info block. A
            // block of another type counts as a failure, so the failed event may carry no
            // exception.
            if (ex == null && block is Info info)
            {
                Context.OnStateMachineEvent(new OnVersionInfoReceivedEvent(info.Interfaceversion.Major, info.Interfaceversion.Minor, info.Interfaceversion.Build, info.Interfaceversion.Revision));
            }
            else if (ex == null && block is InfoComCardPro infoPro)
            {
                Context.OnStateMachineEvent(new OnVersionInfoReceivedEvent(infoPro.Interfaceversion.Major, infoPro.Interfaceversion.Minor, infoPro.Interfaceversion.Build, infoPro.Interfaceversion.Revision));
            }
            else
            {
                Context.OnStateMachineEvent(new OnVersionInfoReceivedFailedEvent(ex));
            }
        }
    }
}
