/*
 * Builds a ribbon button that runs a fixed list of device command ids, reading its label, icon,
 * Base64 parameter, command ids and enabled flag from a status node. The constructor reads those
 * children once and subscribes to Name, Enabled and the device's OnlineState, so the label and the
 * command's executable state follow later changes. A click queues ExecCommandTask on the busy
 * indicator, which sends each id as a DebugCommand with the same parameter. ExecCommandCallback
 * then reports the outcome through the message provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTaskHandler;
using GenericUIModule.ViewModels;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using log4net;
using Prism.Commands;
using WendyBaseInterface;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using System.ComponentModel;

namespace MelbeNia.Ribbon
{
    public class WendyDeviceActionRibbonButton<T> : RibbonSingleItem where T : IStatusRoot, ICommandable, IDevice
    {
        #region private

        private static readonly ILog log = LogManager.GetLogger(typeof(WendyDeviceActionRibbonButton<T>));

        /// <summary>
        /// Outcome of a run: AbortByUser stops the remaining ids and suppresses any message, and
        /// Failed means at least one id threw.
        /// </summary>
        private enum CommandState
        {
            Ok,
            AbortByUser,
            Failed
        }


        private readonly T device;
        private readonly TextStatusValueElement nameElement;
        private readonly BoolStatusValueElement enabledElement;
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private readonly I18NResourceDictionary strings = new I18NResourceDictionary {ModuleId = "MelbeNia"};
        private readonly IBusyIndicator _busyIndicator;
        private readonly IMsgProvider _msgProvider;
        private readonly IEnumerable<ushort> cmdIds;
        private readonly byte[] parameter;
        private bool _enabled = true;

        #endregion


        #region constructors

        public WendyDeviceActionRibbonButton(T device, StatusNodeElement deviceActionNode)
        {
            _busyIndicator = ServiceLocator.Current.GetInstance<IBusyIndicator>();
            _msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            this.device = device;

            nameElement = deviceActionNode["Name"] as TextStatusValueElement;
            if (nameElement != null)
            {
                // PropertyChangedEventManager keeps only a weak subscription, and the direct call
                // copies the current name at once.
                PropertyChangedEventManager.AddHandler(nameElement, NameElement_PropertyChanged, "Value");
                NameElement_PropertyChanged(null, null);
            }

            var iconElement = deviceActionNode["Icon"] as TextStatusValueElement;
            if (iconElement != null)
            {
                try
                {
                    // A failed lookup is swallowed and leaves LargeImage unset, so a bad icon key
                    // does not stop the button from being built.
                    LargeImage = grd[iconElement.Value] as System.Windows.Media.ImageSource;
                }
                catch
                {
                }
            }

            var parameterElement = deviceActionNode["Parameter"] as TextStatusValueElement;
            if (parameterElement != null)
            {
                try
                {
                    // Invalid Base64 leaves parameter null, the same as a missing Parameter
                    // element, and it is passed unchanged to every DebugCommand.
                    parameter = Convert.FromBase64String(parameterElement.Value);
                }
                catch
                {
                    parameter = null;
                }
            }

            var cmdIdsNode = deviceActionNode["CmdIds"] as StatusNodeElement;
            if (cmdIdsNode != null)
            {
                // Each numeric child is rounded before the cast, so 12.6 becomes command id 13,
                // and non-numeric children are skipped. Without a CmdIds node, cmdIds stays null
                // and CanExecCommand returns false.
                var elems = cmdIdsNode.Childern.OfType<NumericStatusValueElement>().Select(node => (ushort)Math.Round(node.Value));
                cmdIds = elems.ToList();
            }

            enabledElement = deviceActionNode["Enabled"] as BoolStatusValueElement;
            if (enabledElement != null)
            {
                PropertyChangedEventManager.AddHandler(enabledElement, EnabledElement_PropertyChanged, "Value");
                EnabledElement_PropertyChanged(null, null);
            }
            Command = new DelegateCommand(ExecCommand, CanExecCommand);
            // OnlineState changes make the command re-query CanExecCommand through
            // Device_PropertyChanged.
            PropertyChangedEventManager.AddHandler(this.device, Device_PropertyChanged, "OnlineState");
        }

        #endregion


        private void Device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Command != null && Command is DelegateCommand)
            {
                ((DelegateCommand)Command).RaiseCanExecuteChanged();
            }
        }

        private void ExecCommand()
        {
            // The busy indicator is given ExecCommandTask as the work and ExecCommandCallback,
            // whose parameters match an exception and the task's CommandState.
            _busyIndicator.QueueBusyTask(ExecCommandTask, ExecCommandCallback);
        }

        private CommandState ExecCommandTask(ITaskInfo t)
        {
            CommandState res = CommandState.Ok;

            // Ids run in list order. A user abort ends the loop, but any other exception is only
            // logged. For ids 5, 6, 7 where 6 throws, 7 is still sent and the result stays Failed.
            foreach (var reqCmdId in cmdIds)
            {
                try
                {
                    device.CommandExecution.ExcuteCmd(new DebugCommand(reqCmdId, parameter), null, 0);
                }
                catch (AbortByUserException)
                {
                    res = CommandState.AbortByUser;
                    break;
                }
                catch (Exception ex)
                {
                    log.Error("Error While Executing Cmd", ex);
                    res = CommandState.Failed;
                }
            }

            return res;
        }

        private void ExecCommandCallback(Exception ex, CommandState result)
        {
            // An exception or Failed shows an error message, an abort shows nothing, and only Ok
            // shows the success message.
            if (ex != null || result == CommandState.Failed)
            {
                _msgProvider.ShowMsg(device.DisplayName, string.Format(strings["msgCommand_0_Failed"] as string, Name), ErrorLevelEnum.Error, 5.0);
                log.Error(ex, ex);
            }
            else if (result != CommandState.AbortByUser)
            {
                _msgProvider.ShowMsg(device.DisplayName, string.Format(strings["msgCommand_0_Successful"] as string, Name), ErrorLevelEnum.Info);
            }
        }

        private bool CanExecCommand()
        {
            // The device must be in one of three online states, command ids must exist and Enabled
            // must be true before the user's permission for those ids decides.
            if ((device.OnlineState == OnlineStateEnum.Online || device.OnlineState == OnlineStateEnum.OnlineNeedsMaintenance || device.OnlineState == OnlineStateEnum.OnlineError) && cmdIds != null && Enabled)
            {
                return device.IsUserAllowedToExecuteDynamicCommands(cmdIds);
            }
            return false;
        }

        private void NameElement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Name = nameElement.Value;
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                // Raising CanExecuteChanged makes the bound button re-query CanExecCommand, which
                // checks this flag.
                _enabled = value;
                RaisePropertyChanged("Enabled");
                (Command as DelegateCommand)?.RaiseCanExecuteChanged();
            }
        }

        private void EnabledElement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Enabled = enabledElement == null || enabledElement.Value;
        }
    }
}
