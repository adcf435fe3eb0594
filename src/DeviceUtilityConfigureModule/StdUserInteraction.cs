using System;

using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using GenericUIModule.Views;

namespace DeviceUtilityConfigureModule
{
    /// <summary>
    /// The questions asked before a config is sent, dropped or edited, for devices that bring no
    /// interaction of their own.
    /// </summary>
    public class StdUserInteraction : IUserInteraction
    {
        public static StdUserInteraction Instance { get; } = new StdUserInteraction();

        private IMsgProvider MsgProvider => ServiceLocator.Current.GetInstance<IMsgProvider>();

        private Ii18nManager I18nManager => ServiceLocator.Current.GetInstance<Ii18nManager>();

        /// <summary>
        /// Asks whether the config is to be sent; the device restarts with it. Yes sends.
        /// </summary>
        public ResultEnum SendConfiguration(string displayNameOfRebootingDevice, bool calledFromEditor = false)
        {
            var res = I18nManager.GetResourceDictionary(DeviceUtilityConfigureModule.moduleKey);

            return MsgProvider.ShowModalMsg(res["lblConfirm"] as string,
                                            string.Format(res["msgSendConfigDeviceRestarts"] as string ?? "{0}", displayNameOfRebootingDevice),
                                            ButtonSetEnum.YesNo,
                                            ErrorLevelEnum.Warning,
                                            new ButtonStrings("lblSendBtn", "lblDontSendBtn", null, null, I18nManager));
        }

        /// <summary>
        /// Asks what to do with a config dropped on the device: send it (offered only when the
        /// device takes a config now and the user may configure it), paste it as the draft, or
        /// paste and edit it. Yes carries the choice.
        /// </summary>
        public Tuple<ResultEnum, ConfigDropOption> SendConfiguration(IConfigurableDevice confDev)
        {
            var res = I18nManager.GetResourceDictionary(DeviceUtilityConfigureModule.moduleKey);
            var showSend = confDev.OnlineState == OnlineStateEnum.Configurable && confDev.IsUserAllowedToConfigure();

            return MsgProvider.ShowModalMsg<ConfigDropOption>(res["lblConfirm"] as string,
                                                              new ConfigDropDialog(showSend),
                                                              ButtonSetEnum.YesNo,
                                                              ErrorLevelEnum.Question,
                                                              new ButtonStrings("lblOkBtn", "lblCancelBtn", null, null, I18nManager));
        }

        /// <summary>
        /// Asks whether the config is to be opened in the editor. Yes opens it.
        /// </summary>
        public ResultEnum ShouldEditConfiguration()
        {
            var res = I18nManager.GetResourceDictionary(DeviceUtilityConfigureModule.moduleKey);

            return MsgProvider.ShowModalMsg(res["lblConfirm"] as string,
                                            res["msgEditConfiguration"],
                                            ButtonSetEnum.YesNo,
                                            ErrorLevelEnum.Question,
                                            new ButtonStrings("lblConfigureBtn", "lblDontConfigureBtn", null, null, I18nManager));
        }
    }
}
