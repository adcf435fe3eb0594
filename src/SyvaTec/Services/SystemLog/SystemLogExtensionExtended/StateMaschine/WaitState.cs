/*
 * State that holds the system-log state machine for a set number of seconds and then hands over to
 * a given next state. Each update event's time is compared with the UTC time at which this state
 * was entered.
 */
using System;
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using SeldaRen.Services.SystemLog.SystemLogExtensionExtended.StateMaschine;
 
namespace SyvaTec.Services.SystemLog.SystemLogExtensionExtended.StateMaschine
{
    public class WaitState : AbstractSystemLogBaseState
    {
        private DateTime _enterStateTimeUtc;

        private readonly double waitTimeSeconds;

        private readonly AbstractSystemLogBaseState nextStateAfterTime;

        public WaitState(AbstractSystemLogBaseState nextStateAfterTime, int waitTimeSeconds)
        {
            this.waitTimeSeconds = waitTimeSeconds;
            this.nextStateAfterTime = nextStateAfterTime;
        }
 
        public override void EnterState()
        {
            _enterStateTimeUtc = DateTime.UtcNow;
        }
        
        public AbstractState OnUpdateRequested(OnUpdateRequestedEvent evt)
        {
            // For example, with waitTimeSeconds at 5 and entry at time t, an update at t+4s keeps
            // this state and one at t+5s returns the next state.
            if (evt.Time.Subtract(_enterStateTimeUtc).TotalSeconds < waitTimeSeconds)
            {
                return this;
            }
            return nextStateAfterTime;
        }
    }
}
