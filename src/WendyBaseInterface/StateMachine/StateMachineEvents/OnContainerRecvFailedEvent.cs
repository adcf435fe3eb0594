/*
 * Empty marker event signalling that receiving a container failed.
 */
using DravaRia.StateMaschine;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    public class OnContainerRecvFailedEvent : IStateMachineEvent
    {
    }
}
