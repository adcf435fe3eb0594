namespace CommonUIInterface.Ribbon
{
    /// <summary>
    /// Ribbon group with a translated Name (see <see cref="I18nRibbonText"/>).
    /// </summary>
    public class I18nRibbonGroup : RibbonGroup, II18NUpdatableRibbonItem
    {
        private readonly I18nRibbonText _text;

        public I18nRibbonGroup(string moduleId, string stringId)
        {
            _text = new I18nRibbonText(moduleId, stringId, text => Name = text);
        }

        public void UpdateStringId(string stringId)
        {
            _text.UpdateStringId(stringId);
        }
    }
}
