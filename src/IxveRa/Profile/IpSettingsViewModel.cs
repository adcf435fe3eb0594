/*
 * Keeps the primary and secondary IP address, subnet mask and gateway of one IPConfig block as
 * editable strings, and moves them to and from an AtgContainer as unsigned integers through
 * IPHelper. A ChangeDetector watches the six values and reports its state through HasChanges. Its
 * baseline is taken at construction and again after each read from a container. ConfigGroups
 * exposes one lazily built group for the properties tagged "IpSettings". The methods marked
 * CrossCheckMethod return null when their rule holds, or else a CheckResult listing the offending
 * properties with a localized message.
 */
using DravaRia.AtgCommunication;
using DravaRia.Profile;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using DeviceUtilityConfigureModule.Helper;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using WendyBaseInterface.WendyProfile;
using WendyProfilModule.Groups;

namespace IxveRa.Profile
{
    /// <summary>
    /// Contains profile data of Wendy ComCard.
    /// </summary>
    [I18NAttribute("IxveRa")]
    public class IpSettingsViewModel : BindableBase, IResetCustomSetting, IConfigViewModel
    {
        /// <summary>
        /// Created by the constructor; ReadFromContainer calls SetOriginals on it, so it must exist
        /// before any read.
        /// </summary>
        protected ChangeDetector<IpSettingsViewModel> _changeDetector;
        /// <summary>
        /// Passed to the config group as its tab label key.
        /// </summary>
        protected readonly string _tabLabelKey;
        /// <summary>
        /// Selects which IPConfig block of the container both WriteToContainer and
        /// ReadFromContainer use.
        /// </summary>
        protected readonly BlockAddress _blockAddress;

        /// <summary>
        /// Lazy, so the shared dictionary is only built when a cross-check first looks up a
        /// message.
        /// </summary>
        private readonly Lazy<CommonUIInterfaces.I18n.I18NResourceDictionary> _i18nResources
            = new Lazy<CommonUIInterfaces.I18n.I18NResourceDictionary>(() => new CommonUIInterfaces.I18n.I18NResourceDictionary() { ModuleId = "SharedDictionaries_Gobal" });
        // UI Settings
        private bool _hasChanges;
        /// <summary>
        /// Built on the first read of ConfigGroups and returned unchanged afterwards.
        /// </summary>
        private IEnumerable<ProfileConfigGroup> _configGroups;

        // Profile setting
        protected const string _enabledPropertyRef = "!" + nameof(Enabled);
        /// <summary>
        /// The two IP addresses get no initializer here; the constructor fills them from its
        /// optional parameters.
        /// </summary>
        private string _primaryIpAddr;
        /// <summary>
        /// These subnet and gateway defaults stay in place until ReadFromContainer overwrites them.
        /// </summary>
        private string _primarySubnetmask = "255.255.255.0";
        private string _primaryGateway = "192.168.1.1";
        private string _secondaryIpAddr;
        private string _secondarySubnetmask = "255.255.255.0";
        private string _secondaryGateway = "192.168.1.1";

        protected CommonUIInterfaces.I18n.I18NResourceDictionary I18nResources { get { return _i18nResources.Value; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="IpSettingsViewModel"/> class.
        /// </summary>
        public IpSettingsViewModel(string tabLabelKey, BlockAddress blockAddress
            , string defaultPrimaryIpAddr = "192.168.1.100"
            , string defaultSecondaryIpAddr = "192.168.1.101")
        {
            _tabLabelKey = tabLabelKey;
            _blockAddress = blockAddress;

            // Set before InitChangeDetector so that the defaults become the baseline and do not
            // count as changes.
            this.PrimaryIpAddr = defaultPrimaryIpAddr;
            this.SecondaryIpAddr = defaultSecondaryIpAddr;              
            InitChangeDetector();
        }

        private void InitChangeDetector()
        {
            // The callback routes the detector's state to HasChanges, whose setter raises
            // PropertyChanged for the UI.
            _changeDetector = new ChangeDetector<IpSettingsViewModel>(this) { SetHasChanges = s => { HasChanges = s; } };
            _changeDetector.Add(x => x.PrimaryGateway);
            _changeDetector.Add(x => x.PrimaryIpAddr);
            _changeDetector.Add(x => x.PrimarySubnetmask);
            _changeDetector.Add(x => x.SecondaryGateway);
            _changeDetector.Add(x => x.SecondaryIpAddr);
            _changeDetector.Add(x => x.SecondarySubnetmask);
            // Takes the current six values as the baseline that later edits are compared against.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Gets or sets a value indicating whether changes have been made.
        /// </summary>
        public bool HasChanges
        {
            get { return _hasChanges; }
            set {
                _hasChanges = value;
                this.RaisePropertyChanged(nameof(HasChanges)); } }

        /// <inheritdoc />
        public virtual void WriteToContainer(AtgContainer container)
        {
            // Ip Settings
            var blockWrite = container.GetBlock<IPConfig>(_blockAddress);
            // Each dotted string is converted by IPHelper.ParseIpToUint; no validation happens
            // here, as that is left to the cross-check methods.
            blockWrite._ipAddrPrimaryMaster = IPHelper.ParseIpToUint(this.PrimaryIpAddr);
            blockWrite._subnetmaskPrimaryMaster = IPHelper.ParseIpToUint(this.PrimarySubnetmask);
            blockWrite._gatewayPrimaryMaster = IPHelper.ParseIpToUint(this.PrimaryGateway);
            blockWrite._ipAddrSecondaryMaster = IPHelper.ParseIpToUint(this.SecondaryIpAddr);
            blockWrite._subnetmaskSecondaryMaster = IPHelper.ParseIpToUint(this.SecondarySubnetmask);
            blockWrite._gatewaySecondaryMaster = IPHelper.ParseIpToUint(this.SecondaryGateway);
        }

        /// <inheritdoc />
        public virtual void ReadFromContainer(AtgContainer container)
        {
            // Ip Settings
            var blockRead = container.GetBlock<IPConfig>(_blockAddress);
            // Each value is converted back to a string by IPHelper.ParseIpToString; every setter
            // raises PropertyChanged.
            this.PrimaryIpAddr = IPHelper.ParseIpToString(blockRead._ipAddrPrimaryMaster);
            this.PrimarySubnetmask = IPHelper.ParseIpToString(blockRead._subnetmaskPrimaryMaster);
            this.PrimaryGateway = IPHelper.ParseIpToString(blockRead._gatewayPrimaryMaster);
            this.SecondaryIpAddr = IPHelper.ParseIpToString(blockRead._ipAddrSecondaryMaster);
            this.SecondarySubnetmask = IPHelper.ParseIpToString(blockRead._subnetmaskSecondaryMaster);
            this.SecondaryGateway = IPHelper.ParseIpToString(blockRead._gatewaySecondaryMaster);
            // Re-baselines after all six assignments, so values just loaded from the device are
            // not reported as user changes.
            _changeDetector.SetOriginals();
        }

        /// <inheritdoc/>
        public virtual IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                if (this._configGroups == null)
                {
                    // The pattern ^IpSettings$ matches the Group attribute name that every IP
                    // property carries.
                    _configGroups = new List<ProfileConfigGroup>(new[]
                    {
                        new WendyDavConfigGroup(this, "^IpSettings$", "^IpSettings_O$", "IxveRa", _tabLabelKey, OverviewColumn.Input, ChannelEnum.NoChannel, GroupType.Undefined)
                        {
                            UiOrder = 100,
                        },
                    });
                }
                return this._configGroups;
            }
        }

        /// <summary>
        /// IP setting is disabled.
        /// </summary>
        public virtual bool Enabled
        {
            // Always true and the setter ignores input, so the !Enabled early returns in the
            // cross-checks never fire in this class; overriding it in a subclass would switch them
            // on.
            get => true;
            set { }
        }

        #region IP Settings

        /// <summary>
        /// Each property's DisplayName and Description hold resource keys, Active links the field
        /// to Enabled, and Order 10 through 60 sets the display sequence.
        /// </summary>
        [DisplayName("lblPrimaryIpAddr"), Description("ttPrimaryIpAddr")]
        [Group("IpSettings"), Active(_enabledPropertyRef), Order(10)]
        public virtual string PrimaryIpAddr { get => _primaryIpAddr; set { _primaryIpAddr = value; RaisePropertyChanged(nameof(PrimaryIpAddr)); } }

        [DisplayName("lblPrimarySubnetmask"), Description("ttPrimarySubnetmask")]
        [Group("IpSettings"), Active(_enabledPropertyRef), Order(20)]
        public virtual string PrimarySubnetmask { get => _primarySubnetmask; set { _primarySubnetmask = value; RaisePropertyChanged(nameof(PrimarySubnetmask)); } }

        [DisplayName("lblPrimaryGateway"), Description("ttPrimaryGateway")]
        [Group("IpSettings"), Active(_enabledPropertyRef), Order(30)]
        public virtual string PrimaryGateway { get => _primaryGateway; set { _primaryGateway = value; RaisePropertyChanged(nameof(PrimaryGateway)); } }
        [DisplayName("lblSecondaryIpAddr"), Description("ttSecondaryIpAddr")]
        [Group("IpSettings"), Active(_enabledPropertyRef), Order(40)]
        public virtual string SecondaryIpAddr { get => _secondaryIpAddr; set { _secondaryIpAddr = value; RaisePropertyChanged(nameof(SecondaryIpAddr)); } }

        [DisplayName("lblSecondarySubnetmask"), Description("ttSecondarySubnetmask")]
        [Group("IpSettings"), Active(_enabledPropertyRef), Order(50)]
        public virtual string SecondarySubnetmask { get => _secondarySubnetmask; set { _secondarySubnetmask = value; RaisePropertyChanged(nameof(SecondarySubnetmask)); } }

        [DisplayName("lblSecondaryGateway"), Description("ttSecondaryGateway")]
        [Group("IpSettings"), Active(_enabledPropertyRef), Order(60)]
        public virtual string SecondaryGateway { get => _secondaryGateway; set { _secondaryGateway = value; RaisePropertyChanged(nameof(SecondaryGateway)); } }


        #endregion

        #region Cross checks

        /// <summary>
        /// Checks both expressions' formats first, and on any failure returns only the format
        /// message. If both are well formed, it compares the two strings by value and flags both
        /// properties when they match; otherwise null means the pair passes.
        /// </summary>
        CheckResult CheckAddress(Expression<Func<string>> ipAddrExp, Expression<Func<string>> gatewayExp)
        {
            if (!this.Enabled)
            {
                return null;
            }

            CheckResult checkResult = new CheckResult();
            IPHelper.CheckPropIP(this, ipAddrExp, checkResult);
            IPHelper.CheckPropIP(this, gatewayExp, checkResult);

            // A non-empty list means CheckPropIP recorded at least one badly formatted property.
            if (checkResult.PropertyInfos.Count != 0)
            {
                checkResult.Message = I18nResources["msgInvalidIPFormat"] as string;
                return checkResult;
            }

            // Reflection on the expressions yields the PropertyInfo objects to report and the
            // current values to compare.
            PropertyInfo ipAddrInfo = PropertyHelper.GetProperty(ipAddrExp);
            PropertyInfo gatewayInfo = PropertyHelper.GetProperty(gatewayExp);
            object ipAddrValue = ipAddrInfo.GetValue(this);
            object gatewayValue = gatewayInfo.GetValue(this);

            // Check for equal gateway and ip address
            if (ipAddrValue.Equals(gatewayValue))
            {
                checkResult.PropertyInfos.Add(ipAddrInfo);
                checkResult.PropertyInfos.Add(gatewayInfo);
                checkResult.Message = I18nResources["lblIpAndGatewayAreEqual"] as string;
                return checkResult;
            }
            else
            {
                return null;
            }
        }

        [CrossCheckMethod]
        public CheckResult CheckPrimaryIpAddrs()
        {
            return CheckAddress(() => this.PrimaryIpAddr, () => this.PrimaryGateway);
        }

        [CrossCheckMethod]
        public CheckResult CheckSecondaryIpAddrs()
        {
            return CheckAddress(() => this.SecondaryIpAddr, () => this.SecondaryGateway);
        }

        [CrossCheckMethod]
        public CheckResult CheckSubnetmask()
        {
            if (!this.Enabled)
            {
                return null;
            }
            // The message is preset and discarded below if neither mask is flagged.
            CheckResult checkResult = new CheckResult()
            {
                Message = I18nResources["msgInvalidSubnetFormat"] as string,
            };

            // Both masks report into the same result, so one CheckResult can name both properties.
            IPHelper.CheckPropSubnet(this, () => this.PrimarySubnetmask, checkResult);
            IPHelper.CheckPropSubnet(this, () => this.SecondarySubnetmask, checkResult);
            // An empty list is turned into null, which is how every check here signals success.
            if (checkResult.PropertyInfos.Count == 0)
            {
                checkResult = null;
            }
            return checkResult;
        }

        [CrossCheckMethod]
        public CheckResult CheckGatewayLogic()
        {
            if (!this.Enabled)
            {
                return null;
            }
            CheckResult checkResult = new CheckResult()
            {
                Message = I18nResources["lblGatewayAddrNotInLogicalNetwork"] as string,
            };

            // Each network is checked as address, mask and gateway together, and both report into
            // one shared result.
            IPHelper.CheckPropGatewayLogic(this, () => this.PrimaryIpAddr, () => this.PrimarySubnetmask, () => this.PrimaryGateway, checkResult);
            IPHelper.CheckPropGatewayLogic(this, () => this.SecondaryIpAddr, () => this.SecondarySubnetmask, () => this.SecondaryGateway, checkResult);
            if (checkResult.PropertyInfos.Count == 0)
            {
                checkResult = null;
            }
            return checkResult;
        }


        #endregion

        #region IResetCustomSetting implementation

        /// <inheritdoc/>
        public void ResetCustomSetting(string groupName)
        {
        }

        /// <inheritdoc/>
        public bool HasCustomSettings(string groupName)
        {
            // No custom settings exist for these groups; the reset and set methods do nothing to
            // match.
            return false;
        }

        /// <inheritdoc/>
        public bool GetCustomSettings(string groupName)
        {
            return false;
        }

        /// <inheritdoc/>
        public void SetCustomSettings(string groupName, bool value)
        {
        }

        #endregion        
    }
}
