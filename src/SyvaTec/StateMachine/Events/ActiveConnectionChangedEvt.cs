/*
 * Marker event with no data, raised when the active connection changes.
 */
using DravaRia.StateMaschine;

namespace SyvaTec.StateMachine.Events
{
    public class ActiveConnectionChangedEvt : IStateMachineEvent
    {
    }
}
