using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;

namespace CommonUIInterface.UiMessages
{
    /// <summary>
    /// Messages of errors that several modules report alike. They may be called from a busy task,
    /// so the dialog is shown on the UI thread.
    /// </summary>
    public static class CommonErrorMessageHelper
    {
        /// <summary>
        /// Tells the user, with an Ok button, that the system's program state is locked, so the
        /// device refused the change (rights error of the card).
        /// </summary>
        public static void ShowModalRightsOkSystemProgramStateLocked()
        {
            var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            var msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            var res = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal");

            UiTaskHandler.UiTaskHandler.DoInGUISync(() =>
                msgProvider.ShowModalMsg(res["lblRights"] as string, res["msgSystemProgramStateLocked"], ButtonSetEnum.Ok, ErrorLevelEnum.Error));
        }
    }
}
