/*
 * Event delivering a received container to the state machine; the container is set once through a
 * private setter.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    public class OnContainerRecvEvent : IStateMachineEvent
    {
        private AtgContainer _containter;

        public OnContainerRecvEvent(AtgContainer container)
        {
            this.Container = container;
        }

        public AtgContainer Container
        {
            get { return _containter; }
            private set { _containter = value; }
        }
    }
}
