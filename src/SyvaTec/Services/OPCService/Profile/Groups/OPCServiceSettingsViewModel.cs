namespace SyvaTec.Services.OPCService.Profile.Groups
{
    using DravaRia.AtgCommunication;
    using PelraVia.GeneratedCode;
    using CommonAdministrativeInterface.Reporting;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;
    using CommonDAVFramework.ViewModel;
    using CommonDeviceInterface.Profile;
    using CommonServiceLocator;
    using DeviceUtilityConfigureModule.Helper;
    using Prism.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Windows;
    using WendyBaseInterface;
    using WendyBaseInterface.WendyProfile;
    using WendyContainer = DravaRia.AtgCommunication.AtgContainer;
    using WendyProfilModule.Groups;
    using WendyProtocol = WendyBaseInterface.WendyProtocol .EnhancedDataExechangeProtocol;
    using MelbeNia.TcpPortHelper;

    /// <summary>
    /// ViewModel of the OPC service settings page in ProfileEditor.
    /// </summary>
    [I18NAttribute("SyvaTec")]
    public class OPCServiceSettingsViewModel : BindableBase, IResetCustomSetting, IProfilePart
    {
        #region Private Members

        /// <summary>
        /// Compares the tracked properties against a snapshot and reports the result through
        /// SetHasChanges.
        /// </summary>
        private ChangeDetector<OPCServiceSettingsViewModel> _changeDetector;
        private readonly string _tabId;
        private readonly string _tabDisplayNameKey;
        private readonly BlockAddress<NetworkServiceCfg> _networkConfigAddress;
        private readonly BlockAddress<ComCardProOpcConfiguration> _opcSecurityConfigAddress;
        private bool _hasChanges;
        private bool _ownHasChanges;
        private OPCPoliciesViewModel _opcpoliciesViewModel;
        private IValueListViewModel _valueListViewModel;
        private string _tabDisplayName;
        private ProfileConfigGroup _configGroup;
        private IEnumerable<ProfileConfigGroup> _configGroups;
        private bool _serviceEnabled;
        private bool _whiteListActive;

        /// <summary>
        /// Root of the editor notification branch.
        /// </summary>
        public GenericUIModule.ViewModels.AbstractStatusElement EditorNotificationRoot
        {
            get
            {
                var editor = Profile as AbstractConfigProfile;
                var rootdevicecontext = editor?.EditorDeviceContext as IStatusRoot;
                var statusRoot = rootdevicecontext?.StatusRoot as GenericUIModule.ViewModels.StatusNodeElement;
                // Looks up the editor notification node for this tab by the key
                // "GUI.Notification.Editor." plus _tabId. Returns null if the profile, device
                // context or status root is missing or of another type.
                return statusRoot?[@"GUI.Notification.Editor." + _tabId];
            }
        }

        #endregion Private Members

        #region Localization
        /// <summary>
        /// Shared localization resources.
        /// </summary>
        protected Lazy<CommonUIInterfaces.I18n.I18NResourceDictionary> i18nResources = new Lazy<CommonUIInterfaces.I18n.I18NResourceDictionary>(() => new CommonUIInterfaces.I18n.I18NResourceDictionary() { ModuleId = "SharedDictionaries_Gobal" });
        #endregion Localization

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tabDisplayNameKey">Tab display name</param>
        /// <param name="tabId">Tab id for navigation to notification</param>
        /// <param name="networkConfigAddress">Address of block network config.</param>
        /// <param name="opcSecurityConfigAddress">Address of block OPC security config.</param>
        public OPCServiceSettingsViewModel(string tabDisplayNameKey, string tabId, BlockAddress<NetworkServiceCfg> networkConfigAddress, BlockAddress<ComCardProOpcConfiguration> opcSecurityConfigAddress)
        {
            // Keys and addresses are stored before InitSubViewModels, because the policies view
            // model is built from _opcSecurityConfigAddress and _tabDisplayNameKey.
            _tabDisplayNameKey = tabDisplayNameKey;
            _tabId = tabId;
            _networkConfigAddress = networkConfigAddress;
            _opcSecurityConfigAddress = opcSecurityConfigAddress;

            // The policies view model must exist before any HasChanges_PropertyChanged or
            // UpdateCheckLevel call, since both read it without a null check.
            this.InitSubViewModels();

            // The change detector snapshots the field values at this point, so its originals hold
            // the initializer port 4711, not 4840.
            this.InitChangeDetector();
            // Port is assigned after the snapshot. The originals stay at 4711 until
            // ReadFromContainer calls SetOriginals again.
            this.Port = 4840;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeDetector{OPCServiceSettingsViewModel}"/> class.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<OPCServiceSettingsViewModel>(this);
            // The detector reports through the private HasChanges setter, which raises
            // PropertyChanged only when the flag actually flips.
            _changeDetector.SetHasChanges = (x) => { _ownHasChanges = x; this.HasChanges = x || this.OPCPoliciesViewModel.HasChanges; };

            // Only the properties listed here count as changes. A new persisted property must be
            // added here too, or edits to it will not set HasChanges.
            _changeDetector.Add(x => x.ServiceEnabled);
            _changeDetector.Add(x => x.Port);
            _changeDetector.Add(x => x.WhiteListActiv);
            _changeDetector.Add(x => x.IP1);
            _changeDetector.Add(x => x.IP2);
            _changeDetector.Add(x => x.IP3);
            _changeDetector.Add(x => x.IP4);
            _changeDetector.Add(x => x.IP5);
            _changeDetector.Add(x => x.AnonymousLogin);

            // Takes the baseline. Values differing from it after this call make HasChanges true.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Gets the flag indication if configuration was changed.
        /// </summary>
        public bool HasChanges
        {
            get { return _hasChanges; }
            private set
            {
                if (_hasChanges != value)
                {
                    _hasChanges = value;
                    this.RaisePropertyChanged("HasChanges");
                }
            }
        }

        /// <summary>
        /// Inits sub view models.
        /// </summary>
        private void InitSubViewModels()
        {
            this.OPCPoliciesViewModel = new OPCPoliciesViewModel(this, _opcSecurityConfigAddress, _tabDisplayNameKey);
            // Lets the policies page drive the HasChanges flag of this page.
            this.OPCPoliciesViewModel.PropertyChanged += this.HasChanges_PropertyChanged;
        }


        /// <summary>
        /// Takes over the change flag of the OPC policies view model.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event arguments.</param>
        protected void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                // Combines the policies flag with this page's own detector flag, so either one
                // marks the page as changed.
                this.HasChanges = this.OPCPoliciesViewModel.HasChanges || _ownHasChanges;
            }
        }

        /// <summary>
        /// Write container from object.
        /// </summary>
        /// <param name="container">Container where to save data.</param>
        public void WriteToContainer(WendyContainer container)
        {
            NetworkServiceCfg networkServiceCfg = container.GetBlock<NetworkServiceCfg>(_networkConfigAddress);

            // The block stores flags as bytes: true becomes 1 and false becomes 0.
            networkServiceCfg._Enabled = (ServiceEnabled == true) ? (byte)1 : (byte)0;
            networkServiceCfg._Port = this.Port;
            networkServiceCfg._WhiteListActiv = (this.WhiteListActiv == true) ? (byte)1 : (byte)0;
            // Whitelist slots 0 to 4 map in order to IP1 to IP5. ReadFromContainer uses the same
            // order.
            networkServiceCfg.Whitelist[0] = IPHelper.ParseIpToUint(this.IP1);
            networkServiceCfg.Whitelist[1] = IPHelper.ParseIpToUint(this.IP2);
            networkServiceCfg.Whitelist[2] = IPHelper.ParseIpToUint(this.IP3);
            networkServiceCfg.Whitelist[3] = IPHelper.ParseIpToUint(this.IP4);
            networkServiceCfg.Whitelist[4] = IPHelper.ParseIpToUint(this.IP5);

            ComCardProOpcConfiguration  comCardProOpcConfiguration = container.GetBlock<ComCardProOpcConfiguration>(_opcSecurityConfigAddress);
            comCardProOpcConfiguration.Logintype = this.AnonymousLogin;
            // The policies part writes its own block in the same container after the network and
            // login fields.
            this.OPCPoliciesViewModel.WriteToContainer(container);
        }

        /// <summary>
        /// Read settings from container.
        /// </summary>
        /// <param name="container">Container with settings data.</param>
        public void ReadFromContainer(WendyContainer container)
        {
            NetworkServiceCfg networkServiceCfg = container.GetBlock<NetworkServiceCfg>(_networkConfigAddress);

            // Only a stored byte of exactly 1 reads as true. Any other value, such as 2, reads as
            // false.
            this.ServiceEnabled = networkServiceCfg._Enabled == 1;
            this.Port = networkServiceCfg._Port;
            this.WhiteListActiv = networkServiceCfg._WhiteListActiv == 1;
            this.IP1 = IPHelper.ParseIpToString(networkServiceCfg._WhiteList[0]);
            this.IP2 = IPHelper.ParseIpToString(networkServiceCfg._WhiteList[1]);
            this.IP3 = IPHelper.ParseIpToString(networkServiceCfg._WhiteList[2]);
            this.IP4 = IPHelper.ParseIpToString(networkServiceCfg._WhiteList[3]);
            this.IP5 = IPHelper.ParseIpToString(networkServiceCfg._WhiteList[4]);

            ComCardProOpcConfiguration comCardProOpcConfiguration = container.GetBlock<ComCardProOpcConfiguration>(_opcSecurityConfigAddress);
            this.AnonymousLogin = comCardProOpcConfiguration.Logintype;

            this.OPCPoliciesViewModel.ReadFromContainer(container);
            // The baseline is reset only after every property and the policies part have loaded,
            // so loaded values count as unchanged.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// OPC Securty reference is needed for attribute serach to detect used attributes and modules.
        /// </summary>
        public OPCPoliciesViewModel OPCPoliciesViewModel
        {
            get { return _opcpoliciesViewModel; }
            set { if (_opcpoliciesViewModel != value) { _opcpoliciesViewModel = value; this.RaisePropertyChanged("OPCPoliciesViewModel"); } }

        }

        /// <summary>
        /// Check list view model.
        /// </summary>
        public IValueListViewModel ValueListViewModel
        {
            get
            {
                if (_valueListViewModel == null)
                {
                    _valueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
                    // The regular expression matches only properties whose GroupAttribute is
                    // exactly "ServiceSettings", the group shared by every setting on this page.
                    _valueListViewModel.Groupfilter = @"^ServiceSettings$";
                    _valueListViewModel.Model = this;
                    // The handler is registered after the field is set, so the nested
                    // ValueListViewModel reads return the cached instance. The weak event manager
                    // avoids keeping this view model alive through the list view model.
                    PropertyChangedEventManager.AddHandler(this.ValueListViewModel, this.ValueListViewModel_PropertyChanged, nameof(IValueListViewModel.CheckLevel));
                }

                return _valueListViewModel;
            }
        }

        /// <summary>
        /// Checklevel changed event.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event arguments.</param>
        private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.UpdateCheckLevel();
        }

        /// <summary>
        /// Update Checklevel.
        /// </summary>
        public void UpdateCheckLevel()
        {
            // The tab shows the worse of this page's check level and the policies check level.
            // _configGroup exists only after ConfigGroups has created the groups.
            _configGroup.CheckLevel = CheckResult.GetWorst(ValueListViewModel.CheckLevel, this.OPCPoliciesViewModel.ValueListViewModel.CheckLevel);
        }

        /// <summary>
        /// Translated tab name.
        /// </summary>
        public string TabDisplayName
        {
            get
            {
                if (_tabDisplayName == null)
                {
                    // The translation is looked up once and cached. A missing key leaves null, so
                    // the lookup runs again on the next read.
                    _tabDisplayName = this.i18nResources.Value[_tabDisplayNameKey] as string;
                }

                return _tabDisplayName;
            }
        }
        /// <summary>
        /// Creates the config groups.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            // The group builds a new view bound to this view model each time its factory is
            // called, and it gets its report items from GetReportItems.
            _configGroup = new I18nProfileConfigGroup(
                "SyvaTec",
                _tabDisplayNameKey,
                x => new OpcServiceSettingsView { DataContext = this },
                this,
                new WendyGroupSummary(null),
                this.GetReportItems);
            // Sets the field too, so ConfigGroups sees the list as created.
            return _configGroups = new List<ProfileConfigGroup> { _configGroup };
        }

        /// <summary>
        /// Gets the report items.
        /// </summary>
        /// <param name="hierarchie">The hierarchie.</param>
        /// <returns></returns>
        private List<ReportItem> GetReportItems(int hierarchie)
        {
            var tabName = this.TabDisplayName;
            // Uses the same "ServiceSettings" filter as the value list, so the report lists the
            // page's own settings followed by the policies items.
            List<ReportItem> myConfigItems = ReportItemCreator.GetReportItemList(this, tabName, @"^ServiceSettings$", tabName, hierarchie);
            myConfigItems.AddRange(OPCPoliciesViewModel.GetReportItems(hierarchie));
            return myConfigItems;
        }
        /// <summary>
        /// Config groups of the OPC service.
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                if (_configGroups == null)
                {
                    _configGroups = this.CreateConfigGroups();
                    // The check level is computed only after CreateConfigGroups has set
                    // _configGroup, which UpdateCheckLevel writes to.
                    this.UpdateCheckLevel();
                }

                return _configGroups;
            }
        }

        /// <summary>
        /// Resets the custom setting.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        public void ResetCustomSetting(string groupName)
        {
            ;
        }

        /// <summary>
        /// Determines whether the group has custom settings.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <returns></returns>
        public bool HasCustomSettings(string groupName)
        {
            return false;
        }

        /// <summary>
        /// Gets the custom settings.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <returns></returns>
        public bool GetCustomSettings(string groupName)
        {
            return false;
        }

        /// <summary>
        /// Sets the custom settings.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetCustomSettings(string groupName, bool value)
        {
            ;
        }

        /// <summary>
        /// Gets or sets if the Service is enabled.
        /// </summary>
        [DisplayName("lblConfigServiceEnabled")]
        [Description("ttConfigServiceEnabled")]
        [GroupAttribute(@"ServiceSettings")]
        [OrderAttribute(10)]
        public bool ServiceEnabled
        {
            get
            {
                return _serviceEnabled;
            }

            set
            {
                if (_serviceEnabled != value)
                {
                    _serviceEnabled = value;
                    this.RaisePropertyChanged("ServiceEnabled");
                }
            }
        }

        /// <summary>
        /// ActiveAttribute("!serviceEnabled") refers to this method by name, so renaming it breaks
        /// the link to the property state. It returns "false" or "true" as strings.
        /// </summary>
        public string serviceEnabled()
        {
            if (ServiceEnabled == false)
            {
                return "false";
            }
            else
            {
                return "true";
            }
        }

        /// <summary>
        /// The constructor replaces this initializer value with 4840.
        /// </summary>
        private ushort _port = 4711;
        /// <summary>
        /// Set/Read Port Value
        /// </summary>
        [DisplayName("lblConfigPort")]
        [Description("ttConfigPort")]
        [GroupAttribute(@"ServiceSettings")]
        [OrderAttribute(20)]
        [RangeValidator(Min = "1", Max = "65535")]
        [ActiveAttribute("!serviceEnabled")]
        public ushort Port
        {
            get { return _port; }
            set
            {
                // Raises PropertyChanged on every set, even when the value is unchanged.
                _port = value;
                this.RaisePropertyChanged("Port");
            }
        }

        /// <summary>
        /// Gets or sets if the OPC Service configure White List are used to restrict connections.
        /// </summary>
        [DisplayName("lblUseIpWhiteList")]
        [Description("ttUseIpWhiteList")]
        [GroupAttribute(@"ServiceSettings")]
        [ActiveAttribute("!serviceEnabled")]
        [OrderAttribute(30)]
        public bool WhiteListActiv
        {
            get
            {
                return _whiteListActive;
            }

            set
            {
                _whiteListActive = value;
                this.RaisePropertyChanged("WhiteListActiv");
            }
        }

        /// <summary>
        /// The IP fields use this through ActiveAttribute("!whiteListActive"). It returns "false"
        /// whenever the service is off, even if the list flag is set.
        /// </summary>
        public string whiteListActive()
        {
            if (ServiceEnabled == false || WhiteListActiv == false)
            {
                return "false";
            }
            else
            {
                return "true";
            }
        }

        // Variablen für IP-Adressen
        private string _ip1 = "0.0.0.0";
        private string _ip2 = "0.0.0.0";
        private string _ip3 = "0.0.0.0";
        private string _ip4 = "0.0.0.0";
        private string _ip5 = "0.0.0.0";

        /// <summary>
        /// Gets or sets Whitelist-Ipaddress at index one.
        /// </summary>
        [DisplayName("lblIpAddress1")]
        [Description("ttIpAddress1")]
        [GroupAttribute(@"ServiceSettings")]
        [OrderAttribute(40)]
        [ActiveAttribute("!whiteListActive")]
        public string IP1
        {
            get { return _ip1; }
            set
            {
                _ip1 = value;
                this.RaisePropertyChanged("IP1");
            }
        }

        /// <summary>
        /// Gets or sets Whitelist-Ipaddress at index two.
        /// </summary>
        [DisplayName("lblIpAddress2")]
        [Description("ttIpAddress2")]
        [GroupAttribute(@"ServiceSettings")]
        [OrderAttribute(50)]
        [ActiveAttribute("!whiteListActive")]
        public string IP2
        {
            get { return _ip2; }
            set
            {
                _ip2 = value;
                this.RaisePropertyChanged("IP2");
            }
        }

        /// <summary>
        /// Gets or sets Whitelist-Ipaddress at index three.
        /// </summary>
        [DisplayName("lblIpAddress3")]
        [Description("ttIpAddress3")]
        [GroupAttribute(@"ServiceSettings")]
        [OrderAttribute(60)]
        [ActiveAttribute("!whiteListActive")]
        public string IP3
        {
            get { return _ip3; }
            set
            {
                _ip3 = value;
                this.RaisePropertyChanged("IP3");
            }
        }

        /// <summary>
        /// Gets or sets Whitelist-Ipaddress at index four.
        /// </summary>
        [DisplayName("lblIpAddress4")]
        [Description("ttIpAddress4")]
        [GroupAttribute(@"ServiceSettings")]
        [OrderAttribute(70)]
        [ActiveAttribute("!whiteListActive")]
        public string IP4
        {
            get { return _ip4; }
            set
            {
                _ip4 = value;
                this.RaisePropertyChanged("IP4");
            }
        }

        /// <summary>
        /// Gets or sets Whitelist-Ipaddress at index five.
        /// </summary>
        [DisplayName("lblIpAddress5")]
        [Description("ttIpAddress5")]
        [GroupAttribute(@"ServiceSettings")]
        [OrderAttribute(80)]
        [ActiveAttribute("!whiteListActive")]
        public string IP5
        {
            get { return _ip5; }
            set
            {
                _ip5 = value;
                this.RaisePropertyChanged("IP5");
            }
        }

        private bool _anonymousLogin;
        /// <summary>
        /// Gets or sets the flag indication if anonymous is login is OR-connected to the logintype configuration.
        /// </summary>
        [DisplayName("lblAnonymousLogin")]
        [Description("ttAnonymousLogin")]
        [GroupAttribute(@"ServiceSettings")]
        [OrderAttribute(90)]
        [ActiveAttribute("!serviceEnabled")]
        public bool AnonymousLogin
        {
            get
            {
                return _anonymousLogin;
            }

            set
            {
                _anonymousLogin = value;
                this.RaisePropertyChanged("AnonymousLogin");
            }
        }

        private AbstractConfigProfile _profile;
        /// <summary>
        /// Gets or sets the profile.
        /// </summary>
        public AbstractConfigProfile Profile
        {
            get
            {
                return _profile;
            }

            set
            {
                // Unhooks the old profile before switching, so a replaced profile no longer raises
                // Profile on this view model.
                if (_profile != null)
                {
                    _profile.PropertyChanged -= this.Profile_PropertyChanged;
                }

                _profile = value;

                if (_profile != null)
                {
                    _profile.PropertyChanged += this.Profile_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the Profile control.
        /// Send the property "EditorDeviceContext" received from the profile editor.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void Profile_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "EditorDeviceContext")
            {
                // Raising "Profile" makes bindings through Profile, including
                // EditorNotificationRoot, evaluate again once the device context is available.
                RaisePropertyChanged("Profile");
            }
        }

        /// <summary>
        /// Chechs the ports.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckPorts()
        {
            // Returns null, meaning no finding, when there is no device context or the service is
            // off.
            if (Profile?.EditorDeviceContext != null && this.ServiceEnabled)
            {
                var dataExchange = (Profile?.EditorDeviceContext as OPCServiceImpl).EnhancedDataExechange;
                var portProperty = PropertyHelper.GetProperty(() => Port);
                // Compares this port with the ports used by other services in the device's data
                // exchange.
                return TcpPortServiceHelper.CheckPortUsageOfOtherServices(dataExchange, portProperty, this.Port, i18nResources.Value, 12, 31);
            }

            return null;
        }

        /// <summary>
        /// Check ipAddrs.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckIpAddrs()
        {
            // IP formats are checked only when both the service and the whitelist are on.
            // Otherwise the entries are ignored.
            if (this.ServiceEnabled && this.WhiteListActiv)
            {
                CheckResult cr = new CheckResult();
                // One result collects every invalid address, each added as a property info under a
                // single message.
                cr.Message = this.i18nResources.Value[@"msgInvalidIPFormat"] as string;
                IPHelper.CheckPropIP(this, () => IP1, cr);
                IPHelper.CheckPropIP(this, () => IP2, cr);
                IPHelper.CheckPropIP(this, () => IP3, cr);
                IPHelper.CheckPropIP(this, () => IP4, cr);
                IPHelper.CheckPropIP(this, () => IP5, cr);

                // A result with no flagged properties becomes null, so valid addresses produce no
                // finding.
                if (cr.PropertyInfos.Count == 0)
                {
                    cr = null;
                }

                return cr;
            }

            return null;
        }

    }
}
