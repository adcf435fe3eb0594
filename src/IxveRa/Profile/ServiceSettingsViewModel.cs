/*
 * Holds the settings of one network service (enable flag, port, whitelist switch and five IP
 * address strings), copies them to and from a generated NetworkServiceCfg container, and exposes
 * them to a configuration UI through display, group, order and Active attributes.
 * ReadFromContainer loads the values and then calls SetOriginals on the change detector, so
 * HasChanges is tracked against the loaded state. Sibling service view models are handed in
 * through OtherServiceSettingsViewModels, and their Port and ServiceEnabled changes are re-raised
 * as a change of that property. The two CrossCheckMethod checks compare the port with enabled
 * siblings and with other device services, and validate the whitelist entries while both switches
 * are on.
 */
using BsonParser;
using CommonAdministrativeInterface;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonUIInterfaces.I18n;
using DeviceUtilityConfigureModule.Helper;
using Prism.Mvvm;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfile;
using MelbeNia.TcpPortHelper;
using WendyProfilModule.Groups;

namespace IxveRa.Profile
{
    [I18N("IxveRa")]
    public class ServiceSettingsViewModel : BindableBase, IResetCustomSetting
    {
        /// <summary>
        /// Tracks the eight properties registered in InitChangeDetector; created in the
        /// constructor, so it exists before ReadFromContainer calls SetOriginals on it.
        /// </summary>
        private ChangeDetector<ServiceSettingsViewModel> _changeDetector;

        private string _displayName;

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Sibling services whose ports CheckPorts compares against; the setter keeps event
        /// subscriptions in step with the current collection.
        /// </summary>
        private IEnumerable<ServiceSettingsViewModel> _otherServiceSettingsViewModels;

        private bool _hasChanges;

        public ServiceSettingsViewModel(bool enabledByDefault)
        {
            // Assigned before InitChangeDetector runs, so this value is already in place when
            // SetOriginals is called at the end of it.
            ServiceEnabled = enabledByDefault;
            InitChangeDetector();
        }

        public IEnumerable<ServiceSettingsViewModel> OtherServiceSettingsViewModels
        {
            get
            {
                return _otherServiceSettingsViewModels;
            }
            set
            {
                // Handlers from the previous collection are removed first; otherwise old siblings
                // would keep triggering relays after being replaced. Subscriptions go through the
                // WPF weak event manager, and string.Empty as property name means every property
                // change is delivered, then filtered in the handler.
                if (_otherServiceSettingsViewModels != null)
                {
                    foreach (var otherServiceSettingsViewModel in _otherServiceSettingsViewModels)
                    {
                        PropertyChangedEventManager.RemoveHandler(otherServiceSettingsViewModel, OtherServiceSettingsViewModel_Port_PropertyChanged, string.Empty);
                    }
                }

                _otherServiceSettingsViewModels = value;
                if (_otherServiceSettingsViewModels != null)
                {
                    foreach (var otherServiceSettingsViewModel in _otherServiceSettingsViewModels)
                    {
                        PropertyChangedEventManager.AddHandler(otherServiceSettingsViewModel, OtherServiceSettingsViewModel_Port_PropertyChanged, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Relays only Port or ServiceEnabled changes of a sibling, e.g. a sibling moving to port
        /// 4711 or being switched on, as a change of OtherServiceSettingsViewModels, so anything
        /// bound to that property re-evaluates the port conflict.
        /// </summary>
        private void OtherServiceSettingsViewModel_Port_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Port) || e.PropertyName == nameof(ServiceEnabled))
            {
                RaisePropertyChanged(nameof(OtherServiceSettingsViewModels));
            }
        }

        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<ServiceSettingsViewModel>(this);
            // HasChanges has a private setter; this callback is the only path that sets it, and
            // each set raises PropertyChanged.
            _changeDetector.SetHasChanges = x => HasChanges = x;

            _changeDetector.Add(x => x.ServiceEnabled);
            _changeDetector.Add(x => x.Port);
            _changeDetector.Add(x => x.WhiteListActiv);
            _changeDetector.Add(x => x.IP1);
            _changeDetector.Add(x => x.IP2);
            _changeDetector.Add(x => x.IP3);
            _changeDetector.Add(x => x.IP4);
            _changeDetector.Add(x => x.IP5);

            _changeDetector.SetOriginals();
        }

        public bool HasChanges
        {
            get
            {
                return _hasChanges;
            }
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Source of the localized messages returned by CheckPorts and CheckIpAddrs, looked up by
        /// key.
        /// </summary>
        protected I18NResourceDictionary i18nString = new I18NResourceDictionary()
        {
            ModuleId = "SharedDictionaries_Gobal"
        };

        /// <summary>
        /// A null container is ignored. Booleans become byte 1 or 0, and IP1 to IP5 are converted
        /// with IPHelper.ParseIpToUint into whitelist slots 0 to 4, in that order.
        /// </summary>
        public void WriteToContainer(PelraVia.GeneratedCode.NetworkServiceCfg serviceConfig)
        {
            if (serviceConfig == null)
            {
                return;
            }

            serviceConfig._Enabled = ServiceEnabled ? (byte)1 : (byte)0;
            serviceConfig._Port = Port;
            serviceConfig._WhiteListActiv = WhiteListActiv ? (byte)1 : (byte)0;

            serviceConfig.Whitelist[0] = IPHelper.ParseIpToUint(IP1);
            serviceConfig.Whitelist[1] = IPHelper.ParseIpToUint(IP2);
            serviceConfig.Whitelist[2] = IPHelper.ParseIpToUint(IP3);
            serviceConfig.Whitelist[3] = IPHelper.ParseIpToUint(IP4);
            serviceConfig.Whitelist[4] = IPHelper.ParseIpToUint(IP5);
        }

        /// <summary>
        /// Does nothing for a null container. A byte counts as true only when it equals 1, so a
        /// stored 2 reads as false. SetOriginals runs last so the loaded values, not the earlier
        /// ones, become the baseline for HasChanges.
        /// </summary>
        public void ReadFromContainer(PelraVia.GeneratedCode.NetworkServiceCfg serviceConfig)
        {
            if (serviceConfig == null)
            {
                return;
            }

            ServiceEnabled = serviceConfig._Enabled == 1;
            Port = serviceConfig._Port;
            WhiteListActiv = serviceConfig._WhiteListActiv == 1;

            IP1 = IPHelper.ParseIpToString(serviceConfig._WhiteList[0]);
            IP2 = IPHelper.ParseIpToString(serviceConfig._WhiteList[1]);
            IP3 = IPHelper.ParseIpToString(serviceConfig._WhiteList[2]);
            IP4 = IPHelper.ParseIpToString(serviceConfig._WhiteList[3]);
            IP5 = IPHelper.ParseIpToString(serviceConfig._WhiteList[4]);

            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Builds a single group whose patterns match the attribute group name ServiceSettings; the
        /// display name and GroupUiOrder are read at the moment this runs.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> configGroupsList = new List<ProfileConfigGroup>();
            WendyDavConfigGroup defaultConfigGroup = new WendyDavConfigGroup(this, "^ServiceSettings$", "^ServiceSettings_O$", "IxveRa", _displayName, OverviewColumn.Output, ChannelEnum.NoChannel, GroupType.Undefined, new ICommand[0])
            {
                UiOrder = GroupUiOrder
            };

            configGroupsList.Add(defaultConfigGroup);

            return configGroupsList;
        }

        private IEnumerable<ProfileConfigGroup> _configGroups;
        /// <summary>
        /// Created lazily on first access and then cached, so later changes to DisplayName or
        /// GroupUiOrder do not reach an already created group.
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }

        public int GroupUiOrder { get; set; }

        /// <summary>
        /// The IResetCustomSetting members keep no state: reset and set do nothing, and both
        /// queries return false for every group name.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {

        }

        public bool HasCustomSettings(string groupName)
        {
            return false;
        }

        public bool GetCustomSettings(string groupName)
        {
            return false;
        }

        public void SetCustomSettings(string groupName, bool value)
        {

        }

        private bool _serviceEnabled = false;
        [DisplayName("lblConfigServiceEnabled")]
        [Description("ttConfigServiceEnabled")]
        [Group("ServiceSettings")]
        [Order(10)]
        public bool ServiceEnabled
        {
            get { return _serviceEnabled; }
            set
            {
                _serviceEnabled = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Returns the enable flag as the string "true" or "false"; its name is the one referenced
        /// in the Active attributes of Port and WhiteListActiv.
        /// </summary>
        public string serviceEnabled()
        {
            if (!ServiceEnabled)
            {
                return "false";
            }
            return "true";
        }

        /// <summary>
        /// Defaults to 4711. The validator allows 1 to 65535, and since ushort tops out at 65535,
        /// only 0 falls outside the range.
        /// </summary>
        private ushort _port = 4711;

        [DisplayName("lblConfigPort")]
        [Description("ttConfigPort")]
        [Group("ServiceSettings")]
        [Order(20)]
        [RangeValidator(Min = "1", Max = "65535")]
        [Active("!serviceEnabled")]
        public ushort Port
        {
            get { return _port; }
            set
            {
                _port = value;
                RaisePropertyChanged();
            }
        }

        private bool _whiteListActive = false;

        [DisplayName("lblUseIpWhiteList")]
        [Description("ttUseIpWhiteList")]
        [Group("ServiceSettings")]
        [Active("!serviceEnabled")]
        [Order(30)]
        public bool WhiteListActiv
        {
            get { return _whiteListActive; }
            set
            {
                _whiteListActive = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Yields "true" only when the service and the whitelist are both on, e.g. service off with
        /// whitelist on gives "false"; IP1 to IP5 reference this name in their Active attributes.
        /// </summary>
        public string whiteListActive()
        {
            if (!ServiceEnabled || !WhiteListActiv)
            {
                return "false";
            }
            return "true";
        }

        private string _ip1 = "0.0.0.0";

        [DisplayName("lblIpAddress1")]
        [Description("ttIpAddress1")]
        [Group("ServiceSettings")]
        [Order(40)]
        [Active("!whiteListActive")]
        public string IP1
        {
            get { return _ip1; }
            set
            {
                _ip1 = value;
                RaisePropertyChanged();
            }
        }

        private string _ip2 = "0.0.0.0";

        [DisplayName("lblIpAddress2")]
        [Description("ttIpAddress2")]
        [Group("ServiceSettings")]
        [Order(50)]
        [Active("!whiteListActive")]
        public string IP2
        {
            get { return _ip2; }
            set
            {
                _ip2 = value;
                RaisePropertyChanged();
            }
        }

        private string _ip3 = "0.0.0.0";

        [DisplayName("lblIpAddress3")]
        [Description("ttIpAddress3")]
        [Group("ServiceSettings")]
        [Order(60)]
        [Active("!whiteListActive")]
        public string IP3
        {
            get { return _ip3; }
            set
            {
                _ip3 = value;
                RaisePropertyChanged();
            }
        }

        private string _ip4 = "0.0.0.0";

        [DisplayName("lblIpAddress4")]
        [Description("ttIpAddress4")]
        [Group("ServiceSettings")]
        [Order(70)]
        [Active("!whiteListActive")]
        public string IP4
        {
            get { return _ip4; }
            set
            {
                _ip4 = value;
                RaisePropertyChanged();
            }
        }

        private string _ip5 = "0.0.0.0";

        [DisplayName("lblIpAddress5")]
        [Description("ttIpAddress5")]
        [Group("ServiceSettings")]
        [Order(80)]
        [Active("!whiteListActive")]
        public string IP5
        {
            get { return _ip5; }
            set
            {
                _ip5 = value;
                RaisePropertyChanged();
            }
        }

        private AbstractConfigProfile _profile;
        /// <summary>
        /// Swapping the profile moves the PropertyChanged subscription from the old instance to the
        /// new one, so only the current profile raises changes here.
        /// </summary>
        public AbstractConfigProfile Profile
        {
            get
            {
                return _profile;
            }
            set
            {
                if (_profile != null)
                {
                    _profile.PropertyChanged -= Profile_PropertyChanged;
                }

                _profile = value;

                if (_profile != null)
                {
                    _profile.PropertyChanged += Profile_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// A change of the profile's EditorDeviceContext is re-raised as a change of Profile,
        /// because CheckPorts reads the device through that context.
        /// </summary>
        private void Profile_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AbstractConfigProfile.EditorDeviceContext))
            {
                RaisePropertyChanged(nameof(Profile));
            }
        }

        /// <summary>
        /// Returns null when the service is off or no conflict is found. A conflict is an enabled
        /// sibling with the same port, e.g. both on 4711; a disabled sibling on 4711 is ignored.
        /// The result is tied to the Port property so the UI can mark it.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckPorts()
        {
            if (ServiceEnabled)
            {
                if (OtherServiceSettingsViewModels != null && OtherServiceSettingsViewModels.Any(x => x.ServiceEnabled && x.Port == this.Port))
                {
                    return new CheckResult
                    {
                        Message = i18nString["msgPortAlreadyInUse"] as string,
                        PropertyInfos = { PropertyHelper.GetProperty(() => Port) }
                    };
                }

                // Without an editor device context only the sibling check applies; with one, the
                // device's EnhancedDataExechange, the Port property, the port value and the
                // dictionary are passed to TcpPortServiceHelper, whose result is returned as is.
                if (this.Profile?.EditorDeviceContext != null)
                {
                    var edx = (this.Profile?.EditorDeviceContext as WendyBaseDevice).EnhancedDataExechange;

                    var p = PropertyHelper.GetProperty(() => Port);
                    return TcpPortServiceHelper.CheckPortUsageOfOtherServices(edx, p, Port, this.i18nString,
                                           new byte[] { 10, 11 });
                }
            }

            return null;
        }

        /// <summary>
        /// Runs only while both the service and the whitelist are enabled. One shared result with
        /// the invalid-format message is passed to CheckPropIP for each of the five entries.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckIpAddrs()
        {
            if (ServiceEnabled && WhiteListActiv)
            {
                var result = new CheckResult();
                result.Message = i18nString["msgInvalidIPFormat"] as string;
                IPHelper.CheckPropIP(this, () => IP1, result);
                IPHelper.CheckPropIP(this, () => IP2, result);
                IPHelper.CheckPropIP(this, () => IP3, result);
                IPHelper.CheckPropIP(this, () => IP4, result);
                IPHelper.CheckPropIP(this, () => IP5, result);

                // If no entry added a property info, null is returned, so a result is only
                // reported when at least one address was flagged.
                if (result.PropertyInfos.Count == 0) result = null;
                return result;
            }

            return null;
        }
    }
}
