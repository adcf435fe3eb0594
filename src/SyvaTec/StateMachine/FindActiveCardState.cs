/*
 * Probes queued cards one at a time for one whose status block reports the RS485 bus as active.
 * Each instance dequeues one candidate on entry, points the shared data-exchange socket at that
 * card's rack and slot, and requests block 4,1 asynchronously. The callback turns the reply into a
 * received or failed event, and the handlers then set the active connection, hand the rest of the
 * queue to a fresh instance, retry, or fall back through ContinueWithoutCandidates. The queue is
 * passed by reference and consumed as instances go.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using SyvaTec.StateMachine.Events;

namespace SyvaTec.StateMachine
{
    class FindActiveCardState : TelterenSystemBaseState
    {
        /// <summary>
        /// Counts failed receives for the current card. Failures one to three retry the card, and
        /// the fourth gives up with CheckVersionState.
        /// </summary>
        private int _receiveFailedCount = 0;
        private IEnhancedDataExechange dataExchangeProto = null;

        /// <summary>
        /// Shared with successive instances, which each dequeue one entry.
        /// </summary>
        private Queue<CardStatus> toCheck;

        /// <summary>
        /// Stays null when EnterState found the queue empty.
        /// </summary>
        private CardStatus current;

        public FindActiveCardState(Queue<CardStatus> toCheck)
            : base()
        {
            this.toCheck = toCheck;
            this.dataExchangeProto = ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            dataExchangeProto?.CleanUp();
            return new OfflineState();
        }

        public AbstractState OnVersionInfoReceivedFailed(OnBlockRecvFailedEvent evt)
        {
            // EnterState raises this event when the queue is empty: the timer and fallback path.
            if (current == null)
            {
                return ContinueWithoutCandidates();
            }

            _receiveFailedCount++;
            if (_receiveFailedCount > 3)
            {
                dataExchangeProto?.CleanUp();
                return new CheckVersionState();
            }

            // With a socket set, the same card is asked again.
            if (dataExchangeProto?.Socket != null)
            {
                dataExchangeProto.GetBlockAsync(4, 1, (ex, block) => ComCardStatusRecv(ex, block));
                return this;
            }

            // we have no information to which slot we can connect
            return new CheckVersionState();
        }

        public AbstractState OnVersionInfoReceived(OnBlockRecvEvent evt)
        {
            dataExchangeProto?.CleanUp();

            // An old WendyComCardStatus block shows a message and leads to MaintenanceState. Any
            // other non-ComCardProStatus block goes to CheckVersionState.
            if (!(evt.Block is ComCardProStatus comCardStatus))
            {
                if (evt.Block is WendyComCardStatus)
                {
                    System.Windows.MessageBox.Show($"Old type of status block ({typeof(WendyComCardStatus).FullName}) detected! This block is only compatible to Machine Studio versions <= 4.0.0-dev64-rc1.\n\nRecommended solution:\n1. Close this Machine Studio instance\n2. Start older Machine Studio version (<= 4.0.0-dev64-rc1)\n3. Update A6500-CP to latest firmware\n4. Close Machine Studio directly after the update (Machine Studio is not able to communicate to the A6500-CP anymore, because it uses the new status block)5. Start a newer Machine Studio version which supports the new status block (e.g. this Machine Studio version)");

                    return new MaintenanceState();
                }
                return new CheckVersionState();
            }

            var statusConst = new ComCardProStatusConst();

            // True only when every bit of RS485_BUS_ACTIVE is set in the status flags.
            if ((comCardStatus.Statusflags & statusConst.RS485_BUS_ACTIVE) == statusConst.RS485_BUS_ACTIVE)
            {
                SystemDevice.SetActiveConnection(current.Rack, current.Slotnumber);
                // Resetting the timestamp makes a later search start its fallback timer afresh.
                SystemDevice.SearchForActiveConnectionSince = DateTime.MinValue;

                // next step is to receive all the system information
                return new RegisterForContainerChangesState();
            }

            if (toCheck.Count > 0)
            {
                // A new instance starts with a zero failure count and dequeues the next card in
                // its own EnterState.
                return new FindActiveCardState(toCheck);
            }
            else
            {
                return ContinueWithoutCandidates();
            }
        }

        /// <summary>
        /// The first call stamps the search start and returns RackingState, and so do later calls
        /// within 5 seconds. After more than 5 seconds the fallback is rack 0, slot 1. Example:
        /// start at t=0, at t=3 RackingState again, at t=6 the connection is set to (0,1) and the
        /// timestamp is cleared.
        /// </summary>
        private AbstractState ContinueWithoutCandidates()
        {
            if (SystemDevice.SearchForActiveConnectionSince == DateTime.MinValue)
            {
                SystemDevice.SearchForActiveConnectionSince = DateTime.Now;
            }
            else if ((DateTime.Now - SystemDevice.SearchForActiveConnectionSince).TotalSeconds > 5)
            {
                SystemDevice.SearchForActiveConnectionSince = DateTime.MinValue;
                SystemDevice.SetActiveConnection(0, 1);

                return new RegisterForContainerChangesState();
            }

            return new RackingState();
        }

        public override void EnterState()
        {
            SystemDevice.OnlineState = OnlineStateEnum.Connecting;

            if (toCheck.Count > 0)
            {
                current = toCheck.Dequeue();
                // The socket must be set before the request so the block is read from this card.
                dataExchangeProto.Socket = SystemDevice.GetCardConnection(current.Rack, current.Slotnumber);

                dataExchangeProto.GetBlockAsync(4, 1, (ex, block) => ComCardStatusRecv(ex, block));
            }
            else
            {
                // With nothing to check, the failure event is raised directly, and the handler
                // sees current as null.
                Context.OnStateMachineEvent(new OnBlockRecvFailedEvent());
            }
        }

        private void ComCardStatusRecv(Exception ex, AbstractBlock block)
        {
            // Success needs both no exception and a non-null block. Anything else counts as a
            // failed receive.
            if (ex == null && block != null)
                Context.OnStateMachineEvent(new OnBlockRecvEvent(block));
            else
                Context.OnStateMachineEvent(new OnBlockRecvFailedEvent());

            return;
        }

        public AbstractState OnActiveConnectionChanged(ActiveConnectionChangedEvt evt)
        {
            return new RackingState();
        }
    }
}
