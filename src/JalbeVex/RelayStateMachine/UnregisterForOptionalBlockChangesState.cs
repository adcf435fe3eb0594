/*
 * Releases the change subscriptions that RegisterForOptionalBlockChangesState made, working
 * through a sorted list of block addresses with no duplicates, one request at a time. EnterState
 * builds the list and raises the first unregistered event. Each success callback raises another
 * unregistered event, which sends the next request, and each failure callback raises the failed
 * event, which steps back and retries. currentStep and ErrorCnt are shared by both handlers. When
 * the list is used up, the machine returns to NormalState inactive.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using System;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace JalbeVex.RelayStateMachine
{
    /// <summary>
    /// Mirror of RegisterForOptionalBlockChangesState when the device stops being the active view:
    /// unsubscribes the same blocks one at a time, then goes to NormalState inactive.
    /// </summary>
    public class UnregisterForOptionalBlockChangesState : WendyRelayCardBaseState
    {
        /// <summary>
        /// EnterState clears and refills this on each entry, in the order the requests are sent.
        /// </summary>
        private List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();

        /// <summary>
        /// Index of the next block to send; while a request is in flight it is one past that block.
        /// </summary>
        private int currentStep;

        /// <summary>
        /// Consecutive failures for the current block; reset on each success and when a block is
        /// skipped.
        /// </summary>
        private int ErrorCnt;

        public UnregisterForOptionalBlockChangesState()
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
        public AbstractState OnBlockChangedUnregistered(OnBlockChangedUnregisteredEvent evt)
        {
            // If the list is empty (no status tree, or a link quality other than Bad or OK), the
            // first event goes straight to NormalState.
            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.UnRegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedUnregistered);
                currentStep++;
                ErrorCnt = 0;
                return this;
            }
            return new NormalState(false);
        }

        [HandleEvent]
        public AbstractState OnBlockChangedUnregisteredFailed(OnBlockChangedUnregisteredFailedEvent evt)
        {
            // Steps back to the block whose unregistration just failed so it is retried; after
            // four failures in a row it is skipped.
            currentStep--;
            // No delay is applied between retries here.
            ErrorCnt++;
            if (ErrorCnt > 3)
            {
                // The skip only moves past the block and, unlike the registration states, reports
                // no malformed block; the raised event sends the next request.
                currentStep++;
                Context.OnStateMachineEvent(new OnBlockChangedUnregisteredEvent());
                ErrorCnt = 0;
                return this;
            }

            // Retries the same block, leaving ErrorCnt as it is so the failure run keeps counting.
            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.UnRegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedUnregistered);
                currentStep++;
                return this;
            }
            return new NormalState(false);
        }

        private void BlockChangedUnregistered(Exception ex)
        {
            if (ex == null)
            {
                Context.OnStateMachineEvent(new OnBlockChangedUnregisteredEvent());
            }
            else
            {
                Context.OnStateMachineEvent(new OnBlockChangedUnregisteredFailedEvent(ex));
            }
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.Online;
            IEnumerable<BlockAddress> neededBlocks = new List<BlockAddress>();
            if (Device.StatusRoot != null)
            {
                IEnumerable<BlockAddress> neededBlocksActive = NeededBlockHelper.GetNeededBlocksActive(Device.StatusRoot);
                IEnumerable<BlockAddress> neededBlocksInactive = NeededBlockHelper.GetNeededBlocksInactive(Device.StatusRoot);
                // The same selection as the registration, so the same blocks are released.
                switch (Device.AtgSocket?.ConnectionQuality ?? ConnectionQualityEnum.Bad)
                {
                    // A missing socket counts as Bad here, so only the blocks needed when active
                    // but not when inactive are released.
                    case ConnectionQualityEnum.Bad:
                        neededBlocks = neededBlocksActive.Except(neededBlocksInactive);
                        break;
                    case ConnectionQualityEnum.OK:
                        neededBlocks = neededBlocksInactive;
                        break;
                }
            }

            BlockAddress lastBlockAddress = null;
            _neededStatusBlocks.Clear();
            // Component 1 index 3 sorts as 259, so equal addresses sit together and one comparison
            // with the previous entry drops the repeats.
            foreach (BlockAddress blockAddress in neededBlocks.OrderBy(x => (x._Component << 8) + x._Index))
            {
                if (!blockAddress.Equals(lastBlockAddress))
                {
                    lastBlockAddress = blockAddress;
                    _neededStatusBlocks.Add(blockAddress);
                }
            }
            currentStep = 0;
            // Starts the chain; the handler sends the first request or leaves at once if there is
            // nothing to release.
            this.Context.OnStateMachineEvent(new OnBlockChangedUnregisteredEvent());
        }
    }
}
