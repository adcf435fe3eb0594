namespace CommonUIInterface.I18n
{
    /// <summary>
    /// Unit system and culture the i18n manager saves under "I18NManager".
    /// </summary>
    public class I18nSettings
    {
        public string SelectedUnit { get; set; }

        public string SelectedCulture { get; set; }
    }
}
