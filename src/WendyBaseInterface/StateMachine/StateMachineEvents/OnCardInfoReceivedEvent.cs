/*
 * Wraps a CardBaseInfo as a state-machine event so that handlers can read the card data passed to
 * the constructor.
 */
using DravaRia.StateMaschine;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    public class OnCardInfoReceivedEvent : IStateMachineEvent
    {
        private CardBaseInfo _info;

        public CardBaseInfo Info
        {
            get { return _info; }
            // The setter is private, so Info cannot change after construction; null is stored
            // without a check.
            private set { _info = value; }
        }

        public OnCardInfoReceivedEvent(CardBaseInfo info)
        {
            Info = info;
        }
    }
}
