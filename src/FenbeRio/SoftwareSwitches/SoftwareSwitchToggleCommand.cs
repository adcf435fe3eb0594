/*
 * One choice inside a multi command, with an image that marks whether its state is already in
 * effect. Its can-execute result returns false only when the device is offline or the user lacks
 * the KeySwitch right. The manager's CanExecuteCommand result only picks the image: false shows
 * the ok image as a selected mark, and true shows no icon.
 */
using System;
using CommonDeviceInterface.Device;
using FenbeRio.Simulation;
using System.Windows;
using System.Windows.Media;

namespace FenbeRio.SoftwareSwitches
{
    public class SoftwareSwitchToggleCommand : SoftwareSwitchCommand
    {
        public ImageSource CommandSelectedIcon { get; set; }

        public SoftwareSwitchToggleCommand(string lblCommandText, SimInputChannelType commandId, DixonMonitorDevice device, SoftwareSwitchManager switchModel)
            : base(lblCommandText, commandId, device, switchModel)
        {
            // Clears the channel icon set by the base constructor, so a toggle that is not
            // selected shows no image.
            CommandIcon = null;
            CommandSelectedIcon = device.GlobalResources["ok_image"] as ImageSource;

        }


        /// <summary>
        /// Runs only through the DelegateCommand, which GetCommand creates together with _command,
        /// so the ribbon item exists here.
        /// </summary>
        protected override bool CanActivateSoftwareSwitches()
        {
            bool resultCmd = true;
            bool resultInt = true;
            try
            {

                if (_device.OnlineState == OnlineStateEnum.Online && _device.SystemUserHasRight(UserRights.AdminWrite_KeySwitch))
                {

                    resultInt = _switchModel.CanExecuteCommand(CommandId, SwitchCommandType);


                }
                else
                {
                    resultCmd = false;
                    resultInt = false;
                }

            }
            catch (Exception)
            {
            }

            // When offline or without the right, resultInt is false too, so every toggle then
            // shows the selected image.
            if (resultInt == false)
            {
                _command.LargeImage = CommandSelectedIcon;
                _command.SmallImage = CommandSelectedIcon;
            }
            else
            {
                _command.LargeImage = CommandIcon;
                _command.SmallImage = CommandIcon;

            }

            return resultCmd;
        }

    }
}
