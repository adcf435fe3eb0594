/*
 * Drives one wizard page where a single vibration channel's sensor, optional converter, evaluation
 * and measuring range are chosen, reading and writing each value straight through to the profile
 * part's SensorInput and MeasurementViewModel. The constructor runs commands, then services, then
 * the subclass preselection, then sets the range to its maximum. Button clicks arrive from the
 * shared value list as action hooks and open selection dialogs. Every change to the sensor, the
 * converter or the list's check level reruns CheckDone, which decides whether the wizard may move
 * on. Apply pushes default limits and measurement settings onto the profile.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using CommonUIInterface.Wizard;
using DixonProfileModule.ProfileDixon;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;

namespace DixonProfileModule.ProfileDixon.Dual
{
    [I18N("TorvoZo")]
    public abstract class AbstractVibrationSingleChannelSetupViewModel : Prism.Mvvm.BindableBase, IWizardSubPage, INotifyPropertyChanged
    {
        private AbstractVibrationSingleChannelPart profile;
        protected IComponentSelectionService _componentSelectionService;
        protected IDatabase _componentDatabase;
        private IValueListViewModel _inputValueListViewModel;

        /// <summary>
        /// Called from the base constructor after the services are resolved, so overrides can use
        /// _componentDatabase but run before the subclass constructor body.
        /// </summary>
        protected abstract void SetPreselection();

        /// <summary>
        /// Restricts which sensors the sensor selection dialog offers.
        /// </summary>
        protected abstract Func<SensorComponent, bool> SensorFilter { get; }

        public IValueListViewModel InputValueListViewModel { get { return _inputValueListViewModel; } }

        protected virtual void InitDependencys()
        {
            try
            {
                _componentSelectionService = ServiceLocator.Current.GetInstance<IComponentSelectionService>();
                _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
                _inputValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
                // The anchored pattern limits the list to exactly the "Input" group that every
                // property attribute below uses.
                _inputValueListViewModel.Groupfilter = "^Input$";
                // Needs ConfigParaSelectCmd to exist already, which is why the constructor calls
                // InitCommands first.
                _inputValueListViewModel.InnerActionCommand = ConfigParaSelectCmd;
                _inputValueListViewModel.Model = this;
                // Listens only for CheckLevel changes, so validation results re-evaluate the Next
                // button.
                PropertyChangedEventManager.AddHandler(_inputValueListViewModel, ValueListViewModel_PropertyChanged, nameof(IValueListViewModel.CheckLevel));
            }
            catch { }
        }

        private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CheckDone();
        }

        public AbstractVibrationSingleChannelPart Profile { get { return profile; } }

        public AbstractVibrationSingleChannelSetupViewModel(AbstractVibrationSingleChannelPart profile)
        {
            this.profile = profile;
            InitCommands();
            InitDependencys();
            // SetPreselection assigns SelectedSensor, whose setter calls CheckDone and reads
            // _inputValueListViewModel, so the services must be resolved before this line.
            SetPreselection();

            // Starts the range at the largest value the chosen sensor and evaluation allow.
            MeasuringRange = MRangeMax;
        }

        protected void InitCommands()
        {
            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect);
        }

        private DelegateCommand<ActionHookEvent> _configParaSelectCmd;

        public DelegateCommand<ActionHookEvent> ConfigParaSelectCmd
        {
            get { return _configParaSelectCmd; }
            protected set
            {
                _configParaSelectCmd = value;
                RaisePropertyChanged(nameof(ConfigParaSelectCmd));
            }
        }

        /// <summary>
        /// Both keys are checked independently; any other key does nothing.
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
        /// Next stays enabled only if a sensor exists, a converter exists whenever the input uses
        /// one, and the value list shows no error; for example, a sensor with UsesConverter true
        /// but no converter disables it.
        /// </summary>
        private void CheckDone()
        {
            bool nextEnabled = true;
            if (SelectedSensor == null)
            {
                nextEnabled = false;
            }
            if (UsesConverter)
            {
                if (SelectedConverter == null)
                {
                    nextEnabled = false;
                }
            }
            if (_inputValueListViewModel.CheckLevel == CommonDAVFramework.Helper.CheckLevel.Error)
            {
                nextEnabled = false;
            }
            NextIsActive = nextEnabled;
        }

        public void SelectSensor()
        {
            // A null result leaves the current sensor and range untouched.
            SensorComponent selectedSensor = _componentSelectionService.ShowSelectionDialog<SensorComponent>(SelectedSensor, SensorFilter);
            if (selectedSensor != null)
            {
                SelectedSensor = selectedSensor;
                // A new sensor can change MRangeMax, so the range is reset to the new maximum.
                MeasuringRange = MRangeMax;
            }
        }

        [DisplayName("lblSensor")]
        [Description("ttSensor")]
        [Group("Input")]
        [Order(20)]
        [ReadOnly(true)]
        [ActionHook("sensorBtn", "...", "")]
        public string Sensor { get { return SelectedSensor == null ? "" : SelectedSensor.NameNew; } }

        public bool UsesMountingAngle { get => profile.SensorInput.UsesMountingAngle; }
        public float GetMountingAngleMin { get => profile.SensorInput.GetMountingAngleMin; }
        public float GetMountingAngleMax { get => profile.SensorInput.GetMountingAngleMax; }

        [DisplayName("lblMountingAngle")]
        [Description("ttMountingAngle")]
        [Visible("!UsesMountingAngle")]
        [Group("Input")]
        [Unit("unit_grad", "false")]
        [Order(25)]
        [RangeValidator(Min = "!GetMountingAngleMin", Max = "!GetMountingAngleMax")]
        public double MountingAngle
        {
            get
            {
                return profile.SensorInput.MountingAngle;
            }
            set
            {
                profile.SensorInput.MountingAngle = value;
                RaisePropertyChanged(nameof(MountingAngle));
            }
        }

        public SensorComponent SelectedSensor
        {
            get
            {
                return profile.SensorInput.SelectedSensor;
            }
            set
            {
                profile.SensorInput.SelectedSensor = value;
                // The evaluation list depends on the sensor just stored, so the first available
                // evaluation is picked, or null if there is none.
                SelectedEvaluation = AvailableEvaluations.FirstOrDefault();
                RaisePropertyChanged(nameof(SelectedSensor));
                RaisePropertyChanged(nameof(Sensor));
                RaisePropertyChanged(nameof(AvailableEvaluations));
                RaisePropertyChanged(nameof(SelectedEvaluation));
                // Rechecks the Next button because a missing sensor blocks it.
                CheckDone();
            }
        }

        [DisplayName("lblPointId")]
        [Description("ttPointId")]
        [Cardinality(64, "ascii")]
        [Group("Input")]
        [Order(10)]
        public string PointId { get => profile.SensorInput.PointId;
                                set { profile.SensorInput.PointId = value; RaisePropertyChanged(nameof(PointId)); }
        }

        private bool UsesConverter => profile.SensorInput.UsesConverter;

        public void SelectConverter()
        {
            AbstractConverterComponent selectedConverter = _componentSelectionService.ShowSelectionDialog<AbstractConverterComponent>(SelectedConverter, x => x is ConverterComponent);
            if (selectedConverter != null)
            {
                SelectedConverter = selectedConverter;
            }
        }

        public AbstractConverterComponent SelectedConverter
        {
            get
            {
                return profile.SensorInput.SelectedConverter;
            }
            set
            {
                profile.SensorInput.SelectedConverter = value;
                RaisePropertyChanged(nameof(SelectedConverter));
                RaisePropertyChanged(nameof(Converter));
                // Converter presence affects the Next button only when UsesConverter is true.
                CheckDone();
            }
        }


        [DisplayName("lblConverter")]
        [Group("Input")]
        [Order(30)]
        [ReadOnly(true)]
        [ActionHook("converterBtn", "...", "")]
        [Visible("!UsesConverter")]
        public string Converter { get { return SelectedConverter == null ? null : SelectedConverter.NameNew; } }

        /// <summary>
        /// Bounds used by the range validator on MeasuringRange; subclasses may override them.
        /// </summary>
        public virtual double MRangeMin => profile.MeasurementViewModel.MRangeMin;

        public virtual double MRangeMax => profile.MeasurementViewModel.MRangeMax;

        public IEnumerable<Evaluation> AvailableEvaluations => profile.MeasurementViewModel.AvailableEvaluations;

        [CrossCheckMethod]
        public CommonDAVFramework.Helper.CheckResult CheckSelectedEvaluation()
        {
            // Flags an error when SelectedEvaluation is null or no longer in the list, for example
            // after a sensor change leaves the list empty; a null result means the check passed.
            if (!AvailableEvaluations.Contains(SelectedEvaluation))
            {
                return new CommonDAVFramework.Helper.CheckResult()
                {
                    Message = CommonDAVFramework.Helper.PropertyHelper.GetLocalizedString("lblSelectEvaluation", "TorvoZo"),
                    PropertyInfos =
                    {
                        CommonDAVFramework.Helper.PropertyHelper.GetProperty(()=>SelectedEvaluation)
                    }
                };
            }

            return null;
        }

        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [Group("Input")]
        [Order(35)]
        [Selection(nameof(AvailableEvaluations), "DisplayName")]
        public Evaluation SelectedEvaluation { get => profile.MeasurementViewModel.SelectedEvaluation; set { profile.MeasurementViewModel.SelectedEvaluation = value; RaisePropertyChanged(nameof(SelectedEvaluation)); } }

        public string MeasuringRangeUnit { get => profile.MeasurementViewModel.MeasuringRangeUnit; }

        [DisplayName("lblMeasuringRange")]
        [Description("ttMeasuringRange")]
        [Group("Input")]
        [Order(40)]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        [Unit("!MeasuringRangeUnit", "false")]
        public double MeasuringRange { get => profile.MeasurementViewModel.MeasuringRange; set { profile.MeasurementViewModel.MeasuringRange = value; RaisePropertyChanged(nameof(MeasuringRange)); } }

        /// <summary>
        /// Resets the digital output limits to defaults and clears custom settings in the group
        /// matching the measurement pattern, both on the profile.
        /// </summary>
        public void Apply()
        {
            // Limits
            profile.DigitalOutputViewModel.SetDefaultLimits();

            // Analysis
            profile.MeasurementViewModel.ResetCustomSetting("^Measurement$");
        }

        private object _content;

        public object Content
        {
            get
            {
                if (_content == null)
                {
                    // The view is created once on first access and reused, bound to this view
                    // model.
                    _content = new VibrationSingleChannelSetupView() { DataContext = this };
                }
                return _content;
            }
        }

        private bool _nextIsActive;

        public bool NextIsActive
        {
            get { return _nextIsActive; }
            protected set
            {
                _nextIsActive = value;
                RaisePropertyChanged(nameof(NextIsActive));
            }
        }
    }
}
