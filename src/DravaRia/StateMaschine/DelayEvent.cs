/*
 * Wraps another state-machine event together with the time after which AbstractState.DelayEvt
 * dispatches it. Both values are fixed at construction.
 */
using System;

namespace DravaRia.StateMaschine
{
    public class DelayEvent : IStateMachineEvent
    {
        private IStateMachineEvent _innerEvent;
        public IStateMachineEvent InnerEvent
        {
            get { return _innerEvent; }
            private set { _innerEvent = value; }
        }
        private DateTime _executionTime;
        public DateTime ExecutionTime
        {
            get { return _executionTime; }
            private set { _executionTime = value; }
        }

        /// <summary>
        /// ExecutionTime is compared with DateTime.Now, so it must be a local time for the delay to
        /// last as intended.
        /// </summary>
        public DelayEvent(IStateMachineEvent innerEvent, DateTime executionTime)
        {
            this.ExecutionTime = executionTime;
            this.InnerEvent = innerEvent;
        }
    }
}
