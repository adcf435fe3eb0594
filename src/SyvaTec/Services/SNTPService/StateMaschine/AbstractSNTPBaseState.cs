/*
 * Base class for the SNTP service's states. It reaches the owning service through the state
 * machine context and fixes the config block address at component 11, index 17. Unhandled events
 * leave the machine in its current state, and changed blocks are passed to the service's status
 * tree on the GUI thread.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonUIInterface.UiTaskHandler;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SyvaTec.Services.SNTPService.StateMaschine
{
    public abstract class AbstractSNTPBaseState : AbstractState
    {
        /// Additional context is aquired by SetContext method 
        protected SNTPServiceImpl Service => Context?.AdditionalContext as SNTPServiceImpl;
        ///set the component and index of the SNTP config block
        protected readonly BlockAddress serviceConfigBlockAddr = new BlockAddress(11, 17);

        public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
        {
            return this; 
        }  
        
        public virtual AbstractState OnBlockChanged(OnBlockChangedEvent evt)
        {
            var blk = evt.Block;
            // Malformed blocks are passed on as they are; all other blocks are wrapped in a
            // RawByteBlock before HandleChange.
            if (!(blk is DravaRia.AtgCommunication.MalformedBlock))
            {
                blk = new RawByteBlock(evt.Block);
            }

            UiTaskHandler.DoInGUISync(() =>
            {
                // Block changes that arrive while no status tree exists are dropped.
                if (Service.StatusRoot != null)
                {
                    Service.StatusRoot.HandleChange(blk);
                }
            }, false, null);

            return this;
        }
        
    }
}
