using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;

namespace CommonUIInterfaces.UiMessages
{
    /// <summary>
    /// I18n keys of the message-dialog buttons. A button whose key is not given keeps its default
    /// key (lblYes, lblNo, lblOK, lblCancel, lblClose). The texts are read from the shared global
    /// dictionary each time, so an open dialog follows a culture change; a key without text shows
    /// the key itself.
    /// </summary>
    public class ButtonStrings
    {
        private readonly string _btnYes;
        private readonly string _btnNo;
        private readonly string _btnOk;
        private readonly string _btnCancel;
        private readonly string _btnClose;
        private readonly Ii18nManager _i18nManager;

        public ButtonStrings(string btnYes = null, string btnNo = null, string btnOk = null, string btnCancel = null, Ii18nManager i18nManager = null, string btnClose = null)
        {
            _btnYes = btnYes;
            _btnNo = btnNo;
            _btnOk = btnOk;
            _btnCancel = btnCancel;
            _btnClose = btnClose;
            _i18nManager = i18nManager;
        }

        public string YesString => GetText(_btnYes, "lblYes");

        public string NoString => GetText(_btnNo, "lblNo");

        public string OKString => GetText(_btnOk, "lblOK");

        public string CancelString => GetText(_btnCancel, "lblCancel");

        public string CloseString => GetText(_btnClose, "lblClose");

        private string GetText(string key, string defaultKey)
        {
            if (string.IsNullOrEmpty(key))
                key = defaultKey;

            var i18nManager = _i18nManager ?? ServiceLocator.Current.GetInstance<Ii18nManager>();
            return i18nManager.GetResourceDictionary(SharedDictionaries.GLOBAL)[key] as string ?? key;
        }
    }
}
