/*
 * Registers for log events on entry and waits for the outcome. The asynchronous callback turns the
 * result into a state machine event: success leads to NormalState, and failure or a disconnection
 * leads to OfflineState.
 */
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using DravaRia.StateMaschine;
using System;

namespace SeldaRen.Services.SystemLog.SystemLogExtension.StateMaschine
{
    public class RegisterForLogState : AbstractSystemLogBaseState
    {
        public override void EnterState()
        {
            Service.EnhancedDataExechange.RegisterEventsAsync(EventTypes.Event, RegisterEventsCallback);
        }

        public AbstractState OnEventsRegistered(OnEventsRegisteredEvent evt)
        {
            return new NormalState();
        }

        public AbstractState OnEventsRegisterFailed(OnEventsRegisterFailedEvent evt)
        {
            return new OfflineState();
        }

        /// <summary>
        /// Runs when the registration completes; a null exception means success. It posts an event
        /// to Context instead of changing state directly.
        /// </summary>
        private void RegisterEventsCallback(EventTypes evtType, Exception ex)
        {
            if (ex == null)
            {
                Context.OnStateMachineEvent(new OnEventsRegisteredEvent(evtType));
            }
            else
            {
                Context.OnStateMachineEvent(new OnEventsRegisterFailedEvent(evtType, ex));
            }
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

    }
}
