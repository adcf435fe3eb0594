/*
 * Common base of the audit-log states: it holds the service config block address, finds the owning
 * service through the context, stays in place on unhandled events and passes block changes into
 * the status tree on the GUI thread.
 */
using CommonUIInterface.UiTaskHandler;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;

using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SyvaTec.Services.AuditLogService.StateMachine
{
  internal abstract class AbstractAuditLogBaseState : AbstractState
  {
    protected readonly BlockAddress _serviceConfigBlockAddr = new BlockAddress(0x0b, 0x2d, 0);
    protected AuditLogServiceImpl Service { get { return Context?.AdditionalContext as AuditLogServiceImpl; } }

    public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
    {
      return this;
    }

    public virtual AbstractState OnBlockChanged(OnBlockChangedEvent evt)
    {
      var block = evt.Block;
      // Malformed blocks are passed on as they are; all others are wrapped in RawByteBlock first.
      if (!(block is MalformedBlock)) {
        block = new RawByteBlock(block);
      }
      UiTaskHandler.DoInGUISync(() => {
        // Skipped when the context carries no service or no status tree has been built yet.
        if (Service?.StatusRoot != null) {
          Service.StatusRoot.HandleChange(block);
        }
      });
      return this;
    }
  }
}
