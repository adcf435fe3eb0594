/*
 * Provides the wizard sub page for setting up one eccentricity channel. It holds no values of its
 * own: every property reads and writes through the part's SensorInput or MeasurementViewModel. The
 * constructor resolves services, creates the command and preselects default components. The action
 * hooks on the Sensor and Converter properties route through ConfigParaSelectCmd to selection
 * dialogs. Apply adjusts the measuring end and resets the digital output limits. The view is
 * created lazily and reused.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Linearization;
using CommonServiceLocator;
using CommonUIInterface.Wizard;
using Prism.Commands;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.Dual.Eccentricity
{
    [I18N("CommonProfileModule")]
    public class EccentricitySingleChannelSetupViewModel : BindableBase, IWizardSubPage
    {
        private readonly EccentricitySingleChannelPart _profile;
        private DelegateCommand<ActionHookEvent> _configParaSelectCmd;
        protected IComponentSelectionService _componentSelectionService;
        protected IDatabase _componentDatabase;
        private object _content;

        public EccentricitySingleChannelPart Profile => _profile;

        public EccentricitySingleChannelSetupViewModel(EccentricitySingleChannelPart profile)
        {
            // Services are resolved before anything else. Because failures are swallowed there,
            // _componentSelectionService and _componentDatabase can remain null.
            InitDependencies();

            _profile = profile;
            InitCommands();
            // Overwrites the part's sensor with the static default eddy current sensor, replacing
            // the dynamic default the part constructor set.
            SetPreselection();
        }

        protected void InitCommands()
        {
            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect);
        }

        public DelegateCommand<ActionHookEvent> ConfigParaSelectCmd
        {
            get { return _configParaSelectCmd; }
            protected set
            {
                _configParaSelectCmd = value;
                RaisePropertyChanged(nameof(ConfigParaSelectCmd));
            }
        }

        public void ExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {            
            // The keys match the ActionHook names on the Sensor and Converter properties; any
            // other key does nothing.
            if (actionHookEvent.ActionKey == "sensorBtn")
                SelectSensor();
            if (actionHookEvent.ActionKey == "converterBtn")
                SelectConverter();
        }

        /// <summary>
        /// This filter checks for EddyCurrentSensor, while the part's own sensor input filters on
        /// AbstractEddyCurrentSensor.
        /// </summary>
        protected System.Func<SensorComponent, bool> SensorFilter => x => x is EddyCurrentSensor;

        public void SelectSensor()
        {
            var component = _componentSelectionService.ShowSelectionDialog(SelectedSensor, SensorFilter);
            // A null result, as from a cancelled dialog, leaves the current selection unchanged.
            if (component != null)
            {
                SelectedSensor = component;
            }
        }

        public SensorComponent SelectedSensor
        {
            get { return Profile.SensorInput.SelectedSensor; }
            set
            {
                Profile.SensorInput.SelectedSensor = value;
                // Sensor is raised as well, since its display text is derived from the selected
                // sensor.
                RaisePropertyChanged(nameof(SelectedSensor));
                RaisePropertyChanged(nameof(Sensor));
            }
        }

        public void SelectConverter()
        {
            // No filter is passed, so any AbstractConverterComponent can be chosen.
            var component = _componentSelectionService.ShowSelectionDialog<AbstractConverterComponent>(SelectedConverter, null);
            if (component != null)
            {
                SelectedConverter = component;
            }
        }

        public AbstractConverterComponent SelectedConverter
        {
            get { return Profile.SensorInput.SelectedConverter; }
            set
            {
                Profile.SensorInput.SelectedConverter = value;
                RaisePropertyChanged(nameof(SelectedConverter));
                RaisePropertyChanged(nameof(Converter));
            }
        }

        /// <summary>
        /// Overridable, and called from the constructor before _profile is assigned, so an override
        /// cannot rely on Profile.
        /// </summary>
        protected virtual void InitDependencies()
        {
            try
            {
                _componentSelectionService = ServiceLocator.Current.GetInstance<IComponentSelectionService>();
                _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
            }
            catch
            {
            }
        }

        protected void SetPreselection()
        {
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
            SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
        }

        public bool NextIsActive
        {
            get { return true; }
        }

        public void Apply()
        {
            // The measuring end is set to 200 only when peak-peak evaluation is active. The limits
            // are reset in either case, after any measuring-end change.
            if (Profile.MeasurementViewModel.IsPeakPeakActive)
            {
                Profile.MeasurementViewModel.MeasuringEnd = 200;
            }
            Profile.DigitalOutputViewModel.SetDefaultLimits();
        }

        public object Content
        {
            get
            {
                if (_content == null)
                {
                    // Built once on first access, with this view model as its DataContext; later
                    // calls return the same instance.
                    _content = new EccentricitySingleChannelSetupView { DataContext = this };
                }
                return _content;
            }
        }


        /// <summary>
        /// These attributes drive the property grid: label and tooltip keys, a 64-character ascii
        /// limit, and position 10 in the Input group.
        /// </summary>
        [DisplayName("lblPointId")]
        [Description("ttPointId")]
        [Cardinality(64, "ascii")]
        [Group("Input")]
        [Order(10)]
        public string PointId
        {
            get { return Profile.SensorInput.PointId; }
            set
            {
                Profile.SensorInput.PointId = value;
                RaisePropertyChanged(nameof(PointId));
            }
        }

        [DisplayName("lblSensor")]
        [Group("Input")]
        [Order(20)]
        [ReadOnly(true)]
        [ActionHook("sensorBtn", "...", "")]
        public string Sensor => SelectedSensor == null ? "" : SelectedSensor.NameNew;

        [DisplayName("lblConverter")]
        [Group("Input")]
        [Order(30)]
        [ReadOnly(true)]
        [ActionHook("converterBtn", "...", "")]
        public string Converter => SelectedConverter?.NameNew;


        public IEnumerable<Evaluation> AvailableEvaluations
        {
            get { return Profile.MeasurementViewModel.AvailableEvaluations; }
        }

        [CrossCheckMethod]
        public CheckResult CheckSelectedEvaluation()
        {
            // Returns null when the selection is valid. Otherwise it returns a localized message
            // tied to SelectedEvaluation, so that property is the one flagged.
            if (!AvailableEvaluations.Contains(SelectedEvaluation))
            {
                return new CheckResult
                {
                    Message = PropertyHelper.GetLocalizedString("lblSelectEvaluation", "CommonProfileModule"),
                    PropertyInfos = { PropertyHelper.GetProperty<Evaluation>(() => this.SelectedEvaluation) }
                };
            }

            return null;
        }

        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [Group("Input")]
        [Order(35)]
        [Selection("AvailableEvaluations", "DisplayName")]
        public Evaluation SelectedEvaluation
        {
            get { return Profile.MeasurementViewModel.SelectedEvaluation; }
            set
            {
                Profile.MeasurementViewModel.SelectedEvaluation = value;
                RaisePropertyChanged(nameof(SelectedEvaluation));
            }
        }
    }
}
