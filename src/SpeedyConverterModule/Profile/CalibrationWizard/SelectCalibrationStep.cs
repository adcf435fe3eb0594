/*
 * Drives the wizard page where the user chooses manual, automatic or multipoint calibration, then
 * routes to a follow-up page for that choice. The three method objects are taken from the
 * calibration view model and shared with it. The constructor builds the list, then works out which
 * methods are enabled, checked and recommended from the input and measurement view models, and
 * repeats this whenever developer mode changes. Checking a method through the command updates the
 * selection and the Next button. NextPage then builds a chain of pages, usually a SendConfigStep
 * whose config callback writes the calibration choice before the next step runs.
 */
using CommonDeviceInterface;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.AppHandling;
using CommonUIInterface.GlobalApplicationSettings;
using CommonUIInterface.Wizard;
using CommonUIInterfaces.UiMessages;
using Prism.Commands;
using Prism.Events;
using SpeedyBaseInterface.ProfileWizard;
using SpeedyConverterModule.Profile.CalibrationMethods;
using SpeedyConverterModule.Profile.CalibrationWizard.SendConfigSteps;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SpeedyConverterModule.Profile.CalibrationWizard
{
    /// <summary>
    /// The base constructor receives the input and measurement view models, which the selection
    /// rules later read as FeederInput and FeederMeasurement.
    /// </summary>
    public class SelectCalibrationStep : AbstractCalibrationWizardPage
    {
        #region Members

        private readonly AbstractConfigProfile Profile;
        private readonly IDatabase _database;
        private readonly IDeveloperModeManager _developerModeManager;
        /// <summary>
        /// Lazy defers the service lookup until Value is first read, which only happens in the
        /// multipoint branch of NextPage.
        /// </summary>
        private readonly Lazy<IMsgProvider> _msgProvider = new Lazy<IMsgProvider>(() => ServiceLocator.Current.GetInstance<IMsgProvider>());
        private readonly Lazy<IFactoryModeManager> _factoryModeManager = new Lazy<IFactoryModeManager>(() => ServiceLocator.Current.GetInstance<IFactoryModeManager>());
        /// <summary>
        /// Supplies the three method objects and receives every change of the selected method.
        /// </summary>
        private readonly AbstractSpeedyCalibrationViewModel FeederCalibration;
        private AbstractCalibrationMethod _selectedCalibrationMethod;
        private List<AbstractCalibrationMethod> _availableCalibrationMethods;
        private ManualCalibrationMethod _manualCalibrationMethod;
        private AutomaticCalibrationMethod _automaticCalibrationMethod;
        private TriplePointCalibrationMethod _multiPointCalibrationMethod;
        private DelegateCommand _checkedChangedCmd;
        #endregion
        #region Constructors

        public SelectCalibrationStep(AbstractSpeedyDAVViewModel _feederInput, AbstractSpeedyDAVViewModel _feederMeasurement, AbstractSpeedyCalibrationViewModel _feederCalibration, AbstractConfigProfile _profile)
            : base("SpeedyConverterModule", "lblSelectCalibration", _feederInput, _feederMeasurement)
        {
            FeederCalibration = _feederCalibration;
            Profile = _profile;

            _database = ServiceLocator.Current.GetInstance<IDatabase>();
            _developerModeManager = ServiceLocator.Current.GetInstance<IDeveloperModeManager>();
            // Each developer mode change re-runs the recommendation, which resets every method's
            // checked state and the selection.
            ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<DeveloperModeChangedEvent>().Subscribe(OnDeveloperModeChanged);

            strings = _i18nManager.GetResourceDictionary("SpeedyConverterModule");

            HasNext = true;
            NextIsActive = true;
            // Back is disabled on this page, while Next starts active because the constructor
            // checks a recommended method.
            BackIsActive = false;
            CancelIsActive = true;

            // Order matters: InitRecommendedCalibrationMethod reads the method fields and the list
            // that InitCalibrationMethods fills.
            InitCalibrationMethods();
            InitRecommendedCalibrationMethod();

            CheckedChangedCmd = new DelegateCommand(CalMethod_PropertyChanged);
        }

        #endregion

        #region Handlers

        private void OnDeveloperModeChanged(bool active)
        {
            InitRecommendedCalibrationMethod();
        }

        #endregion

        #region CalibrationMethods

        public override IWizardPage NextPage()
        {
            // Only a method that is both enabled and checked counts here, so a checked but
            // disabled method leaves the wizard on this page.
            AbstractCalibrationMethod selectedCalibrationMethod = AvailableCalibrationMethods.Find(c => c.IsEnabled && c.IsChecked);
            if (selectedCalibrationMethod != null)
            {
                if (selectedCalibrationMethod == ManualCalibrationMethod)
                {
                    // The manual path goes straight to its step, with no SendConfigStep in front
                    // of it.
                    var nextPage = new ManualCalibrationStep(Profile, ManualCalibrationMethod);
                    nextPage.OverwriteConfigPart = c => OverwriteSelectedCalibrationAndRead(c);
                    return nextPage;
                }
                else if (selectedCalibrationMethod == AutomaticCalibrationMethod)
                {
                    // The configuration is sent first unless all of these hold: the view model's
                    // configured method is available, the profile has no changes, the device
                    // reports SelectedCalibration 2 (the value the automatic callback writes), and
                    // its CalState is not 0.
                    if (FeederCalibration.ConfigCalibrationMethod is NotAvailableCalibrationMethod || Profile.HasChanges || SpeedyDevice.SelectedCalibration != 2 || SpeedyDevice.CalState == 0)
                    {
                        var nextPage = new SendConfigStep(Profile);
                        nextPage.SubsequentPage = new ShowSensorHandlingStep(Profile);
                        nextPage.OverwriteConfigPart = c => OverwriteAutoSelectedCalibrationAndRead(c);
                        return nextPage;
                    }
                    else
                        return new ShowSensorHandlingStep(Profile, true);
                }
                else if (selectedCalibrationMethod == MultipointCalibrationMethod)
                {
                    bool productionMode = false;
                    // The reset prompt only appears when factory mode is active and the device
                    // reports CalState 7; otherwise productionMode stays false.
                    if (_factoryModeManager.Value.FactoryModeActive && SpeedyDevice.CalState == 7)
                    {
                        var result = _msgProvider.Value.ShowModalMsg("Factory mode", "Do you want to reset linearization points to default?",
                            ButtonSetEnum.OkCancel, ErrorLevelEnum.Warning);
                        switch (result)
                        {
                            case ResultEnum.CANCEL:
                                // A cancel answer returns this page, so the wizard does not
                                // advance.
                                return this;
                            case ResultEnum.Yes:
                                productionMode = true;
                                break;
                        }
                    }
                    return GetMultipointNextPage(productionMode);
                }
            }
            // Reached when no enabled method is checked, which keeps the wizard on this page.
            return this;
        }

        /// <summary>
        /// Every combination puts a SendConfigStep first. Temperature compensation inserts
        /// EnterTemperatureStep before the calibration itself. The last constructor argument is the
        /// inverse of productionMode, and production mode swaps in InitMultiCalibrationProduction
        /// as the config callback.
        /// </summary>
        private IWizardPage GetMultipointNextPage(bool productionMode)
        {
            bool tcEnabled = SpeedyConfigProfile.IsSensorWithTemperaturCompensation();

            if (productionMode)
            {
                if (tcEnabled)
                {
                    var nextPage = new SendConfigStep(Profile);
                    nextPage.SubsequentPage = new EnterTemperatureStep(FeederInput, FeederMeasurement, Profile, MultipointCalibrationMethod, false);
                    nextPage.OverwriteConfigPart = (c) => InitMultiCalibrationProduction(c);
                    return nextPage;
                }
                else
                {
                    var nextPage = new SendConfigStep(Profile);
                    nextPage.SubsequentPage = new MultiPointCalibrationStep(Profile, MultipointCalibrationMethod, false);
                    nextPage.OverwriteConfigPart = (c) => InitMultiCalibrationProduction(c);
                    return nextPage;
                }
            }
            else
            {
                if (tcEnabled)
                {
                    var nextPage = new SendConfigStep(Profile);
                    nextPage.SubsequentPage = new EnterTemperatureStep(FeederInput, FeederMeasurement, Profile, MultipointCalibrationMethod, true);
                    nextPage.OverwriteConfigPart = (c) => InitMultiCalibration(c);
                    return nextPage;
                }
                else
                {
                    var nextPage = new SendConfigStep(Profile);
                    nextPage.SubsequentPage = new MultiPointCalibrationStep(Profile, MultipointCalibrationMethod, true);
                    nextPage.OverwriteConfigPart = (c) => InitMultiCalibration(c);
                    return nextPage;
                }
            }
        }

        /// <summary>
        /// Config callback for the production path. A config that is not an AbstractSpeedyConfig is
        /// left untouched.
        /// </summary>
        private bool InitMultiCalibrationProduction(IDeviceConfig config)
        {
            AbstractSpeedyConfig speedyConfig = config as AbstractSpeedyConfig;
            if (speedyConfig != null)
            {
                speedyConfig.BSon.SetElement("Settings.ConfigRestore.SelectedCalibration", 1);
                // This is the only difference from InitMultiCalibration: it restores the stored
                // settings instead of applying the initial ones.
                MultipointCalibrationMethod.RestoreConfigSettings(speedyConfig);
                MultipointCalibrationMethod.SetInitialLinearizationSettings(speedyConfig, true);
            }
            // Both multipoint callbacks return false, while the manual and automatic callbacks
            // return true.
            return false;
        }

        private bool InitMultiCalibration(IDeviceConfig config)
        {
            AbstractSpeedyConfig speedyConfig = config as AbstractSpeedyConfig;
            if (speedyConfig != null)
            {
                speedyConfig.BSon.SetElement("Settings.ConfigRestore.SelectedCalibration", 1);
                MultipointCalibrationMethod.SetInitialConfigSettings(speedyConfig);
                MultipointCalibrationMethod.SetInitialLinearizationSettings(speedyConfig, true);
            }
            return false;
        }

        /// <summary>
        /// Writes the same SelectedCalibration value 1 as the multipoint callbacks, but changes
        /// nothing else.
        /// </summary>
        private static bool OverwriteSelectedCalibrationAndRead(IDeviceConfig config)
        {
            AbstractSpeedyConfig speedyConfig = config as AbstractSpeedyConfig;
            if (speedyConfig != null)
            {
                speedyConfig.BSon.SetElement("Settings.ConfigRestore.SelectedCalibration", 1);
            }
            return true;
        }

        private bool OverwriteAutoSelectedCalibrationAndRead(IDeviceConfig config)
        {
            AbstractSpeedyConfig speedyConfig = config as AbstractSpeedyConfig;
            if (speedyConfig != null)
            {
                speedyConfig.BSon.SetElement("Settings.ConfigRestore.SelectedCalibration", 2);
                // The key is written before the automatic method adds its defaults to the same
                // config.
                AutomaticCalibrationMethod.WriteDefaultsToContainer(speedyConfig);
            }
            return true;
        }

        protected override object CreateContent()
        {
            return new SelectCalibrationView() { DataContext = this };
        }

        #endregion

        #region Properties

        public AbstractCalibrationMethod SelectedCalibrationMethod
        {
            get => _selectedCalibrationMethod;
            set
            {
                // No equality check, so every assignment raises both notifications and pushes the
                // value to FeederCalibration again.
                _selectedCalibrationMethod = value;

                RaisePropertyChanged(nameof(SelectedCalibrationMethod));
                // InfoLabel is derived from the selection, so it must be re-notified here.
                RaisePropertyChanged(nameof(InfoLabel));

                FeederCalibration.SetSelectedCalibrationMethod(SelectedCalibrationMethod);
            }
        }

        public List<AbstractCalibrationMethod> AvailableCalibrationMethods
        {
            get => _availableCalibrationMethods;
            set
            {
                // ToList stores a copy, so later changes to the caller's list do not reach this
                // page. A null value throws.
                _availableCalibrationMethods = value.ToList();

                RaisePropertyChanged(nameof(AvailableCalibrationMethods));
            }
        }

        public string InfoLabel
        {
            // Reads through to the currently selected method and so follows every change of the
            // selection.
            get => SelectedCalibrationMethod.CalibrationInfoText;
        }

        public ManualCalibrationMethod ManualCalibrationMethod
        {
            get => _manualCalibrationMethod;
            set
            {
                _manualCalibrationMethod = value;

                RaisePropertyChanged(nameof(ManualCalibrationMethod));
            }
        }

        public AutomaticCalibrationMethod AutomaticCalibrationMethod
        {
            get => _automaticCalibrationMethod;
            set
            {
                _automaticCalibrationMethod = value;

                RaisePropertyChanged(nameof(AutomaticCalibrationMethod));
            }
        }

        public TriplePointCalibrationMethod MultipointCalibrationMethod
        {
            get => _multiPointCalibrationMethod;
            set
            {
                _multiPointCalibrationMethod = value;

                RaisePropertyChanged(nameof(MultipointCalibrationMethod));
            }
        }

        public AbstractSpeedyConfigProfile SpeedyConfigProfile => Profile as AbstractSpeedyConfigProfile;

        /// <summary>
        /// Both casts give null when the profile or its device context is of another type.
        /// </summary>
        private SpeedyDevice SpeedyDevice => Profile.EditorDeviceContext as SpeedyDevice;

        #endregion


        /// <summary>
        /// Assigns the fields directly, so no per-method notification fires. These are the same
        /// instances the calibration view model holds, so IsEnabled and IsChecked changes are
        /// visible there too.
        /// </summary>
        private void InitCalibrationMethods()
        {
            _manualCalibrationMethod = FeederCalibration.ManualCalibrationMethod;
            _automaticCalibrationMethod = FeederCalibration.AutomaticCalibrationMethod;
            // The automatic and multipoint methods get the profile, but the manual method does
            // not.
            _automaticCalibrationMethod.Profile = Profile;
            _multiPointCalibrationMethod = FeederCalibration.MultipointCalibrationMethod;
            _multiPointCalibrationMethod.Profile = Profile;

            _availableCalibrationMethods = new List<AbstractCalibrationMethod>()
            {
                ManualCalibrationMethod,
                AutomaticCalibrationMethod,
                MultipointCalibrationMethod
            };

            // Raised by hand because the list field was set without going through the property
            // setter.
            RaisePropertyChanged(nameof(AvailableCalibrationMethods));
        }

        public DelegateCommand CheckedChangedCmd
        {
            get { return _checkedChangedCmd; }
            set
            {
                _checkedChangedCmd = value;
                RaisePropertyChanged(nameof(CheckedChangedCmd));
            }
        }

        private void CalMethod_PropertyChanged()
        {
            // Takes the first checked method whether or not it is enabled. Next is active while a
            // method is checked and deactivated when none is.
            AbstractCalibrationMethod checkedCalMethod = AvailableCalibrationMethods.Find(m => m.IsChecked);
            if (checkedCalMethod != null)
            {
                // Guarding here avoids re-pushing an unchanged selection to FeederCalibration.
                if (checkedCalMethod != SelectedCalibrationMethod)
                    SelectedCalibrationMethod = checkedCalMethod;
                NextIsActive = true;
            }
            else
            {
                NextIsActive = false;
            }
        }

        /// <summary>
        /// Starts from manual, or from automatic when the cable does not allow manual, then lets
        /// sensor-specific rules override it. Example: for an EZ1160 whose measuring range is not
        /// ONE, the result is multipoint whatever the cable is.
        /// </summary>
        private AbstractCalibrationMethod GetRecommendedCalibrationMethod()
        {
            AbstractCalibrationMethod recCalibrationMethod = IsManualAllowed ? ManualCalibrationMethod : AutomaticCalibrationMethod;

            if (IsEZ1160 || IsEZ1320)
            {
                // With measuring range ONE the default from IsManualAllowed is kept.
                if (FeederMeasurement.SelectedMeasuringRange != MeasuringRangeSelect.ONE)
                {
                    recCalibrationMethod = MultipointCalibrationMethod;
                }
            }
            else if (FeederMeasurement.SelectedDetuning != DetuningSelect.NONE)
            {
                recCalibrationMethod = MultipointCalibrationMethod;
                //ACHTUNG: Preexisting exceptions to follow
                if (FeederMeasurement.IsCustom002Special)
                {
                    // The IsCustom002Special flag takes precedence over any detuning, so manual is
                    // recommended.
                    recCalibrationMethod = ManualCalibrationMethod;
                }
            }
            else {

                // The sensor is treated as a Chameleon 8 mm subcomponent only with a system cable
                // length of exactly 5 or 10.
                if (SelectedSensor is CommonDeviceInterface.ComponentsDatabase.SubComponent<AbstractEZEddyCurrentSensor>
                && (SelectedSensor as CommonDeviceInterface.ComponentsDatabase.SubComponent<AbstractEZEddyCurrentSensor>).ParentComponent is ChameleonSensor8mm
                && (FeederInput.SystemCableLength == 5 || FeederInput.SystemCableLength == 10))
                {
                    // The material number is compared to a fixed string, and measuring range ONE
                    // is also required. Outside that case the default from IsManualAllowed stands.
                    if (FeederMeasurement?.SelectedMaterial.MaterialNumber == ("1.7225") && (FeederMeasurement?.SelectedMeasuringRange == MeasuringRangeSelect.ONE))
                    {
                        recCalibrationMethod = AutomaticCalibrationMethod;
                    }
                }
                else if (IsBentlySensor)
                {
                    recCalibrationMethod = MultipointCalibrationMethod;
                }
                else if (FeederInput is SpeedyInputViewModel && _database.IsCustomComponent((FeederInput as SpeedyInputViewModel).SelectedCable.ID) || (IsPR6424 || IsPR6425 || IsPR6426))
                {
                    recCalibrationMethod = MultipointCalibrationMethod;
                }
                


            }

            return recCalibrationMethod;
        }

        #region Calibration Availability

        /// <summary>
        /// This and the following sensor flags return false when FeederInput is not a
        /// SpeedyInputViewModel.
        /// </summary>
        public bool IsBentlySensor
        {
            get
            {
                var inputVM = FeederInput as SpeedyInputViewModel;
                return inputVM != null && inputVM.IsBentlySensor;
            }
        }

        public bool IsPR6424
        {
            get
            {
                var inputVM = FeederInput as SpeedyInputViewModel;
                return inputVM != null && inputVM.IsPR6424;
            }
        }

        public bool IsPR6425
        {
            get
            {
                var inputVM = FeederInput as SpeedyInputViewModel;
                return inputVM != null && inputVM.IsPR6425;
            }
        }

        public bool IsPR6426
        {
            get
            {
                var inputVM = FeederInput as SpeedyInputViewModel;
                return inputVM != null && inputVM.IsPR6426;
            }
        }

        public bool IsEZ1160
        {
            get
            {
                var inputVM = FeederInput as SpeedyInputViewModel;
                return inputVM != null && inputVM.IsEZ1160;
            }
        }

        public bool IsEZ1320
        {
            get
            {
                var inputVM = FeederInput as SpeedyInputViewModel;
                return inputVM != null && inputVM.IsEZ1320;
            }
        }

        public bool IsEZ1050
        {
            get
            {
                var inputVM = FeederInput as SpeedyInputViewModel;
                return inputVM != null && inputVM.IsEZ1050;
            }
        }

        public bool IsEZ1080
        {
            get
            {
                var inputVM = FeederInput as SpeedyInputViewModel;
                return inputVM != null && inputVM.IsEZ1080;
            }
        }

        public bool IsManualAllowed
        {
            get
            {
                var inputVM = FeederInput as SpeedyInputViewModel;
                if (inputVM != null)
                {
                    var cable = inputVM.SelectedSensor as EddyCurrentSensor_Cable;
                    if (cable != null)
                    {
                        // Allowed when the cable has no adaptor plug, or when it has one and a
                        // length of 1 or 0.5. Example: an adaptor plug with length 2 gives false.
                        // A selected sensor that is not an EddyCurrentSensor_Cable also gives
                        // false.
                        return (cable.HasAdaptorPlug && (cable.CableLength == 1 || cable.CableLength == 0.5) || !cable.HasAdaptorPlug);
                    }
                }
                return false;
            }
        }

        #endregion

        /// <summary>
        /// The recommended method is checked even when it turns out to be disabled. In that case
        /// NextPage will not advance until the user checks an enabled method.
        /// </summary>
        private void InitRecommendedCalibrationMethod()
        {
            AbstractCalibrationMethod recCalibrationMethod = GetRecommendedCalibrationMethod();

            ManualCalibrationMethod.IsEnabled = GetManualCalibrationMethodEnabled();
            AutomaticCalibrationMethod.IsEnabled = GetAutomaticCalibrationMethodEnabled();
            MultipointCalibrationMethod.IsEnabled = GetMultipointCalibrationMethodEnabled();

            foreach (AbstractCalibrationMethod calMethod in AvailableCalibrationMethods)
            {
                bool isActive = calMethod == recCalibrationMethod;
                if (FeederCalibration.AllCalibrationMethodsEnabled)
                {
                    // When every method is enabled for the calibration view model, none is marked
                    // recommended, but the computed method is still checked.
                    calMethod.IsRecommended = false;
                }
                else
                {
                    calMethod.IsRecommended = isActive;
                }
                // Exactly the recommended method ends up checked, and all the others are cleared.
                calMethod.IsChecked = isActive;
            }

            // Setting the selection also notifies FeederCalibration and refreshes InfoLabel.
            SelectedCalibrationMethod = recCalibrationMethod;
        }

        private bool GetManualCalibrationMethodEnabled()
        {
            // The base rule needs no detuning, an allowed cable and none of the listed sensor
            // types. The later checks then widen it: EZ1160/EZ1320 with range ONE, the
            // IsCustom002Special flag, developer mode, or all methods enabled.
            if (FeederMeasurement.SelectedDetuning == DetuningSelect.NONE
                && IsManualAllowed && !IsBentlySensor && !IsPR6424 && !IsPR6425 && !IsPR6426 && !IsEZ1160 && !IsEZ1320)
            {
                return true;
            }
            if (IsEZ1160 || IsEZ1320)
            {
                if (FeederMeasurement.SelectedMeasuringRange == MeasuringRangeSelect.ONE)
                {
                    return true;
                }
            }
            if (FeederMeasurement.IsCustom002Special)
            {
                return true;
            }
            if (_developerModeManager.DeveloperModeActive)
            {
                return true;
            }
            if (FeederCalibration.AllCalibrationMethodsEnabled)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Developer mode and the all-methods-enabled flag override the sensor rules, as they do
        /// for the other two methods.
        /// </summary>
        private bool GetAutomaticCalibrationMethodEnabled()
        {
            // Unlike manual, automatic does not exclude PR6425 and does not depend on the cable,
            // but it does exclude the Zalnevik special case.
            if (FeederMeasurement.SelectedDetuning == DetuningSelect.NONE
                && !IsBentlySensor && !IsEZ1160 && !IsEZ1320 && !FeederMeasurement.IsZalnevikSpecial && !IsPR6426 && !IsPR6424)
            {
              return true;
            }
            if (IsEZ1160 || IsEZ1320)
            {
                if (FeederMeasurement.SelectedMeasuringRange == MeasuringRangeSelect.ONE)
                {
                    return true;
                }
            }
            if (_developerModeManager.DeveloperModeActive)
            {
                return true;
            }
            if (FeederCalibration.AllCalibrationMethodsEnabled)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enabled unless IsCustom002Special is set, or an EZ1050 has a cable length near 15, or an
        /// EZ1080 has one near 15 or 30. Example: an EZ1080 at 30 is disabled unless all methods
        /// are enabled or developer mode is on.
        /// </summary>
        private bool GetMultipointCalibrationMethodEnabled()
        {
            if (!FeederMeasurement.IsCustom002Special)
            {
                // Cable lengths are compared with FloatHelper.CompareAlmostEqual rather than exact
                // equality.
                if (!(IsEZ1050 && FloatHelper.CompareAlmostEqual(FeederInput.SystemCableLength, 15))
                    && !(IsEZ1080 && (FloatHelper.CompareAlmostEqual(FeederInput.SystemCableLength, 15) || FloatHelper.CompareAlmostEqual(FeederInput.SystemCableLength, 30))))
                {
                    return true;
                }
            }
            if (FeederCalibration.AllCalibrationMethodsEnabled)
            {
                return true;
            }
            if (_developerModeManager.DeveloperModeActive)
            {
                return true;
            }
            return false;
        }
    }
}
