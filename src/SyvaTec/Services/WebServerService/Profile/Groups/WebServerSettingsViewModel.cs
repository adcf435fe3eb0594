/*
 * Edits the web server settings of a profile: an enabled flag, a session timeout, a whitelist
 * switch and five whitelist addresses. ReadFromContainer copies them out of a WebServerCfg block,
 * turning byte flags into booleans and numeric addresses into dotted strings, and WriteToContainer
 * reverses both conversions. A change detector compares the eight properties against a snapshot
 * taken at construction and after every read, and drives HasChanges. Attributes on each property
 * tell a generated editor how to label, order, enable and validate it, and CheckIpAddresses adds a
 * cross-field check over the addresses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using DravaRia.AtgCommunication;
using DravaRia.Profile;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonUIInterfaces.I18n;
using DeviceUtilityConfigureModule.Helper;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;
using WendyProfilModule.Groups;
using CommonServiceLocator;

namespace SyvaTec.Services.WebServerService.Profile.Groups
{
    [I18N("SyvaTec")]
    public class WebServerSettingsViewModel : BindableBase, IResetCustomSetting, IConfigViewModel
    {
        /// <summary>
        /// Resolved through the service locator on first access rather than at construction, so
        /// creating the view model makes no locator call.
        /// </summary>
        private readonly Lazy<Ii18nManager> _i18nManager = new(() => ServiceLocator.Current.GetInstance<Ii18nManager>());

        protected Ii18nManager I18nManager => _i18nManager.Value;

        private readonly Lazy<I18NResourceDictionary> _resourceDictionary = new(() => new()
        {
            ModuleId = "SharedDictionaries_Gobal"
        });

        protected I18NResourceDictionary ResourceDictionary => _resourceDictionary.Value;

        private ChangeDetector<WebServerSettingsViewModel> _changeDetector;
        protected readonly string _tabLabelKey;
        protected readonly BlockAddress<WebServerCfg> _blockAddress;
        /// <summary>
        /// InitChangeDetector runs first, while every property still holds its field default, so
        /// the first baseline is Enabled false, SessionTimeout 30, WhitelistActive false and all
        /// five addresses 0.0.0.0.
        /// </summary>
        public WebServerSettingsViewModel(string tabLabelKey, BlockAddress<WebServerCfg> blockAddress)
        {
            InitChangeDetector();
            _tabLabelKey = tabLabelKey;
            _blockAddress = blockAddress;
        }

        private void InitChangeDetector()
        {
            // The detector reports its verdict through SetHasChanges into HasChanges, whose
            // notification the owning profile relays as its own HasChanges.
            _changeDetector = new ChangeDetector<WebServerSettingsViewModel>(this)
            {
                SetHasChanges = x => HasChanges = x,
            };
            // Only these eight properties are registered for comparison; a new data property must
            // be added here as well to become part of it.
            _changeDetector.Add(static x => x.Enabled);
            _changeDetector.Add(static x => x.SessionTimeout);
            _changeDetector.Add(static x => x.WhitelistActive);
            _changeDetector.Add(static x => x.IP1);
            _changeDetector.Add(static x => x.IP2);
            _changeDetector.Add(static x => x.IP3);
            _changeDetector.Add(static x => x.IP4);
            _changeDetector.Add(static x => x.IP5);
            _changeDetector.SetOriginals();
        }

        private bool _hasChanges;
        public bool HasChanges
        {
            get => _hasChanges;
            set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        private AbstractConfigProfile _profile;
        public AbstractConfigProfile Profile
        {
            get => _profile;
            // Detaching from the previous profile before attaching to the new one keeps exactly
            // one handler registered, on the current profile only.
            set
            {
                if (_profile != null)
                {
                    _profile.PropertyChanged -= ProfilePropertyChanged;
                }

                _profile = value;

                if (_profile != null)
                {
                    _profile.PropertyChanged += ProfilePropertyChanged;
                }

                RaisePropertyChanged(nameof(Profile));
            }
        }

        /// <summary>
        /// Only a change of EditorDeviceContext is forwarded, as a change of Profile, so bindings
        /// that go through Profile are re-evaluated.
        /// </summary>
        private void ProfilePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "EditorDeviceContext")
            {
                RaisePropertyChanged(nameof(Profile));
            }
        }

        private IEnumerable<ProfileConfigGroup> _configGroups;
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Built once and cached. The anchored patterns match only the exact names
                // ServiceSettings and ServiceSettings_O; ServiceSettings is the Group every data
                // property below declares.
                if (_configGroups == null)
                {
                    _configGroups = new List<ProfileConfigGroup>
                    {
                        new WendyDavConfigGroup(this, @"^ServiceSettings$", @"^ServiceSettings_O$", "SyvaTec", _tabLabelKey)
                    };
                }

                return _configGroups;
            }
        }

        public void ReadFromContainer(AtgContainer container)
        {
            // Flags are compared with 1, so a stored 0 or any other value such as 2 reads as
            // false; whitelist entries 0 to 4 map to IP1 to IP5.
            var webServerCfg = container.GetBlock(_blockAddress);

            Enabled = webServerCfg._Enabled == 1;
            SessionTimeout = webServerCfg._SessionTimeout;
            WhitelistActive = webServerCfg._WhitelistActive == 1;

            IP1 = IPHelper.ParseIpToString(webServerCfg._Whitelist[0]);
            IP2 = IPHelper.ParseIpToString(webServerCfg._Whitelist[1]);
            IP3 = IPHelper.ParseIpToString(webServerCfg._Whitelist[2]);
            IP4 = IPHelper.ParseIpToString(webServerCfg._Whitelist[3]);
            IP5 = IPHelper.ParseIpToString(webServerCfg._Whitelist[4]);

            // Clearing HasChanges and retaking the originals only after all eight assignments
            // makes the loaded values the baseline for later edits.
            HasChanges = false;
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Writes the current values without clamping or validating them and without touching
        /// HasChanges or the change baseline; true becomes 1, false 0, and IPHelper turns each
        /// address string back into a number.
        /// </summary>
        public void WriteToContainer(AtgContainer container)
        {
            var webServerCfg = container.GetBlock(_blockAddress);

            webServerCfg._Enabled = Enabled == true ? (byte)1 : (byte)0;
            webServerCfg._SessionTimeout = SessionTimeout;
            webServerCfg._WhitelistActive = WhitelistActive == true ? (byte)1 : (byte)0;

            webServerCfg._Whitelist[0] = IPHelper.ParseIpToUint(IP1);
            webServerCfg._Whitelist[1] = IPHelper.ParseIpToUint(IP2);
            webServerCfg._Whitelist[2] = IPHelper.ParseIpToUint(IP3);
            webServerCfg._Whitelist[3] = IPHelper.ParseIpToUint(IP4);
            webServerCfg._Whitelist[4] = IPHelper.ParseIpToUint(IP5);
        }

        #region IResetCustomSetting

        /// <inheritdoc />
        public bool GetCustomSettings(string groupName) { return false; }

        /// <inheritdoc />
        public bool HasCustomSettings(string groupName) { return false; }

        /// <inheritdoc />
        public void ResetCustomSetting(string groupName) { }

        /// <inheritdoc />
        public void SetCustomSettings(string groupName, bool value) { }
        #endregion

        #region DataProperties
        private bool _enabled;
        [DisplayName("lblConfigServiceEnabled")]
        [Description("ttEnableWebServer")]
        [Group("ServiceSettings")]
        [Order(10)]
        public bool Enabled
        {
            get => _enabled;
            set { _enabled = value; RaisePropertyChanged(nameof(Enabled)); }
        }

        /// <summary>
        /// Bounds read by the RangeValidator on SessionTimeout through the !-prefixed names, so the
        /// accepted range is 5 to 60 minutes and the default 30 lies inside it.
        /// </summary>
        public ushort SessionTimeoutMin => 5;
        public ushort SessionTimeoutMax => 60;
        private ushort _sessionTimeout = 30;
        /// <summary>
        /// Active refers to Enabled with the same ! prefix, tying whether this field is editable to
        /// the Enabled flag; WhitelistActive below does the same.
        /// </summary>
        [DisplayName("lblSessionTimeout")]
        [Description("ttSessionTimeout")]
        [Group("ServiceSettings")]
        [Unit("unit_minute", "false")]
        [Active("!Enabled")]
        [Order(20)]
        [RangeValidator(Min = "!SessionTimeoutMin", Max = "!SessionTimeoutMax")]
        public ushort SessionTimeout
        {
            get => _sessionTimeout;
            set { _sessionTimeout = value; RaisePropertyChanged(nameof(SessionTimeout)); }
        }

        private bool _whitelistActive;
        [DisplayName("lblUseIpWhiteList")]
        [Description("ttUseIpWhiteList")]
        [Group("ServiceSettings")]
        [Active("!Enabled")]
        [Order(30)]
        public bool WhitelistActive
        {
            get => _whitelistActive;
            set { _whitelistActive = value; RaisePropertyChanged(nameof(WhitelistActive)); }
        }

        /// <summary>
        /// Referenced by name from the Active attribute of each address, it returns the text true
        /// only when both Enabled and WhitelistActive are true; Enabled false with WhitelistActive
        /// true gives false.
        /// </summary>
        public string whiteListActive()
        {
            if (!Enabled || !WhitelistActive)
            {
                return "false";
            }
            else
            {
                return "true";
            }
        }

        private string _ip1 = "0.0.0.0";
        [DisplayName("lblIpAddress1")]
        [Description("ttIpAddress1")]
        [Group("ServiceSettings")]
        [Order(40)]
        [Active("!whiteListActive")]
        public string IP1
        {
            get => _ip1;
            set { _ip1 = value; RaisePropertyChanged(nameof(IP1)); }
        }

        private string _ip2 = "0.0.0.0";
        [DisplayName("lblIpAddress2")]
        [Description("ttIpAddress2")]
        [Group("ServiceSettings")]
        [Order(50)]
        [Active("!whiteListActive")]
        public string IP2
        {
            get => _ip2;
            set { _ip2 = value; RaisePropertyChanged(nameof(IP2)); }
        }

        private string _ip3 = "0.0.0.0";
        [DisplayName("lblIpAddress3")]
        [Description("ttIpAddress3")]
        [Group("ServiceSettings")]
        [Order(60)]
        [Active("!whiteListActive")]
        public string IP3
        {
            get => _ip3;
            set { _ip3 = value; RaisePropertyChanged(nameof(IP3)); }
        }

        private string _ip4 = "0.0.0.0";
        [DisplayName("lblIpAddress4")]
        [Description("ttIpAddress4")]
        [Group("ServiceSettings")]
        [Order(70)]
        [Active("!whiteListActive")]
        public string IP4
        {
            get => _ip4;
            set { _ip4 = value; RaisePropertyChanged(nameof(IP4)); }
        }

        private string _ip5 = "0.0.0.0";
        [DisplayName("lblIpAddress5")]
        [Description("ttIpAddress5")]
        [Group("ServiceSettings")]
        [Order(80)]
        [Active("!whiteListActive")]
        public string IP5
        {
            get => _ip5;
            set { _ip5 = value; RaisePropertyChanged(nameof(IP5)); }
        }

        /// <summary>
        /// With the service or the whitelist switched off it returns null at once, so the address
        /// texts are then not inspected at all.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckIpAddresses()
        {
            if (Enabled && WhitelistActive)
            {
                // One result collects the findings of all five CheckPropIP calls; it is returned
                // only if at least one property info was added, otherwise null stands for no
                // error.
                var result = new CheckResult
                {
                    Message = (ResourceDictionary["msgInvalidIPFormat"] as string),
                };
                IPHelper.CheckPropIP(this, () => IP1, result);
                IPHelper.CheckPropIP(this, () => IP2, result);
                IPHelper.CheckPropIP(this, () => IP3, result);
                IPHelper.CheckPropIP(this, () => IP4, result);
                IPHelper.CheckPropIP(this, () => IP5, result);

                if (result.PropertyInfos.Count == 0)
                {
                    result = null;
                }

                return result;
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
