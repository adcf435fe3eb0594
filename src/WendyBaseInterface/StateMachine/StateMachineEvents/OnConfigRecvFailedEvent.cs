using DravaRia.StateMaschine;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Marker event with no payload; the state machine reacts to its type alone, so no failure
    /// detail travels with it.
    /// </summary>
    public class OnConfigRecvFailedEvent : IStateMachineEvent
    {
        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if the station configuration reception is faulty. 
        /// </summary>
        public OnConfigRecvFailedEvent()
        {
        }
    }
}
