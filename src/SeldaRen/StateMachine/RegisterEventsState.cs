/*
 * Registers the device for its event types one after another while connecting. EnterState marks
 * the device as connecting and registers the first type. RegisterEventsCallback turns each
 * asynchronous result into a registered or failed event posted to Context, and OnEventsRegistered
 * answers each success by registering the next type until it moves to RackingState. A failure
 * retries the same type after a successful authentication; otherwise the state goes offline, first
 * removing the device from the current project when no device is IP-connectable. A disconnection
 * also leads to OfflineState.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonUIInterface.UiTaskHandler;
using log4net;
using System;
using System.Linq;
using System.Reflection;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace SeldaRen.StateMachine
{
    public class RegisterEventsState : WendySystemBaseState
    {
        /// <summary>
        /// Logger named after this class, used to record each failed registration.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public RegisterEventsState() { }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        /// <summary>
        /// On an authorisation error with successful login, the same event type is registered
        /// again; otherwise the state goes offline.
        /// </summary>
        public AbstractState OnEventsRegisterFailed(OnEventsRegisterFailedEvent evt)
        {
            Log.Error("Failed to register for EventType " + evt.Type);
            if (evt.OccurredException is AuthorisationRequiredException && 
                SystemDevice.DoAuthentication() == CommonDeviceInterface.DeviceFunctions.AuthenticationAttemptResult.Success)
            {
                SystemDevice.EnhancedDataExechange.RegisterEventsAsync(evt.Type, RegisterEventsCallback);
            }
            else if(!SystemDevice.GetAllDevice().Any(x => x is IIpConnectable))
            {
                // Clean-up and removal from the project run synchronously on the GUI thread, so
                // the device is gone from the project before OfflineState is returned.
                UiTaskHandler.DoInGUISync(() =>
                {
                    SystemDevice.CleanUp();
                    SystemDevice.ProjectMgr.CurrentProject.PhysicalDevices.RemoveDevice(SystemDevice);
                });
                return new OfflineState();
            }
            else
            {
                return new OfflineState();
            }
            // Reached only after a retry was issued; the state waits for the retried
            // registration's reply.
            return this;
        }

        public AbstractState OnEventsRegistered(OnEventsRegisteredEvent evt)
        {
            // Registration is chained one type at a time: container changed, IP changed, block
            // removed, user rights changed, then racking.
            switch (evt.Type)
            {
                case EventTypes.ContainerChange:
                    SystemDevice.EnhancedDataExechange.RegisterEventsAsync(EventTypes.IpChange, RegisterEventsCallback);
                    break;
                case EventTypes.IpChange:
                    SystemDevice.EnhancedDataExechange.RegisterEventsAsync(EventTypes.BlockRemove, RegisterEventsCallback);
                    break;
                case EventTypes.BlockRemove:
                    SystemDevice.EnhancedDataExechange.RegisterEventsAsync(EventTypes.UserRightsChange, RegisterEventsCallback);
                    break;
                case EventTypes.UserRightsChange:
                // UserRightsChange and any unlisted type both end the chain, so an unexpected type
                // skips the remaining registrations.
                default:
                    return new RackingState();
            }
            // After registering the next type, the state waits here for that type's callback.
            return this;
        }

        public override void EnterState()
        {
            SystemDevice.OnlineState = OnlineStateEnum.Connecting;
            SystemDevice.EnhancedDataExechange.RegisterEventsAsync(EventTypes.ContainerChange, RegisterEventsCallback);
        }

        private void RegisterEventsCallback(EventTypes type, Exception ex)
        {
            if (ex == null)
                Context.OnStateMachineEvent(new OnEventsRegisteredEvent(type));
            else
                Context.OnStateMachineEvent(new OnEventsRegisterFailedEvent(type, ex));
        }
    }
}
