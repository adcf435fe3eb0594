/*
 * Base view model for an expander entry whose header text is read by a string ID from one module's
 * resource dictionary and re-read whenever the culture-changed event fires. The constructor
 * resolves the i18n manager and event aggregator from the service locator, subscribes to that
 * event, fetches the dictionary once, and then calls the handler itself so Header is filled before
 * any binding reads it. IsExpanded starts true.
 */
using System.Windows;
using System.Windows.Media;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterface.Ribbon;
using CommonUIInterfaces.I18n;
using Prism.Events;
using Prism.Mvvm;

namespace CommonUIInterface.MainViewLayout
{
    public abstract class AbstractExpanderItem : BindableBase
    {
        private ResourceDictionary _resourceDictionary;
        private Ii18nManager _i18nManager;
        private IEventAggregator _eventAggregator;
        private string _header;
        private string _headerStringID;
        private VisualBrush _expanderIcon;
        private bool _isExpanded = true;

        public AbstractExpanderItem(string moduleId, string headerStringID)
        {
            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            _eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged);
            _headerStringID = headerStringID;
            _resourceDictionary = _i18nManager.GetResourceDictionary(moduleId);

            //Call to change header name
            OnCurrentCultureChanged(null);
        }

        /// <summary>
        /// The culture argument is ignored; the handler re-reads from the dictionary fetched in the
        /// constructor, so new text appears only if that same dictionary object now returns it.
        /// </summary>
        private void OnCurrentCultureChanged(string currentCulture)
        {
            // A missing key or a non-string value leaves Header null.
            _header = _resourceDictionary[_headerStringID] as string;
            RaisePropertyChanged("Header");
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        public string Header { get { return _header; } }

        public VisualBrush ExpanderIcon
        {
            get { return _expanderIcon; }
            set {
                _expanderIcon = value;
                RaisePropertyChanged("ExpanderIcon");
            }
        }
    }
}
