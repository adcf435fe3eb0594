/*
 * Drives the input step of a single-channel vibration setup wizard page. The user picks a sensor,
 * an optional converter, an evaluation and a measuring range, and each choice is written straight
 * through to the profile part's SensorInput and MeasurementViewModel rather than copied here.
 * Construction runs in a fixed order: commands, then services and the value list, then the
 * subclass preselection, then the range default. Sensor, converter and value-list check changes
 * all lead to CheckDone, which sets NextIsActive. Subclasses supply the preselected components and
 * the sensor filter.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using CommonUIInterface.Wizard;
using Prism.Commands;
using Prism.Mvvm;
using System.ComponentModel;
using System;
using WendyBaseInterface.WendyProfile;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using CommonDeviceInterface.ComponentsDatabase;
using CommonProfileModule.Profile.AcquisitionSetting;

namespace CommonProfileModule.Profile.Dual
{
    [I18N("CommonProfileModule")]
    public abstract class AbstractVibrationSingleChannelSetupViewModel : BindableBase, IWizardSubPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Sets the preselection of sensor and converter.
        /// </summary>
        protected abstract void SetPreselection();

        /// <summary>
        /// Defines the applied filter when a sensor is selected.
        /// </summary>
        protected abstract Func<SensorComponent, bool> SensorFilter { get; }

        private AbstractVibrationSingleChannelPart profile;

        /// <summary>
        /// Protected so subclasses can read the database in SetPreselection; both stay null if
        /// resolving them in InitDependencys throws.
        /// </summary>
        protected IComponentSelectionService _componentSelectionService;
        protected IDatabase _componentDatabase;
        private IValueListViewModel _inputValueListViewModel;

        public IValueListViewModel InputValueListViewModel { get { return _inputValueListViewModel; } }

        /// <summary>
        /// Any exception here is caught and ignored, so later members may meet null services.
        /// </summary>
        protected virtual void InitDependencys()
        {
            try
            {
                _componentSelectionService = ServiceLocator.Current.GetInstance<CommonDeviceInterfaces.ComponentsDatabase.IComponentSelectionService>();
                _componentDatabase = ServiceLocator.Current.GetInstance<CommonDeviceInterfaces.ComponentsDatabase.IDatabase>();
                _inputValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
                // Anchored pattern matching exactly the Input group that the attributed properties
                // below declare.
                _inputValueListViewModel.Groupfilter = "^Input$";
                // Needs ConfigParaSelectCmd to exist already, which is why the constructor calls
                // InitCommands first.
                _inputValueListViewModel.InnerActionCommand = ConfigParaSelectCmd;
                _inputValueListViewModel.Model = this;

                // Weak subscription limited to CheckLevel changes, so each new validation result
                // re-runs CheckDone without the list keeping this object alive.
                PropertyChangedEventManager.AddHandler(_inputValueListViewModel, ValueListViewModel_PropertyChanged, "CheckLevel");
            } catch { }
        }

        private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CheckDone();
        }

        /// <summary>
        /// SetPreselection must follow InitDependencys because it reads the component database, and
        /// its setters call CheckDone, which reads the value list.
        /// </summary>
        public AbstractVibrationSingleChannelSetupViewModel(AbstractVibrationSingleChannelPart profile)
        {
            this.profile = profile;

            InitCommands();
            InitDependencys();
            SetPreselection();

            // Set after the preselection, so the preselected sensor and its first evaluation are
            // already in place.
            MeasuringRange = MRangeMax;
        }

        protected void InitCommands()
        {
            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect);
        }

        public AbstractVibrationSingleChannelPart Profile { get { return profile; } }

        private DelegateCommand<ActionHookEvent> _configParaSelectCmd;
        public DelegateCommand<ActionHookEvent> ConfigParaSelectCmd
        {
            get { return _configParaSelectCmd; }
            protected set { _configParaSelectCmd = value; RaisePropertyChanged("ConfigParaSelectCmd"); }
        }

        /// <summary>
        /// ActionKey values match the ActionHook attributes below; any other key does nothing.
        /// </summary>
        public void ExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {
            if (actionHookEvent.ActionKey == "sensorBtn")
            {
                SelectSensor();
            }
            if (actionHookEvent.ActionKey == "converterBtn")
            {
                SelectConverter();
            }
        }

        /// <summary>
        /// Next is enabled only with a sensor, a converter if the input uses one, and no Error
        /// check level. With UsesConverter false, a missing converter does not block Next, but
        /// CheckLevel.Error does even with both components set.
        /// </summary>
        private void CheckDone()
        {
            bool done = true;
            if (SelectedSensor == null)
            {
                done = false;
            }
            if (UsesConverter && SelectedConverter == null)
            {
                done = false;
            }
            if(_inputValueListViewModel.CheckLevel == CheckLevel.Error)
            {
                done = false;
            }
            NextIsActive = done;
        }

        // Sensor //

        public void SelectSensor()
        {
            // The current sensor is passed as the starting selection and SensorFilter limits the
            // offer; a null result changes nothing.
            SensorComponent selectedHardware = _componentSelectionService.ShowSelectionDialog<SensorComponent>(SelectedSensor, SensorFilter);
            if (selectedHardware != null)
            {
                SelectedSensor = selectedHardware;
                // Runs after the setter has picked a new evaluation, so a range entered for the
                // previous sensor is replaced by the current maximum.
                MeasuringRange = MRangeMax;
            }
        }

        [DisplayName("lblSensor")]
        [Description("ttSensor")]
        [Group("Input"), Order(20), ReadOnly(true)]
        [ActionHook("sensorBtn", "...", "")]
        public string Sensor { get { return SelectedSensor == null ? "" : SelectedSensor.NameNew; } }

        public bool UsesMountingAngle { get { return Profile.SensorInput.UsesMountingAngle; } }

        public float GetMountingAngleMin => this.Profile.SensorInput.GetMountingAngleMin;

        public float GetMountingAngleMax => this.Profile.SensorInput.GetMountingAngleMax;

        /// <summary>
        /// The validator's Min and Max name the GetMountingAngleMin/Max members, so the allowed
        /// angle range comes from the sensor input.
        /// </summary>
        [DisplayName("lblMountingAngle")]
        [Description("ttMountingAngle")]
        [Visible("!UsesMountingAngle")]
        [Group("Input")]
        [Unit("unit_grad")]
        [Order(25)]
        [RangeValidator(Min = "!GetMountingAngleMin", Max = "!GetMountingAngleMax")]
        public double MountingAngle
        {
            get => Profile.SensorInput.MountingAngle;
            set { Profile.SensorInput.MountingAngle = value; RaisePropertyChanged("MountingAngle"); }
        }

        public SensorComponent SelectedSensor
        {
            get { return Profile.SensorInput.SelectedSensor; }
            set
            {
                Profile.SensorInput.SelectedSensor = value;
                // A new sensor may change AvailableEvaluations, so the first one is taken; on an
                // empty list this is null and CheckSelectedEvaluation reports it.
                SelectedEvaluation = AvailableEvaluations.FirstOrDefault();
                RaisePropertyChanged("SelectedSensor");
                RaisePropertyChanged("Sensor");
                RaisePropertyChanged("AvailableEvaluations");
                RaisePropertyChanged("SelectedEvaluation");
                CheckDone();
            }
        }

        [DisplayName("lblPointId")]
        [Description("ttPointId")]
        [Group("Input")]
        [Order(10)]
        [Cardinality(64, "ascii")]
        public string PointId
        {
            get => Profile.SensorInput.PointId;
            set { Profile.SensorInput.PointId = value; RaisePropertyChanged("PointId"); }
        }

        private bool UsesConverter { get { return Profile.SensorInput.UsesConverter; } }

        // Converter // 
        public void SelectConverter()
        {
            // Only ConverterComponent instances are offered, though the property accepts any
            // AbstractConverterComponent.
            AbstractConverterComponent selectedHardware = _componentSelectionService.ShowSelectionDialog<AbstractConverterComponent>(SelectedConverter, x => x is ConverterComponent);
            if (selectedHardware != null)
            {
                SelectedConverter = selectedHardware;
            }
        }

        public CommonDeviceInterface.ComponentsDatabase.AbstractConverterComponent SelectedConverter
        {
            get => Profile.SensorInput.SelectedConverter;
            set { Profile.SensorInput.SelectedConverter = value; RaisePropertyChanged("SelectedConverter"); RaisePropertyChanged("Converter"); CheckDone(); }
        }

        /// <summary>
        /// Unlike Sensor, this yields null rather than an empty string when nothing is selected.
        /// </summary>
        [DisplayName("lblConverter")]
        [Group("Input")]
        [Order(30), ReadOnly(true)]
        [ActionHook("converterBtn", "...", "")]
        [Visible("!UsesConverter")]
        public string Converter { get { return SelectedConverter == null ? null : SelectedConverter.NameNew; } }

        public virtual double MRangeMin => Profile.MeasurementViewModel.MRangeMin;

        public virtual double MRangeMax => Profile.MeasurementViewModel.MRangeMax;

        public IEnumerable<Evaluation> AvailableEvaluations => profile.MeasurementViewModel.AvailableEvaluations;

        /// <summary>
        /// Returns null when the selection is among AvailableEvaluations; otherwise returns a
        /// localized prompt tied to SelectedEvaluation.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSelectedEvaluation()
        {
            if (!AvailableEvaluations.Contains(SelectedEvaluation))
                return new CheckResult
                {
                    Message = PropertyHelper.GetLocalizedString("lblSelectEvaluation", "CommonProfileModule"),
                    PropertyInfos = { PropertyHelper.GetProperty(() => SelectedEvaluation) }
                };
            return null;
        }

        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [Group("Input")]
        [Order(35)]
        [Selection("AvailableEvaluations", "DisplayName")]
        public Evaluation SelectedEvaluation
        {
            get { return profile.MeasurementViewModel.SelectedEvaluation; }
            set { profile.MeasurementViewModel.SelectedEvaluation = value; RaisePropertyChanged("SelectedEvaluation"); }
        }

        public string MeasuringRangeUnit => profile.MeasurementViewModel.MeasuringRangeUnit;

        [DisplayName("lblMeasuringRange")]
        [Description("ttMeasuringRange")]
        [Group("Input")]
        [Order(40)]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        [Unit("!MeasuringRangeUnit")]
        public double MeasuringRange
        {
            get { return profile.MeasurementViewModel.MeasuringRange; }
            set { profile.MeasurementViewModel.MeasuringRange = value; RaisePropertyChanged("MeasuringRange"); }
        }

        /// <summary>
        /// Replaces the digital output limits with defaults and resets custom settings in the
        /// Measurement group.
        /// </summary>
        public void Apply()
        {
            profile.DigitalOutputViewModel.SetDefaultLimits();
            profile.MeasurementViewModel.ResetCustomSetting("^Measurement$");
        }

        private object _content;
        /// <summary>
        /// Builds the view on first access and returns that same instance afterwards.
        /// </summary>
        public object Content
        {
            get
            {
                if (_content == null)
                {
                    _content = new VibrationSingleChannelSetupView() { DataContext = this };
                }
                return _content;
            }
        }

        private bool _nextIsActive;

        public bool NextIsActive
        {
            get { return _nextIsActive; }
            protected set { _nextIsActive = value; RaisePropertyChanged("NextIsActive"); }
        }
    }
}
