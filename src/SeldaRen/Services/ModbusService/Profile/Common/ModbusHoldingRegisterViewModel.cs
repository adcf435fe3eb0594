/*
 * Binds the swap-register-ranges flag of the Modbus holding-register settings to the config dialog
 * and copies it to and from a configuration container. ReadFromContainer loads the flag and makes
 * it the change baseline, and WriteToContainer stores it back as 1 or 0. Setting the flag, or the
 * profile switching to a Modbus editor device context, recomputes a warning from the enabled byte
 * of a separate network block on that device. The dialog group, value list and report items are
 * all built from this instance.
 */
using System;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using System.ComponentModel;
using WendyBaseInterface;
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface.Profile;
using Prism.Mvvm;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using CommonUIInterfaces.I18n;
using System.Collections.Generic;
using System.Windows;
using CommonDAVFramework.ViewModel;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonServiceLocator;
using Action = System.Action;

namespace SeldaRen.Services.ModbusService.Profile.Common
{
    /// <summary>
    /// Encapsulates the Modbus data addresses in the config dialog.
    /// This is a WendyDAV group, so it uses WendyDAV attributes for the binding, instead of attached properties in xaml.
    /// </summary>
    [I18N(nameof(SeldaRen))]
    public class ModbusHoldingRegisterViewModel : BindableBase
    {
        #region c'tor

        /// <summary>
        /// The group filter matches only the Group value HoldingSettings, which is the group
        /// carried by SwapRegisterRangesEnabled.
        /// </summary>
        public ModbusHoldingRegisterViewModel()
        {
            ValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            ValueListViewModel.Model = this;
            ValueListViewModel.Groupfilter = "^HoldingSettings$";
            InitChangeDetector();
        }

        #endregion c'tor

        #region Change detection

        private readonly Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        private ChangeDetector<ModbusHoldingRegisterViewModel> _changeDetector;
        private bool _hasChanges;

        /// <summary>
        /// Only SwapRegisterRangesEnabled is tracked, and the detector reports through
        /// SetHasChanges into HasChanges. SetOriginals here records the default false before
        /// anything is loaded.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<ModbusHoldingRegisterViewModel>(this);
            _changeDetector.SetHasChanges = x => HasChanges = x;
            _changeDetector.Add(x => x.SwapRegisterRangesEnabled);
            _changeDetector.SetOriginals();
        }

        public bool HasChanges
        {
            get { return _hasChanges; }
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged(nameof(HasChanges));
            }
        }

        #endregion Change detection

        #region Read/Write

        /// <summary>
        /// Needs a container that holds the block. With a null container or a missing block, the
        /// helper returns null and the assignment throws.
        /// </summary>
        public void WriteToContainer(AtgContainer container)
        {
            var block = GetHoldingRegisterSettingsBlock(container);
            block._Enabled = (byte)(SwapRegisterRangesEnabled ? 1 : 0);
        }

        /// <summary>
        /// A null container or a missing block reads as false. Assigning the property runs the
        /// warning update, which reads Profile.EditorDeviceContext, so Profile must be set first.
        /// SetOriginals then makes the loaded value the baseline.
        /// </summary>
        public void ReadFromContainer(AtgContainer container)
        {
            SwapRegisterRangesEnabled = GetSwapHoldingRegisterRangesEnabled(container);
            _changeDetector.SetOriginals();
        }

        #endregion Read/Write

        #region ProfileConfigGroups

        private IEnumerable<ProfileConfigGroup> _configGroups;

        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var holdingRegisterGroup = new I18nProfileConfigGroup(nameof(SeldaRen), "lblHoldingRegister", x => new ModbusHoldingRegisterView { DataContext = x }, this, new ModbusUserDefGroupSummary(), GetReportItems);

            return new List<ProfileConfigGroup> { holdingRegisterGroup };
        }

        /// <summary>
        /// The localized lblHoldingRegister text is passed as both titles. The same HoldingSettings
        /// regex as the value list selects the properties.
        /// </summary>
        private List<ReportItem> GetReportItems(int hierarchie)
        {
            var reportItems = new List<ReportItem>();
            string filterResourceTitle = i18nManager.GetResourceDictionary(nameof(SeldaRen))["lblHoldingRegister"] as string;
            reportItems.AddRange(ReportItemCreator.GetReportItemList(this, filterResourceTitle, "^HoldingSettings$", filterResourceTitle, 2500, 100));

            return reportItems;
        }

        /// <summary>
        /// Built on first read and cached, so later reads return the same list.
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

        public IValueListViewModel ValueListViewModel { get; }

        #endregion ProfileConfigGroups

        #region HoldingSettings

        private bool _swapRegisterRangesEnabled;

        [DisplayName("lblSwapRegisterRangesEnabled")]
        [Description("ttSwapRegisterRangesEnabled")]
        [Group("HoldingSettings")]
        [Order(10)]
        public bool SwapRegisterRangesEnabled
        {
            get { return _swapRegisterRangesEnabled; }
            set
            {
                _swapRegisterRangesEnabled = value;
                RaisePropertyChanged(nameof(SwapRegisterRangesEnabled));
                UpdateAtgServiceWarningVisibility();
            }
        }

        /// <summary>
        /// Visible only when the flag is on, the editor device context is a ModbusServiceImpl, and
        /// its block is a NetworkServiceCfg with _Enabled equal to 1. Every other case, a failed
        /// block read included, gives Collapsed.
        /// </summary>
        private void UpdateAtgServiceWarningVisibility()
        {
            var editorRackDevice = Profile.EditorDeviceContext as ModbusServiceImpl;
            if (SwapRegisterRangesEnabled && editorRackDevice != null)
            {
                try
                {
                    // A block of another type makes the as-cast null, so networkEnabled is null,
                    // never equals 1, and the warning collapses.
                    var networkBlock = editorRackDevice.EnhancedDataExechange.GetBlock(11, 16) as NetworkServiceCfg;
                    var networkEnabled = networkBlock?._Enabled;
                    AtgServiceWarningVisibility = (networkEnabled == 1) ? Visibility.Visible : Visibility.Collapsed;
                }
                catch (EnhancedDataExchangeException)
                {
                    AtgServiceWarningVisibility = Visibility.Collapsed;
                }
            }
            else
            {
                AtgServiceWarningVisibility = Visibility.Collapsed;
            }
        }

        private Visibility _atgServiceWarningVisibility;
        public Visibility AtgServiceWarningVisibility
        {
            get { return _atgServiceWarningVisibility; }
            set
            {
                _atgServiceWarningVisibility = value;
                RaisePropertyChanged(nameof(AtgServiceWarningVisibility));
            }
        }

        private AbstractConfigProfile _profile;

        /// <summary>
        /// Moves the PropertyChanged handler from the old profile to the new one. Reassigning the
        /// same profile therefore leaves exactly one handler. Assigning does not refresh the
        /// warning itself.
        /// </summary>
        public AbstractConfigProfile Profile
        {
            get { return _profile; }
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
        /// Reacts only when EditorDeviceContext changes to a ModbusServiceImpl. A change to any
        /// other context leaves the current visibility as it was.
        /// </summary>
        private void Profile_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Profile.EditorDeviceContext) && Profile.EditorDeviceContext is ModbusServiceImpl)
            {
                UpdateAtgServiceWarningVisibility();
            }
        }

        public static NetworkServiceCfg GetHoldingRegisterSettingsBlock(AtgContainer container)
        {
            return container?.GetBlock<NetworkServiceCfg>(11, 18);
        }

        /// <summary>
        /// True only when the block exists and _Enabled is exactly 1. A null container, a missing
        /// block, or a value such as 2 gives false.
        /// </summary>
        public static bool GetSwapHoldingRegisterRangesEnabled(AtgContainer container)
        {
            var enabled = GetHoldingRegisterSettingsBlock(container)?._Enabled;
            return enabled == 1;
        }

        #endregion HoldingSettings
    }

    /// <summary>
    /// A summary with an empty property list, whose Order is 65535, the largest ushort.
    /// </summary>
    public class ModbusUserDefGroupSummary : GroupSummary
    {
        #region public methods

        public ModbusUserDefGroupSummary() : base(new List<SimpleSummaryProp>())
        {
        }

        public override ushort Order
        {
            get { return 65535; }
        }

        #endregion public methods
    }
}
