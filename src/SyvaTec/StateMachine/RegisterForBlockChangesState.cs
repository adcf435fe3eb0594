/*
 * State that registers the device for change notifications on each needed status block, one block
 * at a time. On entry it builds a sorted list of block addresses without consecutive duplicates
 * and raises a registered event to itself. Each registered event sends the next asynchronous
 * registration, and the callback turns its outcome back into a registered or failed event.
 * Failures retry the same block. A block that fails too often is reported as a MalformedBlock
 * change and skipped. When every block has been handled the machine moves to NormalState, while a
 * disconnection or a change of active connection leaves the sequence at once.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using SyvaTec.StateMachine.Events;
using System;
using System.Linq;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace SyvaTec.StateMachine
{
    public class RegisterForBlockChangesState : TelterenSystemBaseState
    {
        /// <summary>
        /// Index of the next block to register. It is already advanced past the block whose request
        /// is in flight.
        /// </summary>
        private int currentStep;

        /// <summary>
        /// Failures of the current block. It is reset whenever a registration moves on to a new
        /// block.
        /// </summary>
        private int ErrorCnt;

        private System.Collections.Generic.List<BlockAddress> _neededStatusBlocks = new System.Collections.Generic.List<BlockAddress>();

        public RegisterForBlockChangesState()
        {
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        /// <summary>
        /// Sends the request for the block at currentStep and stays in this state. Once currentStep
        /// has reached the list length, all blocks are done and NormalState follows. With an empty
        /// list the first event goes straight to NormalState.
        /// </summary>
        public AbstractState OnBlockChangedRegistered(OnBlockChangedRegisteredEvent evt)
        {
            if (currentStep < _neededStatusBlocks.Count)
            {
                SystemDevice.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, new Action<Exception>(BlockChangedRegistered));
                currentStep++;
                ErrorCnt = 0;
                return this;
            }
            return new NormalState();
        }

        public AbstractState OnBlockChangedRegisteredFailed(OnBlockChangedRegisteredFailedEvent evt)
        {
            // Steps back to the block whose request just failed so that the same block is retried.
            // The clamp keeps the index at zero or above.
            currentStep--;
            if (currentStep < 0)
            {
                currentStep = 0;
            }
            ErrorCnt++;
            // The fourth consecutive failure of a block triggers this branch. For example, with
            // currentStep 3 after a failure, the decrement gives 2. Block 2 is reported as a
            // MalformedBlock with its address, currentStep becomes 3, and a registered event
            // continues with block 3.
            if (ErrorCnt > 3)
            {
                base.Context.OnStateMachineEvent(new OnBlockChangedEvent(new MalformedBlock("")
                {
                    ComponentAddr = _neededStatusBlocks[currentStep].Component,
                    Index = _neededStatusBlocks[currentStep].Index
                }));
                currentStep++;
                base.Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
                ErrorCnt = 0;
                return this;
            }
            // Retry path: the request for the same block is sent again and the index is advanced
            // past it. ErrorCnt keeps counting toward the limit.
            if (currentStep < _neededStatusBlocks.Count)
            {
                SystemDevice.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, new Action<Exception>(BlockChangedRegistered));
                currentStep++;
                return this;
            }
            return new NormalState();
        }

        /// <summary>
        /// Callback of the asynchronous registration. A null exception means success, and either
        /// outcome is fed back into the state machine as an event.
        /// </summary>
        private void BlockChangedRegistered(Exception ex)
        {
            if (ex == null)
            {
                base.Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
            }
            else
            {
                base.Context.OnStateMachineEvent(new OnBlockChangedRegisteredFailedEvent(ex));
            }
        }

        public AbstractState OnActiveConnectionChanged(ActiveConnectionChangedEvt evt)
        {
            return new RackingState();
        }
        public override void EnterState()
        {
            // The device reports Connecting while the registrations run.
            base.SystemDevice.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Connecting;
            System.Collections.Generic.IEnumerable<BlockAddress> neededBlocks = new System.Collections.Generic.List<BlockAddress>();
            if (base.SystemDevice.StatusRoot != null)
            {
                // Without a StatusRoot the list stays empty, so the first registered event leads
                // directly to NormalState.
                neededBlocks = NeededBlockHelper.GetNeededBlocksInactive(base.SystemDevice.StatusRoot);
            }
            BlockAddress filter = null;
            _neededStatusBlocks.Clear();
            // The sort key packs the component into the upper bits and the index into the lowest
            // eight. For example, component 12 with index 3 gives 12*256+3 = 3075. After sorting,
            // an entry equal to the one before it is skipped, so each address is registered once.
            foreach (BlockAddress blockAddress in from x in neededBlocks
                                                  orderby (x._Component << 8) + x._Index
                                                  select x)
            {
                if (!blockAddress.Equals(filter))
                {
                    filter = blockAddress;
                    _neededStatusBlocks.Add(blockAddress);
                }
            }
            currentStep = 0;
            // Raising the registered event with currentStep at 0 starts the first registration
            // through OnBlockChangedRegistered.
            base.Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
        }
    }
}
