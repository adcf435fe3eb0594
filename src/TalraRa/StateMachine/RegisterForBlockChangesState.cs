/*
 * Subscribes the card's status blocks to change updates, one request at a time. EnterState builds
 * a sorted list without repeats. The list always holds the status metadata block; when a status
 * tree exists and the link is Bad, it also holds the blocks needed while the view is inactive.
 * EnterState then starts the chain with an OnBlockChangedRegisteredEvent, and each callback result
 * re-enters the two handlers, which request the block at currentStep. When the list is done, an OK
 * link leads to GetStatusState; any other link, including a missing socket, leads to
 * NormalState(false).
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using WendyProfileModule;

namespace TalraRa.StateMachine
{
    public class RegisterForBlockChangesState : DixonRelayCardBaseState
    {
        private List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();

        /// <summary>
        /// Index of the next block to register; while a request is pending, it points one past that
        /// block.
        /// </summary>
        private int currentStep;

        private int ErrorCnt;

        public RegisterForBlockChangesState()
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
                this.ErrorCnt = 0;
                return this;
            }
            else
            {
                if (this.Device.AtgSocket?.ConnectionQuality == ConnectionQualityEnum.OK)
                {
                    return new GetStatusState();
                }
                else
                {
                    return new NormalState(false);
                }
            }
        }

        public AbstractState OnBlockChangedRegisteredFailed(OnBlockChangedRegisteredFailedEvent evt)
        {
            // Steps back to the block whose registration failed, so the retry asks for the same
            // block.
            currentStep--;
            if (currentStep < 0)
            {
                currentStep = 0;
            }

            // Unlike in GetStatusState, no wait is made between retries. On the fourth failure in
            // a row the block is reported as a MalformedBlock, skipped, and an event is raised
            // that requests the next block.
            ErrorCnt++;
            if (this.ErrorCnt > 3)
            {
                this.Context.OnStateMachineEvent(new OnBlockChangedEvent(new MalformedBlock("")
                {
                    ComponentAddr = _neededStatusBlocks[currentStep].Component,
                    Index = _neededStatusBlocks[currentStep].Index
                }));
                currentStep++;
                Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
                this.ErrorCnt = 0;
                return this;
            }

            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
                currentStep++;
                return this;
            }
            if (this.Device.AtgSocket?.ConnectionQuality == ConnectionQualityEnum.OK)
            {
                return new GetStatusState();
            }
            else
            {
                return new NormalState(false);
            }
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
            this.Device.OnlineState = OnlineStateEnum.Initializing;

            IEnumerable<BlockAddress> neededBlocks;
            // A null socket does not count as Bad here, so in that case only the metadata block is
            // subscribed.
            if (Device.StatusRoot != null && Device.AtgSocket?.ConnectionQuality == ConnectionQualityEnum.Bad)
            {
                neededBlocks = NeededBlockHelper.GetNeededBlocksInactive(this.Device.StatusRoot);
            }
            else
            {
                neededBlocks = new List<BlockAddress>();
            }
            neededBlocks = neededBlocks.Concat(new List<BlockAddress>() { ProfileHelper.StatusMetaDataBlockAddress });

            BlockAddress lastBlockAddress = null;
            _neededStatusBlocks.Clear();
            // The key is component times 256 plus index; component 1, index 3 gives 259. Sorting
            // puts equal addresses side by side, and comparing each address with the last one kept
            // drops repeats.
            foreach (BlockAddress blockAddress in neededBlocks.OrderBy(x => (x._Component << 8) + x._Index))
            {
                if (!blockAddress.Equals(lastBlockAddress))
                {
                    lastBlockAddress = blockAddress;
                    _neededStatusBlocks.Add(blockAddress);
                }
            }
            this.currentStep = 0;
            // Starts the chain. The list is never empty, because the metadata block is always
            // added.
            this.Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
        }
    }
}
