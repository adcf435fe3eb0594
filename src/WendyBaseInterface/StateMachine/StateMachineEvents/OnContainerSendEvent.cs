/*
 * Empty marker event signalling that a container was sent.
 */
using DravaRia.StateMaschine;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    public class OnContainerSendEvent : IStateMachineEvent
    {
    }
}
