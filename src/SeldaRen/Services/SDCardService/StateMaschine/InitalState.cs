/*
 * Starting state: entering does nothing, and an OnKeyAssignEvent moves the machine to
 * OfflineState, which waits for a connection.
 */
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using SeldaRen.SdCardEvents;

namespace SeldaRen.Services.SDCardService.StateMaschine
{
    public class InitalState:AbstractSDCardBaseState
    {
        public override void EnterState()
        {
        }

        public AbstractState OnKeyAssign(OnKeyAssignEvent evt)
        {
            return new OfflineState();
        }
    }
}
