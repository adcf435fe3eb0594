/*
 * Reads the rack status container and turns it into a rack list before the active card search.
 * EnterState starts an async read, and OnRackContainerReceived converts the reply into a received
 * or failed event sent back through Context. The matching handler then either drops to
 * OfflineState or rebuilds RackInfo and moves to FindActiveCardState.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using System;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace SyvaTec.StateMachine
{
    public class RackingState : TelterenSystemBaseState
    {
        public RackingState()
            : base()
        {
        }

        public override void EnterState()
        {
            SystemDevice.OnlineState = OnlineStateEnum.Connecting;

            // The reply arrives later on the callback, so this state changes only when that
            // callback raises an event, not when the request is sent.
            SystemDevice.EnhancedDataExechange.GetContainerAsync(GarnoTor.ComCardProContainerIDs.RackStatusContainer, (ex, con) => OnRackContainerReceived(ex, con));
        }

        public AbstractState OnRackInfoReceivedFailed(OnRackInfoReceivedFailedEvent evt)
        {
            return new OfflineState();
        }

        /// <summary>
        /// Rebuilds the rack list from the container; racks are handled before cards. Only cards of
        /// the Comcardpro module type are queued for the active card search.
        /// </summary>
        public AbstractState OnRackInfoReceived(OnRackInfoReceivedEvent evt)
        {
            // Clearing first drops entries left from an earlier scan; the queue at the end is read
            // from RackInfo after the handlers run, not from the event.
            SystemDevice.RackInfo.Clear();

            foreach (RackStatus status in evt.RackInfo.OfType<RackStatus>())
            {
                HandleRackStatusUpdate(status, true);
            }

            foreach (CardStatus status in evt.RackInfo.OfType<CardStatus>())
            {
                HandleCardStatusUpdate(status, true);
            }

            ModuleTypes types = new ModuleTypes();

            // The queue takes the Comcardpro cards in the order they sit in RackInfo.
            return new FindActiveCardState(new Queue<CardStatus>(SystemDevice.RackInfo.OfType<CardStatus>().Where(x => x.Modultype == types.Comcardpro)));
        }

        private void OnRackContainerReceived(Exception ex, AtgContainer con)
        {
            if (ex == null)
            {
                OnRackInfoReceivedEvent evt = new OnRackInfoReceivedEvent();
                // Only the block of each container entry is kept.
                evt.RackInfo = con.AllBlocks.Select(x => x.Item2).ToList();

                Context.OnStateMachineEvent(evt);
            }
            else
            {
                // The exception travels inside the failure event, and OnRackInfoReceivedFailed
                // answers it by going to OfflineState.
                Context.OnStateMachineEvent(new OnRackInfoReceivedFailedEvent(ex));
            }

            return;
        }
    }
}
