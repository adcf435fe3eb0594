using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using System;

namespace DeviceUtilityConfigureModule.Helper
{
    public static class OpenConfigInEditorHelper
    {
        /// <summary>
        /// Returns true once the config, possibly transferred, is loaded into the editor as an
        /// unsaved send config.
        /// </summary>
        public static bool TryOpen(EditorViewModel editor, IDeviceConfig config)
        {
            if (config != null)
            {
                // try open the config direct in the editor
                if (editor.DeviceContext != null && editor.DeviceContext.AcceptsConfig(config))
                {
                    // Sets the config before ResetChangesCmd runs, so the reset starts from this
                    // config; IsSaved is cleared after the reset.
                    editor.CurrentConfig = config;
                    editor.ConfigType = ConfigTypeEnum.SendConfig;
                    editor.ResetChangesCmd.Execute(null);
                    editor.IsSaved = false;                    
                    return true;
                }

                // for compatibility of different firmware versions
                // we transfer each config between two devices
                // external config by using the running config and vice versa
                // i.e. external config -> running gets transferred into a running config
                // from running to external works the other way around.
                config = _configProfileManager.Value.Transfer(config, editor.DeviceContext);

                if (editor.DeviceContext != null && editor.DeviceContext.AcceptsConfig(config))
                {
                    editor.CurrentConfig = config;
                    editor.ConfigType = ConfigTypeEnum.SendConfig;
                    editor.ResetChangesCmd.Execute(null);
                    editor.IsSaved = false;                    
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Resolved on first use, so the service locator only needs to be ready when a transfer
        /// first happens.
        /// </summary>
        private static Lazy<IConfigProfileManager> _configProfileManager = new Lazy<IConfigProfileManager>(() => ServiceLocator.Current.GetInstance<IConfigProfileManager>());
    }
}
