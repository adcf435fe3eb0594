/*
 * Base for the web server service states: unhandled events keep the current state, and block
 * changes are forwarded to the service's status tree on the UI thread. The service is taken from
 * the context's additional context.
 */
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using RalveZo;
using CommonUIInterface.UiTaskHandler;
using DravaRia.AtgCommunication;

namespace SyvaTec.Services.WebServerService.StateMachine
{
    /// <summary>
    /// Implements the behaviour of the statemaschine
    /// </summary>
    public abstract class AbstractWebServerBaseState : AbstractState
    {
        public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
        {
            return this;
        }

        public virtual AbstractState OnBlockChanged(OnBlockChangedEvent evt)
        {
            var blk = evt.Block;

            // Blocks other than MalformedBlock are wrapped as raw bytes before being handed on.
            if (!(blk is MalformedBlock))
                blk = new RawByteBlock(evt.Block);

            UiTaskHandler.DoInGUISync(() =>
            {
                Service?.StatusRoot?.HandleChange(blk);
            });

            return this;
        }

        protected WebServerServiceImpl Service => Context?.AdditionalContext as WebServerServiceImpl;
    }
}
