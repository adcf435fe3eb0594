namespace CommonUIInterface.Ribbon
{
    /// <summary>
    /// Radio ribbon button with a translated Name (see <see cref="I18nRibbonText"/>).
    /// </summary>
    public class I18nRibbonRadioItem : RibbonRadioItem, II18NUpdatableRibbonItem
    {
        private readonly I18nRibbonText _text;

        public I18nRibbonRadioItem(string moduleId, string stringId)
        {
            _text = new I18nRibbonText(moduleId, stringId, text => Name = text);
        }

        public void UpdateStringId(string stringId)
        {
            _text.UpdateStringId(stringId);
        }
    }
}
