/*
 * Common base of the SNTP states. Any event without a matching handler leaves the machine in its
 * current state. Changed blocks are forwarded to the service's status tree on the GUI thread. The
 * shared config block address is component 11, index 17.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;

namespace SeldaRen.Services.SNTPService.StateMaschine
{
  public abstract class AbstractSNTPBaseState : AbstractState
  {
    public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
    {
      return this;
    }

    /// <summary>
    /// Get the service, casted from the additional context of the state machine.
    /// </summary>
    protected SNTPServiceImpl Service => Context?.AdditionalContext as SNTPServiceImpl;

    /// <summary>
    /// Malformed blocks are passed through as they are, and every other block is wrapped in a
    /// RawByteBlock first. A null StatusRoot drops the change.
    /// </summary>
    public virtual AbstractState OnBlockChanged(WendyBaseInterface.StateMachine.StateMachineEvents.OnBlockChangedEvent evt)
    {
      AbstractBlock blk = evt.Block;
      if (!(evt.Block is MalformedBlock))
      {
        blk = new RawByteBlock(evt.Block);
      }
      CommonUIInterface.UiTaskHandler.UiTaskHandler.DoInGUISync(() =>
      {
        if (Service.StatusRoot != null)
        {
          Service.StatusRoot.HandleChange(blk);
        }
      });
      return this;
    }

    /// <summary>
    /// The same address CanForceUpdate reads and RegisterForBlockChangesState always registers.
    /// </summary>
    protected readonly BlockAddress serviceConfigBlockAddr = new BlockAddress(11, 17);
  }
}
