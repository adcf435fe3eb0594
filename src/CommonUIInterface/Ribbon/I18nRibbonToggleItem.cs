using System.Windows.Input;
using System.Windows.Media;

namespace CommonUIInterface.Ribbon
{
    /// <summary>
    /// Checkable ribbon button with a translated Name (see <see cref="I18nRibbonText"/>); the
    /// owner keeps IsChecked in step with the state it toggles.
    /// </summary>
    public class I18nRibbonToggleItem : RibbonRadioItem, II18NUpdatableRibbonItem
    {
        private readonly I18nRibbonText _text;

        public I18nRibbonToggleItem(string moduleId, string stringId, ICommand command = null, ImageSource image = null)
        {
            Command = command;
            LargeImage = image;
            SmallImage = image;
            _text = new I18nRibbonText(moduleId, stringId, text => Name = text);
        }

        public void UpdateStringId(string stringId)
        {
            _text.UpdateStringId(stringId);
        }
    }
}
