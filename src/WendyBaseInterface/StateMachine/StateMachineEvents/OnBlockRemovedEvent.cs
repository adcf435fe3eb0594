/*
 * Event telling the state machine that the block at a given component and index was removed; both
 * bytes are fixed at construction.
 */
using DravaRia.StateMaschine;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    public class OnBlockRemovedEvent : IStateMachineEvent
    {
        private byte _component;
        private byte _index;

        public OnBlockRemovedEvent(byte component, byte index)
        {
            this.Component = component;
            this.Index = index;
        }

        public byte Component
        {
            get { return _component; }
            private set { _component = value; }
        }

        public byte Index
        {
            get { return _index; }
            private set { _index = value; }
        }
    }
}
