/*
 * String key constants that name shared resource dictionaries. UnitMapper passes GLOBAL to the
 * i18n manager's GetResourceDictionary.
 */
namespace CommonUIInterface.I18n
{
    public class SharedDictionaries
    {
        public const string WIDGETS = "SharedDictionaries_Widgets";
        public const string GLOBAL = "SharedDictionaries_Gobal";
        public const string A6000 = "SharedDictionaries_A6000";
        public const string BOB = "SharedDictionaries_BOB";
    }
}
