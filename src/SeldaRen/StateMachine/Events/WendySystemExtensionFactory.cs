/*
 * Two marker events with no data; handlers react to their type alone.
 */
using DravaRia.StateMaschine;

namespace SeldaRen.StateMachine.Events
{
    public class ActiveConnectionChangedEvt : IStateMachineEvent
    {
    }

    public class InterfaceVersionChangedEvt : IStateMachineEvent
    {
    }
}
