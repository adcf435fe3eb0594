using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonUIInterface.UiTaskHandler;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SeldaRen.Services.SnapshotService.StateMaschine
{
    /// <summary>
    /// Base of all snapshot service states. Events that no state handles leave the current state
    /// unchanged; a changed block goes to the status tree.
    /// </summary>
    public abstract class AbstractSnapshotBaseState : AbstractState
    {
        public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
        {
            return this;
        }

        /// <summary>
        /// The service, taken from the additional context of the state machine.
        /// </summary>
        protected SnapshotServiceImpl Service => Context?.AdditionalContext as SnapshotServiceImpl;

        public virtual AbstractState OnBlockChanged(OnBlockChangedEvent evt)
        {
            AbstractBlock blk = evt.Block;
            // Malformed placeholders are passed on as they are, all other blocks as raw bytes.
            if (!(blk is MalformedBlock))
            {
                blk = new RawByteBlock(evt.Block);
            }

            UiTaskHandler.DoInGUISync(() =>
            {
                if (Service.StatusRoot != null)
                {
                    Service.StatusRoot.HandleChange(blk);
                }
            });

            return this;
        }
    }
}
