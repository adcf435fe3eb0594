/*
 * First state after connecting: it marks the device as Connecting and requests the card info
 * asynchronously. The callback does no work itself. It posts a received or failed event to the
 * state machine, so the result is handled as an event. A set lowest flag bit leads to
 * CheckVersionState, otherwise to BootloaderState, and repeated failures lead to MaintenanceState.
 */
using BsonParser;
using CommonDeviceInterface.Device;
using CommonUIInterfaces.I18n;
using GalveTo.View;
using GenericUIModule.ViewModels;
using System;
using CommonServiceLocator;
using CommonProjectInterface.Project;
using log4net;
using DravaRia.StateMaschine;
using WendyBaseInterface;
using CommonUIInterface.MainViewLayout;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace GalveTo.StateMachine
{
    public class CheckBootloaderState : DixonTempProcBaseState
    {
        /// <summary>
        /// Counts failed card-info requests for this state instance; the count starts at zero
        /// whenever the state is created.
        /// </summary>
        int _receiveFailedCount = 0;
        readonly IProjectManager _projectManager;
		public CheckBootloaderState() : base()
        {
            _projectManager = ServiceLocator.Current.GetInstance<IProjectManager>();
        }

        public AbstractState OnDisconnection(WendyBaseInterface.StateMachine.StateMachineEvents.OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnVersionInfoReceivedFailed(OnCardInfoReceivedFailedEvent evt)
        {
            _receiveFailedCount++;
            // Allows ten retries. Failures 1 to 10 each send a new request, and the eleventh moves
            // to MaintenanceState, so there are at most eleven requests including the one from
            // EnterState.
            if(_receiveFailedCount > 10)
            {
                return new MaintenanceState();
            }
            else
            {
                Device.EnhancedDataExechange.GetCardInfoAsync(CardInfoRecv);
            }
            // Staying in this same instance keeps the failure count.
            return this;
        }
        public AbstractState OnVersionInfoReceived(OnCardInfoReceivedEvent evt)
        {
            // Only the lowest bit of Flags is tested. For example, Flags 3 leads to
            // CheckVersionState and Flags 2 to BootloaderState.
            if ((evt.Info.Flags & 1) > 0)
            {
                return new CheckVersionState();
            }
            return new BootloaderState();
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.Connecting;
            Device.EnhancedDataExechange.GetCardInfoAsync(CardInfoRecv);
        }

        private void CardInfoRecv(Exception ex, WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol.CardBaseInfo ci)
		{
			// The callback turns ex and ci into one of two events; no state change happens inside
			// the callback itself.
			if (ex == null)
			{
                Context.OnStateMachineEvent(new OnCardInfoReceivedEvent(ci));
			}
			else
			{
                Context.OnStateMachineEvent(new OnCardInfoReceivedFailedEvent(ex));
            }
		}
        static readonly ILog log = log4net.LogManager.GetLogger(typeof(CheckBootloaderState));
    }
}
