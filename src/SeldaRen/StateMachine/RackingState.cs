/*
 * Reads the rack layout from the device after connecting. EnterState marks the device as
 * connecting and asks asynchronously for container 2. The callback turns the reply into a received
 * or failed event posted to the state machine context, so the handlers run as events rather than
 * inside the callback. A successful reply rebuilds the rack info and hands the communication cards
 * on to FindActiveCardState. A failure either retries after a successful authentication or drops
 * to OfflineState.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonUIInterface.UiTaskHandler;
using System;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendySystem;

namespace SeldaRen.StateMachine
{
    public class RackingState : WendySystemBaseState
    {
        public RackingState()
        {

        }

        public override void EnterState()
        {
            SystemDevice.OnlineState = OnlineStateEnum.Connecting;
            SystemDevice.EnhancedDataExechange.GetContainerAsync(2, OnRackContainerReceived);
        }

        public AbstractState OnRackInfoReceivedFailed(OnRackInfoReceivedFailedEvent evt)
        {
            // Only an authorisation error followed by a successful login retries the same request;
            // any other exception or a failed login leads to OfflineState.
            if (evt.OccurredException is WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol.AuthorisationRequiredException && 
                SystemDevice.DoAuthentication() == CommonDeviceInterface.DeviceFunctions.AuthenticationAttemptResult.Success)
            {
                SystemDevice.EnhancedDataExechange.GetContainerAsync(2,
                    OnRackContainerReceived);
            }
            else
            {
                return new OfflineState();
            }

            // Staying in this state keeps it ready for the retried reply.
            return this;
        }

        /// <summary>
        /// Rack info is cleared first, so cards absent from the new container disappear; racks are
        /// handled before cards.
        /// </summary>
        public AbstractState OnRackInfoReceived(OnRackInfoReceivedEvent evt)
        {
            SystemDevice.RackInfo.Clear();
            foreach (var block in evt.RackInfo.OfType<RackStatus>())
            {
                HandleRackStatusUpdate(block, true);
            }

            foreach (var block in evt.RackInfo.OfType<CardStatus>())
            {
                HandleCardStatusUpdate(block, true);
            }

            ModuleTypes modTypes = new ModuleTypes();

            //next searching for galveto com card
            return new FindActiveCardState(new Queue<CardStatus>(SystemDevice.RackInfo.OfType<CardStatus>().Where(x=>x.Modultype == modTypes.Comcard)));
        }

        /// <summary>
        /// Runs as the asynchronous callback and only translates the result into events, so every
        /// state change goes through Context.
        /// </summary>
        private void OnRackContainerReceived(Exception ex, AtgContainer con)
        {
            if (ex == null)
            {
                OnRackInfoReceivedEvent evt = new OnRackInfoReceivedEvent();
                // Only the block part of each container entry is kept.
                evt.RackInfo = con.AllBlocks.Select(x => x.Item2).ToList();
                Context.OnStateMachineEvent(evt);
            }
            else
            {
                Context.OnStateMachineEvent(new OnRackInfoReceivedFailedEvent(ex));
            }
        }
    }
}
