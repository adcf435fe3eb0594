/*
 * Builds the list of translatable entries for one module and culture, and rebuilds it each time
 * ModuleId or Culture is set. The i18n manager is resolved once from the service locator in the
 * constructor. If that lookup throws, the manager stays null, Update does nothing and the listing
 * stays empty. Each rebuild clears and refills the same collection in place, so bound views see
 * the change without Listing being replaced.
 */
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Windows;

namespace L10NModule.ViewModel
{
    public class LanguageListViewModel : BindableBase
    {
        private string _moduleId;
        private string _culture;
        private Ii18nManager i18nManager;

        private ObservableCollection<LanguageListEntry> _listing;
        private LanguageListEntry _selectedEntry;

        public LanguageListViewModel()
        {
            _listing = new ObservableCollection<LanguageListEntry>();

            try
            {
                i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            } catch
            {
                
            }
        }

        private void Update()
        {
            if (i18nManager != null)
            {
                // Clearing first keeps entries from the previous module or culture out of the
                // list.
                _listing.Clear();

                ResourceDictionary defaultDict = i18nManager.GetDefaultResourceDictionary(ModuleId);
                ResourceDictionary languageDict = i18nManager.GetLanguageResourceDictionary(ModuleId, Culture);

                // Rows follow the default dictionary's keys, so keys present only in the
                // translated dictionary get no row.
                foreach (var key in defaultDict.GetKeys())
                {
                    _listing.Add(new LanguageListEntry(key as string, defaultDict, languageDict));
                }
            }
        }

        public string ModuleId { get => _moduleId; set { _moduleId = value; RaisePropertyChanged("ModuleId"); Update(); } }
        public string Culture { get => _culture; set { _culture = value; RaisePropertyChanged("Culture"); Update(); } }
        public ObservableCollection<LanguageListEntry> Listing { get => _listing; set {
                _listing = value; RaisePropertyChanged("Listing");
            } }
        public LanguageListEntry SelectedEntry { get => _selectedEntry; set { _selectedEntry = value; RaisePropertyChanged("SelectedEntry");  } }



    }
}
