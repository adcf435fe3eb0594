/*
 * Registers for update notifications on a computed list of status blocks, one block at a time,
 * then moves to NormalState(true). EnterState builds a sorted list without repeats and posts the
 * first OnBlockChangedRegisteredEvent. Each success event then issues the next asynchronous
 * registration, whose callback posts a success or failure event back into the state machine. The
 * handlers share currentStep and ErrorCnt: failures retry the same block, and a block that keeps
 * failing is reported as malformed and skipped.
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
    public class RegisterForOptionalBlockChangesState : DixonTempProcBaseState
    {
        private readonly List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();
        /// <summary>
        /// Index of the next block to register. It advances right after a request is issued, so a
        /// failure reply steps it back by one to reach the failed block.
        /// </summary>
        private int currentStep;
        /// <summary>
        /// Counts consecutive failures for the current block; cleared whenever a success event
        /// issues a request.
        /// </summary>
        private int ErrorCnt;

        public RegisterForOptionalBlockChangesState()
        {
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            // A disconnection abandons any remaining registrations.
            return new OfflineState();
        }

        public AbstractState OnWaitDisconnection(OnWaitDisconnectionEvent evt)
        {
            return new WaitDisconnectState();
        }

        public AbstractState OnBlockChangedRegistered(OnBlockChangedRegisteredEvent evt)
        {
            // The first call comes from EnterState as a trigger, not a reply. With three blocks,
            // four events arrive and the fourth moves to NormalState(true).
            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component,
                    _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
                currentStep++;
                ErrorCnt = 0;
                return this;
            }

            return new NormalState(true);
        }

        public AbstractState OnBlockChangedRegisteredFailed(OnBlockChangedRegisteredFailedEvent evt)
        {
            currentStep--;

            if (currentStep < 0)
            {
                currentStep = 0;
            }

            ErrorCnt++;

            // On the fourth consecutive failure the block is given up: a MalformedBlock carrying
            // its address is raised as a block change, the step moves past it, and a success event
            // resumes with the next block.
            if (ErrorCnt > 3)
            {
                Context.OnStateMachineEvent(new OnBlockChangedEvent(
                    new MalformedBlock("") {ComponentAddr = _neededStatusBlocks[currentStep].Component, Index = _neededStatusBlocks[currentStep].Index}));

                currentStep++;
                Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
                ErrorCnt = 0;
                return this;
            }

            // With fewer than four failures the same block is requested again. If block index 2
            // fails, currentStep goes from 3 to 2, then back to 3 once the retry is issued.
            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component,
                    _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
                currentStep++;
                return this;
            }

            return new NormalState(true);
        }

        /// <summary>
        /// Completion callback of the asynchronous request; a null exception means success.
        /// </summary>
        private void BlockChangedRegistered(System.Exception ex)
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
            Device.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Online;

            // Stays empty when there is no status tree or the connection quality is neither
            // FullConnectivity nor LimitedConnectivity, in which case the first event goes straight to NormalState.
            IEnumerable<BlockAddress> neededStatusBlocks = new List<BlockAddress>();

            if (Device.StatusRoot != null)
            {
                var neededStatusBlocksAll = NeededBlockHelper.GetNeededBlocksActive(Device.StatusRoot);

                var neededStatusBlocksActive =
                    NeededBlockHelper.GetNeededBlocksInactive(Device.StatusRoot);

                // A missing socket is treated as full connectivity.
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

            // Sorting by (component << 8) + index puts addresses with the same key together, and
            // the loop drops any address equal to the one just kept; component 2 with index 5 has
            // key 517.
            foreach (var blockAddress in neededStatusBlocks.OrderBy(x => (x._Component << 8) + x._Index))
            {
                if (!blockAddress.Equals(prevba))
                {
                    prevba = blockAddress;
                    _neededStatusBlocks.Add(blockAddress);
                }
            }

            // The step is reset before the event is posted so that the chain starts at the first
            // block.
            currentStep = 0;
            Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
        }
    }
}
