/*
 * Marker event with no data that signals failed authentication.
 */
using DravaRia.StateMaschine;

namespace SyvaTec.StateMachine.Events
{
    public class AuthenticationFailedEvent : IStateMachineEvent
    {
    }
}
