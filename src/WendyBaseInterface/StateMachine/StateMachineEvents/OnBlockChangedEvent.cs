/*
 * Event that hands a changed block to the state machine; the block is fixed at construction
 * because the setter is private, and a null block is stored as given.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    public class OnBlockChangedEvent : IStateMachineEvent
    {
        AbstractBlock _block;

        public OnBlockChangedEvent(AbstractBlock block)
        {
            this.Block = block;
        }

        public AbstractBlock Block
        {
            get { return _block; }
            private set { _block = value; }
        }

    }
}
