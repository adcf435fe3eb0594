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
using GalvetoBaseInterface.StateMachine.StateMachineEvents;
using GalvetoBaseInterface.GalvetoProtocol.EnhancedDataExechangeProtocol;

namespace SeldaRen.StateMachine
{
    public class RegisterEventsState : GalvetoSystemBaseState
    {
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
            return this;
        }

        public AbstractState OnEventsRegistered(OnEventsRegisteredEvent evt)
        {
            // Registration is chained one type at a time: container changed, key added, key
            // removed, security group changed, then racking.
            switch (evt.Type)
            {
                case EventTypes.CONTAINERCHANGED:
                    SystemDevice.EnhancedDataExechange.RegisterEventsAsync(EventTypes.KEYADDED, RegisterEventsCallback);
                    break;
                case EventTypes.KEYADDED:
                    SystemDevice.EnhancedDataExechange.RegisterEventsAsync(EventTypes.KEYREMOVED, RegisterEventsCallback);
                    break;
                case EventTypes.KEYREMOVED:
                    SystemDevice.EnhancedDataExechange.RegisterEventsAsync(EventTypes.SECURITYGROUPCHANGED, RegisterEventsCallback);
                    break;
                case EventTypes.SECURITYGROUPCHANGED:
                default:
                    return new RackingState();
            }
            return this;
        }

        public override void EnterState()
        {
            SystemDevice.OnlineState = OnlineStateEnum.ONLINESTATE;
            SystemDevice.EnhancedDataExechange.RegisterEventsAsync(EventTypes.CONTAINERCHANGED, RegisterEventsCallback);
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
