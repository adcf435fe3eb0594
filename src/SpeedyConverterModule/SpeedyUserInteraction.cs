/*
 * Wraps the standard user interaction for one Speedy device and adds a warning while easy
 * calibration is running or finished (CalState 1 or 2). In that state, sending or editing a
 * configuration shows a yes/no question about losing the calibration instead of the standard
 * prompt. The config-drop path first runs the standard dialog, then asks the calibration question
 * only if that dialog chose to send. A No there turns the result into a refusal. Texts come from
 * the shared global dictionary, loaded once at construction.
 */
using System;
using System.Windows;
using CommonDeviceInterface.Device;
using DeviceUtilityConfigureModule;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using CommonServiceLocator;

namespace SpeedyConverterModule
{
    /// <summary>
    /// Shows user-Messages, i.E. Reset after sending config.
    /// Forwards other messages to standard UserInteraction
    /// </summary>
    public class SpeedyUserInteraction : IUserInteraction
    {

        private SpeedyDevice speedyDevice;
        Ii18nManager i18nMgr;
        private IMsgProvider msgProvider;
        private ResourceDictionary _i18nResources;


        public SpeedyUserInteraction(ISpeedyDevice speedy)
        {
            // An ISpeedyDevice of another class leaves this null, and the CalState checks then
            // throw.
            speedyDevice = speedy as SpeedyDevice;
            msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            i18nMgr = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // Fetched once, so later language switches are not picked up here.
            _i18nResources = i18nMgr.GetResourceDictionary("SharedDictionaries_Gobal");
        }

        /// <summary>
        /// With askAfterDrop false and no calibration state, the answer is Yes without any dialog.
        /// </summary>
        private ResultEnum SendConfiguration(bool calledFromEditor, bool askAfterDrop = true)
        {
            if ( speedyDevice.CalState == 1 ||            // Easy cal is in process or 
                speedyDevice.CalState == 2 )             // Easy Cal is finished
            {
                // The user's choice on the calibration warning becomes the result; the standard
                // prompt is skipped.
                return msgProvider.ShowModalMsg(_i18nResources["lblConfirm"] as string,
                _i18nResources["msgEasyCalibrationWillBeDeleted"], ButtonSetEnum.YesNo, ErrorLevelEnum.Warning,
                    new ButtonStrings("lblSendBtn", "lblDontSendBtn", null, null, i18nMgr));
            }

            // If not special Easy cal, than standard is used
            if ( askAfterDrop )
            {
                // Shows the standard send prompt with the device's own display name.
                return StdUserInteraction.Instance.SendConfiguration(speedyDevice.DisplayName, calledFromEditor);
            }
            else
            {
                return ResultEnum.Yes;
            }
        }

        /// <summary>
        /// The passed display name is not used, and calledFromEditor is forwarded with askAfterDrop
        /// left true, so the standard prompt shows the device's own name.
        /// </summary>
        public ResultEnum SendConfiguration(string displayNameOfRebootingDevice, bool calledFromEditor = false)
        {
            return SendConfiguration(calledFromEditor);
        }

        public Tuple<ResultEnum, ConfigDropOption> SendConfiguration(CommonDeviceInterfaces.Device.IConfigurableDevice confDev)
        {
            var res = StdUserInteraction.Instance.SendConfiguration(confDev);
            // Example: the standard dialog returns Yes and Send, CalState is 2 and the user picks
            // No, so the result is No and none. With no calibration state, the inner call returns
            // Yes silently and res passes through.
            if ( ( res.Item1 == ResultEnum.Yes ||       // If Configuration send considering special easycall
                            res.Item1 == ResultEnum.Ok ) &&
                            res.Item2 == ConfigDropOption.Send &&
                            SendConfiguration(false, askAfterDrop: false) == ResultEnum.No )
            {
                return new Tuple<ResultEnum, ConfigDropOption>(ResultEnum.No, ConfigDropOption.none);
            }
            else
            {
                return res;
            }

        }

        /// <summary>
        /// During or after easy calibration, the user must confirm editing; otherwise the standard
        /// decision applies.
        /// </summary>
        public ResultEnum ShouldEditConfiguration()
        {
            if ( speedyDevice.CalState == 1 ||            // Easy cal is in process or 
                speedyDevice.CalState == 2 )             // Easy Cal is finished
            {
                return msgProvider.ShowModalMsg( _i18nResources["lblConfirm"] as string, 
                    _i18nResources["msgEasyCalibrationConfirmEdit"], ButtonSetEnum.YesNo, ErrorLevelEnum.Warning,
                    new ButtonStrings("lblConfigureBtn", "lblDontConfigureBtn", null, null, i18nMgr));
            }
            else
            {
                return StdUserInteraction.Instance.ShouldEditConfiguration();
            }
        }
    }
}
