/*
 * Holds the card offline for at least two seconds after a configuration error, then moves to
 * OffineState on the next update request.
 */
using System;
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace TalraRa.StateMachine
{
    public class WaitAfterConfigErrorState : DixonRelayCardBaseState
    {
        private DateTime _enterStateTimeUtc;
        private readonly double _waitTime = 2.0D;

        public WaitAfterConfigErrorState() 
        {
        }

        public AbstractState OnUpdateRequested(OnUpdateRequestedEvent evt)
        {
            // Uses the event's own time. For example, an update 1.9 s after entry stays here,
            // while one at 2.0 s or later leaves.
            if (evt.Time.Subtract(_enterStateTimeUtc).TotalSeconds >= _waitTime)
            {
                return new OffineState();
            }
            return this;
        }

        public override void EnterState()
        {
            Device.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Offline;
            _enterStateTimeUtc = DateTime.UtcNow;
     
        }
    }
}
