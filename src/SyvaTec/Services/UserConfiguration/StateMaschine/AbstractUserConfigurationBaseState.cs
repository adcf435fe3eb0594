/*
 * Holds the behaviour shared by every user-configuration state. Events that no handler takes leave
 * the machine in its current state. Block changes update the user list and the GUI status tree,
 * and a BasisInfo change starts a reload of the config.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using CommonUIInterface.UiTaskHandler;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SyvaTec.Services.UserConfiguration.StateMaschine
{
    public abstract class AbstractUserConfigurationBaseState : AbstractState
    {
        public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
        {
            return this;
        }

        protected UserConfigurationImpl Service
        {
            get
            {
                // Null when there is no context or when the additional context is not a
                // UserConfigurationImpl.
                return Context?.AdditionalContext as UserConfigurationImpl;
            }
        }

        public virtual AbstractState OnBlockChanged(OnBlockChangedEvent evt)
        {
            AbstractBlock blk = evt.Block;

            if (blk is UserOverallStatus)
            {
                Service.UpdateUserList((UserOverallStatus)blk);
            }

            // Every block except a MalformedBlock is wrapped in RawByteBlock before it reaches the
            // tree. A MalformedBlock, which RegisterForBlockChangesState raises after repeated
            // registration failures, is passed on unchanged.
            if (!(blk is MalformedBlock))
                blk = new RawByteBlock(evt.Block);

            UiTaskHandler.DoInGUISync(() =>
            {
                // Before the first successful load there is no tree, so the change only updates
                // the user list.
                if (Service.StatusRoot != null)
                {
                    Service.StatusRoot.HandleChange(blk);
                }
            });

            // A BasisInfo change reloads the config through UpdateConfigState, which returns to
            // NormalState when it is done.
            if (evt.Block is BasisInfo) {
                return new UpdateConfigState();
            } else {
                return this;
            }
        }
    }
}
