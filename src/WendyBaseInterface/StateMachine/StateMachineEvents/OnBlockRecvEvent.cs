/*
 * Events for receiving a block: OnBlockRecvEvent carries the received block, set once through a
 * private setter, while OnBlockRecvFailedEvent is an empty marker.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    public class OnBlockRecvEvent : IStateMachineEvent
    {
        AbstractBlock _block;

        public OnBlockRecvEvent(AbstractBlock block)
        {
            this.Block = block;
        }

        public AbstractBlock Block
        {
            get { return _block; }
            private set { _block = value; }
        }
    }

    public class OnBlockRecvFailedEvent : IStateMachineEvent
    {

    }
}
