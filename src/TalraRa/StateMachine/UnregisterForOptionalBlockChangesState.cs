/*
 * Walks a sorted, deduplicated list of status block addresses and unregisters block-change updates
 * for them one at a time, then moves to NormalState(false). EnterState builds the list and fires
 * the first OnBlockChangedUnregisteredEvent. Each asynchronous completion posts either a success
 * or a failure event, and the handler for that event issues the next request. currentStep points
 * one past the block whose request is in flight, and a block that keeps failing is skipped.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using System;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace TalraRa.StateMachine
{
    public class UnregisterForOptionalBlockChangesState : DixonRelayCardBaseState
    {      
        /// <summary>
        /// Index of the next block to request; it is incremented right after each request is
        /// issued.
        /// </summary>
        private int currentStep;
        /// <summary>
        /// Counts consecutive failures for the current block; it is reset on success and after a
        /// skip.
        /// </summary>
        private int ErrorCnt;
        private List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();

        public UnregisterForOptionalBlockChangesState() : base()
        {
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OffineState();
        }

        public AbstractState OnWaitDisconnection(OnWaitDisconnectionEvent evt)
        {
            return new WaitDisconnectState();
        }

        public AbstractState OnBlockChangedUnregistered(OnBlockChangedUnregisteredEvent evt)
        {
            // Once every block has been handled, the next success event leaves this state.
            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.UnRegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedUnRegistered);
                ++currentStep;
                ErrorCnt = 0;
                return this;
            }
            return new NormalState(false);
        }

        public AbstractState OnBlockChangedUnregisteredFailed(OnBlockChangedUnregisteredFailedEvent evt)
        {
            // Steps back to the block whose request just failed so that it is retried. For
            // example, failures 1 to 3 reissue the same block; the fourth makes ErrorCnt 4, moves
            // currentStep past that block and posts a success event, so the next block is
            // requested.
            --currentStep;
            ErrorCnt++;
            if (ErrorCnt > 3)
            {
                ++currentStep;
                this.Context.OnStateMachineEvent(new OnBlockChangedUnregisteredEvent());
                ErrorCnt = 0;
                return this;
            }
            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.UnRegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedUnRegistered);
                ++currentStep;
                return this;
            }
            return new NormalState(false);
        }

        /// <summary>
        /// Completion callback that turns the async result into a state-machine event, so the
        /// follow-up request is issued from the event handlers.
        /// </summary>
        private void BlockChangedUnRegistered(Exception ex)
        {
            if (ex == null)
                this.Context.OnStateMachineEvent(new OnBlockChangedUnregisteredEvent());
            else
                //Status ist nicht verfügbar
                this.Context.OnStateMachineEvent(new OnBlockChangedUnregisteredFailedEvent(ex));
        }

        public override void EnterState()
        {
            Device.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Online;

            IEnumerable<BlockAddress> neededBlocks = new List<BlockAddress>();

            //StatusRoot can be null of the device is offline in online table ()
            if (Device.StatusRoot != null)
            {
                //Überwache immer die Blöcke der aktiven Kanäle
                IEnumerable<BlockAddress> neededStatusBlocksActive = NeededBlockHelper.GetNeededBlocksActive(Device.StatusRoot);
                //Überwache nur wenn es gebraucht wird die Blöcke der Inaktiven Kanäle
                IEnumerable<BlockAddress> neededStatusBlocksInactive = NeededBlockHelper.GetNeededBlocksInactive(Device.StatusRoot);

                // A missing socket counts as OK. With OK quality the list is the active-channel
                // blocks minus the inactive ones, with Bad it is the inactive blocks, and any
                // other quality leaves the list empty.
                switch (Device.AtgSocket?.ConnectionQuality ?? ConnectionQualityEnum.OK)
                {
                    case ConnectionQualityEnum.OK:
                        neededBlocks = neededStatusBlocksActive.Except(neededStatusBlocksInactive);
                        break;
                    case ConnectionQualityEnum.Bad:
                        neededBlocks = neededStatusBlocksInactive;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                //use empty list
                neededBlocks = new List<BlockAddress>();
            }

            BlockAddress old = null;
            _neededStatusBlocks.Clear();
            //only send or request ones per block
            foreach (var item in neededBlocks.OrderBy(x=> (x._Component<<8)+x._Index))
            {
                if (!item.Equals(old))
                {
                    old = item;
                    _neededStatusBlocks.Add(item);
                }
            }

            currentStep = 0;
            // Starts the chain; with an empty list, this first event leads straight to
            // NormalState.
            this.Context.OnStateMachineEvent(new OnBlockChangedUnregisteredEvent());
            //UnRegister von Blöcken die im _neededStatusBlocks enthalten sind wird im OnBlockChangedUnregistered gemacht
        }
    }
}
