/*
 * Runs the authentication step of the device state machine. On entry it reads the connection type,
 * rejects anything other than MS or USB, skips authentication if a user is already set, and
 * otherwise authenticates on the WPF dispatcher thread. Each outcome is raised as an event on the
 * context, and the matching handler picks the next state: present or successful lead to
 * RegisterEventsState, failure stays here, and abort shows a message, removes or disconnects the
 * device, and goes to OfflineState.
 */
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using log4net;
using CommonServiceLocator;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using DravaRia.StateMaschine;
using SyvaTec.Commands.TelterenCmds;
using SyvaTec.StateMachine.Events;

namespace SyvaTec.StateMachine
{
    public class AuthenticationState : TelterenSystemBaseState
    {
        /// <summary>
        /// Resolved lazily, so the service locator is consulted only when an abort message is first
        /// shown.
        /// </summary>
        private readonly Lazy<IMsgProvider> msgProvider = new Lazy<IMsgProvider>(
            () => ServiceLocator.Current.GetInstance<IMsgProvider>());

        private readonly Lazy<ResourceDictionary> globalResourceDictionary = new Lazy<ResourceDictionary>(() =>
                ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("SyvaTec"));

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public AuthenticationState()
            : base()
        {
        }

        public override void EnterState()
        {
            SystemDevice.OnlineState = OnlineStateEnum.Authenticating;

            var cmd = new GetConnectionInfoCmd();
            GetConnectionInfoCmdResult con = null;
            try
            {
                // If the command throws, the error is logged and con stays null, so connType is
                // null and the check below aborts.
                con = SystemDevice.EnhancedCommandExecution.ExcuteCmd(cmd, null);
            }
            catch (Exception ex)
            {
                Log.Error("GetConnectionInfo command failed", ex);
            }

            var connType = con?.ConnectionType;
            // A null connType also passes both inequalities, so a failed query ends here with an
            // abort whose connectionType is null and abortedByUser is false.
            if (connType != ConnectionType.MS && connType != ConnectionType.USB)
            {
                Log.ErrorFormat("Connection type not allowed: {0}", connType);
                Context.OnStateMachineEvent(new AuthenticationAbortedEvent(connType, false));
                return;
            }

            if (SystemDevice.CurrentUser != null)
            {
                Log.Warn("Already authenticated");
                Context.OnStateMachineEvent(new AuthenticationPresentEvent());
                return;
            }

            // Nullable result: any value other than Success or Aborted, including null, falls
            // through to the failure event at the end.
            AuthenticationAttemptResult? result = null;
            // Invoke blocks until the UI thread has run the authentication, so result is set
            // before it is tested below.
            Application.Current.Dispatcher.Invoke(() =>
            {
                result = SystemDevice.DoAuthentication();
            });

            if (result == AuthenticationAttemptResult.Success)
            {
                Log.Info("Authentication successful");
                Context.OnStateMachineEvent(new AuthenticationSuccessfulEvent());
                return;
            }

            if (result == AuthenticationAttemptResult.Aborted)
            {
                Log.Info("Authentication aborted");
                Context.OnStateMachineEvent(new AuthenticationAbortedEvent(null, true));
                return;
            }

            Log.Warn("Authentication failed");
            Context.OnStateMachineEvent(new AuthenticationFailedEvent());
        }

        public AbstractState OnAuthenticationPresent(AuthenticationPresentEvent evt)
        {
            return new RegisterEventsState();
        }

        public AbstractState OnAuthenticationSuccessful(AuthenticationSuccessfulEvent evt)
        {
            return new RegisterEventsState();
        }

        public AbstractState OnAuthenticationFailed(AuthenticationFailedEvent evt)
        {
            // Failure keeps the machine in this same state instance.
            return this;
        }

        public AbstractState OnAuthenticationAborted(AuthenticationAbortedEvent evt)
        {
            // Runs synchronously on the GUI thread, so the message and the device removal or
            // disconnect finish before OfflineState is returned.
            UiTaskHandler.DoInGUISync(() =>
            {
                if (!evt.abortedByUser)
                {
                    msgProvider.Value.ShowMsg(GetErrorMessage(evt.connectionType), ErrorLevelEnum.Error);
                }

                // For an initial connection the device is cleaned up and dropped from the project.
                // Otherwise it is only disconnected when a connection type was read. A user abort
                // carries null, so it leaves the device connected.
                if (IsInitialConnection())
                {
                    RemoveDevice();
                }
                else
                {
                    if (evt.connectionType.HasValue)
                    {
                        SystemDevice.Disconnect();
                    }
                }
            });

            return new OfflineState();
        }

        /// <summary>
        /// APP and ADHS fill the wrong-port template with the name of the port in use. Every other
        /// value, including null from a failed query, gets the generic connection-failed text.
        /// </summary>
        private string GetErrorMessage(ConnectionType? connectionType)
        {
            if (connectionType.HasValue)
            {
                switch (connectionType)
                {
                    case ConnectionType.APP:
                        return string.Format(globalResourceDictionary.Value["lblConnectedWrongPort"]?.ToString(), globalResourceDictionary.Value["lblMobileApp"]);
                    case ConnectionType.ADHS:
                        return string.Format(globalResourceDictionary.Value["lblConnectedWrongPort"]?.ToString(), globalResourceDictionary.Value["lblAdServiceSetting"]);
                }
            }

            return globalResourceDictionary.Value["msgConnectionFailed"].ToString();
        }

        private bool IsInitialConnection()
        {
            // True when GetAllDevice yields no devices at all.
            return SystemDevice.GetAllDevice().Any() == false;
        }

        private void RemoveDevice()
        {
            // Cleans up the device before removing it from the current project's physical devices.
            SystemDevice.CleanUp();
            SystemDevice.ProjectMgr.CurrentProject.PhysicalDevices.RemoveDevice(SystemDevice);
        }
    }
}
