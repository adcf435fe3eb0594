using System;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;

namespace CommonUIInterface.Ribbon
{
    /// <summary>
    /// Ribbon button with a translated Name (see <see cref="I18nRibbonText"/>).
    /// </summary>
    public class I18nRibbonItem : RibbonSingleItem, II18NUpdatableRibbonItem
    {
        /// <summary>
        /// Resolved on first use; a failed lookup is not cached, so a later use tries again.
        /// </summary>
        protected static readonly Lazy<Ii18nManager> _i18nManager = new Lazy<Ii18nManager>(() => ServiceLocator.Current.GetInstance<Ii18nManager>(), LazyThreadSafetyMode.PublicationOnly);

        private readonly I18nRibbonText _text;

        public I18nRibbonItem(string moduleName, string subkey, ICommand executeCmd = null, ImageSource imageSource = null)
        {
            Command = executeCmd;
            LargeImage = imageSource;
            SmallImage = imageSource;
            _text = new I18nRibbonText(moduleName, subkey, text => Name = text);
        }

        public void UpdateStringId(string stringId)
        {
            _text.UpdateStringId(stringId);
        }
    }
}
