/*
 * Empty marker event signalling that a block-change unregistration went through.
 */
using DravaRia.StateMaschine;
using log4net;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    public class OnBlockChangedUnregisteredEvent : IStateMachineEvent
    {

    }
}
