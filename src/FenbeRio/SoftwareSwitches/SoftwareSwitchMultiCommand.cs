/*
 * Groups three toggle commands for one channel under a single ribbon multi item. GetCommand builds
 * the multi item with the channel icon and three SoftwareSwitchToggleCommand children for DISABLE,
 * OFF and ON, and subscribes each child to this object's PropertyChanged. The manager's
 * notifications reach the children through SoftwareSwitchMultiCommand_PropertyChanged, which
 * re-raises them. Setting CommandVisibility shows or hides the group and every child together. The
 * group's enabled state is recomputed when the device reports an OnlineState or CurrentUser
 * change.
 */
using System.Collections.Generic;
using CommonUIInterface.Ribbon;
using FenbeRio.Simulation;
using System.Windows;
using CommonUIInterface.GlobalApplicationSettings;
using System.Linq;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using Prism.Commands;
using CommonDeviceInterface.Device;


namespace FenbeRio.SoftwareSwitches
{
    public class SoftwareSwitchMultiCommand : SoftwareSwitchCommand
    {
        /// <summary>
        /// Filled by GetCommand in the order DISABLE, OFF, ON; the enabled check reads only the
        /// first entry.
        /// </summary>
        List<SoftwareSwitchCommand> _myCommands = new List<SoftwareSwitchCommand>();

        public SoftwareSwitchMultiCommand(string lblCommandText, SimInputChannelType commandId, DixonMonitorDevice device, SoftwareSwitchManager switchModel)
            : base(lblCommandText, commandId, device, switchModel)
        {
            // Subscribes before GetCommand runs, so device events can arrive while there is no
            // multi item yet.
            device.PropertyChanged += Device_PropertyChanged;
        }

        private void Device_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "OnlineState":
                case "CurrentUser":
                    // A null CurrentUser, or a child command not yet built, compares unequal to
                    // true and disables the group. Calling CanExecute on the DISABLE child also
                    // refreshes that child's image, because its check sets icons.
                    var multiRibbonItem = _command as RibbonMultiItem;
                    // Enabled only for users with the Service right and when the first toggle
                    // (automatic) can execute. Before GetCommand has created the multi item there
                    // is nothing to enable.
                    if (multiRibbonItem != null)
                        multiRibbonItem.IsEnabled = _device.CurrentUser?.HasRightTo(UserRights.AdminWrite_KeySwitch) == true && _myCommands.FirstOrDefault()?.SwitchModeCmd?.CanExecute() == true;
                    break;
            }
        }

        public override RibbonItem GetCommand()
        {


            // Replaces the base ribbon item, so from here on _command is a RibbonMultiItem; the
            // casts below depend on that.
            _command = new I18nRibbonMultiItem("FenbeRio", CommandText);
            ((RibbonMultiItem)_command).LargeImage = CommandIcon;
            ((RibbonMultiItem)_command).SmallImage = CommandIcon;
            var commandAutoAsConfigured = new SoftwareSwitchToggleCommand("lblAutomaticAsConfigured", CommandId, _device, _switchModel);
            commandAutoAsConfigured.SwitchCommandType = SwitchCommandType.DISABLE;

            // These subscriptions are what let a SwitchStatusChanged from the manager reach each
            // child.
            PropertyChanged += commandAutoAsConfigured.SoftwareSwitches_PropertyChanged;

            var commandOff = new SoftwareSwitchToggleCommand("lblOff", CommandId, _device, _switchModel);
            commandOff.SwitchCommandType = SwitchCommandType.OFF;
            PropertyChanged += commandOff.SoftwareSwitches_PropertyChanged;

            var commandOn = new SoftwareSwitchToggleCommand("lblOn", CommandId, _device, _switchModel);
            commandOn.SwitchCommandType = SwitchCommandType.ON;
            PropertyChanged += commandOn.SoftwareSwitches_PropertyChanged;

            _myCommands.Add(commandAutoAsConfigured);
            _myCommands.Add(commandOff);
            _myCommands.Add(commandOn);

            ((RibbonMultiItem)_command).RibbonItems.Add(commandAutoAsConfigured.GetCommand());
            ((RibbonMultiItem)_command).RibbonItems.Add(commandOff.GetCommand());
            ((RibbonMultiItem)_command).RibbonItems.Add(commandOn.GetCommand());


            return _command;
        }

        /// <summary>
        /// Attached to the manager's PropertyChanged in CreateCommands; re-raising the same name
        /// makes the children re-query can-execute.
        /// </summary>
        public void SoftwareSwitchMultiCommand_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

            base.RaisePropertyChanged(e.PropertyName);

        }

        /// <summary>
        /// Before GetCommand the child list is empty and the group item is null, so setting a value
        /// then changes nothing.
        /// </summary>
        public override Visibility CommandVisibility
        {
            set
            {
                if (_command != null)
                    _command.Visibility = value;

                foreach (SoftwareSwitchCommand commandItem in _myCommands)
                {
                    commandItem.CommandVisibility = value;
                }
            }
        }

    }
}
