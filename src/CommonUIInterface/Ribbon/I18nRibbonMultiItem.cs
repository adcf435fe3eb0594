namespace CommonUIInterface.Ribbon
{
    /// <summary>
    /// Ribbon item with child items and a translated Name (see <see cref="I18nRibbonText"/>).
    /// </summary>
    public class I18nRibbonMultiItem : RibbonMultiItem, II18NUpdatableRibbonItem
    {
        private readonly I18nRibbonText _text;

        public I18nRibbonMultiItem(string moduleId, string stringId)
        {
            _text = new I18nRibbonText(moduleId, stringId, text => Name = text);
        }

        public void UpdateStringId(string stringId)
        {
            _text.UpdateStringId(stringId);
        }
    }
}
