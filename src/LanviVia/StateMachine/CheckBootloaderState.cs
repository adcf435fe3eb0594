/*
 * State that reads the card's base info to decide between normal configuration and bootloader
 * mode. EnterState marks the device Connecting and starts an asynchronous card-info request.
 * CardInfoRecv turns the callback into a received or failed event on the state machine context,
 * and the handlers below choose the next state. Failed reads are retried in place until the
 * counter passes ten; then MaintenanceState follows.
 */
using System;
using log4net;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using WendyBaseInterface.StateMachine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyProfileModule;
using WendyProfileModule.BasicMetaData;
using DevStatus = GenericUIModule.ViewModels;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using System.Runtime.CompilerServices;

namespace LanviVia.StateMachine
{
    public class CheckBootloaderState : WendyTempProcBaseState
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CheckBootloaderState));

        private int _receiveFailedCount;
        private IProjectManager _projectManager;
        
        public CheckBootloaderState()
        {
            _projectManager = ServiceLocator.Current.GetInstance<IProjectManager>();
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OffineState();
        }

        /// <summary>
        /// Handles the card-info failure event, despite the version wording in the method name.
        /// </summary>
        public AbstractState OnVersionInfoReceivedFailed(OnCardInfoReceivedFailedEvent evt)
        {
            // The counter lives as long as this state instance. The first request comes from
            // EnterState, and failures 1 to 10 each issue a retry. The eleventh failure gives up,
            // so at most eleven requests are made.
            _receiveFailedCount++;
            if (_receiveFailedCount > 10)
                return new MaintenanceState();
            
            Device.EnhancedDataExechange.GetCardInfoAsync(CardInfoRecv);
            return this;
        }

        public AbstractState OnVersionInfoReceived(OnCardInfoReceivedEvent evt)
        {
            // Only bit 0 of Flags decides. If it is set, the next state is GetConfigState; if it
            // is clear, it is BootloaderState. For example, Flags 3 leads to GetConfigState and
            // Flags 2 to BootloaderState.
            if ((evt.Info.Flags & 1) > 0)
                return new GetConfigState();
            else
                return new BootloaderState();
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.Connecting;
            Device.EnhancedDataExechange.GetCardInfoAsync(CardInfoRecv);
        }

        /// <summary>
        /// A callback with no exception always posts a received event, even if ci is null.
        /// </summary>
        private void CardInfoRecv(Exception ex, CardBaseInfo ci)
        {
            if(ex == null)
                Context.OnStateMachineEvent(new OnCardInfoReceivedEvent(ci));
            else
                Context.OnStateMachineEvent(new OnCardInfoReceivedFailedEvent(ex));
        }
    }
}
