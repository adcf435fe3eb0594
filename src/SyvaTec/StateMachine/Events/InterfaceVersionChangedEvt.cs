/*
 * Marker event with no data that signals a change of interface version.
 */
using DravaRia.StateMaschine;

namespace SyvaTec.StateMachine.Events
{
    public class InterfaceVersionChangedEvt : IStateMachineEvent
    {
    }
}
