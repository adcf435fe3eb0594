using WendyBaseInterface.LogMessages;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;

namespace SeldaRen.Services.SystemLog.SystemLogExtension.StateMaschine
{
    public class NormalState : AbstractSystemLogBaseState
    {
        /// <summary>
        /// Dropping the connection discards the socket by entering offline.
        /// </summary>
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        /// <summary>
        /// Update requests need no action here, so the state stays as it is.
        /// </summary>
        public AbstractState OnUpdateRequested(OnUpdateRequestedEvent evt)
        {
            return this;
        }

        public override void EnterState()
        {
            // Clears a maintenance state left from an error: working, the extension reports the
            // state it starts with.
            Service.State = StateEnum.NA;
        }
    }
}
