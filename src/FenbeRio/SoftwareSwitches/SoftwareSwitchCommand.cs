/*
 * Wraps one software-switch action as a ribbon button bound to a Prism DelegateCommand. The
 * constructor stores the device and the SoftwareSwitchManager and picks an icon by channel from
 * the device's global resources. GetCommand must then be called to build the DelegateCommand and
 * the ribbon item, which starts collapsed. Executing forwards CommandId and SwitchCommandType to
 * the manager only while the device is online. The can-execute check also requires the KeySwitch
 * admin right and asks the manager, and SoftwareSwitches_PropertyChanged re-queries it when a
 * SwitchStatusChanged notification arrives.
 */
using System;
using CommonUIInterface.Ribbon;
using FenbeRio.Simulation;
using System.Windows;
using CommonUIInterfaces.I18n;
using CommonUIInterface.GlobalApplicationSettings;
using CommonServiceLocator;
using CommonUIInterface.AppHandling;
using System.Windows.Media;
using Prism.Events;
using Prism.Mvvm;
using Prism.Commands;
using CommonDeviceInterface.Device;


namespace FenbeRio.SoftwareSwitches
{
    public class SoftwareSwitchCommand : BindableBase
    {
        protected DixonMonitorDevice _device;

        /// <summary>
        /// The manager holds the SimItem state that ExecuteCommand changes and CanExecuteCommand
        /// reads; subclasses use it directly.
        /// </summary>
        protected SoftwareSwitchManager _switchModel;
        /// <summary>
        /// Null until GetCommand runs, which is why SoftwareSwitches_PropertyChanged checks it
        /// first.
        /// </summary>
        protected DelegateCommand _switchModeCmd;
        public DelegateCommand SwitchModeCmd
        {
            get
            {
                return _switchModeCmd;
            }
        }

        /// <summary>
        /// Null until GetCommand runs; a subclass may store a different ribbon item type here.
        /// </summary>
        protected RibbonItem _command;
        public RibbonItem Command
        {
            get
            {
                return _command;
            }
        }
        /// <summary>
        /// Write-only: before GetCommand has created the ribbon item, the value is dropped rather
        /// than stored, so visibility set that early is lost.
        /// </summary>
        public virtual Visibility CommandVisibility
        {
            set
            {
                if (_command != null)
                    _command.Visibility = value;
            }
        }

        public string CommandText { get; set; } = "";
        public SimInputChannelType CommandId { get; set; }
        public ImageSource CommandIcon { get; set; }

        /// <summary>
        /// Selects which action the manager applies and checks; it is not set by the constructor,
        /// so callers set it before use.
        /// </summary>
        public SwitchCommandType SwitchCommandType { get; set; }


        public SoftwareSwitchCommand(string lblCommandText, SimInputChannelType commandId, DixonMonitorDevice device, SoftwareSwitchManager switchModel)
        {
            _device = device;
            _switchModel = switchModel;

            CommandText = lblCommandText;
            CommandId = commandId;
            // Channels not listed leave CommandIcon null, and a missing or non-image resource also
            // gives null through the as cast.
            switch (commandId)
            {
                case SimInputChannelType.Di_Fct_GWM:
                    CommandIcon = device.GlobalResources["ico_device"] as ImageSource;
                    break;
                case SimInputChannelType.Di_Fct_Bypass_1:
                    CommandIcon = device.GlobalResources["ico_alert_remove"] as ImageSource;
                    break;
                case SimInputChannelType.Di_Fct_Bypass_2:
                    CommandIcon = device.GlobalResources["ico_alert_remove"] as ImageSource;
                    break;
                case SimInputChannelType.Di_Fct_Operation_Mode:
                    CommandIcon = device.GlobalResources["ico_device"] as ImageSource;
                    break;
            }
        }

        public virtual RibbonItem GetCommand()
        {
            _switchModeCmd = new DelegateCommand(ActivateSoftwareSwitches, CanActivateSoftwareSwitches);

            _command = new I18nRibbonItem("FenbeRio", CommandText, _switchModeCmd, CommandIcon);
            // Starts hidden; the manager's UpdateConfiguration makes matched commands visible only
            // in service mode.
            _command.Visibility = Visibility.Collapsed;
            return _command;
        }

        /// <summary>
        /// Does nothing while the device is not online; any exception from the manager or the send
        /// is shown to the user as an Info message instead of propagating.
        /// </summary>
        private void ActivateSoftwareSwitches()
        {
            try
            {
                if (_device.OnlineState == OnlineStateEnum.Online)
                {
                    _switchModel.ExecuteCommand(CommandId, SwitchCommandType);
                }


            }
            catch (Exception _ex)
            {
                _device.MsgProvider.ShowMsg(_device.DisplayName, "Error while sending simulation activate: " + _ex.Message, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Info);
            }
        }

        /// <summary>
        /// Only the SwitchStatusChanged name triggers a re-query; other property names, and calls
        /// before GetCommand, are ignored.
        /// </summary>
        public void SoftwareSwitches_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_switchModeCmd != null)
                if (e.PropertyName == "SwitchStatusChanged")
                {
                    _switchModeCmd.RaiseCanExecuteChanged();
                }
        }

        /// <summary>
        /// An exception is swallowed, so the result is whatever had been set before it: true unless
        /// the else branch already ran.
        /// </summary>
        protected virtual bool CanActivateSoftwareSwitches()
        {
            bool result = true;
            try
            {

                if (_device.OnlineState == OnlineStateEnum.Online && _device.SystemUserHasRight(UserRights.AdminWrite_KeySwitch))
                {
                    result = _switchModel.CanExecuteCommand(CommandId, SwitchCommandType);

                }
                else
                {
                    result = false;
                }

            }
            catch (Exception)
            {

            }
            return result;
        }

    }
}
