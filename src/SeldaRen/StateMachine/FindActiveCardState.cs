/*
 * Probes rack cards one at a time to find the card whose status flags report an active RS485 bus
 * link, then makes that card the system's active connection. Each instance takes one candidate in
 * EnterState, points the shared data-exchange object's socket at that card and requests its status
 * block. The async callback turns the reply into a received or failed event for the context. A
 * match goes on to registering for container changes, and a miss with candidates left creates a
 * fresh instance on the same queue. An empty queue falls through to a timer kept on SystemDevice,
 * which eventually picks a fixed default connection.
 */
using DravaRia.StateMaschine;
using PelraVia;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces;
using CommonDeviceInterfaces.Device;
using log4net;
using System;
using System.Collections.Generic;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using DravaRia.AtgCommunication;
using SeldaRen.StateMachine.Events;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace SeldaRen.StateMachine
{
    class FindActiveCardState : WendySystemBaseState
    {
        /// <summary>
        /// Counts failed reads for this instance only, so the instance created for the next card
        /// starts again at zero.
        /// </summary>
        private int _receiveFailedCount;
        private IEnhancedDataExechange dataExchangeProto;
        private Queue<CardStatus> toCheck;
        /// <summary>
        /// Candidate taken in EnterState; it stays null when the queue was empty, which is how the
        /// failure handler recognises the no-candidates case.
        /// </summary>
        private CardStatus current;

        /// <summary>
        /// The queue is passed by reference along the chain of instances, so each instance uses up
        /// one entry of the same queue.
        /// </summary>
        public FindActiveCardState(Queue<CardStatus> toCheck)
        {
            this.toCheck = toCheck;

            dataExchangeProto = CommonServiceLocator.ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            dataExchangeProto?.CleanUp();

            return new OfflineState();
        }

        /// <summary>
        /// After four failed reads in this instance the search restarts from the version check; a
        /// missing socket restarts it at once, and an empty candidate queue takes the timer and
        /// fallback path.
        /// </summary>
        public AbstractState OnVersionInfoReceivedFailed(OnBlockRecvFailedEvent evt)
        {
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

            if (dataExchangeProto?.Socket != null)
            {
                // Sends the same request again on the socket set in EnterState, with the same
                // callback, so the reply arrives as another event on this state.
                dataExchangeProto.GetBlockAsync(BlockAddress.COMPONENT_STATUSMANAGER, 1, WendyComCardStatusRecv);
            }
            else
            {
                return new CheckVersionState();
            }
            return this;
        }

        public AbstractState OnVersionInfoReceived(OnBlockRecvEvent evt)
        {
            dataExchangeProto?.CleanUp();

            if (!(evt.Block is WendyComCardStatus recv))
            {
                return new CheckVersionState();
            }

            ComCardStatusConst compoundConst = new ComCardStatusConst();
            // The bitwise test needs every bit of the RS485SBUSACTIVE mask to be set in
            // Statusflags, not just some of them.
            if (recv != null && (recv.Statusflags & compoundConst.RS485SBUSACTIVE) == compoundConst.RS485SBUSACTIVE)
            {
                SystemDevice.SetActiveConnection(current.Rack, current.Slotnumber);
                // Resets the search timer so that a later search through ContinueWithoutCandidates
                // starts a new five-second window.
                SystemDevice.SearchForActiveConnectionSince = DateTime.MinValue;
                return new RegisterForContainerChangesState();
            }

            if (toCheck.Count > 0)
            {
                return new FindActiveCardState(toCheck);
            }

            return ContinueWithoutCandidates();
        }

        public override void EnterState()
        {
            SystemDevice.OnlineState = OnlineStateEnum.Connecting;
            if (toCheck.Count > 0)
            {
                current = toCheck.Dequeue();

                dataExchangeProto.Socket = SystemDevice.GetCardConnection(current.Rack, current.Slotnumber);
                dataExchangeProto.GetBlockAsync(BlockAddress.COMPONENT_STATUSMANAGER, 1, WendyComCardStatusRecv);
            }
            else
            {
                // With no candidate left, a failure event is raised instead;
                // OnVersionInfoReceivedFailed sends it to ContinueWithoutCandidates because
                // current is null.
                Context.OnStateMachineEvent(new OnBlockRecvFailedEvent());
            }
        }

        /// <summary>
        /// Callback for the async block read. Only a null exception together with a non-null block
        /// counts as success.
        /// </summary>
        private void WendyComCardStatusRecv(Exception ex, AbstractBlock block)
        {
            if (ex == null && block != null)
                Context.OnStateMachineEvent(new OnBlockRecvEvent(block));
            else
                Context.OnStateMachineEvent(new OnBlockRecvFailedEvent());
        }

        /// <summary>
        /// Treats SystemDevice.SearchForActiveConnectionSince as a timer that outlives this state,
        /// with MinValue meaning not started. The first call starts the timer and goes to racking.
        /// Once more than five seconds have passed, for example when the timer started at t and
        /// this runs at t+6 s, it clears the timer, falls back to rack 0, slot 1 and registers for
        /// container changes.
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

        public AbstractState OnActiveConnectionChanged(ActiveConnectionChangedEvt evt)
        {
            return new RackingState();
        }
    }
}
