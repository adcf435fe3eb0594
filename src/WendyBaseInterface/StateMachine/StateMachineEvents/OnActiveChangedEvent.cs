/*
 * Event raised in the state machine to carry a new active flag; unlike most sibling events, Active
 * has a public setter, so a handler can change it after construction.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    public class OnActiveChangedEvent : IStateMachineEvent
    {
        private bool _active;

        public OnActiveChangedEvent(bool active)
        {
            this.Active = active;
        }

        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

    }
}
