/*
 * Empty marker event signalling that a block-change registration went through.
 */
using DravaRia.StateMaschine;
using log4net;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    public class OnBlockChangedRegisteredEvent : IStateMachineEvent
    {

    }
}
