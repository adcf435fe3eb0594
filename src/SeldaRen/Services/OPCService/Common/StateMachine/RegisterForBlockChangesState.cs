/*
 * Drives registration for change notifications on every status block the service needs, one block
 * at a time, then moves the state machine to NormalState. EnterState builds a sorted,
 * de-duplicated list of block addresses and raises the first OnBlockChangedRegisteredEvent. Each
 * such event starts one asynchronous registration. Its callback, BlockChangedRegistered, raises
 * either the success event or the failure event, so the steps run in order. A disconnection leads
 * to OfflineState and a config send leads to GetConfigState at any step.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using System;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using System.Collections.Generic;
using WendyBaseInterface.StatusParser;
using WendyBaseInterface.Config;
using System.Linq;
using WendyBaseInterface;

namespace SeldaRen.Services.OPCService.Common.StateMachine
{
    class RegisterForBlockChangesState : AbstractOPCBaseState
    {
        /// <summary>
        /// Addresses to register, in the order they are registered; rebuilt on each entry into this
        /// state.
        /// </summary>
        private List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();

        /// <summary>
        /// Index of the next block to register; the handlers step it back to retry a failed block.
        /// </summary>
        private int currentStep;
        /// <summary>
        /// Consecutive failures on the current block; reset whenever a new block is started.
        /// </summary>
        private int ErrorCnt;

        public RegisterForBlockChangesState()
        {
           
        }
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnConfigSend(OnConfigSendEvent evt)
        {
            return new GetConfigState();
        }

        public override void EnterState()
        {
            Service.OnlineState = OnlineStateEnum.Initializing;

            
            // Without a status tree only the service config block is registered.
            IEnumerable<BlockAddress> blocksNeeded =
                Service.StatusRoot == null
                ? new List<BlockAddress>()
                : NeededBlockHelper.GetNeededBlocksInactive(Service.StatusRoot);

            IEnumerable<BlockAddress> neededBlockAddr = blocksNeeded.Append(serviceConfigBlockAddr);

            BlockAddress last = null;

            _neededStatusBlocks.Clear();

            // Sort key example: component 4, index 1 gives 4×256+1 = 1025. Repeats that end up
            // next to each other after sorting are dropped by comparing each entry with the last
            // one kept.
            foreach (BlockAddress ba in neededBlockAddr.OrderBy(x => (x._Component << 8) + x._Index))
            {
                if (!ba.Equals(last))
                {
                    last = ba;
                    _neededStatusBlocks.Add(ba);
                }

            }
            currentStep = 0;

            // Raising the success event here starts the chain with step 0.
            Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
        }

        /// <summary>
        /// Returns this state while blocks remain, so the machine waits for the callback; once all
        /// are done it switches to NormalState.
        /// </summary>
        public AbstractState OnBlockChangedRegistered(OnBlockChangedRegisteredEvent evt)
        {
            if (currentStep < _neededStatusBlocks.Count)
            {
                Service.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component,
                                                                        _neededStatusBlocks[currentStep].Index,
                                                                        BlockChangedRegistered);
                currentStep++;
                ErrorCnt = 0;
                return this;
            }
            else
            {
                return new NormalState();
            }
        }

        public AbstractState OnBlockChangedRegisteredFailed(OnBlockChangedRegisteredFailedEvent evt)
        {
            // Step back so currentStep points at the block that just failed, then retry it.
            currentStep--;
            if (currentStep < 0)
            {
                currentStep = 0;
            }
            ErrorCnt++;
            // The fourth consecutive failure gives up on the block: it is reported as a
            // MalformedBlock through an OnBlockChangedEvent, skipped, and the chain goes on with
            // the next block.
            if (ErrorCnt > 3)
            {
                Context.OnStateMachineEvent(new WendyBaseInterface.StateMachine.StateMachineEvents.OnBlockChangedEvent(new MalformedBlock("")
                { ComponentAddr = _neededStatusBlocks[currentStep].Component, Index = _neededStatusBlocks[currentStep].Index }));
                currentStep++;
                Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
                ErrorCnt = 0;
                return this;
            }
            else if (currentStep < _neededStatusBlocks.Count)
            {

                Service.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component,
                                                                        _neededStatusBlocks[currentStep].Index,
                                                                        BlockChangedRegistered);
                currentStep++;
                return this;
            }
            else
            {
                return new NormalState();
            }
        }

        /// <summary>
        /// Completion callback of RegisterBlockUpdateAsync; a null exception means success.
        /// </summary>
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
    }
}
