/*
 * Registers the device for protocol event types one after another before rack discovery.
 * EnterState sends the first request, and RegisterEventsCallback turns each reply into a
 * registered or failed event. OnEventsRegistered chooses the next request from the type that just
 * succeeded. A failure or a disconnection ends the chain in OfflineState.
 */
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using log4net;
using System.Reflection;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace SyvaTec.StateMachine
{
    public class RegisterEventsState : TelterenSystemBaseState
    {
        /// <summary>
        /// One logger for the class, named after the declaring type.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public RegisterEventsState()
            : base()
        {
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnEventsRegisterFailed(OnEventsRegisterFailedEvent evt)
        {
            Log.Error($"Failed to register for EventType {evt.Type}");
            return new OfflineState();
        }

        /// <summary>
        /// Registration runs as a chain: card added, card removed, then connection changed, each
        /// started by the previous success. The last step goes on to racking.
        /// </summary>
        public AbstractState OnEventsRegistered(OnEventsRegisteredEvent evt)
        {
            switch (evt.Type)
            {
                // The type in the event is the step that just finished, so each case sends the
                // request for the following step.
                case EventTypes.ContainerChange:
                    SystemDevice.EnhancedDataExechange.RegisterEventsAsync(EventTypes.BlockRemove, RegisterEventsCallback);
                    break;

                case EventTypes.BlockRemove:
                    SystemDevice.EnhancedDataExechange.RegisterEventsAsync(EventTypes.IpChange, RegisterEventsCallback);
                    break;

                case EventTypes.IpChange:
                // The default shares the final branch, so an unexpected type also ends the chain
                // and goes to racking instead of leaving it waiting.
                default:
                    return new RackingState();
            }

            // The state stays put while the next request is pending; its callback raises the event
            // that continues the chain.
            return this;
        }

        public override void EnterState()
        {
            SystemDevice.OnlineState = OnlineStateEnum.Connecting;

            // First link of the chain; the later links are sent only from OnEventsRegistered.
            SystemDevice.EnhancedDataExechange.RegisterEventsAsync(EventTypes.ContainerChange, RegisterEventsCallback);
        }

        /// <summary>
        /// Runs on the protocol callback and hands the result to the state machine as an event.
        /// </summary>
        private void RegisterEventsCallback(EventTypes type, System.Exception ex)
        {
            // The type is passed on unchanged because OnEventsRegistered uses it to pick the next
            // step and the failure log reports it.
            if (ex == null)
                Context.OnStateMachineEvent(new OnEventsRegisteredEvent(type));
            else
                Context.OnStateMachineEvent(new OnEventsRegisterFailedEvent(type, ex));
        }
    }
}
