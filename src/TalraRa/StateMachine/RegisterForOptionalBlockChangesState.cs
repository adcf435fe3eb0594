/*
 * Extends the subscriptions while the card's view is active, using the same request chain as
 * RegisterForBlockChangesState. EnterState fills a sorted list without repeats and raises an
 * OnBlockChangedRegisteredEvent; each callback result then re-enters the handlers, which request
 * the block at currentStep. Which blocks are chosen depends on the link: with a Bad or missing
 * socket it is the active blocks minus the inactive ones, with an OK link it is the inactive
 * blocks. Without a status tree the list is empty, and the first event goes straight to
 * NormalState(true).
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using System;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace TalraRa.StateMachine
{
    /// <summary>
    /// While the device is the active view, subscribes to the status blocks that the start did not
    /// subscribe to, one request at a time, then goes to NormalState active.
    /// </summary>
    public class RegisterForOptionalBlockChangesState : DixonRelayCardBaseState
    {
        private List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();

        /// <summary>
        /// Index of the next block to register; while a request is outstanding, it points one past
        /// that block.
        /// </summary>
        private int currentStep;

        /// <summary>
        /// Consecutive failures of the current block; reset whenever a registration succeeds.
        /// </summary>
        private int ErrorCnt;

        public RegisterForOptionalBlockChangesState()
        { }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OffineState();
        }

        public AbstractState OnWaitDisconnection(OnWaitDisconnectionEvent evt)
        {
            return new WaitDisconnectState();
        }

        public AbstractState OnBlockChangedRegistered(OnBlockChangedRegisteredEvent evt)
        {
            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
                currentStep++;
                ErrorCnt = 0;
                return this;
            }
            return new NormalState(true);
        }

        public AbstractState OnBlockChangedRegisteredFailed(OnBlockChangedRegisteredFailedEvent evt)
        {
            // Points back to the failed block, so the retry registers the same block again.
            currentStep--;
            if (currentStep < 0)
            {
                currentStep = 0;
            }

            ErrorCnt++;
            // After four failures in a row the block is reported malformed and skipped.
            if (ErrorCnt > 3)
            {
                this.Context.OnStateMachineEvent(new OnBlockChangedEvent(new MalformedBlock("")
                {
                    ComponentAddr = _neededStatusBlocks[currentStep].Component,
                    Index = _neededStatusBlocks[currentStep].Index
                }));
                // Skipping moves past the reported block; the event raised next requests the
                // following block or ends in NormalState(true). No wait is made between retries
                // here.
                currentStep++;
                Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
                ErrorCnt = 0;
                return this;
            }

            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
                currentStep++;
                return this;
            }
            return new NormalState(true);
        }

        private void BlockChangedRegistered(Exception ex)
        {
            if (ex == null)
            {
                Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
            }
            else
            {
                Context.OnStateMachineEvent(new OnBlockChangedRegisteredFailedEvent(ex));
            }
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.Online;
            // Stays empty when there is no status tree, or when the link quality is neither Bad
            // nor OK.
            IEnumerable<BlockAddress> neededBlocks = new List<BlockAddress>();
            if (Device.StatusRoot != null)
            {
                IEnumerable<BlockAddress> neededBlocksActive = NeededBlockHelper.GetNeededBlocksActive(Device.StatusRoot);
                IEnumerable<BlockAddress> neededBlocksInactive = NeededBlockHelper.GetNeededBlocksInactive(Device.StatusRoot);
                // On a bad link RegisterForBlockChangesState subscribed to the inactive blocks
                // already; on an OK link they are only polled, so they are subscribed here.
                switch (Device.AtgSocket?.ConnectionQuality ?? ConnectionQualityEnum.Bad)
                {
                    case ConnectionQualityEnum.Bad:
                        // Except returns distinct elements, so repeats are already dropped at this
                        // point.
                        neededBlocks = neededBlocksActive.Except(neededBlocksInactive);
                        break;
                    case ConnectionQualityEnum.OK:
                        neededBlocks = neededBlocksInactive;
                        break;
                }
            }

            BlockAddress lastBlockAddress = null;
            _neededStatusBlocks.Clear();
            // Same ordering and duplicate removal as in RegisterForBlockChangesState.
            foreach (BlockAddress blockAddress in neededBlocks.OrderBy(x => (x._Component << 8) + x._Index))
            {
                if (!blockAddress.Equals(lastBlockAddress))
                {
                    lastBlockAddress = blockAddress;
                    _neededStatusBlocks.Add(blockAddress);
                }
            }
            currentStep = 0;
            // With an empty list, this event leads straight to NormalState(true).
            this.Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
        }
    }
}
