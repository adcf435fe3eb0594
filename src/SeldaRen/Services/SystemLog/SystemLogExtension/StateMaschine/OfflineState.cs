/*
 * Disconnected state: entering it drops the extension's socket, and a new connection restarts log
 * event registration.
 */
using WendyBaseInterface.StateMachine.StateMachineEvents;
using DravaRia.StateMaschine;

namespace SeldaRen.Services.SystemLog.SystemLogExtension.StateMaschine
{
    public class OfflineState : AbstractSystemLogBaseState
    {
        public AbstractState OnConnection(OnConnectionEvent evt)
        {
            return new RegisterForLogState();
        }

        public override void EnterState()
        {
            Service.AtgSocket = null;
        }

    }
}
