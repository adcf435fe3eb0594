/*
 * Registers the device for event notifications in two chained asynchronous steps, block change
 * first and block removal second, and then moves to config loading. The completion callback posts
 * a registered or failed event to the device. Either failure logs the event type and goes offline.
 * Other events are ignored while registration runs.
 */
using DravaRia.StateMaschine;
using System.Reflection;
using CommonDeviceInterface.Device;
using log4net;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace IxveRa.StateMachine
{
    public class RegisterEventsState : WendyComCardBaseState
    {
        private static readonly ILog Log = LogManager.GetLogger
            (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public RegisterEventsState()
        { }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnEventsRegistered(OnEventsRegisteredEvent evt)
        {
            // Registration is chained one type at a time: block changed, then block removed.
            if (evt.Type == EventTypes.BlockChange)
            {
                // The method group resolves by its signature to the private callback overload, not
                // to this handler.
                Device.EnhancedDataExechange.RegisterEventsAsync(EventTypes.BlockRemove, OnEventsRegistered);
                return this;
            }
            // Reached for the BlockRemove reply, which completes the chain.
            return new GetConfigState();
        }

        public AbstractState OnEventsRegisterFailed(OnEventsRegisterFailedEvent evt)
        {
            Log.Error("Failed to register for EventType " + evt.Type.ToString());
            return new OfflineState();
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.Connecting;
            Device.EnhancedDataExechange.RegisterEventsAsync(EventTypes.BlockChange, OnEventsRegistered);
        }

        private void OnEventsRegistered(EventTypes type, System.Exception ex)
        {
            if (ex == null)
            {
                Device.OnStateMachineEvent(new OnEventsRegisteredEvent(type));
            }
            else
            {
                Device.OnStateMachineEvent(new OnEventsRegisterFailedEvent(type, ex));
            }
        }

        /// <summary>
        /// Swallows events without their own handler, so they cause no state change during
        /// registration.
        /// </summary>
        public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
        {
            // do nothing!
            return this;
        }
    }
}
