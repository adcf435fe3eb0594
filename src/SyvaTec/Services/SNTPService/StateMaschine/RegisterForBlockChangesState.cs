/*
 * Registers for change notifications on each needed status block, one block at a time, and then
 * moves to NormalState. EnterState builds a sorted, duplicate-free list of block addresses and
 * posts the first OnBlockChangedRegisteredEvent. Each success event starts the next asynchronous
 * registration, whose callback posts a success or a failure event. currentStep points at the next
 * block to register, and ErrorCnt counts failures since the last success. Disconnection leaves the
 * sequence for OfflineState, and a sent config leaves it for GetConfigState.
 */
using PelraVia.GeneratedCode;
using DravaRia.AtgCommunication;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using System;
using System.Collections.Generic;
using System.Linq;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;

namespace SyvaTec.Services.SNTPService.StateMaschine
{
    class RegisterForBlockChangesState : AbstractSNTPBaseState
    {
        List<DravaRia.AtgCommunication.BlockAddress> _neededStatusBlocks = new List<DravaRia.AtgCommunication.BlockAddress>();
        
        private int currentStep;
        private int ErrorCnt;

        public RegisterForBlockChangesState()
            : base()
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
        
        public AbstractState OnBlockChangedRegistered(OnBlockChangedRegisteredEvent evt)
        {
            // Example with three blocks: the event from EnterState registers block 0, each
            // callback's event registers the next block, and the fourth event finds currentStep
            // equal to Count and switches to NormalState.
            if (currentStep < _neededStatusBlocks.Count)
            {
                Service.EnhancedDataExechange.RegisterBlockUpdateAsync(
                    _neededStatusBlocks[currentStep].Component, 
                    _neededStatusBlocks[currentStep].Index,
                    BlockChangedRegistered);
                
                currentStep++;
                ErrorCnt = 0;
            }
            else
            {                   
                return new NormalState();
            }
            
            return this;
        }

        public AbstractState OnBlockChangedRegisteredFailed(OnBlockChangedRegisteredFailedEvent evt)
        {
            // Steps back so the block that just failed is registered again.
            currentStep--;
            if (currentStep < 0)
                currentStep = 0;

            ErrorCnt++;
            // On the fourth failure in a row, the block is reported as a MalformedBlock change,
            // skipped, and a success event is posted so the sequence goes on with the next block.
            if (ErrorCnt > 3)
            {
                Context.OnStateMachineEvent(new OnBlockChangedEvent(new DravaRia.AtgCommunication.MalformedBlock("") { ComponentAddr = _neededStatusBlocks[currentStep].Component, Index = _neededStatusBlocks[currentStep].Index }));
                currentStep++;

                Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());                
                ErrorCnt = 0;
                return this;
            }
            else if (currentStep < _neededStatusBlocks.Count)
            {
                Service.EnhancedDataExechange.RegisterBlockUpdateAsync(
                    _neededStatusBlocks[currentStep].Component,
                    _neededStatusBlocks[currentStep].Index,
                    BlockChangedRegistered);
                
                currentStep++;
            }
            else
            {
                return new NormalState();
            }

            return this;
        }

        /// <summary>
        /// Callback for RegisterBlockUpdateAsync; it only turns the outcome into a state machine
        /// event, so the handlers above act on it.
        /// </summary>
        private void BlockChangedRegistered(Exception ex)
        {
            if (ex == null)
            {
                Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());                
                return;
            }            
            Context.OnStateMachineEvent(new OnBlockChangedRegisteredFailedEvent(ex));
        }

        public override void   EnterState()
        {
            Service.OnlineState = OnlineStateEnum.Online;                                      

            IEnumerable<BlockAddress> groupBlockAdr = new List<BlockAddress>();
            if (Service.StatusRoot != null)
            {
                groupBlockAdr = NeededBlockHelper.GetNeededBlocksInactive(Service.StatusRoot);
            }

            // The service config block is always appended, so the list is never empty, even
            // without a StatusRoot.
            var neededBlockAdr = groupBlockAdr.Append(serviceConfigBlockAddr);

            BlockAddress previousBlockAddress = null;
            _neededStatusBlocks.Clear();
            // Sorting by (_Component << 8) + _Index puts equal addresses next to each other, so
            // comparing with only the previous element removes duplicates; for example, component
            // 1 with index 3 sorts by 256 + 3 = 259.
            foreach (var neededBlockAdrElem in neededBlockAdr.OrderBy(x=> (x._Component<<8) + x._Index))
            {
                if (!neededBlockAdrElem.Equals(previousBlockAddress))
                {
                    previousBlockAddress = neededBlockAdrElem;
                    _neededStatusBlocks.Add(neededBlockAdrElem);
                }
            }
                        
            // Each entry into this state starts registration again from the first block.
            currentStep = 0;

            Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
        }
    }
}
