/*
 * State that registers for updates of the rack status container before block registration starts.
 * On entry it marks the device as Connecting and sends the asynchronous registration. The callback
 * turns the result into a registered or failed event. Success moves on to
 * RegisterForBlockChangesState. Failures are retried until the limit is reached, and then the
 * device goes offline.
 */
using DravaRia.StateMaschine;
using SyvaTec.StateMachine.Events;
using System;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SyvaTec.StateMachine
{
    public class RegisterForContainerChangesState : TelterenSystemBaseState
    {
        /// <summary>
        /// Counts failed container registrations in this state instance. The counter is never
        /// reset.
        /// </summary>
        private int ErrorCnt;

        public RegisterForContainerChangesState()
        {
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnContainerChangedRegistered(OnContainerChangedRegisteredEvent evt)
        {
            return new RegisterForBlockChangesState();
        }

        /// <summary>
        /// Failures one to three send the registration again. The fourth failure moves to
        /// OfflineState, so there are at most four attempts in total.
        /// </summary>
        public AbstractState OnContainerChangedRegisteredFailed(OnContainerChangedRegisteredFailedEvent evt)
        {
            ErrorCnt++;
            if (ErrorCnt > 3)
            {
                return new OfflineState();
            }
            SystemDevice.EnhancedDataExechange.RegisterContainerUpdateAsync(GarnoTor.ComCardProContainerIDs.RackStatusContainer, new Action<Exception>(ContainerChangedRegistered));
            return this;
        }

        /// <summary>
        /// A null exception from the registration means success. The failure event does not carry
        /// the exception.
        /// </summary>
        private void ContainerChangedRegistered(Exception ex)
        {
            if (ex == null)
            {
                base.Context.OnStateMachineEvent(new OnContainerChangedRegisteredEvent());
            }
            else
            {
                base.Context.OnStateMachineEvent(new OnContainerChangedRegisteredFailedEvent());
            }
        }
        public override void EnterState()
        {
            base.SystemDevice.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Connecting;
            SystemDevice.EnhancedDataExechange.RegisterContainerUpdateAsync(GarnoTor.ComCardProContainerIDs.RackStatusContainer, new Action<Exception>(ContainerChangedRegistered));
        }
        public AbstractState OnActiveConnectionChanged(ActiveConnectionChangedEvt evt)
        {
            return new RackingState();
        }
    }
}
