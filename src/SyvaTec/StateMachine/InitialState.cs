/*
 * Waits for a key assignment, raises an interface-version event, then moves to VirtualState for a
 * virtual key or to OfflineState otherwise. Entering it does nothing.
 */
using DravaRia.StateMaschine;
using SyvaTec.StateMachine.Events;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SyvaTec.StateMachine
{
    public class InitialState : TelterenSystemBaseState
    {
        public AbstractState OnKeyAssigned(OnKeyAssignEvent evt)
        {
            Context.OnStateMachineEvent(new InterfaceVersionChangedEvt());

            if (evt.Key.IsVirtual)
                return new VirtualState();
            else
                return new OfflineState();
        }

        public override void EnterState()
        {
        }
    }
}
