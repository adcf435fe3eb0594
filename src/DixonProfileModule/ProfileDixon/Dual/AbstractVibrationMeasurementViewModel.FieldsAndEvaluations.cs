/*
 * Holds the shared state of an abstract per-channel vibration measurement view model and wires it
 * to its sensor input, an analysis view model and a run-up/run-down view model. The constructor
 * subscribes to all three, builds evaluations and data sources through Init, and matches the
 * evaluation list to the sensor unit. Only after that does it snapshot the current values in a
 * change detector, so defaults do not count as edits. The sensor unit decides which evaluations
 * are offered and whether the selected one needs integration. HasChanges is the OR of the
 * analysis, run-up/down and change-detector flags and is recomputed whenever any of them reports a
 * change. Derived classes supply the analysis view model, the time windows, the frequency ranges
 * and container reading and writing.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using CommonProfileModule.Profile.RunUpDown;
using Prism.Mvvm; 
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.Dual
{
    [I18N("TorvoZo")]
    public abstract partial class AbstractVibrationMeasurementViewModel : BindableBase, IResetCustomSetting, IScalarMeasurement, 

        // subinterfaces
        IMeasurementChannelSpecificSubpart,
        global::DixonProfileModule.Interfaces.IOrderAnalysis, IAnalysisGap, global::DixonProfileModule.Interfaces.IBandAnalysis, ICommonBandAnalysis, global::DixonProfileModule.Interfaces.IPeakVueAnalysis, IGapVoltageSource, INominalSpeed, INotFirstOrderAnalysis, IBandByOrderAnalysis,

        IProfilePart, IChannelOk,
        ISubOverSpeedMRangeMeasurement, ISubOverSpeedMeasurement
    {
        /// <summary>
        /// Created in the constructor with a true argument and only exposed through SimManager in
        /// this file.
        /// </summary>
        protected SimulationModeManager simManager;
        /// <summary>
        /// Resolved from the service locator after Init has run, so it is still null while Init and
        /// the first unit sync execute.
        /// </summary>
        protected Ii18nManager _i18nManager;
        /// <summary>
        /// Sensor input this measurement reads from; its UnitId decides the evaluation list, the
        /// need for integration and the voltage evaluation units.
        /// </summary>
        protected ISensorInputExt _feeder;
        /// <summary>
        /// Stays null unless the parent is non-null and has a non-empty MeasurementKey.
        /// </summary>
        protected string _measurementKey;

        /// <summary>
        /// Raw channel number passed to the constructor; MeasureChannel and the run-up/down view
        /// model are derived from it.
        /// </summary>
        protected int _channelNumber;
        /// <summary>
        /// Set from the channel number cast to ushort and then to ChannelEnum, so a value outside
        /// the ushort range wraps before the enum conversion.
        /// </summary>
        private ChannelEnum _measureChannel;

        // analysis
        private AbstractAnalysisViewModel _analysisViewModel;
        /// <summary>
        /// Its HasChanges flag is part of this view model's combined HasChanges.
        /// </summary>
        private RunUpDownViewModel _runUpDownViewModel;

        /// <summary>
        /// Created last in the constructor, so its original values are the ones left after Init,
        /// the unit sync and the speed reset.
        /// </summary>
        protected ChangeDetector<AbstractVibrationMeasurementViewModel> _changeDetector;
        /// <summary>
        /// Backing field of HasChanges; it is written only through the private setter, which always
        /// raises a notification.
        /// </summary>
        private bool _hasChanges;

        /// <summary>
        /// Twelve evaluation instances, created once in InitEvaluations and InitVoltageInput; later
        /// code selects them by comparing SelectedEvaluation against these fields.
        /// </summary>
        protected Evaluation _displacement0P;
        protected Evaluation _displacementPP;
        protected Evaluation _displacementRMS;
        protected Evaluation _velocity0P;
        protected Evaluation _velocityPP;
        protected Evaluation _velocityRMS;
        protected Evaluation _acceleration0P;
        protected Evaluation _accelerationPP;
        protected Evaluation _accelerationRMS;
        /// <summary>
        /// Voltage evaluations take the sensor unit as their unit; UpdateAvailableEvaluations
        /// rewrites that unit whenever the sensor unit is not a known motion unit.
        /// </summary>
        protected Evaluation _voltageInput0P;
        protected Evaluation _voltageInputPP;
        protected Evaluation _voltageInputRMS;

        // sources for the block center frequency and order
        protected BlockAddress _ba_BasisInfo;

        // sources for the corrected speed and state
        protected BlockAddress _ba_NoTach;
        /// <summary>
        /// The two tach addresses sit next to the no-tach address as alternative sources for
        /// corrected speed and state.
        /// </summary>
        protected BlockAddress _ba_Tach1;
        protected BlockAddress _ba_Tach2;
        /// <summary>
        /// Status manager and system state addresses are grouped with the speed sources above.
        /// </summary>
        protected BlockAddress _ba_statusManager;
        protected BlockAddress _ba_SystemState;

        // VibDyn
        protected BlockAddress _ba_MeasureVibDyn;
        /// <summary>
        /// Speed-related counterpart of the VibDyn measurement address.
        /// </summary>
        protected BlockAddress _ba_MeasureVibDyn_Speed;
        /// <summary>
        /// Address through which the nominal-speed state is read.
        /// </summary>
        private BlockAddress _runsAtNominalSpeedSource;

        /// <summary>
        /// Starts as an empty list, so CheckSelectedEvaluation has a valid collection to search
        /// even before the first unit sync.
        /// </summary>
        private IEnumerable<Evaluation> _availableEvaluations = new List<Evaluation>();
        /// <summary>
        /// Custom-setting flags keyed by name; this file only creates the dictionary.
        /// </summary>
        Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();

        // Order Analysis

        // Order Values
        protected BlockAddress _ba_NaOrderPeakSource;
        /// <summary>
        /// Each order slot, from Na to Ne, has four addresses: peak, phase, and a reference peak
        /// and phase.
        /// </summary>
        protected BlockAddress _ba_NaOrderPhaseSource;
        protected BlockAddress _ba_NaOrderPeakRefSource;
        protected BlockAddress _ba_NaOrderPhaseRefSource;

        /// <summary>
        /// Second order slot, laid out the same way as the Na group.
        /// </summary>
        protected BlockAddress _ba_NbOrderPeakSource;
        protected BlockAddress _ba_NbOrderPhaseSource;
        protected BlockAddress _ba_NbOrderPeakRefSource;
        protected BlockAddress _ba_NbOrderPhaseRefSource;

        /// <summary>
        /// Third order slot.
        /// </summary>
        protected BlockAddress _ba_NcOrderPeakSource;
        protected BlockAddress _ba_NcOrderPhaseSource;
        protected BlockAddress _ba_NcOrderPeakRefSource;
        protected BlockAddress _ba_NcOrderPhaseRefSource;

        /// <summary>
        /// Fourth order slot.
        /// </summary>
        protected BlockAddress _ba_NdOrderPeakSource;
        protected BlockAddress _ba_NdOrderPhaseSource;
        protected BlockAddress _ba_NdOrderPeakRefSource;
        protected BlockAddress _ba_NdOrderPhaseRefSource;

        /// <summary>
        /// Fifth and last order slot.
        /// </summary>
        protected BlockAddress _ba_NeOrderPeakSource;
        protected BlockAddress _ba_NeOrderPhaseSource;
        protected BlockAddress _ba_NeOrderPeakRefSource;
        protected BlockAddress _ba_NeOrderPhaseRefSource;

        // Evaluations:
        private List<KeySource> _keySources;
        /// <summary>
        /// Tracked by the change detector, so changing it sets HasChanges.
        /// </summary>
        private KeySource _selectedKeySource;
        /// <summary>
        /// When this is null, UpdateAvailableEvaluations replaces it with the first available
        /// evaluation. Otherwise it is kept even if the new list no longer contains it, and
        /// CheckSelectedEvaluation reports that case.
        /// </summary>
        private Evaluation _selectedEvaluation;
        /// <summary>
        /// Cutoff limits for the selectable frequency range; the derived UpdateFrequencyRanges is
        /// the place that computes frequency ranges for an evaluation.
        /// </summary>
        private float _cutoffFreqMin;
        private float _cutoffFreqMax;
        /// <summary>
        /// Upper AC cutoff frequency of the acquisition.
        /// </summary>
        private float _acqUpperCutOffFrequencyAC;
        /// <summary>
        /// Init sets it to MRangeMax after the evaluations are chosen, and the change detector
        /// tracks it.
        /// </summary>
        private double _measuringRange;

        /// <summary>
        /// ensures measuring range is in calculation mode speed and also defines the zero speed acceptance range.
        /// </summary>
        private bool _useSpeed;
        /// <summary>
        /// Defaults to 3000 and is tracked by the change detector together with SubSpeed, OverSpeed
        /// and SpeedTolerance.
        /// </summary>
        private double _nominalSpeed = 3000;
        private double _subspeed;
        private double _overSpeed;
        private double speedTolerance;

        /// <summary>
        /// Defaults of 4 rotations per cycle for stationary operation and 2 for instationary
        /// operation; both are tracked for changes.
        /// </summary>
        private short rotationsPerCycleStationary = 4;
        private short rotationsPerCycleInstationary = 2;
        /// <summary>
        /// Default cutoff band of 5 to 332; both limits are tracked by the change detector.
        /// </summary>
        private double _upperCutoffFrequency = 332;
        private double _lowerCutoffFrequency = 5;
        /// <summary>
        /// Tracked for changes; the choices come from the derived GetAvailableTimeWindows.
        /// </summary>
        private TimeWindow _selectedTimeWindow;

        private IEnumerable<TimeWindow> _availableTimeWindows;
        
        /// <summary>
        /// Configuration groups of the profile.
        /// </summary>
        private IEnumerable<ProfileConfigGroup> _configGroups;

        /// <summary>
        /// Block data source for the measurement-not-ok state.
        /// </summary>
        protected BlockDataSource _measurementNotOkBlockDataSource;

        /// <summary>
        /// Addresses for the ok and not-ok states and for their delayed variants.
        /// </summary>
        protected BlockAddress _measurementOkSource;
        protected BlockAddress _measurementNotOkSource;
        protected BlockAddress _measurementDelayedOkSource;
        protected BlockAddress _measurementDelayedNotOkSource;

        /// <summary>
        /// Starts empty so callers never see null before InitScalarSources runs.
        /// </summary>
        private IEnumerable<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();

        /// <summary>
        /// Implemented by derived classes to adjust the frequency ranges for the given evaluation.
        /// </summary>
        protected abstract void UpdateFrequencyRanges(Evaluation sEvaluation);

        /// <summary>
        /// Supplies the choices for SelectedTimeWindow; each derived class defines its own set.
        /// </summary>
        protected abstract IEnumerable<TimeWindow> GetAvailableTimeWindows();

        /// <summary>
        /// Called from this base constructor before Init, so an override runs before the derived
        /// constructor body and can rely only on its arguments and base state already set: the
        /// channel number, channel enum and feeder.
        /// </summary>
        protected abstract AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber);

        /// <summary>
        /// Display names; MeasurementDisplayName is updated through the i18n registration when a
        /// measurement key exists.
        /// </summary>
        private string _displayName;
        private string _measurementDisplayName;
        /// <summary>
        /// One numeric scalar source for each of the twelve evaluations; the voltage ones are
        /// protected so derived classes can reach them.
        /// </summary>
        private NumericScalarSource _scalarDisplacement0P;
        private NumericScalarSource _scalarDisplacementPP;
        private NumericScalarSource _scalarDisplacementRMS;
        private NumericScalarSource _scalarVelocity0P;
        private NumericScalarSource _scalarVelocityPP;
        private NumericScalarSource _scalarVelocityRMS;
        private NumericScalarSource _scalarAcceleration0P;
        private NumericScalarSource _scalarAccelerationPP;
        private NumericScalarSource _scalarAccelerationRMS;
        protected NumericScalarSource _scalarVoltageInput0P;
        protected NumericScalarSource _scalarVoltageInputPP;
        protected NumericScalarSource _scalarVoltageInputRMS;

        /// <summary>
        /// Value sources for the peak and phase of the five order slots, plus a flag source that
        /// tells whether the order result is valid.
        /// </summary>
        private BlockDataSource _naOrderPeakValueSource;
        private BlockDataSource _naOrderPhaseValueSource;
        private BlockDataSource _nbOrderPeakValueSource;
        private BlockDataSource _nbOrderPhaseValueSource;
        private BlockDataSource _ncOrderPeakValueSource;
        private BlockDataSource _ncOrderPhaseValueSource;
        private BlockDataSource _ndOrderPeakValueSource;
        private BlockDataSource _ndOrderPhaseValueSource;
        private BlockDataSource _neOrderPeakValueSource;
        private BlockDataSource _neOrderPhaseValueSource;
        private BlockDataSource _isOrderResultValidValueSource;
        /// <summary>
        /// Reference peak and phase values for each order slot, kept as plain numbers next to the
        /// live sources.
        /// </summary>
        private double _naOrderPeakRefValue;
        private double _naOrderPhaseRefValue;
        private double _nbOrderPeakRefValue;
        private double _nbOrderPhaseRefValue;
        private double _ncOrderPeakRefValue;
        private double _ncOrderPhaseRefValue;
        private double _ndOrderPeakRefValue;
        private double _ndOrderPhaseRefValue;
        private double _neOrderPeakRefValue;
        private double _neOrderPhaseRefValue;
        /// <summary>
        /// Eight band result addresses with matching block data sources below; the data sources are
        /// protected so derived classes can use them.
        /// </summary>
        private BlockAddress _band1Source;
        private BlockAddress _band2Source;
        private BlockAddress _band3Source;
        private BlockAddress _band4Source;
        private BlockAddress _band5Source;
        private BlockAddress _band6Source;
        private BlockAddress _band7Source;
        private BlockAddress _band8Source;
        protected BlockDataSource _band1BlockDataSource;
        protected BlockDataSource _band2BlockDataSource;
        protected BlockDataSource _band3BlockDataSource;
        protected BlockDataSource _band4BlockDataSource;
        protected BlockDataSource _band5BlockDataSource;
        protected BlockDataSource _band6BlockDataSource;
        protected BlockDataSource _band7BlockDataSource;
        protected BlockDataSource _band8BlockDataSource;
        /// <summary>
        /// PeakVue analysis address and its data source.
        /// </summary>
        private BlockAddress _peakVueSource;
        private BlockDataSource _peakVueBlockDataSource;
        /// <summary>
        /// Unit used by the not-first-order analysis.
        /// </summary>
        private string _notFirstOrderUnit;
        /// <summary>
        /// Eight band-by-orders addresses plus a validity address, each paired with a block data
        /// source below.
        /// </summary>
        private BlockAddress _bandByOrders1Source;
        private BlockAddress _bandByOrders2Source;
        private BlockAddress _bandByOrders3Source;
        private BlockAddress _bandByOrders4Source;
        private BlockAddress _bandByOrders5Source;
        private BlockAddress _bandByOrders6Source;
        private BlockAddress _bandByOrders7Source;
        private BlockAddress _bandByOrders8Source;
        private BlockAddress _isBandByOrdersValidSource;
        private BlockDataSource _bandByOrders1BlockDataSource;
        private BlockDataSource _bandByOrders2BlockDataSource;
        private BlockDataSource _bandByOrders3BlockDataSource;
        private BlockDataSource _bandByOrders4BlockDataSource;
        private BlockDataSource _bandByOrders5BlockDataSource;
        private BlockDataSource _bandByOrders6BlockDataSource;
        private BlockDataSource _bandByOrders7BlockDataSource;
        private BlockDataSource _bandByOrders8BlockDataSource;
        private BlockDataSource _isBandByOrdersValidBlockDataSource;
        /// <summary>
        /// Configuration profile held by this view model.
        /// </summary>
        private AbstractConfigProfile _profile;

        /// <summary>
        /// Read-only views of the objects created in the constructor; none of them is replaced
        /// later in this file.
        /// </summary>
        public SimulationModeManager SimManager => simManager;
        public int ChannelNumber => _channelNumber;
        public ChannelEnum MeasureChannel => _measureChannel;
        public AbstractAnalysisViewModel Analysis => _analysisViewModel;
        public RunUpDownViewModel RunUpDown => _runUpDownViewModel;

        /// <summary>
        /// The order matters. The analysis view model must exist before Init and the unit sync,
        /// because UpdateAnalysisUnits reads Analysis. The change detector comes last, so values
        /// set during construction become its baseline.
        /// </summary>
        public AbstractVibrationMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInputExt feeder, int channelNumber)
        {
            _channelNumber = channelNumber;
            // For example, a channel number of 2 becomes (ChannelEnum)2; negative numbers wrap
            // through the ushort cast first.
            _measureChannel = (ChannelEnum)((ushort)channelNumber);
            _feeder = feeder;
            // Whenever the sensor's ranges or unit change, the evaluation list, scalar sources and
            // analysis units are refreshed.
            _feeder.RangesAndCoChanged += SensorInputViewModel_RangesAndCoChanged;
            _feeder.PropertyChanged += Feeder_PropertyChanged;
            simManager = new SimulationModeManager(true);
            _analysisViewModel = CreateAnalysisViewModel(feeder, channelNumber);
            _analysisViewModel.PropertyChanged += AnalysisViewModel_PropertyChanged;
            // The channel number is narrowed to byte here, so only 0 to 255 arrive unchanged.
            _runUpDownViewModel = new RunUpDownViewModel((byte)channelNumber, MeasureChannel);
            _runUpDownViewModel.PropertyChanged += RunUpDownViewModel_PropertyChanged;

            Init();
            // Runs the same refresh a unit change would trigger, so the initial state matches the
            // feeder's current unit.
            SensorInputViewModel_RangesAndCoChanged();

            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // The null check comes first and short-circuits, so MeasurementKey is read only on an
            // existing parent; an empty key skips the i18n registration.
            if (parent != null && parent.MeasurementKey.Length > 0)
            {
                _measurementKey = parent.MeasurementKey;
                // Registers MeasurementDisplayName for updates under the "TorvoZo" group with the
                // measurement key.
                _i18nManager.RegisterPropertyUpdate(this, "TorvoZo", _measurementKey, x => x.MeasurementDisplayName);
            }
            // Speed defaults are applied before the change detector takes its snapshot, so they do
            // not count as user changes.
            ResetSpeedCustomSetting();
            // Applies the analysis not-first-order defaults before the snapshot, for the same
            // reason.
            Analysis.SetNotFirstOrderDefaults();
            InitChangeDetector();
        }

        /// <summary>
        /// Null when the constructor got no parent or a parent with an empty key.
        /// </summary>
        public string MeasurementKey => _measurementKey;

        /// <summary>
        /// Only the HasChanges notification is handled; the combined flag is recomputed from all
        /// three sources, so one source going clean does not hide changes in the others.
        /// </summary>
        private void RunUpDownViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names from the run-up/down view model are ignored.
            if (e.PropertyName == "HasChanges")
            {
                // _changeDetector is assigned last in the constructor, so this line assumes no
                // HasChanges notification arrives before then.
                HasChanges = _runUpDownViewModel.HasChanges || _analysisViewModel.HasChanges || _changeDetector.HasChanges;
            }
        }

        /// <summary>
        /// Relays analysis notifications under the names this view model exposes; names without a
        /// case are dropped.
        /// </summary>
        private void AnalysisViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "OrderAnalysisActiv":
                    RaisePropertyChanged("OrderAnalysisActiv");
                    break;

                case "BandAnalysisActiv":
                    RaisePropertyChanged("BandAnalysisActiv");
                    break;

                case "EnergyInBandAnalysisActiv":
                    RaisePropertyChanged("EnergyInBandAnalysisActiv");
                    break;

                // This case and the next are forwarded under the longer names PeakVueAnalysisActiv
                // and NotFirstOrderAnalysisActiv.
                case "PeakVueActiv":
                    RaisePropertyChanged("PeakVueAnalysisActiv");
                    break;

                case "NotFirstOrderActiv":
                    RaisePropertyChanged("NotFirstOrderAnalysisActiv");
                    break;

                // Same recomputation as in the run-up/down handler, so both paths give the same
                // combined flag.
                case "HasChanges":
                    HasChanges = _runUpDownViewModel.HasChanges || _analysisViewModel.HasChanges || _changeDetector.HasChanges;
                    break;

                // A range change is reported as a change of the derived maximum property, not
                // under its own name.
                case "NotFirstOrderMeasuringRange":
                    RaisePropertyChanged("NotFirstOrderMeasuringRangeMax");
                    break;

                case "EnergyInBandByOrdersAnalysisActiv":
                    RaisePropertyChanged("EnergyInBandByOrdersAnalysisActiv");
                    break;

                case "BandByOrdersBand1Used":
                    RaisePropertyChanged("BandByOrdersBand1Used");
                    break;

                case "BandByOrdersBand2Used":
                    RaisePropertyChanged("BandByOrdersBand2Used");
                    break;

                case "BandByOrdersBand3Used":
                    RaisePropertyChanged("BandByOrdersBand3Used");
                    break;

                case "BandByOrdersBand4Used":
                    RaisePropertyChanged("BandByOrdersBand4Used");
                    break;

                case "BandByOrdersBand5Used":
                    RaisePropertyChanged("BandByOrdersBand5Used");
                    break;

                case "BandByOrdersBand6Used":
                    RaisePropertyChanged("BandByOrdersBand6Used");
                    break;

                case "BandByOrdersBand7Used":
                    RaisePropertyChanged("BandByOrdersBand7Used");
                    break;

                case "BandByOrdersBand8Used":
                    RaisePropertyChanged("BandByOrdersBand8Used");
                    break;

                // Turning integration on or off changes the band units, so all three band unit
                // properties are refreshed and the minimum band frequency is recomputed from the
                // analysis.
                case "BandAnalysisIntegrationEnabled":
                    RaisePropertyChanged(nameof(BandUnitId));
                    RaisePropertyChanged(nameof(EnergyInBandUnitId));
                    RaisePropertyChanged(nameof(EnergyInBandByOrdersUnitId));
                    UpdateBandMinRangeFrequency(Analysis);
                    break;

                // Reported as a change of BandMeasuringRangeMax.
                case "CommonBandAnalysisMeasuringRange":
                    RaisePropertyChanged("BandMeasuringRangeMax");
                    break;
            }
        }

        /// <summary>
        /// Handler for feeder range or unit changes, also called once by the constructor.
        /// </summary>
        private void SensorInputViewModel_RangesAndCoChanged()
        {
            // Runs first, because the scalar sources and unit notifications depend on the
            // evaluations chosen for the new unit.
            UpdateAvailableEvaluations(_feeder.UnitId);
            UpdateScalarSource();
            UpdateAnalysisUnits();
        }

        /// <summary>
        /// Raises a unit notification only for the first active analysis, in the order band,
        /// energy-in-band, energy-in-band-by-orders. If both band and energy-in-band are active,
        /// only BandUnitId is raised.
        /// </summary>
        private void UpdateAnalysisUnits()
        {
            if (Analysis.BandAnalysisActiv)
            {
                RaisePropertyChanged(nameof(BandUnitId));
                return;
            }

            if (Analysis.EnergyInBandAnalysisActiv)
            {
                RaisePropertyChanged(nameof(EnergyInBandUnitId));
                return;
            }

            if (Analysis.EnergyInBandByOrdersAnalysisActiv)
            {
                RaisePropertyChanged(nameof(EnergyInBandByOrdersUnitId));
                return;
            }
        }

        /// <summary>
        /// Sets up addresses first and evaluations before key, measurement and scalar sources. It
        /// then fills the evaluation list for the current unit and sets MeasuringRange to MRangeMax
        /// as the starting value.
        /// </summary>
        private void Init()
        {
            InitBlockAddress();
            InitEvaluations();
            InitKeySources();
            InitMeasurementSources();
            InitScalarSources();
            InitOrderValueSources();
            InitBandValueSources();
            InitPeakVueValueSources();
            InitNotFirstOrderSources();
            InitBandByOrdersValueSources();
            UpdateAvailableEvaluations(_feeder.UnitId);
            MeasuringRange = MRangeMax;
        }

        /// <summary>
        /// Tracks the listed properties and reports through SetHasChanges, which ORs the detector
        /// result with the analysis and run-up/down flags.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<AbstractVibrationMeasurementViewModel>(this);
            _changeDetector.SetHasChanges = (x) =>
            {
                HasChanges = x || _analysisViewModel.HasChanges || _runUpDownViewModel.HasChanges;
            };
            _changeDetector.Add(x => x.SelectedKeySource);
            _changeDetector.Add(x => x.SelectedEvaluation);
            _changeDetector.Add(x => x.MeasuringRange);
            _changeDetector.Add(x => x.NominalSpeed);
            _changeDetector.Add(x => x.SubSpeed);
            _changeDetector.Add(x => x.OverSpeed);
            _changeDetector.Add(x => x.SpeedTolerance);
            _changeDetector.Add(x => x.LowerCutoffFrequency);
            _changeDetector.Add(x => x.UpperCutoffFrequency);
            _changeDetector.Add(x => x.RotationsPerCycleInstationary);
            _changeDetector.Add(x => x.RotationsPerCycleStationary);
            _changeDetector.Add(x => x.SelectedTimeWindow);
            // The hook runs before SetOriginals, so properties added by derived classes are
            // included in the baseline snapshot.
            AddAdditionalChangeDetectorParameter(_changeDetector);
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Empty by default; derived classes override it to track more properties.
        /// </summary>
        protected virtual void AddAdditionalChangeDetectorParameter(ChangeDetector<AbstractVibrationMeasurementViewModel> changeDetector)
        {
        }

        /// <summary>
        /// The setter raises HasChanges even when the value is unchanged, so listeners may receive
        /// repeated notifications.
        /// </summary>
        public bool HasChanges
        {
            get => _hasChanges;
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Creates the nine motion evaluations with ids 1 to 9, grouped as displacement, velocity
        /// and acceleration, each in zero-to-peak, peak-to-peak and RMS, then the voltage set.
        /// </summary>
        protected virtual void InitEvaluations()
        {
            _displacement0P = new Evaluation("TorvoZo", "lblDisplacement0P", "unit_micrometer", 1);
            _displacementPP = new Evaluation("TorvoZo", "lblDisplacementPP", "unit_micrometer", 2);
            _displacementRMS = new Evaluation("TorvoZo", "lblDisplacementRMS", "unit_micrometer", 3);
            _velocity0P = new Evaluation("TorvoZo", "lblVelocity0P", "unit_millimeter_per_second", 4);
            _velocityPP = new Evaluation("TorvoZo", "lblVelocityPP", "unit_millimeter_per_second", 5);
            _velocityRMS = new Evaluation("TorvoZo", "lblVelocityRMS", "unit_millimeter_per_second", 6);
            _acceleration0P = new Evaluation("TorvoZo", "lblAcceleration0P", "unit_gravity", 7);
            _accelerationPP = new Evaluation("TorvoZo", "lblAccelerationPP", "unit_gravity", 8);
            _accelerationRMS = new Evaluation("TorvoZo", "lblAccelerationRMS", "unit_gravity", 9);

            InitVoltageInput();
        }

        /// <summary>
        /// Voltage evaluations use ids 51 to 53 and take the feeder's unit at creation time.
        /// </summary>
        protected void InitVoltageInput()
        {
            _voltageInput0P = new Evaluation("TorvoZo", "lblVoltageInput0P", _feeder.UnitId, 51);
            _voltageInputPP = new Evaluation("TorvoZo", "lblVoltageInputPP", _feeder.UnitId, 52);
            _voltageInputRMS = new Evaluation("TorvoZo", "lblVoltageInputRMS", _feeder.UnitId, 53);
        }

        /// <summary>
        /// For example, a sensor unit of "unit_gravity" relabels the acceleration evaluations to
        /// that unit and offers acceleration plus velocity. If nothing was selected,
        /// _acceleration0P becomes the selection.
        /// </summary>
        protected virtual void UpdateAvailableEvaluations(string sensorUnit)
        {
            switch (sensorUnit)
            {
                // Acceleration sensors offer their own quantity plus velocity, one integration
                // step away.
                case "unit_meter_per_second_squared":
                case "unit_gravity":
                    _acceleration0P.Unit_id = sensorUnit;
                    _accelerationPP.Unit_id = sensorUnit;
                    _accelerationRMS.Unit_id = sensorUnit;
                    AvailableEvaluations = new List<Evaluation> { _acceleration0P, _accelerationPP, _accelerationRMS, _velocity0P, _velocityPP, _velocityRMS };
                    break;
                // Velocity sensors offer velocity plus displacement; the velocity and displacement
                // units are not changed here.
                case "unit_meter_per_second":
                case "unit_millimeter_per_second":
                    AvailableEvaluations = new List<Evaluation> { _velocity0P, _velocityPP, _velocityRMS, _displacement0P, _displacementPP, _displacementRMS };
                    break;
                // Displacement sensors offer displacement only.
                case "unit_meter":
                case "unit_micrometer":
                case "unit_millimeter":
                    AvailableEvaluations = new List<Evaluation> { _displacement0P, _displacementPP, _displacementRMS };
                    break;
                // Any other unit falls back to raw voltage evaluations. They are relabelled with
                // the feeder's unit, not with the sensorUnit argument.
                default:
                    _voltageInput0P.Unit_id = _feeder.UnitId;
                    _voltageInputPP.Unit_id = _feeder.UnitId;
                    _voltageInputRMS.Unit_id = _feeder.UnitId;
                    AvailableEvaluations = new List<Evaluation> { _voltageInput0P, _voltageInputPP, _voltageInputRMS };
                    break;
            }
            // A selection that is no longer offered stays selected; the else branch only notifies,
            // and CheckSelectedEvaluation reports the mismatch.
            if (SelectedEvaluation == null)
            {
                SelectedEvaluation = AvailableEvaluations.FirstOrDefault();
            }
            else
            {
                RaisePropertyChanged("SelectedEvaluation");
            }
        }

        /// <summary>
        /// Fixed constant shared with derived classes.
        /// </summary>
        protected double IntegrationFactor => 187.49024956623884;

        /// <summary>
        /// True only when the selected evaluation is one integration step above the sensor
        /// quantity: velocity from an acceleration sensor, or displacement from a velocity sensor.
        /// Displacement sensors and unknown units never need integration.
        /// </summary>
        protected virtual bool NeedsIntegration()
        {
            switch (_feeder.UnitId)
            {
                case "unit_meter_per_second_squared":
                case "unit_gravity":
                    if (SelectedEvaluation == _velocity0P)
                    {
                        return true;
                    }
                    if (SelectedEvaluation == _velocityPP)
                    {
                        return true;
                    }
                    if (SelectedEvaluation == _velocityRMS)
                    {
                        return true;
                    }
                    return false;
                case "unit_meter_per_second":
                case "unit_millimeter_per_second":
                    if (SelectedEvaluation == _displacement0P)
                    {
                        return true;
                    }
                    if (SelectedEvaluation == _displacementPP)
                    {
                        return true;
                    }
                    if (SelectedEvaluation == _displacementRMS)
                    {
                        return true;
                    }
                    return false;
                case "unit_meter":
                case "unit_micrometer":
                case "unit_millimeter":
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns 9.81, the standard gravity value, only for a "unit_gravity" sensor with a
        /// velocity evaluation selected; every other combination returns 1.0, including
        /// "unit_meter_per_second_squared".
        /// </summary>
        protected virtual double IntegrationUnitFactor()
        {
            switch (_feeder.UnitId)
            {
                case "unit_gravity":
                    if (SelectedEvaluation == _velocity0P)
                    {
                        return 9.81;
                    }
                    if (SelectedEvaluation == _velocityPP)
                    {
                        return 9.81;
                    }
                    if (SelectedEvaluation == _velocityRMS)
                    {
                        return 9.81;
                    }
                    return 1.0;
                case "unit_meter_per_second_squared":
                    return 1.0;
                case "unit_meter_per_second":
                case "unit_millimeter_per_second":
                    if (SelectedEvaluation == _displacement0P)
                    {
                        return 1.0;
                    }
                    if (SelectedEvaluation == _displacementPP)
                    {
                        return 1.0;
                    }
                    if (SelectedEvaluation == _displacementRMS)
                    {
                        return 1.0;
                    }
                    return 1.0;
                case "unit_meter":
                case "unit_micrometer":
                case "unit_millimeter":
                    return 1.0;
                default:
                    return 1.0;
            }
        }

        /// <summary>
        /// The setter is protected; each assignment replaces the whole list and raises
        /// AvailableEvaluations.
        /// </summary>
        public IEnumerable<Evaluation> AvailableEvaluations
        {
            get => _availableEvaluations;
            protected set
            {
                _availableEvaluations = value;
                RaisePropertyChanged("AvailableEvaluations");
            }
        }

        /// <summary>
        /// Marked as a cross-check; it returns null when the selection is valid and otherwise a
        /// CheckResult with a localized message that points at SelectedEvaluation.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSelectedEvaluation()
        {
            // A null selection fails this check unless the list itself contains null.
            if (!_availableEvaluations.Contains(SelectedEvaluation))
            {
                return new CheckResult
                {
                    Message = PropertyHelper.GetLocalizedString("lblSelectEvaluation", "TorvoZo"),
                    PropertyInfos =
                {
                    PropertyHelper.GetProperty(() => SelectedEvaluation)
                }
                };
            }
            return null;
        }

        /// <summary>
        /// Resets speed settings only for the group name "^Measurement$". The comparison is a plain
        /// string equality, so the caret and dollar characters must be part of the passed name.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
            if (groupName == "^Measurement$")
            {
                ResetSpeedCustomSetting();
            }
        }

        #region config relevant methods and functions

        // write from ui to bytes and container
        public abstract void WriteToContainer(AtgContainer configContainer);

        // read from container to ui
        public abstract void ReadFromContainer(AtgContainer configContainer);

        #endregion config relevant methods and functions
    }
}
