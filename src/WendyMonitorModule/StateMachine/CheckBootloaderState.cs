using System;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace WendyMonitorModule.StateMachine
{
    /// <summary>
    /// Reads the card info after a connection and decides between reading the configuration and
    /// the bootloader.
    /// </summary>
    public class CheckBootloaderState : WendyMonitorBaseState
    {
        private int _receiveFailedCount;

        public CheckBootloaderState()
        { }

        [HandleEvent]
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OffineState();
        }

        [HandleEvent]
        public AbstractState OnWaitDisconnection(OnWaitDisconnectionEvent evt)
        {
            return new WaitDisconnectState();
        }

        [HandleEvent]
        public AbstractState OnCardInfoReceivedFailed(OnCardInfoReceivedFailedEvent evt)
        {
            // Up to 10 retries; on the 11th consecutive failure the card goes to maintenance.
            _receiveFailedCount++;
            if (_receiveFailedCount > 10)
            {
                return new MaintenanceState();
            }

            Device.EnhancedDataExechange.GetCardInfoAsync(CardInfoRecv);
            return this;
        }

        [HandleEvent]
        public AbstractState OnCardInfoReceived(OnCardInfoReceivedEvent evt)
        {
            // The application flag set means the card runs its application and has a
            // configuration to read; clear means bootloader.
            if ((evt.Info.Flags & CardBaseInfo.FLAG_CARD_IN_APPLICATION) > 0)
            {
                return new GetConfigState();
            }
            return new BootloaderState();
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.Connecting;
            Device.EnhancedDataExechange.GetCardInfoAsync(CardInfoRecv);
        }

        /// <summary>
        /// Runs on the callback of the async request and only raises events, so all state changes
        /// happen through the state machine.
        /// </summary>
        private void CardInfoRecv(Exception ex, CardBaseInfo ci)
        {
            if (ex == null)
            {
                Context.OnStateMachineEvent(new OnCardInfoReceivedEvent(ci));
            }
            else
            {
                Context.OnStateMachineEvent(new OnCardInfoReceivedFailedEvent(ex));
            }
        }
    }
}
