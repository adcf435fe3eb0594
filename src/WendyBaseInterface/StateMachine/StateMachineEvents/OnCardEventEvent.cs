/*
 * Event that passes a card event to the state machine, stored once through a private setter.
 */
using DravaRia.StateMaschine;
using WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    public class OnCardEventEvent : IStateMachineEvent
    {
        private WendyCardEvent _cardEvent;

        /// <summary>
        /// The parameter shares the field's name and shadows it, so the property setter is what
        /// stores the value; a plain _cardEvent = _cardEvent would assign the parameter to itself.
        /// </summary>
        public OnCardEventEvent(WendyCardEvent _cardEvent)
        {
            this.CardEvent = _cardEvent;
        }

        public WendyCardEvent CardEvent
        {
            get { return _cardEvent; }
            private set { _cardEvent = value; }
        }

    }
}
