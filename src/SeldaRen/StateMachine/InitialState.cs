/*
 * Starting state: it waits for a key assignment, then branches to the virtual or the offline path
 * according to that key.
 */
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using SeldaRen.StateMachine.Events;

namespace SeldaRen.StateMachine
{
    public class InitialState : WendySystemBaseState
    {
        public AbstractState OnKeyAssigned(OnKeyAssignEvent evt)
        {
            // The interface-version event is raised on every key assignment, before the next state
            // is chosen.
            Context.OnStateMachineEvent(new InterfaceVersionChangedEvt());
            if (evt.Key.IsVirtual)
                return new VirtualState();

            return new OfflineState();
        }

        public override void EnterState()
        {
        }
    }
}
