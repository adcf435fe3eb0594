/*
 * Marker event with no data that signals successful authentication.
 */
using DravaRia.StateMaschine;

namespace SyvaTec.StateMachine.Events
{
    public class AuthenticationSuccessfulEvent : IStateMachineEvent
    {
    }
}
