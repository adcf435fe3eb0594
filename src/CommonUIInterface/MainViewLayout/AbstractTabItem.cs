/*
 * Base view model for main-view tabs whose header and message texts come from a shared localized
 * dictionary and which can be limited to developer mode. The header key also yields the message
 * key, and both texts are read on first get and re-read when the culture-changed event fires. The
 * aggregator and dictionary sit behind Lazy wrappers, but the constructor subscribes at once, so
 * the aggregator is resolved during construction. Active combines the stored flag with the
 * developer-mode settings, and the finalizer disposes both subscription tokens.
 */
using System;
using System.Windows;
using System.Windows.Media;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using Prism.Events;
using CommonUIInterface.I18n;
using CommonUIInterface.AppHandling;

namespace CommonUIInterface.MainViewLayout
{
    /// <summary>
    /// Abstrakte Basisklasse für MainView-TabItems, welche eine I18nResourceDictionary verwenden
    /// </summary>
    public abstract class AbstractTabItem : BindableBase
    {
        protected IEventAggregator EventAggregator => _eventAggregator.Value;

        protected ResourceDictionary ResourceDictionary => _resourceDictionary.Value;

        public string Header
        {
            get
            {
                // A null cache means not yet read; if the key is missing it stays null and the
                // next get looks it up again.
                if (_header == null)
                    _header = ResourceDictionary[_headerKey] as string;
                return _header;
            }
            private set
            {
                _header = value;
                RaisePropertyChanged();
            }
        }

        public string Message
        {
            get
            {
                if (_message == null)
                    _message = ResourceDictionary[_messageKey] as string;
                return _message;
            }
            set
            {
                _message = value;
                RaisePropertyChanged();
            }
        }

        private readonly Lazy<IEventAggregator> _eventAggregator;
        private readonly Lazy<ResourceDictionary> _resourceDictionary;
        private readonly string _headerKey;
        private string _header;
        private readonly string _messageKey;
        private string _message;
        private readonly SubscriptionToken _currentCultureChangedSubscription;
        private readonly SubscriptionToken _developerModeChangedSubscription;

        protected AbstractTabItem(string headerKey)
        {
            this._headerKey = headerKey;
            // Example: header key "Orders" gives message key "OrdersTabMessage".
            this._messageKey = headerKey + "TabMessage";
            _eventAggregator = new Lazy<IEventAggregator>(() => { return ServiceLocator.Current.GetInstance<IEventAggregator>(); });
            // The dictionary is only built on the first read of ResourceDictionary, which is
            // normally the first Header or Message get.
            _resourceDictionary = new Lazy<ResourceDictionary>(() => { return new I18NResourceDictionary { ModuleId = "SharedDictionaries_Gobal" }; });
            _currentCultureChangedSubscription = EventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged);
            _developerModeChangedSubscription = EventAggregator.GetEvent<DeveloperModeChangedEvent>().Subscribe(OnDeveloperModeChanged);
        }

        /// <summary>
        /// Runs when the garbage collector finalizes the item; disposing the tokens removes both
        /// subscriptions from the aggregator.
        /// </summary>
        ~AbstractTabItem()
        {
            _currentCultureChangedSubscription?.Dispose();
            _developerModeChangedSubscription?.Dispose();
        }

        protected virtual void OnCurrentCultureChanged(string newCulture)
        {
            // Assigning through the properties raises PropertyChanged, so bound headers and
            // messages show the new culture's text.
            Header = ResourceDictionary[_headerKey] as string;
            Message = ResourceDictionary[_messageKey] as string;
        }

        protected virtual void OnDeveloperModeChanged(bool active)
        {
            DeveloperModeActive = active;
        }

        private bool _active;

        public bool Active
        {
            get
            {
                // Example: _active true, DeveloperModeRequired true and developer mode off gives
                // false; turning developer mode on makes it true without touching _active.
                return _active && (DeveloperModeRequired == false || DeveloperModeActive == true);
            }
            set
            {
                _active = value;
                RaisePropertyChanged();
            }
        }

        private bool _developerModeActive;

        protected bool DeveloperModeActive
        {
            get
            {
                return _developerModeActive;
            }
            set
            {
                _developerModeActive = value;
                RaisePropertyChanged();
                // Active is derived from this value, so its binding is told to refresh as well.
                RaisePropertyChanged("Active");
            }
        }

        private bool _developerModeRequired;

        public bool DeveloperModeRequired
        {
            get
            {
                return _developerModeRequired;
            }
            set
            {
                _developerModeRequired = value;
                RaisePropertyChanged();
                // Same as DeveloperModeActive: changing the requirement can flip Active.
                RaisePropertyChanged("Active");
            }
        }

        private ImageSource _emptyImage;

        public ImageSource EmptyImage
        {
            get
            {
                return _emptyImage;
            }
            set
            {
                _emptyImage = value;
                RaisePropertyChanged();
            }
        }
    }
}
