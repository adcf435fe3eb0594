/*
 * Registers, one block at a time, for change updates on every block the status tree needs plus the
 * license block, then hands over to NormalState. EnterState builds a sorted list without adjacent
 * duplicates and raises the first OnBlockChangedRegisteredEvent itself; each completion callback
 * raises a success or failure event that drives the next step. A block that fails four times in a
 * row is reported as a MalformedBlock change and skipped.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using System;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace SeldaRen.Services.SnapshotService.StateMaschine;

class RegisterForBlockChangesState : AbstractSnapshotBaseState
{
    private List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();
    private int currentStep;
    /// <summary>
    /// Consecutive failures for the block being retried; reset after each successful registration
    /// and after a skip.
    /// </summary>
    private int ErrorCnt;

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
        if (currentStep < _neededStatusBlocks.Count)
        {
            this.Service.EnhancedDataExechange.RegisterBlockUpdateAsync(
                _neededStatusBlocks[currentStep].Component,
                _neededStatusBlocks[currentStep].Index,
                new Action<Exception>(this.BlockChangedRegistered));
            // currentStep now points past the block just requested, which is why the failure
            // handler steps back by one to retry it.
            currentStep++;
            ErrorCnt = 0;
            return this;
        }

        return new NormalState();

    }

    public AbstractState OnBlockChangedRegisteredFailed(OnBlockChangedRegisteredFailedEvent evt)
    {
        currentStep--;
        if (currentStep < 0)
            currentStep = 0;

        ErrorCnt++;
        // Allows three retries: on the 4th consecutive failure ErrorCnt becomes 4 and the block is
        // given up.
        if (ErrorCnt > 3)
        {
            base.Context.OnStateMachineEvent(new OnBlockChangedEvent(new MalformedBlock("")
            {
                ComponentAddr = _neededStatusBlocks[currentStep].Component,
                Index = _neededStatusBlocks[currentStep].Index
            }));

            // Advance past the failed block and raise a success event so registration continues
            // with the next one.
            currentStep++;
            base.Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
            ErrorCnt = 0;
            return this;
        }

        if (currentStep < _neededStatusBlocks.Count)
        {
            this.Service.EnhancedDataExechange.RegisterBlockUpdateAsync(
                _neededStatusBlocks[currentStep].Component,
                _neededStatusBlocks[currentStep].Index,
                new Action<Exception>(this.BlockChangedRegistered));
            currentStep++;
            return this;
        }
        return new NormalState();
    }


    private void BlockChangedRegistered(Exception ex)
    {
        if (ex == null)
            base.Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
        else
            base.Context.OnStateMachineEvent(new OnBlockChangedRegisteredFailedEvent(ex));
    }


    public override void EnterState()
    {
        this.Service.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Online;
        IEnumerable<BlockAddress> neededStatusBlocks = new List<BlockAddress>();
        if (this.Service.StatusRoot != null)
        {
            neededStatusBlocks = NeededBlockHelper.GetNeededBlocksInactive(this.Service.StatusRoot);
        }

        BlockAddress buttonAddr = new BlockAddress(0x04, 0x03, 0);

        neededStatusBlocks = neededStatusBlocks.Concat(new[] { buttonAddr });

        BlockAddress last = null;

        _neededStatusBlocks.Clear();
        // The key packs component and index, e.g. component 4, index 3 gives (4 << 8) + 3 = 1027;
        // blocks with equal keys end up adjacent, and a block is kept only if it differs from the
        // one kept just before it.
        foreach (var block in neededStatusBlocks.OrderBy(x => (x._Component << 8) + x._Index))
        {
            if (!block.Equals(last))
            {
                last = block;
                _neededStatusBlocks.Add(block);
            }
        }

        currentStep = 0;
        base.Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
    }
}
