using DravaRia.StateMaschine;
using WendyBaseInterface.Config;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Carries the received service config; the private setter means only the constructor assigns
    /// it.
    /// </summary>
    public class OnServiceConfigRecvEvent : IStateMachineEvent
    {
        private AbstractServiceConfig _cfg;

        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if the service config has been received successfully.
        /// </summary>
        /// <param name="cfg">The event's config.</param>
        public OnServiceConfigRecvEvent(AbstractServiceConfig cfg)
        {
            Cfg = cfg;
        }

        /// <summary>
        /// Returns the instance passed in, not a copy, so changes to it are visible to every
        /// holder.
        /// </summary>
        public AbstractServiceConfig Cfg
        {
            get
            {
                return _cfg;
            }
            private set
            {
                _cfg = value;
            }
        }
    }
}
