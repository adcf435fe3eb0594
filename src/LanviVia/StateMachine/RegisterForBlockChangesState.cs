using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using System;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using WendyProfileModule;

namespace LanviVia.StateMachine
{
    /// <summary>
    /// Subscribes to change updates of the status metadata block (and, on a bad link, of every
    /// inactive block), one request at a time, then reads the status or goes to NormalState
    /// depending on the link quality.
    /// </summary>
    public class RegisterForBlockChangesState : WendyTempProcBaseState
    {
        private List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();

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
                ErrorCnt = 0;
                return this;
            }
            return Next();
        }

        public AbstractState OnBlockChangedRegisteredFailed(OnBlockChangedRegisteredFailedEvent evt)
        {
            // Steps back to the block whose registration just failed so it is retried.
            currentStep--;
            if (currentStep < 0)
            {
                currentStep = 0;
            }

            ErrorCnt++;
            // After four failures in a row the block is reported malformed and skipped.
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
                Device.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
                currentStep++;
                return this;
            }
            return Next();
        }

        private AbstractState Next()
        {
            if (Device.AtgSocket?.ConnectionQuality == ConnectionQualityEnum.OK)
            {
                return new GetStatusState();
            }
            return new NormalState(false);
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
            Device.OnlineState = OnlineStateEnum.Initializing;

            IEnumerable<BlockAddress> neededBlocks;
            // On a bad link every inactive block gets a subscription; otherwise only the metadata
            // block does and the rest is read in GetStatusState.
            if (Device.StatusRoot != null && Device.AtgSocket?.ConnectionQuality == ConnectionQualityEnum.Bad)
            {
                neededBlocks = NeededBlockHelper.GetNeededBlocksInactive(Device.StatusRoot);
            }
            else
            {
                neededBlocks = new List<BlockAddress>();
            }
            neededBlocks = neededBlocks.Concat(new List<BlockAddress>() { ProfileHelper.StatusMetaDataBlockAddress });

            BlockAddress lastBlockAddress = null;
            _neededStatusBlocks.Clear();
            // Component in the high byte, index in the low byte: sorting puts equal addresses next
            // to each other, so comparing with the previous one drops duplicates.
            foreach (BlockAddress blockAddress in neededBlocks.OrderBy(x => (x._Component << 8) + x._Index))
            {
                if (!blockAddress.Equals(lastBlockAddress))
                {
                    lastBlockAddress = blockAddress;
                    _neededStatusBlocks.Add(blockAddress);
                }
            }
            currentStep = 0;
            // Starts the chain; the first registered event sends the first request.
            Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
        }
    }
}
