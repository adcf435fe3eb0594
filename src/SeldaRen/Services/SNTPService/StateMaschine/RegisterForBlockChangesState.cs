/*
 * Registers for updates of each block the status tree needs, plus the config block, one
 * asynchronous request at a time. Each reply comes back as an event, which either sends the next
 * request or retries the current block. When the list is done the machine enters NormalState, and
 * a disconnect or a sent config leaves earlier.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using System;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace SeldaRen.Services.SNTPService.StateMaschine
{
  internal class RegisterForBlockChangesState : AbstractSNTPBaseState
  {
    /// <summary>
    /// Sorted, duplicate-free list built in EnterState. It always holds at least the config block.
    /// </summary>
    private List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();
    /// <summary>
    /// Index of the next block to request, so after requesting block i it holds i + 1.
    /// </summary>
    private int currentStep;
    /// <summary>
    /// Consecutive failures for the current block, cleared after each success or after giving up.
    /// </summary>
    private int ErrorCnt;

    public RegisterForBlockChangesState()
    {
    }

    #region Events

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
      // A success event arriving after the last request means every block is registered.
      if (currentStep >= _neededStatusBlocks.Count)
      {
        return new NormalState();
      }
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
      // Steps back to the block that just failed so it is requested again. For example, a failure
      // on block 2 takes currentStep from 3 to 2, the request is repeated, and currentStep returns
      // to 3.
      currentStep--;
      if (currentStep < 0)
        currentStep = 0;
      ErrorCnt++;
      // The fourth consecutive failure gives up on the block. A MalformedBlock is then posted for
      // its address, so the status tree still receives a change, and a success event is posted to
      // move on to the next block.
      if (ErrorCnt > 3)
      {
        //retry failed, we give up, generate event as if block received, in this case we get a default empty block.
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
      else
      {
        if (currentStep >= _neededStatusBlocks.Count)
        {
          return new NormalState();
        }
        else
        {
          Service.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
          currentStep++;
          return this;
        }
      }
    }

    private void BlockChangedRegistered(Exception ex)
    {
      if (ex == null)
      {
        // The callback only posts events, so the handling above runs inside the state machine.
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
      IEnumerable<BlockAddress> statusBlks = new List<BlockAddress>();
      if (Service.StatusRoot != null)
        statusBlks = NeededBlockHelper.GetNeededBlocksInactive(Service.StatusRoot);
      // The config block is added, so a change to it reaches NormalState, which reloads the
      // config.
      IEnumerable<BlockAddress> blks = statusBlks.Append(serviceConfigBlockAddr);
      BlockAddress prev = null;
      _neededStatusBlocks.Clear();
      // The sort key puts the component in the high byte. For example, component 11 and index 17
      // give 11 * 256 + 17 = 2833. Equal addresses end up next to each other, so comparing with
      // the previous entry drops every duplicate.
      foreach (var sblock in blks.OrderBy(x => ((int)x._Component << 8) + ((int)x._Index)))
      {
        //IOrderedEnumerable Distinct removes doublettes somehow unsorted, so we need to do it manually...
        if (!sblock.Equals(prev))
        {
          prev = sblock;
          _neededStatusBlocks.Add(sblock);
        }
      }
      currentStep = 0;
      // A self-posted success event starts the chain. With currentStep at 0 its handler requests
      // the first block.
      Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
    }

    #endregion Events
  }
}
