/*
 * Marks the device online and, on entry, asks the device to register for container updates with
 * the argument 2. The asynchronous callback turns the outcome into a success or failure event.
 * Success moves on to RegisterForBlockChangesState, and failure resends the same request.
 * Disconnection leads to OfflineState and an active-connection change to RackingState.
 */
using DravaRia.StateMaschine;
using CommonServiceLocator;
using System;
using WendyBaseInterface.WendySystem;
using WendyBaseInterface.StateMachine;
using log4net;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SeldaRen.StateMachine
{
    public class RegisterForContainerChangesState : WendySystemBaseState
    {
        #region Public functions

        #region Connection states

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }
        #endregion

        #region state machine execution

        #region from online

        #region UDP

        public AbstractState OnContainerChangedRegistered(OnContainerChangedRegisteredEvent evt)
        {
            return new RegisterForBlockChangesState();
        }

        public AbstractState OnContainerChangedRegisteredFailed(OnContainerChangedRegisteredFailedEvent evt)
        {
            ErrorCnt++;
            // Failures 1 to 3 resend the request, and the fourth sends the machine to
            // OfflineState. The counter is never reset, since success leaves this state.
            if (ErrorCnt > 3)
                return new OfflineState();
            else
                SystemDevice.EnhancedDataExechange.RegisterContainerUpdateAsync(2, ContainerChangedRegistered);
            return this;
        }

        /// <summary>
        /// The exception is dropped; the failure event carries none.
        /// </summary>
        private void ContainerChangedRegistered(Exception ex)
        {
            if (ex == null)
                Context.OnStateMachineEvent(new OnContainerChangedRegisteredEvent());
            else
                Context.OnStateMachineEvent(new OnContainerChangedRegisteredFailedEvent());
        }
        #endregion

        #endregion

        #endregion
        public override void EnterState()
        {
            SystemDevice.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Online;
            SystemDevice.EnhancedDataExechange.RegisterContainerUpdateAsync(2, ContainerChangedRegistered);
        }

        public AbstractState OnActiveConnectionChanged(Events.ActiveConnectionChangedEvt evt)
        {
            return new RackingState();
        }
        #endregion
        private int ErrorCnt;
    }
}
