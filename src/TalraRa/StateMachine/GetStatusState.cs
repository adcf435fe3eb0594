/*
 * Polls, once, the status blocks that are needed while the device's view is inactive, plus the
 * status metadata block, reading one block at a time. EnterState builds a sorted list without
 * repeats and starts the chain with an empty OnBlockRecvEvent. Each result re-enters OnBlockRecv
 * or OnBlockRecvFailed, which request the block at currentStep. Every received block is passed on
 * as a block change event. A block that fails four times in a row is reported as a MalformedBlock
 * and skipped. When the list is done, the state moves to NormalState(false).
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using BsonParser;
using CommonDeviceInterface.Device;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using WendyBaseInterface;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using WendyProfileModule;

namespace TalraRa.StateMachine
{
    public class GetStatusState : DixonRelayCardBaseState
    {
        private List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();

        /// <summary>
        /// Index of the next block to read; once a read has been sent, it points one past the block
        /// still outstanding.
        /// </summary>
        private int currentStep;

        /// <summary>
        /// Consecutive failures of the current block; reset after every successful read.
        /// </summary>
        private int ErrorCnt;

        public GetStatusState()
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

        public AbstractState OnBlockRecv(OnBlockRecvEvent evt)
        {
            // The null block sent by the start event and by a skip is not passed on.
            if (evt.Block != null)
            {
                Context.OnStateMachineEvent(new OnBlockChangedEvent(evt.Block));
            }

            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.GetBlockAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockReceived);
                currentStep++;
                ErrorCnt = 0;
                return this;
            }
            return new NormalState(false);
        }

        public AbstractState OnBlockRecvFailed(OnBlockRecvFailedEvent evt)
        {
            // Points back to the block whose read failed, so that this block is read again.
            currentStep--;
            if (currentStep < 0)
            {
                currentStep = 0;
            }

            // Backoff from the count before the increment: 0 ms, then 100 to 199, 200 to 399 and
            // 300 to 599 ms. After the fourth failure ErrorCnt is 4 and the block is skipped.
            Thread.Sleep(new Random().Next(ErrorCnt * 100, ErrorCnt * 200));
            ErrorCnt++;
            if (ErrorCnt > 3)
            {
                this.Context.OnStateMachineEvent(new OnBlockChangedEvent(new MalformedBlock("")
                {
                    ComponentAddr = _neededStatusBlocks[currentStep].Component,
                    Index = _neededStatusBlocks[currentStep].Index
                }));
                currentStep++;
                Context.OnStateMachineEvent(new OnBlockRecvEvent(null));
                ErrorCnt = 0;
                return this;
            }

            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.GetBlockAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockReceived);
                currentStep++;
                return this;
            }
            return new NormalState(false);
        }

        private void BlockReceived(Exception ex, AbstractBlock block)
        {
            if (ex == null)
            {
                Context.OnStateMachineEvent(new OnBlockRecvEvent(block));
            }
            else
            {
                Context.OnStateMachineEvent(new OnBlockRecvFailedEvent());
            }
        }

        public override void EnterState()
        {
            this.Device.OnlineState = OnlineStateEnum.Online;
            var neededBlocks = NeededBlockHelper.GetNeededBlocksInactive(Device.StatusRoot)
                .Concat(new List<BlockAddress>() { ProfileHelper.StatusMetaDataBlockAddress });
            BlockAddress lastBlockAddress = null;
            _neededStatusBlocks.Clear();
            // The key is component times 256 plus index; component 2, index 5 gives 517. Addresses
            // with the same key sort next to each other, so comparing each address with the last
            // one kept removes repeats.
            foreach (BlockAddress blockAddress in neededBlocks.OrderBy(x => (x._Component << 8) + x._Index))
            {
                if (!blockAddress.Equals(lastBlockAddress))
                {
                    lastBlockAddress = blockAddress;
                    _neededStatusBlocks.Add(blockAddress);
                }
            }
            currentStep = 0;
            this.Context.OnStateMachineEvent(new OnBlockRecvEvent(null));
        }
    }
}
