/*
 * Wraps one resource key as a bindable row that reads the default text and reads and writes the
 * translated text straight in two shared ResourceDictionary objects.
 */
using Prism.Mvvm;
using System.Windows;

namespace L10NModule.ViewModel
{
    public class LanguageListEntry : BindableBase
    {
        private ResourceDictionary defaultDictionary;
        private ResourceDictionary translatedDictionary;

        private string _key;

        public LanguageListEntry(string key, ResourceDictionary defaultDictionary, ResourceDictionary translatedDictionary)
        {
            _key = key;
            this.defaultDictionary = defaultDictionary;
            this.translatedDictionary = translatedDictionary;
        }

        public string Key { get => _key; }

        /// <summary>
        /// The "as" cast yields null when the stored value is not a string.
        /// </summary>
        public string DefaultValue { get => defaultDictionary[Key] as string; }
        public string TranslatedValue { get => translatedDictionary[Key] as string; set
            {
                // The edit lands in the shared translated dictionary itself, and the notification
                // lets bound views refresh.
                translatedDictionary[Key] = value;
                RaisePropertyChanged("TranslatedValue");
            } }
    }
}
