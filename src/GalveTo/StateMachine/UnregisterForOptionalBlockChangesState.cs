/*
 * Unregisters status-block update notifications one block at a time for a list built in
 * EnterState, then moves to NormalState(false). The list comes from the status tree and the
 * connection quality; it is sorted, stripped of repeats, and started by posting the first
 * OnBlockChangedUnregisteredEvent. Each success event issues the next asynchronous unregistration,
 * whose callback posts a success or failure event back. The handlers share currentStep and
 * ErrorCnt.
 */
using System.Collections.Generic;
using System.Linq;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace GalveTo.StateMachine
{
    public class UnregisterForOptionalBlockChangesState : DixonTempProcBaseState
    {
        private readonly List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();
        /// <summary>
        /// Index of the next block to unregister; it is incremented right after each request is
        /// issued.
        /// </summary>
        private int currentStep;
        private int ErrorCnt;

        public UnregisterForOptionalBlockChangesState()
        {
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnWaitDisconnection(OnWaitDisconnectionEvent evt)
        {
            return new WaitDisconnectState();
        }

        /// <summary>
        /// The event from EnterState starts the chain. After that, each success reply triggers the
        /// next request until currentStep reaches the list length.
        /// </summary>
        public AbstractState OnBlockChangedUnregistered(OnBlockChangedUnregisteredEvent evt)
        {
            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.UnRegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component,
                    _neededStatusBlocks[currentStep].Index, BlockChangedUnRegistered);
                currentStep++;
                ErrorCnt = 0;
                return this;
            }

            return new NormalState(false);
        }

        public AbstractState OnBlockChangedUnregisteredFailed(OnBlockChangedUnregisteredFailedEvent evt)
        {
            // Steps back to the block whose request failed so that it can be retried.
            currentStep--;
            ErrorCnt++;

            // After the fourth consecutive failure the block is skipped with no further event, and
            // a success event continues with the next block.
            if (ErrorCnt > 3)
            {
                currentStep++;
                Context.OnStateMachineEvent(new OnBlockChangedUnregisteredEvent());
                ErrorCnt = 0;
                return this;
            }

            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.UnRegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component,
                    _neededStatusBlocks[currentStep].Index, BlockChangedUnRegistered);
                currentStep++;
                return this;
            }

            return new NormalState(false);
        }

        /// <summary>
        /// A null exception means the unregistration succeeded.
        /// </summary>
        private void BlockChangedUnRegistered(System.Exception ex)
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
            Device.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Online;

            IEnumerable<BlockAddress> neededStatusBlocks = new List<BlockAddress>();

            if (Device.StatusRoot != null)
            {
                var neededStatusBlocksAll = NeededBlockHelper.GetNeededBlocksActive(Device.StatusRoot);

                var neededStatusBlocksActive =
                    NeededBlockHelper.GetNeededBlocksInactive(Device.StatusRoot);

                // A null socket counts as full connectivity. Any quality other than full or
                // limited leaves the list empty, so the first event goes straight to
                // NormalState(false).
                switch (Device.AtgSocket?.ConnectionQuality ?? ConnectionQualityEnum.FullConnectivity)
                {
                    case ConnectionQualityEnum.FullConnectivity:
                        neededStatusBlocks = neededStatusBlocksAll.Except(neededStatusBlocksActive);
                        break;

                    case ConnectionQualityEnum.LimitedConnectivity:
                        neededStatusBlocks = neededStatusBlocksActive;
                        break;
                }
            }

            BlockAddress prevba = null;
            _neededStatusBlocks.Clear();

            // Addresses are keyed by (component << 8) + index so that those with the same key sit
            // together; only a repeat of the address just kept is dropped.
            foreach (var blockAddress in neededStatusBlocks.OrderBy(x => (x._Component << 8) + x._Index))
            {
                if (!blockAddress.Equals(prevba))
                {
                    prevba = blockAddress;
                    _neededStatusBlocks.Add(blockAddress);
                }
            }

            currentStep = 0;
            Context.OnStateMachineEvent(new OnBlockChangedUnregisteredEvent());
        }
    }
}
