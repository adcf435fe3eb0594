/*
 * Edits one LAN's IP configuration block. ReadFromContainer copies the ComCardProIPConfig block at
 * _blockAddress into an Enabled flag and six dotted-string address properties, and
 * WriteToContainer converts them back. Attributes on each property place it in the General,
 * Primary or Secondary group, and three lazily created value lists each show one group by
 * filtering on that name. Those lists and any sub profile groups report CheckLevel changes to
 * AggregateChecks, which writes the worst level onto the single config group built by
 * ConfigGroups. A weak handler on the parent profile rebuilds the two card headers whenever its
 * device context changes.
 */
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
using System.Windows;
using WendyBaseInterface;
using IxveRa.Profile;
using WendyProfilModule.Groups;
using static PelraVia.GeneratedCode.ComCardProIPConfig;

namespace RalveZo.Profile.Groups
{
    [I18N(RalveZoResources.Namespace)]
    public class TelterenIpSettingsViewModel : IpSettingsViewModel
    {
        /// <summary>
        /// Watches the seven properties registered in InitChangeDetector and pushes its result into
        /// HasChanges through the SetHasChanges callback.
        /// </summary>
        protected ChangeDetector<TelterenIpSettingsViewModel> _changeDetector;
        private string _tabLabel;
        /// <summary>
        /// Each group name is used twice: as a Group attribute value and, wrapped in ^ and $, as
        /// the filter pattern for the value lists and report sections. Renaming one here updates
        /// both uses together.
        /// </summary>
        private const string _generalGroupName = "General";
        private const string _primaryGroupName = "Primary";
        private const string _secondaryGroupName = "Secondary";

        /// <summary>
        /// lanNumber drives report ordering and forceEnabled pins Enabled to true.
        /// getSubProfileConfigGroups is stored without being invoked until GetSubConfigGroups first
        /// needs it.
        /// </summary>
        public TelterenIpSettingsViewModel(
            int lanNumber,
            string tabLabelKey,
            string enabledTooltip,
            BlockAddress blockAddress,
            bool forceEnabled,
            string defaultPrimaryIpAddr,
            string defaultSecondaryIpAddr,
            Func<IEnumerable<ProfileConfigGroup>> getSubProfileConfigGroups,
            TelterenComCardProProfile parentProfile
            )
            : base(tabLabelKey, blockAddress, defaultPrimaryIpAddr, defaultSecondaryIpAddr)
        {
            LanNumber = lanNumber;
            EnabledTooltip = enabledTooltip;
            ForceEnabled = forceEnabled;
            GetSubProfileConfigGroups = getSubProfileConfigGroups;
            // The handler goes through the weak event manager, so the parent profile does not keep
            // this view model alive. It fires only for EditorDeviceContext changes, so both card
            // headers stay null until the first such change.
            PropertyChangedEventManager.AddHandler(parentProfile, EditorDeviceContext_Changed, nameof(parentProfile.EditorDeviceContext));
            // Runs last, so the detector's first SetOriginals sees the field initializers and the
            // values set above.
            InitChangeDetector();
        }

        private void InitChangeDetector()
        {
            // Each Add names a property to watch. A property left out of this list can change
            // without affecting HasChanges.
            _changeDetector = new ChangeDetector<TelterenIpSettingsViewModel>(this) { SetHasChanges = x => HasChanges = x };
            _changeDetector.Add(x => x.Enabled);
            _changeDetector.Add(x => x.PrimaryIpAddr);
            _changeDetector.Add(x => x.PrimaryGateway);
            _changeDetector.Add(x => x.PrimarySubnetmask);
            _changeDetector.Add(x => x.SecondaryIpAddr);
            _changeDetector.Add(x => x.SecondaryGateway);
            _changeDetector.Add(x => x.SecondarySubnetmask);
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Loads the block into the properties, and each setter raises PropertyChanged along the
        /// way. SetOriginals is called again only after every assignment has run, matching the call
        /// made at construction.
        /// </summary>
        public override void ReadFromContainer(AtgContainer container)
        {
            ComCardProIPConfig block = container.GetBlock<ComCardProIPConfig>(_blockAddress);
            // Only a stored value of 1 counts as enabled; 0, 2 or any other byte reads as false.
            // ForceEnabled can still make the getter return true.
            Enabled = block.Enabled == 1;
            PrimaryIpAddr = IPHelper.ParseIpToString(block.Ipaddrprimarymaster);
            PrimarySubnetmask = IPHelper.ParseIpToString(block.Subnetmaskprimarymaster);
            PrimaryGateway = IPHelper.ParseIpToString(block.Gatewayprimarymaster);
            SecondaryIpAddr = IPHelper.ParseIpToString(block.Ipaddrsecondarymaster);
            SecondarySubnetmask = IPHelper.ParseIpToString(block.Subnetmasksecondarymaster);
            SecondaryGateway = IPHelper.ParseIpToString(block.Gatewaysecondarymaster);
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Writes into the block instance fetched by address. Unlike ReadFromContainer, it leaves
        /// the change detector untouched.
        /// </summary>
        public override void WriteToContainer(AtgContainer container)
        {
            ComCardProIPConfig block = container.GetBlock<ComCardProIPConfig>(_blockAddress);
            // Reads the Enabled getter, so a forced instance writes 1 even when the stored flag is
            // false.
            block.Enabled = (byte)(Enabled ? 1 : 0);
            block.Ipaddrprimarymaster = IPHelper.ParseIpToUint(PrimaryIpAddr);
            block.Subnetmaskprimarymaster = IPHelper.ParseIpToUint(PrimarySubnetmask);
            block.Gatewayprimarymaster = IPHelper.ParseIpToUint(PrimaryGateway);
            block.Ipaddrsecondarymaster = IPHelper.ParseIpToUint(SecondaryIpAddr);
            block.Subnetmasksecondarymaster = IPHelper.ParseIpToUint(SecondarySubnetmask);
            block.Gatewaysecondarymaster = IPHelper.ParseIpToUint(SecondaryGateway);
        }

        /// <summary>
        /// The label is looked up once and cached. If the lookup yields null or a non-string, the
        /// ?? repeats the lookup on every later read.
        /// </summary>
        public string TabLabel => _tabLabel ?? (_tabLabel = (I18nResources[_tabLabelKey] as string));

        /// <summary>
        /// Also sets report ordering, because GetReportItems multiplies it by 100.
        /// </summary>
        public int LanNumber { get; }

        /// <summary>
        /// When true, Enabled always reads true and EnabledActive reads false.
        /// </summary>
        private bool ForceEnabled { get; }

        #region commands

        /// <summary>
        /// Returns whether the Enabled checkbox is active (can be toggled by the user)
        /// </summary>
        public bool EnabledActive => !ForceEnabled;

        public string EnabledTooltip { get; }

        #endregion commands

        #region properties

        [DisplayName(nameof(RalveZoResources.lblConfigServiceEnabled))]
        [Description("!EnabledTooltip")]
        [Group(_generalGroupName)]
        [Active("!EnabledActive")]
        [Order(5)]
        public override bool Enabled
        {
            // ForceEnabled overrides the stored flag: with ForceEnabled true and _enabled false,
            // the getter still returns true.
            get => _enabled || ForceEnabled;
            set
            {
                // Compares the stored flag, not the getter. Under ForceEnabled, setting true over
                // a stored false still raises PropertyChanged although the visible value stays
                // true.
                if (_enabled != value)
                {
                    _enabled = value;
                    RaisePropertyChanged(nameof(Enabled));
                }
            }
        }
        private bool _enabled;

        [DisplayName(nameof(RalveZoResources.lblIpAddress))]
        [Description(nameof(RalveZoResources.lblIpAddress))]
        [Group(_primaryGroupName)]
        [Active("!Enabled")]
        [Order(10)]
        public override string PrimaryIpAddr
        {
            get => _primaryIpAddr;
            // Like the other five address setters, this raises PropertyChanged on every
            // assignment, even when the value is unchanged.
            set
            {
                _primaryIpAddr = value;
                RaisePropertyChanged(nameof(PrimaryIpAddr));
            }
        }
        /// <summary>
        /// Has no initializer, so it stays null until assigned, while the mask and gateway fields
        /// start with literal strings.
        /// </summary>
        private string _primaryIpAddr;

        [DisplayName(nameof(RalveZoResources.lblSubnetMask))]
        [Description(nameof(RalveZoResources.lblSubnetMask))]
        [Group(_primaryGroupName)]
        [Active("!Enabled")]
        [Order(20)]
        public override string PrimarySubnetmask
        {
            get => _primarySubnetmask;
            set
            {
                _primarySubnetmask = value;
                RaisePropertyChanged(nameof(PrimarySubnetmask));
            }
        }
        /// <summary>
        /// Literal starting value, replaced by whatever the block holds once ReadFromContainer
        /// runs.
        /// </summary>
        private string _primarySubnetmask = "255.255.255.0";

        [DisplayName(nameof(RalveZoResources.lblGateway))]
        [Description(nameof(RalveZoResources.lblGateway))]
        [Group(_primaryGroupName)]
        [Active("!Enabled")]
        [Order(30)]
        public override string PrimaryGateway
        {
            get => _primaryGateway;
            set
            {
                _primaryGateway = value;
                RaisePropertyChanged(nameof(PrimaryGateway));
            }
        }
        private string _primaryGateway = "192.168.1.1";

        [DisplayName(nameof(RalveZoResources.lblIpAddress))]
        [Description(nameof(RalveZoResources.lblIpAddress))]
        [Group(_secondaryGroupName)]
        [Active("!Enabled")]
        [Order(40)]
        public override string SecondaryIpAddr
        {
            get => _secondaryIpAddr;
            set
            {
                _secondaryIpAddr = value;
                RaisePropertyChanged(nameof(SecondaryIpAddr));
            }
        }
        private string _secondaryIpAddr;

        [DisplayName(nameof(RalveZoResources.lblSubnetMask))]
        [Description(nameof(RalveZoResources.lblSubnetMask))]
        [Group(_secondaryGroupName)]
        [Active("!Enabled")]
        [Order(50)]
        public override string SecondarySubnetmask
        {
            get => _secondarySubnetmask;
            set
            {
                _secondarySubnetmask = value;
                RaisePropertyChanged(nameof(SecondarySubnetmask));
            }
        }
        private string _secondarySubnetmask = "255.255.255.0";

        [DisplayName(nameof(RalveZoResources.lblGateway))]
        [Description(nameof(RalveZoResources.lblGateway))]
        [Group(_secondaryGroupName)]
        [Active("!Enabled")]
        [Order(60)]
        public override string SecondaryGateway
        {
            get => _secondaryGateway;
            set
            {
                _secondaryGateway = value;
                RaisePropertyChanged(nameof(SecondaryGateway));
            }
        }
        private string _secondaryGateway = "192.168.1.1";

        /// <summary>
        /// Combines the three value lists' CheckLevel values into the config group's level via
        /// CheckResult.GetWorst. A change in a sub profile group also lands here, and the level is
        /// recomputed from these same three lists.
        /// </summary>
        private void AggregateChecks()
        {
            // Reading the three properties builds any list not yet created, which also attaches
            // its handler.
            List<CheckLevel> checkLevels = new List<CheckLevel>
            {
                GeneralIpSettings.CheckLevel,
                PrimaryCardIpSettings.CheckLevel,
                SecondaryCardIpSettings.CheckLevel
            };

            // _configGroup is assigned only in the ConfigGroups getter, so that getter has to have
            // run before any check change reaches this line.
            _configGroup.CheckLevel = CheckResult.GetWorst(checkLevels);
        }

        public IValueListViewModel GeneralIpSettings
        {
            get
            {
                // Built on first read only. The instance comes from the service locator, so the
                // three properties hold separate lists only if the locator returns a new instance
                // per request.
                if (_generalIpSettings == null)
                {
                    _generalIpSettings = ServiceLocator.Current.GetInstance<IValueListViewModel>();
                    // The handler is attached before Groupfilter and Model are set, so CheckLevel
                    // changes raised by those assignments already reach AggregateChecks.
                    PropertyChangedEventManager.AddHandler(_generalIpSettings, (e, s) => AggregateChecks(), nameof(_generalIpSettings.CheckLevel));
                    // The anchors make the filter match only the exact name, for example "General"
                    // and not a longer name that contains it.
                    _generalIpSettings.Groupfilter = $"^{_generalGroupName}$";
                    _generalIpSettings.Model = this;
                }
                return _generalIpSettings;
            }
        }

        private IValueListViewModel _generalIpSettings;

        public IValueListViewModel PrimaryCardIpSettings
        {
            get
            {
                if (_primaryCardIpSettings == null)
                {
                    _primaryCardIpSettings = ServiceLocator.Current.GetInstance<IValueListViewModel>();
                    // Same pattern as GeneralIpSettings, with the filter anchored to the Primary
                    // group.
                    PropertyChangedEventManager.AddHandler(_primaryCardIpSettings, (e, s) => AggregateChecks(), nameof(_primaryCardIpSettings.CheckLevel));
                    _primaryCardIpSettings.Groupfilter = $"^{_primaryGroupName}$";
                    _primaryCardIpSettings.Model = this;
                }
                return _primaryCardIpSettings;
            }
        }

        private IValueListViewModel _primaryCardIpSettings;

        public IValueListViewModel SecondaryCardIpSettings
        {
            get
            {
                if (_secondaryCardIpSettings == null)
                {
                    _secondaryCardIpSettings = ServiceLocator.Current.GetInstance<IValueListViewModel>();
                    // Same pattern again, with the filter anchored to the Secondary group.
                    PropertyChangedEventManager.AddHandler(_secondaryCardIpSettings, (e, s) => AggregateChecks(), nameof(_secondaryCardIpSettings.CheckLevel));
                    _secondaryCardIpSettings.Groupfilter = $"^{_secondaryGroupName}$";
                    _secondaryCardIpSettings.Model = this;
                }
                return _secondaryCardIpSettings;
            }
        }

        private IValueListViewModel _secondaryCardIpSettings;

        #endregion properties

        #region ProfileConfigGroups

        private I18nProfileConfigGroup _configGroup;
        private IEnumerable<ProfileConfigGroup> _configGroups;

        public override IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // The group list is built once and cached, and building it is what assigns
                // _configGroup for AggregateChecks.
                if (_configGroups == null)
                {
                    // The view factory creates a new TelterenIpSettingsView bound to the object it
                    // receives. GetReportItems and GetSubConfigGroups are passed as callbacks and
                    // are not invoked here.
                    _configGroup = new I18nProfileConfigGroup(RalveZoResources.Namespace, _tabLabelKey, x => new TelterenIpSettingsView() { DataContext = x }, this, new WendyGroupSummary(), GetReportItems, GetSubConfigGroups)
                    {
                        UiOrder = 100,
                    };
                    _configGroups = new List<ProfileConfigGroup>
                    {
                        _configGroup,
                    };
                }
                return _configGroups;
            }
        }

        /// <summary>
        /// Builds three report sections ordered from LanNumber. For LanNumber 2, groupOrder is 200
        /// and the Enabled line sits in section 200 with PropsOrder 99. The primary and secondary
        /// sections then use 210 and 220.
        /// </summary>
        private List<ReportItem> GetReportItems(int hierarchy)
        {
            List<ReportItem> items = new List<ReportItem>();

            string group;
            string groupKey = _tabLabelKey;
            int groupOrder = LanNumber * 100;

            group = TabLabel;

            items.Add(new ReportItem
            {
                Group = group,
                GroupKey = groupKey,
                GroupHierarchie = hierarchy,
                GroupOrder = groupOrder,
                PropsOrder = 99,
                Description = I18nResources[nameof(RalveZoResources.lblEnabled)] as string,
                StringValue = (Enabled ? I18nResources[nameof(RalveZoResources.lblYes)] : I18nResources[nameof(RalveZoResources.lblNo)]) as string
            });

            // The section key and title are the tab label joined to the card label, as in "<tab> -
            // <primary card text>". The anchored pattern passed along selects the Primary group,
            // as in the value lists.
            string primaryCardIpSettingsKey = $"{TabLabel} - {I18nResources[nameof(RalveZoResources.lblPrimaryCpCard)]}";
            items.AddRange(ReportItemCreator.GetReportItemList(this, primaryCardIpSettingsKey, $"^{_primaryGroupName}$", primaryCardIpSettingsKey, groupOrder + 10));

            string secondaryCardIpSettingsKey = $"{TabLabel} - {I18nResources[nameof(RalveZoResources.lblSecondaryCpCard)]}";
            items.AddRange(ReportItemCreator.GetReportItemList(this, secondaryCardIpSettingsKey, $"^{_secondaryGroupName}$", secondaryCardIpSettingsKey, groupOrder + 20));

            return items;
        }

        #endregion ProfileConfigGroups

        private Func<IEnumerable<ProfileConfigGroup>> GetSubProfileConfigGroups { get; }
        /// <summary>
        /// Cache for GetSubConfigGroups. Null means the groups were not fetched yet or the delegate
        /// yielded nothing.
        /// </summary>
        private IEnumerable<ProfileConfigGroup> _subProfileConfigGroups;

        /// <summary>
        /// Invokes the supplied delegate and caches a non-null result, attaching a weak CheckLevel
        /// handler to each returned group at that point. A missing delegate or a null result
        /// returns null, and the delegate is tried again on the next call.
        /// </summary>
        private IEnumerable<ProfileConfigGroup> GetSubConfigGroups()
        {
            if (_subProfileConfigGroups == null)
            {
                _subProfileConfigGroups = GetSubProfileConfigGroups?.Invoke();
                if (_subProfileConfigGroups != null)
                {
                    // Handlers are added only while filling the cache, so later calls do not
                    // register them twice.
                    foreach (ProfileConfigGroup configGroup in _subProfileConfigGroups)
                    {
                        PropertyChangedEventManager.AddHandler(configGroup, (sender, args) => AggregateChecks(), nameof(configGroup.CheckLevel));
                    }
                }
            }
            return _subProfileConfigGroups;
        }

        /// <summary>
        /// Rebuilds both card headers from the parent profile's device context. In each format
        /// call, the first argument is the fixed 1 and the second is the slot number.
        /// </summary>
        private void EditorDeviceContext_Changed(object sender, PropertyChangedEventArgs e)
        {
            // Falls through to the placeholder branches when the sender is not that profile type,
            // the context is not a WendyBaseDevice, or the device has no Parent.
            var dm = (sender as TelterenComCardProProfile)?.EditorDeviceContext as WendyBaseDevice;

            byte? primarySlot = dm?.Parent?.GetPrimaryComCardSlot();
            if (primarySlot != null)
            {
                PrimaryCpCardHeader = string.Format(I18nResources[nameof(RalveZoResources.lblPrimaryCpCardRackSlot)] as string, 1, primarySlot);
            }
            else
            {
                // With no slot, both format arguments become "-", so the header still renders from
                // the same resource string.
                PrimaryCpCardHeader = string.Format(I18nResources[nameof(RalveZoResources.lblPrimaryCpCardRackSlot)] as string, "-", "-");
            }

            // Looked up separately from the primary slot, so one header can show a slot while the
            // other shows placeholders.
            byte? secondarySlot = dm?.Parent?.GetSecondaryComCardSlot();
            if (secondarySlot != null)
            {
                SecondaryCpCardHeader = string.Format(I18nResources[nameof(RalveZoResources.lblSecondaryCpCardRackSlot)] as string, 1, secondarySlot);
            }
            else
            {
                SecondaryCpCardHeader = string.Format(I18nResources[nameof(RalveZoResources.lblSecondaryCpCardRackSlot)] as string, "-", "-");
            }
        }

        /// <summary>
        /// Set only from EditorDeviceContext_Changed, and raises PropertyChanged on every
        /// assignment so a bound header refreshes.
        /// </summary>
        public string PrimaryCpCardHeader
        {
            get => _primaryCpCardHeader;
            set
            {
                _primaryCpCardHeader = value;
                RaisePropertyChanged(nameof(PrimaryCpCardHeader));
            }
        }
        private string _primaryCpCardHeader;

        public string SecondaryCpCardHeader
        {
            get => _secondaryCpCardHeader;
            set
            {
                _secondaryCpCardHeader = value;
                RaisePropertyChanged(nameof(SecondaryCpCardHeader));
            }
        }
        private string _secondaryCpCardHeader;
    }
}
