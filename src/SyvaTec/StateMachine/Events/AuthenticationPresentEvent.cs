/*
 * Marker event with no data that signals that authentication is present.
 */
using DravaRia.StateMaschine;

namespace SyvaTec.StateMachine.Events
{
    public class AuthenticationPresentEvent : IStateMachineEvent
    {
    }
}
