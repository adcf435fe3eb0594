namespace CommonUIInterface.Ribbon
{
    /// <summary>
    /// Ribbon tab with a translated Name (see <see cref="I18nRibbonText"/>).
    /// </summary>
    public class I18nRibbonTab : RibbonTab, II18NUpdatableRibbonItem
    {
        private readonly I18nRibbonText _text;

        public I18nRibbonTab(string moduleId, string stringId)
        {
            _text = new I18nRibbonText(moduleId, stringId, text => Name = text);
        }

        public void UpdateStringId(string stringId)
        {
            _text.UpdateStringId(stringId);
        }
    }
}
