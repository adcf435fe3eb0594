/*
 * Edits a network service's settings: the enable flag, the TCP port and a whitelist of five IP
 * addresses. An injected IValueListViewModel shows the properties tagged with the
 * "ServiceSettings" group. ReadFromContainer and WriteToContainer move these values to and from a
 * NetworkServiceCfg block of the profile's config container. A ChangeDetector compares the eight
 * tracked properties with a baseline and drives HasChanges; the baseline is reset at construction
 * and after each read. Two cross-check methods validate the port against other services and the
 * whitelist addresses. A warning's visibility follows the enable flag and the editor device
 * context.
 */
using PelraVia.GeneratedCode;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using DeviceUtilityConfigureModule.Helper;
using log4net;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using MelbeNia.TcpPortHelper;
using WendyProfilModule.Groups;
using SeldaRen.Services.ModbusService.Profile.Common;

namespace SeldaRen.Services.SnapshotService.Profile.Groups
{
    /// <summary>
    /// Exposes the service settings as one profile configuration group, implementing IProfilePart.
    /// </summary>
    [I18N("SeldaRen")]
    public class ServiceSettingsViewModel : BindableBase, IProfilePart
    {
        #region Variables
        /// <summary>
        /// Message source for the port and IP cross-checks below.
        /// </summary>
        protected I18NResourceDictionary i18nString = new I18NResourceDictionary { ModuleId = "SharedDictionaries_Gobal" };

        private ChangeDetector<ServiceSettingsViewModel> _changeDetector;
        private bool _serviceEnabled = true;
        /// <summary>
        /// The defaults here stay in effect until ReadFromContainer finds a block and overwrites
        /// them.
        /// </summary>
        private ushort _port = 4711;
        private bool _whiteListActive;
        private string _ip1 = "0.0.0.0";
        private string _ip2 = "0.0.0.0";
        private string _ip3 = "0.0.0.0";
        private string _ip4 = "0.0.0.0";
        private string _ip5 = "0.0.0.0";

        bool _hasChanges = false;

        #endregion

        #region Constructor
        /// <summary>
        /// The value list is wired up before InitChangeDetector, so the detector's first baseline
        /// is these field defaults.
        /// </summary>
        public ServiceSettingsViewModel()
        {
            this.ValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            this.ValueListViewModel.Model = this;
            // The regex matches exactly "ServiceSettings", the Group attribute used on every
            // editable property below.
            this.ValueListViewModel.Groupfilter = "^ServiceSettings$";
            // Only CheckLevel changes on the value list are forwarded.
            PropertyChangedEventManager.AddHandler(this.ValueListViewModel, ValueListViewModel_PropertyChanged, nameof(this.ValueListViewModel.CheckLevel));

            InitChangeDetector();
        }

        private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // ConfigGroups is built on first use and holds one group, so this call may create the
            // groups.
            this.ConfigGroups.First().CheckLevel = this.ValueListViewModel.CheckLevel;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Registers the eight properties whose difference from the baseline sets HasChanges.
        /// </summary>
        void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<ServiceSettingsViewModel>(this);
            _changeDetector.SetHasChanges = (x => { HasChanges = x; });
            _changeDetector.Add(x => x.ServiceEnabled);
            _changeDetector.Add(x => x.Port);
            _changeDetector.Add(x => x.WhiteListActiv);
            _changeDetector.Add(x => x.IP1);
            _changeDetector.Add(x => x.IP2);
            _changeDetector.Add(x => x.IP3);
            _changeDetector.Add(x => x.IP4);
            _changeDetector.Add(x => x.IP5);

            // Sets the baseline; HasChanges reflects differences from this snapshot.
            _changeDetector.SetOriginals();

        }
        #endregion
        #region IProfilePart

        public bool HasChanges
        {
            get { return _hasChanges; }
            private set { _hasChanges = value; RaisePropertyChanged(nameof(HasChanges)); }
        }

        public void WriteToContainer(AbstractServiceConfig container)
        {
            byte containerID = 16;
            // If the container has no such block, nothing is written and the properties are left
            // as they are.
            var containerBlock = container.ConfigContainer.GetBlock<NetworkServiceCfg>(11, containerID);

            if (containerBlock == null)
            {
                return;
            }

            NetworkServiceCfg containerBlockService = containerBlock;
            // Flags are stored as bytes: 1 for true and 0 for false.
            containerBlockService._Enabled = (byte)((this.ServiceEnabled == true) ? 1 : 0);
            containerBlockService._Port = this.Port;
            containerBlockService._WhiteListActiv = (byte)((this.WhiteListActiv == true) ? 1 : 0);
            // Each whitelist string is converted to a uint by IPHelper and placed in slots 0 to 4
            // in order.
            containerBlockService.Whitelist[0] = IPHelper.ParseIpToUint(this.IP1);
            containerBlockService.Whitelist[1] = IPHelper.ParseIpToUint(this.IP2);
            containerBlockService.Whitelist[2] = IPHelper.ParseIpToUint(this.IP3);
            containerBlockService.Whitelist[3] = IPHelper.ParseIpToUint(this.IP4);
            containerBlockService.Whitelist[4] = IPHelper.ParseIpToUint(this.IP5);
        }

        public void ReadFromContainer(AbstractServiceConfig container)
        {
            byte containerID = 16;
            var containerBlock = container.ConfigContainer.GetBlock<NetworkServiceCfg>(11, containerID);

            if (containerBlock == null)
            {
                return;
            }

            NetworkServiceCfg containerBlockService = containerBlock;
            // Only the byte value 1 reads as true; any other value gives false.
            this.ServiceEnabled = (containerBlockService._Enabled == 1);
            this.Port = containerBlockService._Port;
            this.WhiteListActiv = (containerBlockService._WhiteListActiv == 1);
            this.IP1 = IPHelper.ParseIpToString(containerBlockService._WhiteList[0]);
            this.IP2 = IPHelper.ParseIpToString(containerBlockService._WhiteList[1]);
            this.IP3 = IPHelper.ParseIpToString(containerBlockService._WhiteList[2]);
            this.IP4 = IPHelper.ParseIpToString(containerBlockService._WhiteList[3]);
            this.IP5 = IPHelper.ParseIpToString(containerBlockService._WhiteList[4]);

            // Resets the baseline so that freshly loaded values do not count as unsaved changes.
            _changeDetector.SetOriginals();
        }
        private AbstractConfigProfile _profile;
        public AbstractConfigProfile Profile
        {
            get
            {
                return this._profile;
            }
            // Detaches from the old profile before attaching to the new one, so events come from
            // only the current profile.
            set
            {
                if (this._profile != null)
                {
                    this._profile.PropertyChanged -= this.Profile_PropertyChanged;
                }
                this._profile = value;
                if (this._profile != null)
                {
                    this._profile.PropertyChanged += this.Profile_PropertyChanged;
                }
            }
        }
        private void Profile_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to EditorDeviceContext changes, and only when the new context is a
            // SnapshotServiceImpl; raising Profile lets bindings re-read it.
            if (e.PropertyName == nameof(this.Profile.EditorDeviceContext))
            {
                if (this.Profile.EditorDeviceContext is SnapshotServiceImpl)
                {
                    UpdateAtgServiceWarningVisibility();
                    this.RaisePropertyChanged(nameof(this.Profile));
                }
            }
        }
        public SnapshotServiceProfile SnapshotServiceProfile
        {
            // Null whenever the profile is not a SnapshotServiceProfile.
            get { return this.Profile as SnapshotServiceProfile; }
        }

        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> groups = new List<ProfileConfigGroup>();
            string profileName = nameof(SeldaRen);
            string header = "lblAdServiceSetting";
            // Each time the group needs its view, a fresh ServiceSettingsView is created with the
            // given object as its DataContext.
            Func<object, FrameworkElement> contentBuilder = x => new ServiceSettingsView { DataContext = x };
            var generalGroup = new I18nProfileConfigGroup(profileName, header, contentBuilder, this, new DavGroupSummary(this, ".*")
            {
                Column = OverviewColumn.Output,
                Channel = ChannelEnum.NoChannel,
                Type = GroupType.Undefined
            }
            );
            // The groups are cached after first use, so UIOrderOffset must be set before
            // ConfigGroups is first read to affect the order.
            generalGroup.UiOrder += this.UIOrderOffset;
            groups.Add(generalGroup);

            return groups;
        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Built once on first read and cached; later reads return the same sequence.
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }
        private IEnumerable<ProfileConfigGroup> _configGroups;

        public int UIOrderOffset
        {
            get
            {
                return this._uiOrderOffset;
            }
            set
            {
                this._uiOrderOffset = value;
            }
        }
        private int _uiOrderOffset;
        public IValueListViewModel ValueListViewModel { get; }
        #endregion

        #region Properties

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
                RaisePropertyChanged(nameof(ServiceEnabled));
                // Enabling or disabling the service recalculates the warning; Profile must already
                // be set, because the update dereferences it.
                UpdateAtgServiceWarningVisibility();
            }
        }

        void UpdateAtgServiceWarningVisibility()
        {
            // Visible only when the service is enabled, the context is a SnapshotServiceImpl, and
            // the holding-register swap check on container 1 of its EnhancedDataExechange returns
            // true; otherwise collapsed.
            var newMode = Profile.EditorDeviceContext as SnapshotServiceImpl;
            if (ServiceEnabled && newMode != null)
            {
                if (ModbusHoldingRegisterViewModel.GetSwapHoldingRegisterRangesEnabled(newMode.EnhancedDataExechange.GetContainer(1)))
                {
                    AtgServiceWarningVisibility = Visibility.Visible;
                    return;
                }
            }
            AtgServiceWarningVisibility = Visibility.Collapsed;
        }

        public Visibility AtgServiceWarningVisibility
        {
            get { return _atgServiceWarningVisibility; }
            set
            {
                _atgServiceWarningVisibility = value;
                RaisePropertyChanged(nameof(AtgServiceWarningVisibility));
            }
        }
        private Visibility _atgServiceWarningVisibility;

        /// <summary>
        /// Returns the enable flag as the string "true" or "false"; the Active attributes below
        /// refer to this method by name.
        /// </summary>
        public string serviceEnabled()
        {

            if (!this.ServiceEnabled)
            {

                return "false";
            }

            return "true";

        }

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
                RaisePropertyChanged(nameof(Port));
            }
        }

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
                RaisePropertyChanged(nameof(WhiteListActiv));
            }
        }

        /// <summary>
        /// Returns "true" only when both the service and the whitelist are enabled; the five IP
        /// properties refer to it in their Active attributes.
        /// </summary>
        public string whiteListActive()
        {

            if (!this.ServiceEnabled || !this.WhiteListActiv)
            {

                return "false";
            }

            return "true";

        }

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
                RaisePropertyChanged(nameof(IP1));
            }
        }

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
                RaisePropertyChanged(nameof(IP2));
            }
        }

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
                RaisePropertyChanged(nameof(IP3));
            }
        }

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
                RaisePropertyChanged(nameof(IP4));
            }
        }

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
                RaisePropertyChanged(nameof(IP5));
            }
        }

        // Cross validation for snapshotservice port. it must be different than other ports for other services
        [CrossCheckMethod]
        public CheckResult CheckPorts()
        {
            // Without an editor device context, or with the service disabled, no check result is
            // produced.
            if (this.Profile?.EditorDeviceContext != null && this.ServiceEnabled)
            {
                // Takes the protocol from the context cast as SnapshotServiceImpl, so the context
                // must be of that type here.
                IEnhancedDataExechange edeProt = (this.Profile?.EditorDeviceContext as SnapshotServiceImpl).EnhancedDataExechange;
                PropertyInfo prop = PropertyHelper.GetProperty(() => this.Port);
                // Passes 16, the same value used as the container id in ReadFromContainer and
                // WriteToContainer, together with the Port property's metadata for reporting.
                return TcpPortServiceHelper.CheckPortUsageOfOtherServices(edeProt, prop, this.Port, i18nString, new byte[] { 16 });
            }
            return null;
        }
        // Cross validation of IP addr.
        [CrossCheckMethod]
        public CheckResult CheckIpAddrs()
        {
            // Addresses are checked only when the service and the whitelist are both on.
            if (this.ServiceEnabled && this.WhiteListActiv)
            {
                // One result object is shared by all five CheckPropIP calls, which collect
                // findings in its PropertyInfos.
                CheckResult outcome = new CheckResult();
                outcome.Message = this.i18nString["msgInvalidIPFormat"] as string;
                IPHelper.CheckPropIP(this, () => this.IP1, outcome);
                IPHelper.CheckPropIP(this, () => this.IP2, outcome);
                IPHelper.CheckPropIP(this, () => this.IP3, outcome);
                IPHelper.CheckPropIP(this, () => this.IP4, outcome);
                IPHelper.CheckPropIP(this, () => this.IP5, outcome);
                // If no property was collected, null is returned, meaning the check passed.
                if (outcome.PropertyInfos.Count == 0)
                {
                    outcome = null;
                }

                return outcome;
            }
            return null;
        }


        #endregion
    }
}
