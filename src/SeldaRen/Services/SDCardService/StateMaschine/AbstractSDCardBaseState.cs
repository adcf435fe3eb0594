/*
 * Shared base of the SD card service states: an event with no handler keeps the current state, and
 * file requests are refused by default.
 */
using DravaRia.StateMaschine;
using CommonUIInterfaces;
using DryIoc;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using SeldaRen.SdCardEvents;

namespace SeldaRen.Services.SDCardService.StateMaschine
{
    public abstract class AbstractSDCardBaseState: AbstractState
    {
        /// <summary>
        /// Null when the context or its AdditionalContext is missing or is not an
        /// SDCardServiceImpl.
        /// </summary>
        protected SDCardServiceImpl Service { get { return Context?.AdditionalContext as SDCardServiceImpl; } }

        public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
        {
            return this;
        }

        public virtual AbstractState OnRequestFile(RequestFileEvt evt)
        {
            evt.TargetStream.Close();
            return this;
        }
    }
}
