namespace CommonDeviceInterface.Profile
{
    using Prism.Mvvm;
    using CommonServiceLocator;
    using CommonDeviceInterfaces.Device;
    using CommonUIInterfaces.I18n;

    /// <summary>
    /// Base for factories that build configuration profiles from a device config. The priority
    /// constants rank which factory's CreateFromConfig is tried, from Bob at 0 up to Telteren at
    /// 10.
    /// </summary>
    public abstract class AbstractConfigProfileFactory : BindableBase
    {
        /// <summary>
        /// Defines the priority to call the CreateFromConfig Method of classes who will use this abstract class.
        /// Most deficent matching (e.g. compatibility to formerly used firmwares) will have the highest priority number.
        /// </summary>
        public const uint ProfileVersionPriority_Bob        = 0;
        public const uint ProfileVersionPriority_Wendy      = 1;
        public const uint ProfileVersionPriority_Zalmevan    = 2;
        public const uint ProfileVersionPriority_Zalmevan2   = 3;
        public const uint ProfileVersionPriority_Dixon      = 4;
        public const uint ProfileVersionPriority_Dixon2     = 5;
        public const uint ProfileVersionPriority_Dixon3     = 6;
        public const uint ProfileVersionPriority_Dixon4     = 7;
        public const uint ProfileVersionPriority_Dixon5     = 8;
        public const uint ProfileVersionPriority_Dixon6     = 9;
        public const uint ProfileVersionPriority_Telteren  = 10;

        private string _displayName;

        private string _supportedEvaluations;

        /// <summary>
        /// Larger values mark the more deficient matches, such as compatibility with older
        /// firmware, as the constants above describe.
        /// </summary>
        public abstract uint ProfileVersionPriority { get; }

        public abstract bool SupportsDevice(IDevice device);

        public abstract AbstractConfigProfile CreateFromConfig(IDeviceConfig config);

        /// <summary>
        /// The i18n manager sets DisplayName, and updates it when the language changes. It must
        /// already be registered with the service locator before any subclass is constructed.
        /// </summary>
        protected AbstractConfigProfileFactory(string moduleId, string displayNameId)
        {
            // register on string id because type name is not supported by remoting
            ServiceLocator.Current.GetInstance<Ii18nManager>().RegisterPropertyUpdate(this, moduleId, displayNameId, x => x.DisplayName);
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            protected set
            {
                _displayName = value;
                RaisePropertyChanged(nameof(DisplayName));
            }
        }

        /// <summary>
        /// Identifier passed over remoting. It defaults to the localized display name, so it
        /// changes with the language unless overridden.
        /// </summary>
        public virtual string ProfileName4Remoting
        {
            get
            {
                return DisplayName;
            }
        }

        public string SupportedEvaluations
        {
            get
            {
                return _supportedEvaluations;
            }
            protected set
            {
                _supportedEvaluations = value;
                RaisePropertyChanged(nameof(SupportedEvaluations));
            }
        }
    }
}
