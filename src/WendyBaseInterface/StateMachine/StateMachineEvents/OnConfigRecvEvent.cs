/*
 * Event delivering a received configuration object to the state machine; the configuration is set
 * once through a private setter.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using WendyBaseInterface.Config;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    public class OnConfigRecvEvent : IStateMachineEvent
    {
        private AbstractWendyConfig _cfg;

        public OnConfigRecvEvent(AbstractWendyConfig cfg)
        {
            this.Cfg = cfg;
        }

        public AbstractWendyConfig Cfg
        {
            get { return _cfg; }
            private set { _cfg = value; }
        }
    }
}
