using System.Windows;
using CommonServiceLocator;

namespace CommonUIInterfaces.I18n
{
    /// <summary>
    /// The strings of one module: setting ModuleId merges that module's dictionary from the
    /// Ii18nManager. The manager refills that same dictionary on a culture change, so a lookup
    /// always gives the text of the current culture; a missing key gives null.
    /// </summary>
    public class I18NResourceDictionary : ResourceDictionary
    {
        private string _moduleId;

        public string ModuleId
        {
            get { return _moduleId; }
            set
            {
                _moduleId = value;
                MergedDictionaries.Clear();
                MergedDictionaries.Add(ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary(value));
            }
        }
    }
}
