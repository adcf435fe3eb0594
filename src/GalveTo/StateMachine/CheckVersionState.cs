/*
 * Runs the version step of the connection sequence. On entry it marks the device Connecting and
 * requests block 20 index 1. InfoRecv turns the reply into a received event or a failed event, and
 * the handlers choose the next state. A failed read sends the same request again until a failure
 * limit sends the card to maintenance. An accepted version continues to GetConfigState, while a
 * rejected one removes the device from its container and goes offline.
 */
using System;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface.UiTaskHandler;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace GalveTo.StateMachine
{
    /// <summary>
    /// Reads the Info block after the bootloader check and reads the configuration only from a
    /// card whose interface version the device accepts (DixonTempProcDevice.CheckVersion).
    /// </summary>
    public class CheckVersionState : DixonTempProcBaseState
    {
        /// <summary>
        /// Counts failed Info reads in this instance; each new CheckVersionState starts again at
        /// zero.
        /// </summary>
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

        public AbstractState OnWaitDisconnection(OnWaitDisconnectionEvent evt)
        {
            return new WaitDisconnectState();
        }

        public AbstractState OnVersionInfoReceivedFailed(OnVersionInfoReceivedFailedEvent evt)
        {
            _receiveFailedCount++;
            // Trace: failures one to ten each send a new request and stay in this state. The
            // eleventh failure raises the count to 11 and goes to MaintenanceState without sending
            // another request.
            if (_receiveFailedCount > 10)
            {
                return new MaintenanceState();
            }
            // This is the same request as in EnterState. The reply comes back through InfoRecv as
            // a new event, so the handler returns this and waits.
            Device.EnhancedDataExechange.GetBlockAsync(20, 1, InfoRecv);
            return this;
        }

        public AbstractState OnVersionInfoReceived(OnVersionInfoReceivedEvent evt)
        {
            if (Device.CheckVersion(evt.Major, evt.Minor, evt.Build, evt.Revision))
            {
                return new GetConfigState();
            }
            // A card with another interface is removed from the project on the GUI thread and the
            // device goes offline.
            UiTaskHandler.DoInGUISync(() =>
            {
                var container = _projectManager.CurrentProject.GetParent(Device);
                // If GetParent gives null, the null-conditional skips the removal, and the device
                // still goes offline.
                container?.RemoveDevice(Device);
            }, false);
            return new OfflineState();
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.Connecting;
            Device.EnhancedDataExechange.GetBlockAsync(20, 1, InfoRecv);
        }

        /// <summary>
        /// Runs as the exchange's callback, so it only raises an event and leaves the transition to
        /// the handlers.
        /// </summary>
        private void InfoRecv(Exception ex, AbstractBlock block)
        {
            // A reply that carries an error, or a block that is not an Info, counts as a failure,
            // so ex can be null in the failed event.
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
