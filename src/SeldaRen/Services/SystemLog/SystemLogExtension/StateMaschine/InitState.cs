/*
 * Starting state: it does nothing on entry and moves to log registration once a connection is
 * reported.
 */
using WendyBaseInterface.StateMachine.StateMachineEvents;
using DravaRia.StateMaschine;

namespace SeldaRen.Services.SystemLog.SystemLogExtension.StateMaschine
{
    public class InitState : AbstractSystemLogBaseState
    {
        public AbstractState OnConnection(OnConnectionEvent evt)
        {
            return new RegisterForLogState();
        }

        public override void EnterState()
        {
        }
    }
}
