/*
 * Edits the settings of one Modbus TCP service: an enabled flag, a port, a whitelist switch and
 * five whitelist IP strings, bound to the NetworkServiceCfg block at the address given to the
 * constructor. ReadFromContainer copies the block into the properties and then re-baselines the
 * change detector, so HasChanges tracks edits made after loading. WriteToContainer copies the
 * properties back and turns each IP string into a uint. The change detector watches eight
 * properties and sets HasChanges through its delegate. ConfigGroups builds one group that presents
 * the attributed properties, and CheckIpAddresses validates the whitelist only while both the
 * service and the whitelist are on.
 */
using System;
using DravaRia.AtgCommunication;
using DravaRia.Profile;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonUIInterfaces.I18n;
using DeviceUtilityConfigureModule.Helper;
using log4net;
using Prism.Mvvm;
using Microsoft.Win32;
using WendyBaseInterface.WendyProfile;
using WendyProfilModule.Groups;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace SyvaTec.Services.ModbusService.Profile.Common
{
    [I18N("SyvaTec")]
    public class ModbusTcpSettingsViewModel : BindableBase, IResetCustomSetting, IConfigViewModel
    {
        #region private-Member

        /// <summary>
        /// Passed on as the TabId of the config group built in ConfigGroups.
        /// </summary>
        private readonly string _tabId;
        private ChangeDetector<ModbusTcpSettingsViewModel> _changeDetector;
        /// <summary>
        /// Address of the NetworkServiceCfg block that ReadFromContainer and WriteToContainer both
        /// use, so each instance edits only its own block.
        /// </summary>
        private readonly BlockAddress _blockAddress;
        /// <summary>
        /// Created on first use of I18nResources; supplies the tab label and the invalid-IP
        /// message.
        /// </summary>
        private readonly Lazy<I18NResourceDictionary> _i18nResources =
            new Lazy<I18NResourceDictionary>(() => new I18NResourceDictionary { ModuleId = "SharedDictionaries_Gobal" });
        protected readonly string _tabLabelKey;

        /// <summary>
        /// Cache for TabLabel; it stays null until the first successful lookup.
        /// </summary>
        protected string _tabLabel;
        private bool _hasChanges;

        private AbstractConfigProfile _profile;
        private IEnumerable<ProfileConfigGroup> _configGroups;
        #endregion

        #region constructor
        public ModbusTcpSettingsViewModel(string tabId, string tabLabelKey, BlockAddress blockAddress)
        {
            InitChangeDetector();

            _tabId = tabId;
            _tabLabelKey = tabLabelKey;
            this._blockAddress = blockAddress;
        }


        private void InitChangeDetector()
        {
            // The detector reports its result through this delegate, so every change it sees goes
            // through the HasChanges setter and its notification.
            _changeDetector = new ChangeDetector<ModbusTcpSettingsViewModel>(this)
            {
                SetHasChanges = x => HasChanges = x
            };
            _changeDetector.Add(x => x.Enabled);
            _changeDetector.Add(x => x.Port);
            _changeDetector.Add(x => x.WhitelistActive);
            _changeDetector.Add(x => x.IP1);
            _changeDetector.Add(x => x.IP2);
            _changeDetector.Add(x => x.IP3);
            _changeDetector.Add(x => x.IP4);
            _changeDetector.Add(x => x.IP5);
            // Stores the current values as the baseline that later values are compared against.
            _changeDetector.SetOriginals();
        }

        #endregion

        #region IConfigViewModel

        /// <summary>
        /// The resource is looked up under _tabLabelKey. If the key is missing or its value is not
        /// a string, the cache stays null and the lookup is repeated on every read.
        /// </summary>
        public string TabLabel => _tabLabel ?? (_tabLabel = I18nResources[_tabLabelKey] as string);
        protected I18NResourceDictionary I18nResources => _i18nResources.Value;

        public bool HasChanges
        {
            get { return _hasChanges; }
            // Raises the notification even when the value does not change.
            set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Gets or sets the profile that own this instance
        /// </summary>
        public AbstractConfigProfile Profile
        {
            get
            {
                return _profile;
            }
            // Unsubscribes from the old profile before subscribing to the new one. This stops a
            // replaced profile from still sending events here and avoids a second handler when the
            // same profile is assigned twice.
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
                RaisePropertyChanged("Profile");
            }
        }

        /// <summary>
        /// Only a change of EditorDeviceContext is relayed, as a change of Profile, so bindings
        /// that go through Profile are evaluated again.
        /// </summary>
        private void ProfilePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "EditorDeviceContext")
                RaisePropertyChanged("Profile");
        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Built once on the first read and reused afterwards. Both patterns are anchored,
                // so each one matches only the whole group name.
                if (_configGroups == null)
                {
                    _configGroups = new List<ProfileConfigGroup>()
                    {
                        new WendyDavConfigGroup(this, "^ServiceSettings$", "^ServiceSettings_O$", "SyvaTec", _tabLabelKey)
                        {
                            UiOrder=2100, TabId = _tabId
                        }
                    };
                }
                return _configGroups;
            }
        }
        #endregion

        #region IResetCustomSetting

        /// <summary>
        /// This view model has no custom settings: both queries return false and both setters do
        /// nothing.
        /// </summary>
        public bool GetCustomSettings(string groupName)
        {
            return false;
        }

        public bool HasCustomSettings(string groupName)
        {
            return false;
        }

        public void ResetCustomSetting(string groupName)
        {
        }

        public void SetCustomSettings(string groupName, bool value)
        {
        }
        #endregion

        #region service block
        /// <summary>
        /// The attributes give the label and tooltip resource keys, the group that ConfigGroups
        /// presents, and the sort position.
        /// </summary>
        [DisplayName("lblConfigServiceEnabled")]
        [Description("ttConfigServiceEnabled")]
        [Group("ServiceSettings")]
        [Order(10)]
        public bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                RaisePropertyChanged(nameof(Enabled));
            }
        }
        private bool _enabled;

        /// <summary>
        /// The validator allows 1 to 65535, so it rejects the value 0 that a ushort could otherwise
        /// hold.
        /// </summary>
        [DisplayName("lblConfigPort")]
        [Description("ttConfigPort")]
        [Group("ServiceSettings")]
        [Order(20)]
        [RangeValidator(Min = "1", Max = "65535")]
        [Active("!Enabled")]
        public ushort Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
                RaisePropertyChanged("Port");
            }
        }
        /// <summary>
        /// Default used until ReadFromContainer loads the stored port.
        /// </summary>
        private ushort _port = 502;

        [DisplayName("lblUseIpWhiteList")]
        [Description("ttUseIpWhiteList")]
        [Group("ServiceSettings")]
        [Active("!Enabled")]
        [Order(40)]
        public bool WhitelistActive
        {
            get
            {
                return _whitelistActive;
            }
            set
            {
                _whitelistActive = value;
                RaisePropertyChanged("WhitelistActive");
            }
        }
        private bool _whitelistActive;

        /// <summary>
        /// Returns the strings "true" or "false" rather than a bool; the Active attributes on IP1
        /// to IP5 refer to it by name. For example, Enabled true with WhitelistActive false gives
        /// "false".
        /// </summary>
        public string WhiteListEnabledAndActive()
        {
            if (!Enabled || !WhitelistActive)
            {
                return "false";
            }
            return "true";
        }

        [DisplayName("lblIpAddress1")]
        [Description("ttIpAddress1")]
        [Group("ServiceSettings")]
        [Order(50)]
        [Active("!WhiteListEnabledAndActive")]
        public string IP1
        {
            get
            {
                return _ip1;
            }
            set
            {
                _ip1 = value;
                RaisePropertyChanged("IP1");
            }
        }
        private string _ip1 = "0.0.0.0";

        [DisplayName("lblIpAddress2")]
        [Description("ttIpAddress2")]
        [Group("ServiceSettings")]
        [Order(60)]
        [Active("!WhiteListEnabledAndActive")]
        public string IP2
        {
            get
            {
                return _ip2;
            }
            set
            {
                _ip2 = value;
                RaisePropertyChanged("IP2");
            }
        }
        private string _ip2 = "0.0.0.0";

        [DisplayName("lblIpAddress3")]
        [Description("ttIpAddress3")]
        [Group("ServiceSettings")]
        [Order(70)]
        [Active("!WhiteListEnabledAndActive")]
        public string IP3
        {
            get
            {
                return _ip3;
            }
            set
            {
                _ip3 = value;
                RaisePropertyChanged("IP3");
            }
        }
        private string _ip3 = "0.0.0.0";

        [DisplayName("lblIpAddress4")]
        [Description("ttIpAddress4")]
        [Group("ServiceSettings")]
        [Order(80)]
        [Active("!WhiteListEnabledAndActive")]
        public string IP4
        {
            get
            {
                return _ip4;
            }
            set
            {
                _ip4 = value;
                RaisePropertyChanged("IP4");
            }
        }
        private string _ip4 = "0.0.0.0";

        [DisplayName("lblIpAddress5")]
        [Description("ttIpAddress5")]
        [Group("ServiceSettings")]
        [Order(90)]
        [Active("!WhiteListEnabledAndActive")]
        public string IP5
        {
            get
            {
                return _ip5;
            }
            set
            {
                _ip5 = value;
                RaisePropertyChanged("IP5");
            }
        }
        private string _ip5 = "0.0.0.0";


        /// <summary>
        /// Returns null when there is nothing to report. Otherwise it returns one result with the
        /// invalid-format message that collects the failing properties.
        /// </summary>
        [CrossCheckMethod()]
        public CheckResult CheckIpAddresses()
        {
            // If the service or the whitelist is off, the addresses are not checked at all.
            if (Enabled && WhitelistActive)
            {
                CheckResult res = new CheckResult()
                {
                    Message = I18nResources["msgInvalidIPFormat"] as string,
                };

                IPHelper.CheckPropIP(this, () => IP1, res);
                IPHelper.CheckPropIP(this, () => IP2, res);
                IPHelper.CheckPropIP(this, () => IP3, res);
                IPHelper.CheckPropIP(this, () => IP4, res);
                IPHelper.CheckPropIP(this, () => IP5, res);

                // An empty PropertyInfos after the five checks means every address passed, so null
                // is returned instead of an empty result.
                if (res.PropertyInfos.Count == 0)
                {
                    res = null;
                }
                return res;
            }

            return null;
        }

       
        #endregion

        #region ILogable

        /// <summary>
        /// Each byte flag becomes true only when it equals 1; any other value reads as false.
        /// Setting the properties fires the watched notifications, and SetOriginals runs last so
        /// that the loaded values become the new baseline.
        /// </summary>
        public void ReadFromContainer(AtgContainer container)
        {
            NetworkServiceCfg block = container.GetBlock<NetworkServiceCfg>(_blockAddress);

            Enabled = block._Enabled == 1 ? true : false;
            Port = block._Port;
            WhitelistActive = block._WhiteListActiv == 1 ? true : false;
            IP1 = IPHelper.ParseIpToString(block._WhiteList[0]);
            IP2 = IPHelper.ParseIpToString(block._WhiteList[1]);
            IP3 = IPHelper.ParseIpToString(block._WhiteList[2]);
            IP4 = IPHelper.ParseIpToString(block._WhiteList[3]);
            IP5 = IPHelper.ParseIpToString(block._WhiteList[4]);

            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Writes true as 1 and false as 0, and writes IP1 to IP5 into whitelist entries 0 to 4.
        /// The change baseline is not reset here.
        /// </summary>
        public void WriteToContainer(AtgContainer container)
        {
            NetworkServiceCfg block = container.GetBlock<NetworkServiceCfg>(_blockAddress);

            block._Enabled = (byte)(Enabled == true ? 1 : 0);
            block._Port = Port;
            block._WhiteListActiv = (byte)(WhitelistActive == true ? 1 : 0);
            block._WhiteList[0] = IPHelper.ParseIpToUint(IP1);
            block._WhiteList[1] = IPHelper.ParseIpToUint(IP2);
            block._WhiteList[2] = IPHelper.ParseIpToUint(IP3);
            block._WhiteList[3] = IPHelper.ParseIpToUint(IP4);
            block._WhiteList[4] = IPHelper.ParseIpToUint(IP5);
        }


        #endregion

        #region log

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
    }
}
