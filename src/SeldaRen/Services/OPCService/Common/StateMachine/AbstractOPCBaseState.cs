using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using BsonParser;
using CommonUIInterface.UiTaskHandler;
using GenericUIModule.ViewModels;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using SeldaRen.Services.OPCService.Default;

namespace SeldaRen.Services.OPCService.Common.StateMachine
{
    /// <summary>
    /// Base for the OPC service states. It supplies a default that ignores events and a
    /// block-change handler that forwards to the status tree.
    /// </summary>
    public abstract class AbstractOPCBaseState : AbstractState
    {
        // Eventhandler (Default: Ignore and return to current state)
        public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
        {
            return this;
        }

        protected OPCServiceImpl Service
        {
            get
            {
                // Null when the context has no OPCServiceImpl, for example for a different
                // implementation type.
                return (Context?.AdditionalContext as OPCServiceImpl);
            }
        }

        // Eventhandler for BlockChanged-Event
        public virtual AbstractState OnBlockChanged(OnBlockChangedEvent evt)
        {
            // Blocks flagged as malformed are passed through unchanged so that the status tree can
            // handle them as such. All others are wrapped as raw bytes.
            AbstractBlock blk = evt.Block;
            // wrap every block that is not malformed in a RawByteBlock
            if (!(blk is MalformedBlock))
                blk = new RawByteBlock(evt.Block);

            // set status
            UiTaskHandler.DoInGUISync(() =>
            {
                if (Service.StatusRoot != null)
                {
                    Service.StatusRoot.HandleChange(blk);
                }
            });
            return this;
        }

        // Blockaddress definitions that are used in multiple states
        protected readonly BlockAddress serviceConfigBlockAddr = new BlockAddress(11, 12);
    }
}
