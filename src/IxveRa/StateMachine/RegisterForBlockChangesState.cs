/*
 * Registers for change updates on each status block that the status tree needs, one asynchronous
 * request at a time, and then enters normal operation. EnterState builds a sorted list without
 * duplicates and starts the chain by raising a registered event itself. Each success event
 * requests the next block. Each failure event retries the block that failed. Both handlers share
 * currentStep and ErrorCnt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using GenericUIModule.ViewModels;
using log4net;
using PelraVia.GeneratedCode;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using WendyProfileModule;
using WendyBaseInterface;

namespace IxveRa.StateMachine
{
    public class RegisterForBlockChangesState : WendyComCardBaseState
    {
        private List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();
        /// <summary>
        /// Index of the next block to request. Trace for blocks A and B: start at 0; register A,
        /// giving 1; on success register B, giving 2; on success 2 equals the count and the state
        /// becomes NormalState.
        /// </summary>
        private int currentStep;
        /// <summary>
        /// Consecutive failures of the current block; reset when the next block is requested.
        /// </summary>
        private int ErrorCnt;

        public RegisterForBlockChangesState()
        {
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        /// <summary>
        /// Registers for BlockChanges for every needed status block.
        /// </summary>
        public AbstractState OnBlockChangedRegistered(OnBlockChangedRegisteredEvent evt)
        {
            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
                currentStep++;
                ErrorCnt = 0;
                return this;
            }
            return new NormalState();
        }

        /// <summary>
        /// If there is a problem with a register block changes command, it is repeated 3 times. 
        /// If there is still a problem, an empty block update is generated for that block
        /// and registration continues with the next block.
        /// </summary>
        public AbstractState OnBlockChangedRegisteredFailed(OnBlockChangedRegisteredFailedEvent evt)
        {
            // Steps back to the block that just failed. Example: a failure of B turns 2 into 1, B
            // is requested again and the step returns to 2.
            currentStep--;
            if (currentStep < 0)
            {
                currentStep = 0;
            }
            ErrorCnt++;
            // ErrorCnt exceeds 3 on the fourth consecutive failure, after three retries.
            if (ErrorCnt > 3)
            {
                // Give up on this block and continue with the next one
                Context.OnStateMachineEvent(new OnBlockChangedEvent(
                    new MalformedBlock("") {
                        ComponentAddr = _neededStatusBlocks[currentStep].Component,
                        Index = _neededStatusBlocks[currentStep].Index
                    }
                    ));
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
            return new NormalState();
        }

        private void BlockChangedRegistered(Exception ex)
        {
            if (ex == null)
            {
                Context?.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
            }
            else
            {
                Context?.OnStateMachineEvent(new OnBlockChangedRegisteredFailedEvent(ex));
            }
        }

        public override void EnterState()
        {
            Device.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Connecting;
            // Get needed status blocks an register for block changes
            var status = Device.StatusRoot;
            // The status metadata block is appended every time, so the list never ends up empty.
            var _neededStatusBlocksTmp = NeededBlockHelper.GetNeededBlocksInactive(status).Concat(new List<BlockAddress> {
                ProfileHelper.StatusMetaDataBlockAddress
            });
            BlockAddress lastAddr = null;
            _neededStatusBlocks.Clear();
            // The sort key puts the component in the high byte; component 2 with index 5 gives
            // 517. Equal addresses end up next to each other, so comparing with the last one
            // removes duplicates.
            foreach(var addr in _neededStatusBlocksTmp.OrderBy(x => ((x._Component << 8) + x._Index)))
            {
                // Copy to _neededStatusBlocks, and skip when same as last
                if (!addr.Equals(lastAddr))
                {
                    lastAddr = addr;
                    _neededStatusBlocks.Add(addr);
                }
            }
            currentStep = 0;
            Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
        }
    }
}
