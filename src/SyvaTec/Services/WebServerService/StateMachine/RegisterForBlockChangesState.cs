/*
 * Registers the web server service for updates of each status block it needs, one block at a time.
 * EnterState collects, sorts and deduplicates the blocks, then raises a success event; each
 * success starts the next asynchronous registration until the list is exhausted and NormalState
 * follows. Failures retry the same block, and after the fourth consecutive failure the block is
 * reported as malformed and skipped. Disconnection leads to OfflineState, a sent configuration to
 * GetConfigState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using RalveZo;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace SyvaTec.Services.WebServerService.StateMachine
{
    internal class RegisterForBlockChangesState : AbstractWebServerBaseState
    {
        private int currentStep;
        private int ErrorCnt;
        private readonly List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();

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

        /// <summary>
        /// currentStep is the index of the next block to register; ErrorCnt is reset each time a
        /// registration starts from here.
        /// </summary>
        public AbstractState OnBlockChangedRegistered(OnBlockChangedRegisteredEvent evt)
        {
            if (currentStep < _neededStatusBlocks.Count)
            {
                Service.EnhancedDataExechange.RegisterBlockUpdateAsync(
                    _neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
                currentStep++;
                ErrorCnt = 0;
                return this;
            }

            return new NormalState();
        }

        public AbstractState OnBlockChangedRegisteredFailed(OnBlockChangedRegisteredFailedEvent evt)
        {
            // currentStep was advanced when the failed registration started, so stepping back
            // points at that block again.
            currentStep--;
            if (currentStep < 0)
            {
                currentStep = 0;
            }

            ErrorCnt++;
            // One first try plus three retries: at ErrorCnt 4 the block is reported through a
            // changed event carrying a MalformedBlock, skipped, and the chain resumed with a
            // success event.
            if (ErrorCnt > 3)
            {
                Context.OnStateMachineEvent(new OnBlockChangedEvent(new MalformedBlock("")
                {
                    ComponentAddr = _neededStatusBlocks[currentStep].Component,
                    Index = _neededStatusBlocks[currentStep].Index
                }));
                currentStep++;
                Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
                ErrorCnt = 0;
                return this;
            }

            if (currentStep < _neededStatusBlocks.Count)
            {
                Service.EnhancedDataExechange.RegisterBlockUpdateAsync(
                    _neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
                currentStep++;
                return this;
            }

            return new NormalState();
        }

        /// <summary>
        /// Callback of the asynchronous registration; it turns the outcome into a state machine
        /// event so that the handlers above run.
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

        public override void EnterState()
        {
            Service.OnlineState = OnlineStateEnum.Pending;

            var blocks = Service?.StatusRoot != null
                ? NeededBlockHelper.GetNeededBlocksInactive(Service.StatusRoot)
                : new List<BlockAddress>();

            // WebServerConfig is always added; sorting by ToShort places equal blocks next to each
            // other, which lets the loop drop duplicates by comparing each block only with the
            // previous one.
            var stateBlocks = blocks.Append(TelterenComCardAddress.WebServerConfig).OrderBy(x => x.ToShort());

            BlockAddress lastBlock = null;
            _neededStatusBlocks.Clear();
            foreach (var block in stateBlocks)
            {
                if (block.Equals(lastBlock))
                {
                    continue;
                }

                lastBlock = block;
                _neededStatusBlocks.Add(block);
            }

            currentStep = 0;

            // Starts the first registration through OnBlockChangedRegistered; the list holds at
            // least the WebServerConfig block.
            Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
        }
    }
}
