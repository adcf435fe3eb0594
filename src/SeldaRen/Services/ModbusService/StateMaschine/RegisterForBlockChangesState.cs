/*
 * Subscribes to change notifications for each status block the service needs, one block at a time,
 * before moving to NormalState. EnterState builds a sorted list of block addresses without
 * duplicates and fires the first registered event. Each registered event sends the next
 * asynchronous registration, and its callback raises a registered or failed event. A failure
 * retries the same block, and a block that keeps failing is reported as malformed and skipped.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using System.Collections.Generic;
using System;
using System.Linq;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StatusParser;

namespace SeldaRen.Services.ModbusService.StateMaschine
{
  internal class RegisterForBlockChangesState : AbstractModbusBaseState
  {
    private readonly List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();

    //itterator over _neededStatusBlocks
    int currentStep = 0;
    /// <summary>
    /// Consecutive failures for the current block, cleared by a success and after a block is
    /// skipped.
    /// </summary>
    int ErrorCnt = 0;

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

    public AbstractState OnBlockChangedRegistered(OnBlockChangedRegisteredEvent evt)
    {
      // currentStep points at the next block to request, so once it reaches the count every
      // registration has been answered.
      if (currentStep >= _neededStatusBlocks.Count)
        return new NormalState();
      else
      {
        Service.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
        currentStep++;
        ErrorCnt = 0;

        return this;
      }
    }

    public AbstractState OnBlockChangedRegisteredFailed(OnBlockChangedRegisteredFailedEvent evt)
    {
      // currentStep was advanced when the failed request was sent, so stepping back retries that
      // same block.
      currentStep--;
      //prevents going back one step indefinitely if first attempt fails
      if (currentStep < 0)
        currentStep = 0;

      ErrorCnt++;
      // On the fourth failure in a row, the block is reported through a MalformedBlock change
      // event and skipped. A registered event then continues with the next block.
      if (ErrorCnt > 3)
      {
        Context.OnStateMachineEvent(new OnBlockChangedEvent(
              new MalformedBlock("") 
              {
                ComponentAddr = _neededStatusBlocks[currentStep].Component,
                Index = _neededStatusBlocks[currentStep].Index
              }));
        currentStep++;
        Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
        ErrorCnt = 0;
        return this;
      }
      if (currentStep >= _neededStatusBlocks.Count)
        return new NormalState();
      else
      {
        Service.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
        currentStep++;

        return this;
      }
    }

    private void BlockChangedRegistered(Exception ex)
    {
      if (ex == null)
        Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
      else
        Context.OnStateMachineEvent(new OnBlockChangedRegisteredFailedEvent(ex));
    }

    public override void EnterState()
    {
      Service.OnlineState = OnlineStateEnum.Pending;

      IEnumerable<BlockAddress> addr = new List<BlockAddress>();
      if (Service.StatusRoot != null)
      {
        addr = NeededBlockHelper.GetNeededBlocksInactive(Service.StatusRoot);
      }
      // Blocks 10/2 and 10/4 are always added. Example: inactive blocks (10,4) and (3,1) give keys
      // 769, 2562, 2564 and 2564, which leaves (3,1), (10,2) and (10,4).
      IEnumerable<BlockAddress> shortAddrs = addr.Concat(
                          new List<BlockAddress>{  new BlockAddress(10, 2, 0),
                                                   new BlockAddress(10, 4,0)
                                                  }).OrderBy(delegate (BlockAddress x) {
                                                                return (x._Component << 8) + x._Index;
                                                             } );

      BlockAddress last = null;

      _neededStatusBlocks.Clear();
      foreach (BlockAddress addr2 in shortAddrs)
      {
        // Duplicates are adjacent after sorting, so comparing each entry with the previous one
        // removes them.
        if (!addr2.Equals(last))
        {
          last = addr2;
          _neededStatusBlocks.Add(addr2);
        }
      }

      currentStep = 0;
      Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
    }
  }
}
