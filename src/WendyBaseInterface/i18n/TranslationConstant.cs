namespace WendyBaseInterface.i18n
{
    /// <summary>
    /// Keys of the shared i18n dictionaries.
    /// </summary>
    public static class TranslationConstant
    {
        public const string SharedDictionarieGlobalKey = "SharedDictionaries_Gobal";
    }
}
