/*
 * Configures a combined two-channel SMax measurement. It edits the evaluation, measuring range,
 * cutoff frequencies and tacho speed settings, writes them into the configuration blocks of an
 * AtgContainer and checks them when reading back, and publishes widget and data metadata. The
 * constructor wires both sensor inputs and a RunUpDownViewModel, then Init fills block addresses,
 * evaluations, key sources and scalar sources in a fixed order. SelectedEvaluation drives the
 * frequency limits, the active scalar source and MRangeMax. WriteToContainer fills the blocks and
 * ends with WriteMetadataToContainer, and ReadFromContainer resets the change baseline after
 * loading.
 */
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile.AcquisitionSetting;
using CommonProfileModule.Profile.RunUpDown;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using GenericUIModule.WidgetDescription;
using log4net;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using DravaRia.AtgCommunication;
using PelraVia;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using WendyProfilModule.Groups;

namespace CommonProfileModule.Profile.SMax
{
    /// <summary>
    /// Base class for SMax like measurements with/without gSTD/gSTDU
    /// Should be the same, but only i tested with an ordinary SMax
    /// </summary>
    [I18N("CommonProfileModule")]
    public abstract class AbstractSMaxMeasurementViewModel : BindableBase, IScalarMeasurement, IProfilePart, IBypassCokCombined, IBypassCok
    {
        /// <summary>
        /// Localization resource name used for every label lookup, i18n registration, cross-check
        /// message and config group created in this class.
        /// </summary>
        private const string I18N = "CommonProfileModule";

        /// <summary>
        /// Channel 1 sensor input. Only this input supplies the unit, AC range and Volt2SIFactor
        /// that decide the available evaluations, MRangeMax, the integration flag and the
        /// integration factor for both channels.
        /// </summary>
        protected ISensorInput _feeder1;
        /// <summary>
        /// Channel 2 sensor input. Its point id, source, valid ranges, factor and unit are read
        /// when writing blocks, checking blocks and filling metadata, and no event of it is handled
        /// here.
        /// </summary>
        protected ISensorInput _feeder2;
        //source for the dac 
        //"Not-Okay Zustand, oder AUCH "not finished" und es wurde trotzdem kein Mess-Okay gesetzt" (diesen würde Helios nämlich schon als NOK werten)
        protected BlockAddress _measurementNotOkSource;
        //"Not-Okay Zustand, der aber noch "nachhängt"".
        protected BlockAddress _measurementDelayedNotOkSource;
        // "Okay Zustand, nachdem eine Messung schon als "not finished" gewertet wurde
        protected BlockAddress _measurementOkSource;
        //"Okay Zustand, der aber noch nachhängt"
        protected BlockAddress _measurementDelayedOkSource;
        //sensor ok blocks for widgets (sensor bypass is not relevant)
        protected ChannelOk _channel1Ok = new ChannelOk()
        {
            GlobalCardWarning = new BlockAddress(4, 1, 32)
        };
        /// <summary>
        /// Same layout as _channel1Ok, with the identical GlobalCardWarning address.
        /// InitMeasurementSources fills in the per-channel not-ok and ok addresses of both objects,
        /// so they stay incomplete until Init has run.
        /// </summary>
        protected ChannelOk _channel2Ok = new ChannelOk()
        {
            GlobalCardWarning = new BlockAddress(4, 1, 32)
        };
        /// <summary>
        /// Backing field for DisplayName, which the i18n registration in Init keeps up to date
        /// through the property setter.
        /// </summary>
        protected string _displayName;
        /// <summary>
        /// Created in the constructor before Init runs, because the SelectedKeySource setter
        /// reached from InitKeySources writes RunUpDown.KeyAvailable.
        /// </summary>
        private RunUpDownViewModel _runUpDownViewModel;
        /// <summary>
        /// Filled on the first read of ConfigGroups and reused after that, so CreateConfigGroups
        /// runs once per instance.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> _configGroups;
        /// <summary>
        /// Built once in InitMeasurementSources while both bypass flags still hold their default
        /// true. Later changes to BypassAffectsCok or BypassAffectsCok2 do not rebuild it.
        /// </summary>
        private BlockDataSource _measurementNotOkBlockDataSource;
        /// <summary>
        /// Combined point id. It is written to BasisInfo under PointIdCombined and into the
        /// combined card info and data metadata, and it is read back only when that path exists.
        /// </summary>
        private string _pointId = "";
        /// <summary>
        /// Default nominal speed in rpm. The constructor's ResetSpeedCustomSetting derives the
        /// speed band from it: 3000 gives sub speed 250, tolerance 50 and over speed 3500.
        /// </summary>
        private double _nominalSpeed = 3000;
        /// <summary>
        /// Holds the three entries built by InitKeySources: key 1, key 2 and a time entry whose
        /// address is (0, 0, 0).
        /// </summary>
        private List<KeySource> _keySources;
        /// <summary>
        /// Configuration block addresses fetched from the container in WriteToContainer and
        /// ReadFromContainer. All of them are assigned in InitBlockAddress, which Init runs before
        /// anything reads them.
        /// </summary>
        private BlockAddress _ba_statusManager;
        private BlockAddress _ba_SystemState;
        private BlockAddress _ba_DataLogReq1;
        private BlockAddress _ba_DataLogReq2;
        private BlockAddress _ba_BasisInfo;
        /// <summary>
        /// Address of the time entry. It is all zeros, so its Index is 0, which is what UseSpeed,
        /// the speed cross checks and both speed-setting branches test for "no tacho".
        /// </summary>
        private BlockAddress _ba_NoTach;
        private BlockAddress _ba_Tach1;
        private BlockAddress _ba_Tach2;
        private BlockAddress _ba_MeasureVibDyn1;
        private BlockAddress _ba_MeasureVibDyn2;
        /// <summary>
        /// Combination block. WriteToContainer points its two data sources at the per-channel value
        /// addresses below.
        /// </summary>
        private BlockAddress _ba_MeasureVibDynComb;
        private BlockAddress _ba_MeasureVibDyn1_Value;
        /// <summary>
        /// Passed to RunUpDown on both write and read, so the run-up/down part follows the speed
        /// address of channel 1 only.
        /// </summary>
        private BlockAddress _ba_MeasureVibDyn1_Speed;
        private BlockAddress _ba_MeasureVibDyn2_Value;
        /// <summary>
        /// Always assigned through the SelectedKeySource setter, so UseSpeed and
        /// RunUpDown.KeyAvailable stay in step with it.
        /// </summary>
        private KeySource _selectedKeySource;
        private bool _useSpeed;
        /// <summary>
        /// Starts empty. If the channel 1 unit matches none of the cases in
        /// UpdateAvailableEvaluations, it stays empty and the first selection is null.
        /// </summary>
        private IEnumerable<Evaluation> _availableEvaluations = new List<Evaluation>();
        private Evaluation _selectedEvaluation;
        /// <summary>
        /// Default rotations per stationary cycle. ResetSpeedCustomSetting writes the same value 4
        /// again, and ReadFromContainer loads it from trigger mode 1.
        /// </summary>
        private short rotationsPerCycleStationary = 4;
        /// <summary>
        /// Limits for both cutoff frequencies, copied from the acquisition setting of the selected
        /// evaluation by UpdateFrequencyRanges.
        /// </summary>
        private float _cutoffFreqMin;
        private float _cutoffFreqMax;
        private double _measuringRange;
        /// <summary>
        /// Holds at most one source, the one matching SelectedEvaluation. It stays empty until an
        /// evaluation is selected.
        /// </summary>
        protected IEnumerable<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();
        private short rotationsPerCycleInstationary = 2;
        /// <summary>
        /// Initial cutoff values only. ResetSpeedCustomSetting in the constructor overwrites both
        /// with CutoffFreqMax and CutoffFreqMin.
        /// </summary>
        private double _upperCutoffFrequency = 332;
        private double _lowerCutoffFrequency = 5;
        private double _subspeed;
        private double _overSpeed;
        private double speedTolerance;
        private string _measurementDisplayName;
        /// <summary>
        /// Six scalar sources, one per evaluation, created in InitScalarSources.
        /// UpdateMeasuringRange writes the same range into all of them, so switching the evaluation
        /// keeps the current range.
        /// </summary>
        private NumericScalarSource _scalarDisplacement0P;
        private NumericScalarSource _scalarDisplacementPP;
        private NumericScalarSource _scalarVelocity0P;
        private NumericScalarSource _scalarVelocityPP;
        private NumericScalarSource _scalarAcceleration0P;
        private NumericScalarSource _scalarAccelerationPP;
        /// <summary>
        /// Custom-setting flags keyed by the config group regex, for example "^Measurement$". A
        /// missing key reads as false in GetCustomSettings.
        /// </summary>
        private Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();
        /// <summary>
        /// Compares the registered properties with their recorded originals. It is created last in
        /// the constructor so that the baseline is the fully initialised state.
        /// </summary>
        private ChangeDetector<AbstractSMaxMeasurementViewModel> _changeDetector;
        private bool _hasChanges;

        public abstract string Name { get; }
        /// <summary>
        /// Key passed to the i18n registrations in Init. Because Init runs from the base
        /// constructor, an override is evaluated before the derived constructor body has run.
        /// </summary>
        public abstract string MeasurementKey { get; }

        /// <summary>
        /// The six evaluation instances from InitEvaluations. Code throughout this class compares
        /// SelectedEvaluation with them by reference, so any evaluation list must reuse these same
        /// objects.
        /// </summary>
        protected Evaluation _displacement0P;
        protected Evaluation _displacementPP;
        protected Evaluation _velocity0P;
        protected Evaluation _velocityPP;
        protected Evaluation _acceleration0P;
        protected Evaluation _accelerationPP;
        /// <summary>
        /// Both default to true, which adds the bypass and delayed error bits to
        /// GetChannelNOkDelayedMask. ReadFromContainer reloads them from metadata, with true as the
        /// fallback.
        /// </summary>
        private bool _bypassAffectsCok = true;
        private bool _bypassAffectsCok2 = true;
        /// <summary>
        /// Assigned from outside through Profile. CheckKeySetting reads its digital inputs, and
        /// WriteMetadataToContainer reads its config groups, so it must be set before writing.
        /// </summary>
        private AbstractConfigProfile _profile;
        /// <summary>
        /// Logger for the decimation-rate debug messages written by WriteMetadataToContainer.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public RunUpDownViewModel RunUpDown
        {
            get { return _runUpDownViewModel; }
        }

        /// <summary>
        /// The order matters. The range handler and run-up/down model come before Init, Init comes
        /// before the first range update, the speed defaults use the cutoff limits that Init
        /// produced, and the change detector records everything last.
        /// </summary>
        public AbstractSMaxMeasurementViewModel(ISensorInput feeder1, ISensorInput feeder2)
        {
            _feeder1 = feeder1;
            _feeder2 = feeder2;
            // Only range changes on channel 1 are observed, because channel 1 alone feeds the
            // evaluation list and the range calculations.
            _feeder1.RangesAndCoChanged += _feeder1_RangesAndCoChanged;
            _runUpDownViewModel = new RunUpDownViewModel(1, MeasureChannel);
            // Forwarded so that pending changes in the run-up/down part also show in this model's
            // HasChanges.
            _runUpDownViewModel.PropertyChanged += _runUpDownViewModel_PropertyChanged;
            Init();
            // Called once directly, so that the evaluations and the scalar source match the
            // current feeder 1 state at the end of construction.
            _feeder1_RangesAndCoChanged();
            // Derives sub speed, over speed, tolerance, rotations per cycle and both cutoffs from
            // the defaults before the change detector records its originals.
            ResetSpeedCustomSetting();
            InitChangeDetector();
        }

        private void _runUpDownViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only HasChanges notifications are relevant. The result ORs both change sources, so
            // pending changes on either side keep it true.
            if (e.PropertyName == nameof(HasChanges))
            {
                HasChanges = _runUpDownViewModel.HasChanges || _changeDetector.HasChanges;
            }
        }

        /// <summary>
        /// The steps depend on each other. Block addresses come before key sources, evaluations and
        /// scalar sources come before UpdateAvailableEvaluations selects one, and MeasuringRange
        /// comes last because MRangeMax needs the selection and its setter writes into the scalar
        /// sources.
        /// </summary>
        protected void Init()
        {
            var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // Registers DisplayName and MeasurementDisplayName for localized updates under
            // MeasurementKey and the class's resource name.
            i18nManager.RegisterPropertyUpdate<AbstractSMaxMeasurementViewModel>(this, I18N, MeasurementKey, x => x.DisplayName);
            i18nManager.RegisterPropertyUpdate<AbstractSMaxMeasurementViewModel>(this, I18N, MeasurementKey, x => x.MeasurementDisplayName);
            InitBlockAddress();
            InitEvaluations();
            InitKeySources();
            // SelectedEvaluation is still null at this point, so the UpdateScalarSource call
            // inside leaves ScalarSources empty. The selection made in the next step fills it.
            InitMeasurementSources();
            UpdateAvailableEvaluations(_feeder1.UnitId);
            // Starts with the largest range allowed for the evaluation just selected.
            MeasuringRange = MRangeMax;
        }

        /// <summary>
        /// Runs on every RangesAndCoChanged of feeder 1 and once from the constructor. It rebuilds
        /// the evaluation list for the current unit and re-picks the scalar source. MeasuringRange
        /// itself is not changed here.
        /// </summary>
        private void _feeder1_RangesAndCoChanged()
        {
            var mrangeMinBevore = _feeder1.ValidACRangeMin;
            var mrangeMaxBevore = _feeder1.ValidACRangeMax;
            var cOBevore = _feeder1.Volt2SIFactor;
            UpdateAvailableEvaluations(_feeder1.UnitId);
            UpdateScalarSource();
        }

        #region IMeasurement

        /// <summary>
        /// Status data source that masks the system status with both channels' masks from
        /// GetChannelNOkDelayedMask.
        /// </summary>
        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            get { return _measurementNotOkBlockDataSource; }
        }

        public BlockAddress MeasurementNotOkSource
        {
            get { return _measurementNotOkSource; }
        }

        public BlockAddress MeasurementDelayedNotOkSource
        {
            get { return _measurementDelayedNotOkSource; }
        }

        public BlockAddress MeasurementOkSource
        {
            get { return _measurementOkSource; }
        }

        public BlockAddress MeasurementDelayedOkSource
        {
            get { return _measurementDelayedOkSource; }
        }

        /// <summary>
        /// This measurement has no additional ok source.
        /// </summary>
        public BlockAddress AdditionalMeasurementOkSource
        {
            get { return null; }
        }

        public IChannelOk Channel1Ok
        {
            get { return _channel1Ok; }
        }
        public IChannelOk Channel2Ok
        {
            get { return _channel2Ok; }
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
                RaisePropertyChanged(nameof(DisplayName));
            }
        }

        #endregion IMeasurement

        #region IProfilePart

        /// <summary>
        /// Metadata root for the combined channel's GUI entries.
        /// </summary>
        public string MetaDataGuiPath
        {
            get { return "GUI.Channels.Combined"; }
        }

        /// <summary>
        /// Prefix for the combined value, channel-ok, rotation and evaluation entries in
        /// WriteMetadataToContainer.
        /// </summary>
        public string MetaDataDataPath
        {
            get { return "Data.ChannelCombined"; }
        }


        /// <summary>
        /// Created on first access and then cached. CreateConfigGroups is virtual, so an override
        /// sees the model in whatever state it is in at that first read.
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

        /// <summary>
        /// The list order sets the default: key 1 is selected first. Assigning it runs the
        /// SelectedKeySource setter, which sets UseSpeed from that key's address Index and updates
        /// RunUpDown.
        /// </summary>
        protected void InitKeySources()
        {
            _keySources = new List<KeySource>();
            _keySources.Add(new KeySource("lblKey1", _ba_Tach1));
            _keySources.Add(new KeySource("lblKey2", _ba_Tach2));
            _keySources.Add(new KeySource("lblTime", _ba_NoTach));
            SelectedKeySource = KeySources.FirstOrDefault();
        }



        /// <summary>
        /// The measurement group binds this model's properties from the Measurement and
        /// Measurement_O groups, matched by regex, on the combined channel. The run-up/down groups
        /// are appended after it.
        /// </summary>
        protected virtual IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var groups = new List<ProfileConfigGroup>()
                {
                    new WendyDavConfigGroup(this, @"^Measurement$", @"^Measurement_O$", I18N, "lblMeasurement", OverviewColumn.Processing, MeasureChannel, GroupType.Measuring),
                };
            groups.AddRange(_runUpDownViewModel.ConfigGroups);
            return groups;
        }

        /// <summary>
        /// Fixed to the combined channel. The same value goes to the RunUpDownViewModel and to the
        /// measurement config group.
        /// </summary>
        public ChannelEnum MeasureChannel
        {
            get { return ChannelEnum.ChannelComb; }
        }

        /// <summary>
        /// Must run before InitKeySources, which reads _ba_Tach1, _ba_Tach2 and _ba_NoTach when it
        /// builds the key list, and before the container methods fetch blocks.
        /// </summary>
        protected void InitBlockAddress()
        {
            _ba_BasisInfo = new BlockAddress(10, 1, 0);
            _ba_NoTach = new BlockAddress(0, 0, 0);
            _ba_Tach1 = new BlockAddress(16, 1, 0);
            _ba_Tach2 = new BlockAddress(16, 2, 0);

            _ba_statusManager = new BlockAddress(4, 1, 0);
            _ba_SystemState = new BlockAddress(25, 1, 0);
            _ba_DataLogReq1 = new BlockAddress(70, 1, 0);
            _ba_DataLogReq2 = new BlockAddress(70, 2, 0);

            _ba_MeasureVibDyn1 = new BlockAddress(3, 1, 0);
            _ba_MeasureVibDyn2 = new BlockAddress(3, 2, 0);
            _ba_MeasureVibDynComb = new BlockAddress(19, 1, 0);
            _ba_MeasureVibDyn1_Value = new BlockAddress(3, 1, 2);
            _ba_MeasureVibDyn1_Speed = new BlockAddress(3, 1, 1);
            _ba_MeasureVibDyn2_Value = new BlockAddress(3, 2, 2);
        }

        /// <summary>
        /// Limited to 64 ASCII characters by its Cardinality attribute.
        /// </summary>
        [Important(true)]
        [DisplayName("lblPointId"), Description("ttPointId")]
        [Cardinality(64, "ascii"), Group("Measurement")]
        [Order(11)]
        public string PointId
        {
            get
            {
                return _pointId;
            }
            set
            {
                _pointId = value;
                RaisePropertyChanged(nameof(PointId));
            }
        }

        /// <summary>
        /// Choice list for SelectedKeySource, named in that property's Selection attribute.
        /// </summary>
        public IEnumerable<KeySource> KeySources
        {
            get
            {
                return _keySources;
            }
        }

        /// <summary>
        /// Setting null, or a key whose address Index is 0, turns UseSpeed off, and any other key
        /// turns it on. RunUpDown.KeyAvailable is updated to match on every set.
        /// </summary>
        [DisplayName("lblTacho"), Description("ttTacho"), Group("Measurement")]
        [Order(40)]
        [Selection("KeySources", "DisplayName")]
        public KeySource SelectedKeySource
        {
            get { return _selectedKeySource; }
            set
            {
                _selectedKeySource = value;
                RaisePropertyChanged(nameof(SelectedKeySource));
                if (SelectedKeySource == null
                    || SelectedKeySource.Value == null
                    || SelectedKeySource.Value.Index == 0)
                {
                    UseSpeed = false;
                }
                else
                {
                    UseSpeed = true;
                }
                // RunUpDown must already exist here. The constructor creates it before Init
                // reaches this setter.
                RunUpDown.KeyAvailable = UseSpeed;
            }
        }

        /// <summary>
        /// Derived only from SelectedKeySource. The protected setter keeps outside code from
        /// changing it independently.
        /// </summary>
        public bool UseSpeed
        {
            get { return _useSpeed; }
            protected set
            {
                _useSpeed = value;
                RaisePropertyChanged("UseSpeed");
            }
        }

        #region Calc Rotational speed
        /// <summary>
        /// Used for the tacho speed settings, the speed cross checks and ResetSpeedCustomSetting.
        /// When a tacho configuration is read, it is rebuilt as the midpoint of trigger modes 1 and
        /// 2.
        /// </summary>
        [Important(true)]
        [DisplayName("lblNominalSpeed"), Description("ttNominalSpeed")]
        [Group("Measurement")]
        [Order(50)]
        [RangeValidator(Min = "1", Max = "65000"), Unit("unit_rotations_per_minute", "false")]
        [Visible("!UseSpeed")]
        [DecimalPlaces("0")]
        public double NominalSpeed
        {
            get { return _nominalSpeed; }
            set
            {
                _nominalSpeed = value;
                RaisePropertyChanged(nameof(NominalSpeed));
            }
        }

        /// <summary>
        /// Returns the custom-setting flag of the Measurement group as the string "true" or
        /// "false". The Active attributes of the Measurement_O properties name this method.
        /// </summary>
        public string asMeasurement()
        {
            if (!GetCustomSettings("^Measurement$"))
                return "false";
            return "true";
        }

        #endregion

        #region Evaluations
        /// <summary>
        /// Hidden text form of the selection; it is empty when nothing is selected.
        /// </summary>
        [Important(true)]
        [DisplayName("lblEvaluation"), Description("ttEvaluation")]
        [Group("Measurement")]
        [Order(21)]
        [Visible("false")]
        public string Evaluation
        {
            get
            {
                if (_selectedEvaluation == null)
                    return "";
                return _selectedEvaluation.DisplayName;
            }
        }

        /// <summary>
        /// Replaced as a whole list. CheckSelectedEvaluation is what reports a selection that is no
        /// longer contained in it.
        /// </summary>
        public IEnumerable<Evaluation> AvailableEvaluations
        {
            get { return _availableEvaluations; }
            protected set
            {
                _availableEvaluations = value;
                RaisePropertyChanged("AvailableEvaluations");
            }
        }

        /// <summary>
        /// Setting it first pulls the cutoff limits for the new evaluation and then swaps
        /// ScalarSources, before notifying. MeasuringRange is not re-clamped to the new MRangeMax
        /// here.
        /// </summary>
        [DisplayName("lblEvaluation"), Description("ttEvaluation")]
        [Group("Measurement")]
        [Order(20)]
        [Selection("AvailableEvaluations", "DisplayName")]
        public Evaluation SelectedEvaluation
        {
            get { return _selectedEvaluation; }
            set
            {
                _selectedEvaluation = value;
                UpdateFrequencyRanges(SelectedEvaluation);
                UpdateScalarSource();
                RaisePropertyChanged("SelectedEvaluation");
            }
        }

        /// <summary>
        /// Each subclass supplies the limits per evaluation through the abstract
        /// GetAcquisitionSetting. The cutoff values themselves are not touched, only their bounds.
        /// </summary>
        private void UpdateFrequencyRanges(Evaluation sEvaluation)
        {
            var acquisitionSetting = GetAcquisitionSetting(sEvaluation);
            CutoffFreqMax = acquisitionSetting.MeasureFreqRangeMax;
            CutoffFreqMin = acquisitionSetting.MeasureFreqRangeMin;
        }

        /// <summary>
        /// Returns null when the selection is valid. Otherwise it returns a localized message
        /// attached to SelectedEvaluation, the same pattern the other cross checks follow.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSelectedEvaluation()
        {
            if (!AvailableEvaluations.Contains(SelectedEvaluation))//SelectedEvaluation is not always update when available evaluations change -> check it
            {
                return new CheckResult()
                {
                    Message = PropertyHelper.GetLocalizedString("lblSelectEvaluation", I18N),
                    PropertyInfos =
                    {
                        PropertyHelper.GetProperty(() => SelectedEvaluation)
                    }
                };
            }
            return null;
        }

        /// <summary>
        /// Bound named in the RangeValidator attributes of both cutoff properties. It is a float,
        /// while the cutoffs themselves are double.
        /// </summary>
        public float CutoffFreqMin
        {
            get { return _cutoffFreqMin; }
            set
            {
                _cutoffFreqMin = value;
                RaisePropertyChanged(nameof(CutoffFreqMin));
            }
        }

        public float CutoffFreqMax
        {
            get { return _cutoffFreqMax; }
            set
            {
                _cutoffFreqMax = value;
                RaisePropertyChanged(nameof(CutoffFreqMax));
            }
        }

        /// <summary>
        /// Unit of the selected evaluation. It is used for MeasuringRange and both FFT widgets, and
        /// it is empty when nothing is selected.
        /// </summary>
        public string MeasuringRangeUnit
        {
            get
            {
                if (SelectedEvaluation != null)
                    return SelectedEvaluation.Unit_id;
                return "";
            }
        }

        /// <summary>
        /// Lower bound named in MeasuringRange's validator. It is virtual, so subclasses can raise
        /// it.
        /// </summary>
        public virtual double MRangeMin
        {
            get
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Example: an AC range of -10 to 10 with Volt2SIFactor 0.1 gives 2. For a unit_gravity
        /// sensor with a velocity evaluation this becomes 2 * 9.81 * 1000 / 187.49, about 104.6,
        /// and the 0P variant halves it to about 52.3.
        /// </summary>
        public virtual double MRangeMax
        {
            get
            {
                // Span of the valid AC range, converted with the channel 1 factor. Abs keeps it
                // positive even if min and max are swapped.
                double mRangeMax = Math.Abs(_feeder1.ValidACRangeMax - _feeder1.ValidACRangeMin) * _feeder1.Volt2SIFactor;
                if (NeedsIntegration())
                {
                    // Rescales with the same unit factor that WriteToContainer multiplies into the
                    // integration factor, so the range matches the integrated unit.
                    mRangeMax = mRangeMax * IntegrationUnitFactor() * 1000 / IntegrationFactor;
                }

                if (SelectedEvaluation == _accelerationPP
                    || SelectedEvaluation == _displacementPP
                    || SelectedEvaluation == _velocityPP)
                {
                    return mRangeMax;
                }
                else if (SelectedEvaluation == _acceleration0P
                    || SelectedEvaluation == _displacement0P
                    || SelectedEvaluation == _velocity0P)
                {
                    // Zero-to-peak evaluations get half of the peak-to-peak span.
                    return mRangeMax / 2;
                }
                // With no selection, or with an evaluation outside the six known ones, the full
                // span is used.
                return mRangeMax;
            }
        }

        /// <summary>
        /// Bounded by MRangeMin and MRangeMax through its attribute. The setter also copies the
        /// value into every scalar source as RangeMax, with RangeMin 0.
        /// </summary>
        [DisplayName("lblMeasuringRange"), Description("ttMeasuringRange")]
        [Group("Measurement")]
        [Order(30)]
        [Unit("!MeasuringRangeUnit", "false")]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        public double MeasuringRange
        {
            get
            {
                return _measuringRange;
            }
            set
            {
                _measuringRange = value;
                RaisePropertyChanged(nameof(MeasuringRange));
                UpdateMeasuringRange(0, value);
            }
        }

        /// <summary>
        /// Only relevant with custom settings and a tacho key. CheckSubspeedSetting requires it to
        /// stay at or below NominalSpeed minus SpeedTolerance.
        /// </summary>
        [DisplayName("lblSubSpeed"), Description("ttSubSpeed")]
        [Group("Measurement_O")]
        [Order(100)]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
        [Unit("unit_rotations_per_minute", "false")]
        [RangeValidator(Min = "1", Max = "65000")]
        [DecimalPlaces("0")]
        public double Subspeed
        {
            get { return _subspeed; }
            set
            {
                _subspeed = value;
                RaisePropertyChanged(nameof(Subspeed));
            }
        }

        /// <summary>
        /// The upper limit of 65535 equals the UInt16 clamp in ResetSpeedCustomSetting.
        /// CheckOverSpeedSetting requires at least NominalSpeed plus SpeedTolerance.
        /// </summary>
        [DisplayName("lblOverSpeed"), Description("ttOverSpeed")]
        [Group("Measurement_O")]
        [Order(110)]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
        [Unit("unit_rotations_per_minute", "false")]
        [RangeValidator(Min = "1", Max = "65535")]
        [DecimalPlaces("0")]
        public double OverSpeed
        {
            get { return _overSpeed; }
            set
            {
                _overSpeed = value;
                RaisePropertyChanged(nameof(OverSpeed));
            }
        }

        /// <summary>
        /// Half-width of the band around NominalSpeed. ReadFromContainer derives it as half the gap
        /// between trigger modes 1 and 2.
        /// </summary>
        [DisplayName("lblSpeedTolerance"), Description("ttSpeedTolerance")]
        [Group("Measurement_O")]
        [Order(120)]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
        [Unit("unit_rotations_per_minute", "false")]
        [RangeValidator(Min = "0", Max = "65000")]
        [DecimalPlaces("0")]
        public double SpeedTolerance
        {
            get { return speedTolerance; }
            set
            {
                speedTolerance = value;
                RaisePropertyChanged(nameof(SpeedTolerance));
            }
        }

        /// <summary>
        /// Read back from the Triggersourcevalue of trigger mode 1; the default is 4.
        /// </summary>
        [DisplayName("lblRotationsPerCycleStationary"), Description("ttRotationsPerCycleStationary")]
        [Group("Measurement_O")]
        [Order(130)]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
        [RangeValidator(Min = "1", Max = "128")]
        public short RotationsPerCycleStationary
        {
            get { return rotationsPerCycleStationary; }
            set
            {
                rotationsPerCycleStationary = value;
                RaisePropertyChanged(nameof(RotationsPerCycleStationary));
            }
        }

        /// <summary>
        /// Read back from the Triggersourcevalue of trigger mode 2; the default is 2.
        /// </summary>
        [DisplayName("lblRotationsPerCycleInstationar"), Description("ttRotationsPerCycleInstationar")]
        [Group("Measurement_O")]
        [Order(140)]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
        [RangeValidator(Min = "1", Max = "128")]
        public short RotationsPerCycleInstationary
        {
            get { return rotationsPerCycleInstationary; }
            set
            {
                rotationsPerCycleInstationary = value;
                RaisePropertyChanged(nameof(RotationsPerCycleInstationary));
            }
        }

        /// <summary>
        /// Written to both channels only when the Measurement custom setting is on. Otherwise the
        /// acquisition setting's own frequency range is written instead.
        /// </summary>
        [DisplayName("lblUpperCutoffFrequency"), Description("ttUpperCutoffFrequency"), Group("Measurement_O")]
        [Unit("unit_hertz", "false")]
        [Order(150)]
        [Active("!asMeasurement")]
        [RangeValidator(Min = "!CutoffFreqMin", Max = "!CutoffFreqMax")]
        public double UpperCutoffFrequency
        {
            get { return _upperCutoffFrequency; }
            set
            {
                _upperCutoffFrequency = value;
                RaisePropertyChanged(nameof(UpperCutoffFrequency));
            }
        }

        /// <summary>
        /// Must stay below UpperCutoffFrequency while custom settings are on, which
        /// CheckCutoffFrequencySetting enforces.
        /// </summary>
        [DisplayName("lblLowerCutoffFrequency"), Description("ttLowerCutoffFrequency"), Group("Measurement_O")]
        [Unit("unit_hertz", "false")]
        [Order(160)]
        [Active("!asMeasurement")]
        [RangeValidator(Min = "!CutoffFreqMin", Max = "!CutoffFreqMax")]
        public double LowerCutoffFrequency
        {
            get { return _lowerCutoffFrequency; }
            set
            {
                _lowerCutoffFrequency = value;
                RaisePropertyChanged(nameof(LowerCutoffFrequency));
            }
        }
        #endregion

        #region Crosscheck
        /// <summary>
        /// Only active with custom settings. Equal values also fail, for example 100 Hz for both
        /// cutoffs.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckCutoffFrequencySetting()
        {
            CheckResult result = null;
            if (GetCustomSettings("^Measurement$") && UpperCutoffFrequency <= LowerCutoffFrequency)
            {
                string name0 = PropertyHelper.GetDisplayName(() => UpperCutoffFrequency, I18N);
                string name1 = PropertyHelper.GetDisplayName(() => LowerCutoffFrequency, I18N);

                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", I18N), name0, name1);
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => UpperCutoffFrequency));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => LowerCutoffFrequency));
            }
            return result;
        }

        /// <summary>
        /// Example: with nominal 3000 and tolerance 50, sub speed may be at most 2950, and 2951
        /// returns a message that marks all three properties. The check is skipped for the time key
        /// and without custom settings.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSubspeedSetting()
        {
            CheckResult result = null;
            if (GetCustomSettings("^Measurement$") && SelectedKeySource.Value.Index != 0 && Subspeed > NominalSpeed - SpeedTolerance)
            {
                string name0 = PropertyHelper.GetDisplayName(() => Subspeed, I18N);
                string name1 = PropertyHelper.GetDisplayName(() => NominalSpeed, I18N);
                string name2 = PropertyHelper.GetDisplayName(() => SpeedTolerance, I18N);

                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeLessThan1Including2", I18N), name0, name1, name2);
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Subspeed));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => NominalSpeed));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SpeedTolerance));
            }
            return result;
        }

        /// <summary>
        /// Example: with nominal 3000 and tolerance 50, over speed must be at least 3050, and 3049
        /// fails.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckOverSpeedSetting()
        {
            CheckResult result = null;
            if (GetCustomSettings("^Measurement$") && SelectedKeySource.Value.Index != 0 && OverSpeed < NominalSpeed + SpeedTolerance)
            {
                string name0 = PropertyHelper.GetDisplayName(() => OverSpeed, I18N);
                string name1 = PropertyHelper.GetDisplayName(() => NominalSpeed, I18N);
                string name2 = PropertyHelper.GetDisplayName(() => SpeedTolerance, I18N);

                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1Including2", I18N), name0, name1, name2);
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => OverSpeed));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => NominalSpeed));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SpeedTolerance));
            }
            return result;
        }

        /// <summary>
        /// Flags a tacho key whose digital input is not enabled in the profile. For any other
        /// profile type both keys count as enabled, so the check passes.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckKeySetting()
        {
            CheckResult result = null;
            bool useKey1 = true;
            bool useKey2 = true;
            if (Profile is AbstractSMaxProfile profile)
            {
                useKey1 = profile.DigitalInPins.Key1Fct.UseDin1;
                useKey2 = profile.DigitalInPins.Key2Fct.UseDin2;
            }

            // At most one of the two conditions can match, because the selection holds a single
            // address.
            if (SelectedKeySource.Value == _ba_Tach1 && !useKey1)
            {
                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey1Selected", I18N));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedKeySource));
            }
            if (SelectedKeySource.Value == _ba_Tach2 && !useKey2)
            {
                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey2Selected", I18N));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedKeySource));
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Sets the status addresses for the measurement and both channels, then the not-ok data
        /// source, then the scalar sources. It runs inside Init, before any evaluation is selected.
        /// </summary>
        protected void InitMeasurementSources()
        {
            _measurementNotOkSource = new BlockAddress(4, 1, 19);
            _measurementDelayedNotOkSource = new BlockAddress(4, 1, 22);
            _measurementOkSource = new BlockAddress(4, 1, 3);
            _measurementDelayedOkSource = new BlockAddress(4, 1, 6);

            _channel1Ok.ChannelNotOkSource = new BlockAddress(4, 1, 17);
            _channel1Ok.ChannelDelayedNotOkSource = new BlockAddress(4, 1, 20);
            _channel1Ok.ChannelOkSource = new BlockAddress(4, 1, 1);
            _channel1Ok.ChannelDelayedOkSource = new BlockAddress(4, 1, 4);

            _channel2Ok.ChannelNotOkSource = new BlockAddress(4, 1, 18);
            _channel2Ok.ChannelDelayedNotOkSource = new BlockAddress(4, 1, 21);
            _channel2Ok.ChannelOkSource = new BlockAddress(4, 1, 2);
            _channel2Ok.ChannelDelayedOkSource = new BlockAddress(4, 1, 5);

            // Masks the system status with both channels' masks. Both bypass flags are still true
            // at this point, so the bypass bits are included.
            _measurementNotOkBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt32>(_ba_SystemState,
                blk => blk._SystemStatus,
                (ushort)4,
                GetChannelNOkDelayedMask(1) | GetChannelNOkDelayedMask(2));
            InitScalarSources();
        }

        /// <summary>
        /// Registered in Init for localized updates. It is also written into the channel info of
        /// both captured channels.
        /// </summary>
        public string MeasurementDisplayName
        {
            get
            {
                return _measurementDisplayName;
            }
            set
            {
                _measurementDisplayName = value;
                RaisePropertyChanged(nameof(MeasurementDisplayName));
            }
        }

        /// <summary>
        /// Reads the status metadata, sets every widget, data and channel info entry, and stores it
        /// back at the end. It expects the first scalar source to be numeric, Profile to be set and
        /// SelectedEvaluation to be non-null.
        /// </summary>
        private void WriteMetadataToContainer(AtgContainer container, AcquisitionVibDyn acqVibDyn1, AcquisitionVibDyn acqVibDyn2)
        {
            var guiMetaData = ProfileHelper.GetStatusMetaData(container);
            // The bypass flags are stored first, under the same paths that ReadFromContainer reads
            // them from.
            guiMetaData.SetElement(WendyBaseInterface.WidgetPaths.BypassCokHelper.GetBypassAffectsChannelOkBsonPath(1), BypassAffectsCok);
            guiMetaData.SetElement(WendyBaseInterface.WidgetPaths.BypassCokHelper.GetBypassAffectsChannelOkBsonPath(2), BypassAffectsCok2);

            string channelNoString = "";
            string croppedChannelNoTemplateString = "";
            //Common
            guiMetaData.SetElement("GUI.Channels.Combined.Name.TT", "lblChannelCombined");  //channel name
            guiMetaData.SetElement("GUI.Channels.Combined.PointId.C", PointId);                //PointId
            guiMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("CC", "CHC") + ".TT", "lblPointIdCombined");
            guiMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("CC", "CHC") + ".C", PointId);

            // The card info value field is written only if a numeric scalar source exists.
            var source = ScalarSources.FirstOrDefault(x => x is NumericScalarSource) as NumericScalarSource;
            if (source != null)
            {
                guiMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("CC", "CHV") + ".TT", "lblValue");
                guiMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_UNIT("CC", "CHV") + ".C", source.UnitId);
                guiMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("CC", "CHV") + ".DS", source.ValueSource);
            }

            //Channel1
            guiMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "CH1") + ".TT", "lblPointId1");
            guiMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "CH1") + ".C", _feeder1.PointId);
            //Channel2
            guiMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "CH2") + ".TT", "lblPointId2");
            guiMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "CH2") + ".C", _feeder2.PointId);

            channelNoString = "GUI.Channels.Combined.Widgets";
            croppedChannelNoTemplateString = "GUI.Channels.Combined.TimeDataWidgets";

            // Each data source below masks the same system status with a different set of bits, so
            // every flag widget reacts to its own error group.
            SystemStateConst _systemStateConst = new SystemStateConst();
            uint mask = _systemStateConst.SW_ERR | _systemStateConst.HW_ERR | _systemStateConst.TEMP_SHUTDOWN | _systemStateConst.STATUS_NOT_OPERATIONAL;
            BlockDataSource hardwareSoftwareTempDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt32>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, mask);

            // These channel masks use the current bypass flags, unlike
            // MeasurementNotOkBlockDataSource, which was built at construction.
            uint ch1NOkDelayedMask = GetChannelNOkDelayedMask(1);
            uint ch2NOkDelayedMask = GetChannelNOkDelayedMask(2);
            BlockDataSource channelNOkDelayedChannel1DataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt32>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, ch1NOkDelayedMask);
            BlockDataSource channelNOkDelayedChannel2DataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt32>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, ch2NOkDelayedMask);
            BlockDataSource channelNOkDelayedDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt32>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, ch1NOkDelayedMask | ch2NOkDelayedMask);

            BlockDataSource channelNotOkDelayedChannel1DataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt32>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, _systemStateConst.SENSOR_IDX1_NOK | _systemStateConst.SENSOR_IDX1_NOK_DELAYED);
            BlockDataSource signalAcDcChannel1DataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt32>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, _systemStateConst.SIGNAL_AC_IDX1_NOK | _systemStateConst.SIGNAL_DC_IDX1_NOK | _systemStateConst.SIGNAL_AC_IDX1_NOK_DELAYED | _systemStateConst.SIGNAL_DC_IDX1_NOK_DELAYED);

            BlockDataSource channelNotOkDelayedChannel2DataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt32>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, _systemStateConst.SENSOR_IDX2_NOK | _systemStateConst.SENSOR_IDX2_NOK_DELAYED);
            BlockDataSource signalAcDcChannel2DataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt32>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, _systemStateConst.SIGNAL_AC_IDX2_NOK | _systemStateConst.SIGNAL_DC_IDX2_NOK | _systemStateConst.SIGNAL_AC_IDX2_NOK_DELAYED | _systemStateConst.SIGNAL_DC_IDX2_NOK_DELAYED);

            // Used for the protection flag in each channel widget and for the separate bypass
            // widget.
            BlockDataSource bypassEverDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt32>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, _systemStateConst.BYPASS);


            // Channel-ok widget for channel 1. The head flag shows the full channel mask, and the
            // sub flags break it down.
            string idChannelOk = channelNoString + ".COK1";
            UIMetaDataFlagsWidgetPaths.SetUiWidget(guiMetaData, idChannelOk, 1, GuiWidgetOrder.CHANNELOK, "lblCombinedChannel1Ok");

            guiMetaData.SetElement(idChannelOk + ".HeadFlag.TrueColor.C", "ChNotOk");
            guiMetaData.SetElement(idChannelOk + ".HeadFlag.FalseColor.C", "Ok");
            guiMetaData.SetElement(idChannelOk + ".HeadFlag.State.DS", channelNOkDelayedChannel1DataSource);

            // Flag numbering starts at 1. When the bypass does not affect channel 1, flag 1 is
            // left out and the sensor flag still uses number 2.
            var i = 1;
            var iStr = i.ToString();
            if (BypassAffectsCok)
            {
                guiMetaData.SetElement(idChannelOk + UIMetaDataFlagsWidgetPaths.FLAG_NAME(iStr) + ".TT", "lblProtection");
                guiMetaData.SetElement(idChannelOk + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(iStr) + ".C", "ChNotOk");
                guiMetaData.SetElement(idChannelOk + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(iStr) + ".C", "Ok");
                guiMetaData.SetElement(idChannelOk + UIMetaDataFlagsWidgetPaths.FLAG_STATE(iStr) + ".DS", bypassEverDataSource);
            }
            i++;
            iStr = i.ToString();
            guiMetaData.SetElement(idChannelOk + UIMetaDataFlagsWidgetPaths.FLAG_NAME(iStr) + ".TT", "lblSensor1");
            guiMetaData.SetElement(idChannelOk + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(iStr) + ".C", "ChNotOk");
            guiMetaData.SetElement(idChannelOk + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(iStr) + ".C", "Ok");
            guiMetaData.SetElement(idChannelOk + UIMetaDataFlagsWidgetPaths.FLAG_STATE(iStr) + ".DS", channelNotOkDelayedChannel1DataSource);
            i++;
            iStr = i.ToString();
            guiMetaData.SetElement(idChannelOk + UIMetaDataFlagsWidgetPaths.FLAG_NAME(iStr) + ".TT", "lblSignal1");
            guiMetaData.SetElement(idChannelOk + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(iStr) + ".C", "ChNotOk");
            guiMetaData.SetElement(idChannelOk + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(iStr) + ".C", "Ok");
            guiMetaData.SetElement(idChannelOk + UIMetaDataFlagsWidgetPaths.FLAG_STATE(iStr) + ".DS", signalAcDcChannel1DataSource);
            i++;
            iStr = i.ToString();
            guiMetaData.SetElement(idChannelOk + UIMetaDataFlagsWidgetPaths.FLAG_NAME(iStr) + ".TT", "lblCardHealth");
            guiMetaData.SetElement(idChannelOk + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(iStr) + ".C", "ChNotOk");
            guiMetaData.SetElement(idChannelOk + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(iStr) + ".C", "Ok");
            guiMetaData.SetElement(idChannelOk + UIMetaDataFlagsWidgetPaths.FLAG_STATE(iStr) + ".DS", hardwareSoftwareTempDataSource);

            // Channel 2 flags keep counting from i instead of restarting. With both bypass flags
            // true they are numbered 5 to 8, and with channel 2's flag false they are 5 to 7.
            string idChannelOk2 = channelNoString + ".COK2";
            UIMetaDataFlagsWidgetPaths.SetUiWidget(guiMetaData, idChannelOk2, 1, GuiWidgetOrder.CHANNELOK, "lblCombinedChannel2Ok");

            guiMetaData.SetElement(idChannelOk2 + ".HeadFlag.TrueColor.C", "ChNotOk");
            guiMetaData.SetElement(idChannelOk2 + ".HeadFlag.FalseColor.C", "Ok");
            guiMetaData.SetElement(idChannelOk2 + ".HeadFlag.State.DS", channelNOkDelayedChannel2DataSource);
            if (BypassAffectsCok2)
            {
                i++;
                iStr = i.ToString();
                guiMetaData.SetElement(idChannelOk2 + UIMetaDataFlagsWidgetPaths.FLAG_NAME(iStr) + ".TT", "lblProtection");
                guiMetaData.SetElement(idChannelOk2 + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(iStr) + ".C", "ChNotOk");
                guiMetaData.SetElement(idChannelOk2 + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(iStr) + ".C", "Ok");
                guiMetaData.SetElement(idChannelOk2 + UIMetaDataFlagsWidgetPaths.FLAG_STATE(iStr) + ".DS", bypassEverDataSource);
            }
            i++;
            iStr = i.ToString();
            guiMetaData.SetElement(idChannelOk2 + UIMetaDataFlagsWidgetPaths.FLAG_NAME(iStr) + ".TT", "lblSensor2");
            guiMetaData.SetElement(idChannelOk2 + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(iStr) + ".C", "ChNotOk");
            guiMetaData.SetElement(idChannelOk2 + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(iStr) + ".C", "Ok");
            guiMetaData.SetElement(idChannelOk2 + UIMetaDataFlagsWidgetPaths.FLAG_STATE(iStr) + ".DS", channelNotOkDelayedChannel2DataSource);
            i++;
            iStr = i.ToString();
            guiMetaData.SetElement(idChannelOk2 + UIMetaDataFlagsWidgetPaths.FLAG_NAME(iStr) + ".TT", "lblSignal2");
            guiMetaData.SetElement(idChannelOk2 + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(iStr) + ".C", "ChNotOk");
            guiMetaData.SetElement(idChannelOk2 + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(iStr) + ".C", "Ok");
            guiMetaData.SetElement(idChannelOk2 + UIMetaDataFlagsWidgetPaths.FLAG_STATE(iStr) + ".DS", signalAcDcChannel2DataSource);
            i++;
            iStr = i.ToString();
            guiMetaData.SetElement(idChannelOk2 + UIMetaDataFlagsWidgetPaths.FLAG_NAME(iStr) + ".TT", "lblCardHealth");
            guiMetaData.SetElement(idChannelOk2 + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(iStr) + ".C", "ChNotOk");
            guiMetaData.SetElement(idChannelOk2 + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(iStr) + ".C", "Ok");
            guiMetaData.SetElement(idChannelOk2 + UIMetaDataFlagsWidgetPaths.FLAG_STATE(iStr) + ".DS", hardwareSoftwareTempDataSource);
            // A separate protection widget is added when at least one channel excludes the bypass
            // from its ok state. Its flag reuses the last index reached for channel 2.
            if (!BypassAffectsCok || !BypassAffectsCok2)
            {
                string idChannelOk3 = channelNoString + ".Bypass";
                UIMetaDataFlagsWidgetPaths.SetUiWidget(guiMetaData, idChannelOk3, 1, GuiWidgetOrder.GLOBAL_FLAGS, "lblProtection");
                guiMetaData.SetElement(idChannelOk3 + ".HeadFlag.TrueColor.C", "ChNotOk");
                guiMetaData.SetElement(idChannelOk3 + ".HeadFlag.FalseColor.C", "Ok");
                guiMetaData.SetElement(idChannelOk3 + ".HeadFlag.State.DS", bypassEverDataSource);

                guiMetaData.SetElement(idChannelOk3 + UIMetaDataFlagsWidgetPaths.FLAG_NAME(iStr) + ".TT", "lblProtection");
                guiMetaData.SetElement(idChannelOk3 + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(iStr) + ".C", "ChNotOk");
                guiMetaData.SetElement(idChannelOk3 + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(iStr) + ".C", "Ok");
                guiMetaData.SetElement(idChannelOk3 + UIMetaDataFlagsWidgetPaths.FLAG_STATE(iStr) + ".DS", bypassEverDataSource);

            }


            // Current-values widget with six fields. The speed and frequency fields share one
            // tacho data source.
            string idCurrentData = channelNoString + ".CurrentValues";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(guiMetaData, idCurrentData, 2, GuiWidgetOrder.SCALAR, "lblValues");

            // 1. rotation speed
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_NAME("1") + ".TT", "lblSpeed");
            var blkAddressTachoFrequency = new BlockAddress(24, 1, 0);
            var blkDataSourceTachoFrequency = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(blkAddressTachoFrequency, mlb => mlb._TachoFrequency);
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DS", blkDataSourceTachoFrequency);
            // The scale of 60 shows the tacho frequency in rpm, so 50 Hz reads as 3000. The offset
            // stays 0.
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".S", 60f);
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".O", 0f);
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DP", 0);
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("1") + ".C", "unit_rotations_per_minute");
            // 2. rotation frequency
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_NAME("2") + ".TT", "lblRotationalFrequency");
            // Same source as field 1 without a scale, so it is shown in hertz.
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DS", blkDataSourceTachoFrequency);
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DP", 1);
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("2") + ".C", "unit_hertz");
            // 3. sensor 1 DC
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_NAME("3") + ".TT", "lblSensor1Dc");
            // Fields 3 and 4 use the same status address as the tacho fields, and fields 5 and 6
            // use the second one.
            var blkAddressCh1VoltageDC = new BlockAddress(24, 1, 0);
            var blkDataSourceCh1VoltageDC = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(blkAddressCh1VoltageDC, mlb => mlb._VoltageDC);
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DS", blkDataSourceCh1VoltageDC);
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DP", 2);
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("3") + ".C", "unit_volt");
            // 4. sensor 1 AC
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_NAME("4") + ".TT", "lblSensor1Ac");
            var blkAddressCh1VoltagePPmV = new BlockAddress(24, 1, 0);
            var blkDataSourceCh1VoltagePPmV = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(blkAddressCh1VoltagePPmV, mlb => mlb._VoltagePeakPeakAC);
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4") + ".DS", blkDataSourceCh1VoltagePPmV);
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4") + ".DP", 2);
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("4") + ".C", "unit_volt");
            // 5. sensor 2 DC
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_NAME("5") + ".TT", "lblSensor2Dc");
            var blkAddressCh2VoltageDC = new BlockAddress(24, 2, 0);
            var blkDataSourceCh2VoltageDC = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(blkAddressCh2VoltageDC, mlb => mlb._VoltageDC);
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("5") + ".DS", blkDataSourceCh2VoltageDC);
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("5") + ".DP", 2);
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("5") + ".C", "unit_volt");
            // 6. sensor 2 AC
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_NAME("6") + ".TT", "lblSensor2Ac");
            var blkAddressCh2VoltagePPmV = new BlockAddress(24, 2, 0);
            var blkDataSourceCh2VoltagePPmV = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(blkAddressCh2VoltagePPmV, mlb => mlb._VoltagePeakPeakAC);
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("6") + ".DS", blkDataSourceCh2VoltagePPmV);
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("6") + ".DP", 2);
            guiMetaData.SetElement(idCurrentData + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("6") + ".C", "unit_volt");

            // Trend widget for the combined value. It ranges from 0 to MeasuringRange and uses the
            // first scalar source, which must be numeric.
            string idTrend = croppedChannelNoTemplateString + ".Trend";
            var scalarSource = ScalarSources.FirstOrDefault() as NumericScalarSource;
            guiMetaData.SetElement(idTrend + ".UIType.Name.C", "Trend");
            guiMetaData.SetElement(idTrend + ".UIType.Version.C", 1);
            guiMetaData.SetElement(idTrend + ".UIPriority.C", 2);
            guiMetaData.SetElement(idTrend + ".UIOrder.C", 10);
            guiMetaData.SetElement(idTrend + ".UnitId.C", scalarSource.UnitId);
            guiMetaData.SetElement(idTrend + ".ValueRangeMin.C", 0.0);
            guiMetaData.SetElement(idTrend + ".ValueRangeMax.C", (double)MeasuringRange);
            guiMetaData.SetElement(idTrend + ".Value.DS", scalarSource.ValueSource);
            guiMetaData.SetElement(idTrend + ".Value.TD", 100);

            // Per-channel entries for channels 1 and 2, each with an FFT widget over that
            // channel's time data.
            string idProfileHelper = "GUI.Channels.1";
            string idProfileHelper2 = "GUI.Channels.2";
            //Channel1
            guiMetaData.SetElement(idProfileHelper + ".Name.TT", "lblChannel1");  //channel name
            guiMetaData.SetElement(idProfileHelper + ".PointId.C", _feeder1.PointId);                //PointId

            channelNoString = idProfileHelper + ".TimeDataWidgets";

            string ch1FFTName = channelNoString + ".FFT1";
            // Time data source for channel 1. The same object is reused for Data.Channel1.TimeData
            // further down.
            var fftTimeDataSourceFFT1 = BlockDataSourceHelper.CreateTimeDataBlockDataSource(new BlockAddress(71, 1, 0), (ushort)2068);
            guiMetaData.SetElement(ch1FFTName + ".UIType.Name.C", "FFT");
            guiMetaData.SetElement(ch1FFTName + ".UIType.Version.C", 1);
            guiMetaData.SetElement(ch1FFTName + ".UIPriority.C", 1);
            guiMetaData.SetElement(ch1FFTName + ".UIOrder.C", 20);
            guiMetaData.SetElement(ch1FFTName + ".UnitId.C", MeasuringRangeUnit);
            // The value range is symmetric: -MeasuringRange to +MeasuringRange.
            guiMetaData.SetElement(ch1FFTName + ".SpectrumRange.C", (double)MeasuringRange);
            guiMetaData.SetElement(ch1FFTName + ".ValueRangeMin.C", (double)(MeasuringRange * -1));
            guiMetaData.SetElement(ch1FFTName + ".ValueRangeMax.C", (double)MeasuringRange);
            guiMetaData.SetElement(ch1FFTName + ".Data.DS", fftTimeDataSourceFFT1);
            guiMetaData.SetElement(ch1FFTName + ".Data.OA", true);

            //Channel2
            guiMetaData.SetElement(idProfileHelper2 + ".Name.TT", "lblChannel2");  //channel name
            guiMetaData.SetElement(idProfileHelper2 + ".PointId.C", _feeder2.PointId);                //PointId

            channelNoString = idProfileHelper2 + ".TimeDataWidgets";

            string ch2WaveformName = channelNoString + ".FFT2";
            var fftTimeDataSourceFFT2 = BlockDataSourceHelper.CreateTimeDataBlockDataSource(new BlockAddress(71, 2, 0), (ushort)2068);
            guiMetaData.SetElement(ch2WaveformName + ".UIType.Name.C", "FFT");
            guiMetaData.SetElement(ch2WaveformName + ".UIType.Version.C", 1);
            guiMetaData.SetElement(ch2WaveformName + ".UIPriority.C", 1);
            guiMetaData.SetElement(ch2WaveformName + ".UIOrder.C", 30);
            guiMetaData.SetElement(ch2WaveformName + ".UnitId.C", MeasuringRangeUnit);
            guiMetaData.SetElement(ch2WaveformName + ".SpectrumRange.C", (double)MeasuringRange);
            guiMetaData.SetElement(ch2WaveformName + ".ValueRangeMin.C", (double)(MeasuringRange * -1));
            guiMetaData.SetElement(ch2WaveformName + ".ValueRangeMax.C", (double)MeasuringRange);
            guiMetaData.SetElement(ch2WaveformName + ".Data.DS", fftTimeDataSourceFFT2);
            guiMetaData.SetElement(ch2WaveformName + ".Data.OA", true);

            //SampleFrequency
            Ii18nManager i18N = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // The sample frequency per channel comes from the decimation rate in the acquisition
            // block that SetAcquisition filled, so this method must run after it.
            var sampleFrequencyFFT = string.Format("Data.IO.SampleFrequencyCH{0}", 1);
            guiMetaData.SetElement(sampleFrequencyFFT + ".C", Convert.ToSingle((int)acqVibDyn1.Decimationrateac));
            guiMetaData.SetElement(sampleFrequencyFFT + ".U", i18N.GetUnitId("unit_hertz"));
            if (Log.IsDebugEnabled) Log.DebugFormat("{0}: set DecimationRateAC: {1}", MethodBase.GetCurrentMethod().DeclaringType.Name, Convert.ToSingle((int)acqVibDyn1.Decimationrateac));
            sampleFrequencyFFT = string.Format("Data.IO.SampleFrequencyCH{0}", 2);
            guiMetaData.SetElement(sampleFrequencyFFT + ".C", Convert.ToSingle((int)acqVibDyn2.Decimationrateac));
            guiMetaData.SetElement(sampleFrequencyFFT + ".U", i18N.GetUnitId("unit_hertz"));
            if (Log.IsDebugEnabled) Log.DebugFormat("{0}: set DecimationRateAC: {1}", MethodBase.GetCurrentMethod().DeclaringType.Name, Convert.ToSingle((int)acqVibDyn2.Decimationrateac));

            // A single bypass data source serves both channel entries.
            var bypassForChDataSourceECH = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt32>(_ba_SystemState,
                blk => blk._SystemStatus,
                (ushort)4,
                _systemStateConst.BYPASS | 0x01000000u | 0x02000000u);
            guiMetaData.SetElement("Data.IO.BypassCH1.DS", bypassForChDataSourceECH);
            guiMetaData.SetElement("Data.IO.BypassCH2.DS", bypassForChDataSourceECH);

            //FFTCommon
            var valueUnit = scalarSource.UnitId;
            // Data entries for the combined value and both channels. Scale and offset are written
            // only when they differ from 1 and 0.
            if (scalarSource != null)
            {
                guiMetaData.SetElement(MetaDataDataPath + ".Value.DS", scalarSource.ValueSource);
                guiMetaData.SetElement(MetaDataDataPath + ".Value.U", i18N.GetUnitId(valueUnit));
                guiMetaData.SetElement(MetaDataDataPath + ".Value.IV", true);
                if (scalarSource.Scale != 1.0)
                {
                    guiMetaData.SetElement(MetaDataDataPath + ".Value.S", scalarSource.Scale);
                }
                if (scalarSource.Offset != 0.0)
                {
                    guiMetaData.SetElement(MetaDataDataPath + ".Value.O", scalarSource.Offset);
                }
                guiMetaData.SetElement(MetaDataDataPath + ".ValueRangeMin.C", scalarSource.RangeMin);
                guiMetaData.SetElement(MetaDataDataPath + ".ValueRangeMin.U", i18N.GetUnitId(valueUnit));
                guiMetaData.SetElement(MetaDataDataPath + ".ValueRangeMax.C", scalarSource.RangeMax);
                guiMetaData.SetElement(MetaDataDataPath + ".ValueRangeMax.U", i18N.GetUnitId(valueUnit));

                // The combined ChannelOK uses the OR of both channel masks.
                guiMetaData.SetElement(MetaDataDataPath + ".ChannelOK.DS", channelNOkDelayedDataSource);
                guiMetaData.SetElement(MetaDataDataPath + ".ChannelOK.I", true);
                guiMetaData.SetElement(MetaDataDataPath + ".ChannelOK.IV", true);

                guiMetaData.SetElement(MetaDataDataPath + ".RotationFrequency.DS", blkDataSourceTachoFrequency);
                guiMetaData.SetElement(MetaDataDataPath + ".RotationFrequency.U", i18N.GetUnitId("unit_hertz"));
                // Rotation speed reuses the tacho frequency with a scale of 60, the same as widget
                // field 1.
                guiMetaData.SetElement(MetaDataDataPath + ".RotationSpeed.DS", blkDataSourceTachoFrequency);
                guiMetaData.SetElement(MetaDataDataPath + ".RotationSpeed.S", 60f);
                guiMetaData.SetElement(MetaDataDataPath + ".RotationSpeed.U", i18N.GetUnitId("unit_rotations_per_minute"));

                guiMetaData.SetElement(MetaDataDataPath + ".PointId.C", PointId);

                var dataPath = "Data";
                // Per-channel ok sources built with the same masks as the widget head flags.
                var channelNOkDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt32>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, ch1NOkDelayedMask);
                var channelNOk2DataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt32>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, ch2NOkDelayedMask);
                guiMetaData.SetElement(dataPath + ".Channel1.ChannelOK.DS", channelNOkDataSource);
                guiMetaData.SetElement(dataPath + ".Channel1.ChannelOK.I", true);
                guiMetaData.SetElement(dataPath + ".Channel2.ChannelOK.DS", channelNOk2DataSource);
                guiMetaData.SetElement(dataPath + ".Channel2.ChannelOK.I", true);


                guiMetaData.SetElement(dataPath + ".Channel1.VoltageDC.DS", blkDataSourceCh1VoltageDC);
                guiMetaData.SetElement(dataPath + ".Channel1.VoltageDC.U", i18N.GetUnitId("unit_volt"));
                guiMetaData.SetElement(dataPath + ".Channel2.VoltageDC.DS", blkDataSourceCh2VoltageDC);
                guiMetaData.SetElement(dataPath + ".Channel2.VoltageDC.U", i18N.GetUnitId("unit_volt"));

                guiMetaData.SetElement(dataPath + ".Channel1.VoltageAC.DS", blkDataSourceCh1VoltagePPmV);
                guiMetaData.SetElement(dataPath + ".Channel1.VoltageAC.U", i18N.GetUnitId("unit_volt"));
                guiMetaData.SetElement(dataPath + ".Channel2.VoltageAC.DS", blkDataSourceCh2VoltagePPmV);
                guiMetaData.SetElement(dataPath + ".Channel2.VoltageAC.U", i18N.GetUnitId("unit_volt"));

                guiMetaData.SetElement(dataPath + ".Channel1.PointId.C", _feeder1.PointId);
                guiMetaData.SetElement(dataPath + ".Channel2.PointId.C", _feeder2.PointId);

                var blkAddressCh1Zero2Peak = new BlockAddress(24, 1, 0);
                var blkDataSourceCh1Zero2Peak= BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(blkAddressCh1Zero2Peak, mlb => mlb._Zero2Peak);
                guiMetaData.SetElement(dataPath + ".Channel1.Value0P.DS", blkDataSourceCh1Zero2Peak);
                guiMetaData.SetElement(dataPath + ".Channel1.Value0P.U", i18N.GetUnitId(valueUnit));
                var blkAddressCh2Zero2Peak = new BlockAddress(24, 2, 0);
                var blkDataSourceCh2Zero2Peak = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(blkAddressCh2Zero2Peak, mlb => mlb._Zero2Peak);
                guiMetaData.SetElement(dataPath + ".Channel2.Value0P.DS", blkDataSourceCh2Zero2Peak);
                guiMetaData.SetElement(dataPath + ".Channel2.Value0P.U", i18N.GetUnitId(valueUnit));

                // Channel value ranges are written as float, from 0 to MeasuringRange.
                guiMetaData.SetElement(dataPath + ".Channel1.ValueRangeMin.C", 0f);
                guiMetaData.SetElement(dataPath + ".Channel1.ValueRangeMin.U", i18N.GetUnitId(valueUnit));
                guiMetaData.SetElement(dataPath + ".Channel2.ValueRangeMin.C", 0f);
                guiMetaData.SetElement(dataPath + ".Channel2.ValueRangeMin.U", i18N.GetUnitId(valueUnit));
                guiMetaData.SetElement(dataPath + ".Channel1.ValueRangeMax.C", (float)MeasuringRange);
                guiMetaData.SetElement(dataPath + ".Channel1.ValueRangeMax.U", i18N.GetUnitId(valueUnit));
                guiMetaData.SetElement(dataPath + ".Channel2.ValueRangeMax.C", (float)MeasuringRange);
                guiMetaData.SetElement(dataPath + ".Channel2.ValueRangeMax.U", i18N.GetUnitId(valueUnit));


                guiMetaData.SetElement(dataPath + ".Channel1.TimeData.DS", fftTimeDataSourceFFT1);
                guiMetaData.SetElement(dataPath + ".Channel1.TimeData.OA", true);
                guiMetaData.SetElement(dataPath + ".Channel2.TimeData.DS", fftTimeDataSourceFFT2);
                guiMetaData.SetElement(dataPath + ".Channel2.TimeData.OA", true);

                //Evaluation Channel x
                byte evaluation = 0;
                // Maps the selected evaluation to its own code list: displacement 0P writes 3,
                // velocity PP writes 9, acceleration PP writes 14. Any other selection writes 0.
                if (SelectedEvaluation == _displacement0P)
                    evaluation = 3;
                else if (SelectedEvaluation == _displacementPP)
                    evaluation = 4;
                else if (SelectedEvaluation == _velocity0P)
                    evaluation = 8;
                else if (SelectedEvaluation == _velocityPP)
                    evaluation = 9;
                else if (SelectedEvaluation == _acceleration0P)
                    evaluation = 13;
                else if (SelectedEvaluation == _accelerationPP)
                    evaluation = 14;
                guiMetaData.SetElement(MetaDataDataPath + ".Evaluation.C", evaluation);
            }
            // Card name and machine come from the first config group whose model is the basic
            // monitor view model. When there is none, "-" is used.
            var group = this.Profile.ConfigGroups.OfType<WendyDavConfigGroup>().FirstOrDefault(g => g.Model is WendyMonitorBasicViewModel);

            string cardNo = "-";
            string machineName = "-";
            if (group != null)
            {
                var model = group.Model as WendyMonitorBasicViewModel;
                if (model != null)
                {
                    cardNo = model.CardName;
                    machineName = model.Machine;
                }
            }


            // Channel info for both captured channels, each with its own factor, unit and physical
            // quantity, and the Data.ChannelN.ChannelOK path set above.
            CapturableChannelsMetaDataPaths.SetChannelInfo(guiMetaData, 1, _feeder1.PointId, cardNo, machineName, this.MeasurementDisplayName, (float)_feeder1.Volt2SIFactor, _feeder1.UnitId, Units.GetPhysicalQuantity(_feeder1.UnitId).Name, "Data.Channel1.ChannelOK");
            CapturableChannelsMetaDataPaths.SetChannelInfo(guiMetaData, 2, _feeder2.PointId, cardNo, machineName, this.MeasurementDisplayName, (float)_feeder2.Volt2SIFactor, _feeder2.UnitId, Units.GetPhysicalQuantity(_feeder2.UnitId).Name, "Data.Channel2.ChannelOK");

            //Physical Quantity Combined
            guiMetaData.SetElement(MetaDataDataPath + ".Measurement.PhysicalQuantity.C", (byte)Units.GetPhysicalQuantity(SelectedEvaluation.Unit_id).Id);

            ProfileHelper.SetStatusMetaData(container, guiMetaData);
        }

        /// <summary>
        /// All six sources read the same combined status block. PP sources use _Peak2PeakAbsMax, 0P
        /// sources use _Zero2PeakVectMax, and each unit follows its evaluation's unit. Ranges are
        /// filled in later by MeasuringRange.
        /// </summary>
        private void InitScalarSources()
        {
            //SMaxPP
            _scalarDisplacementPP = new NumericScalarSource("SmaxPP", I18N, "lblSmaxDisplacementPP")
            {
                ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVib, float>(new BlockAddress(33, 1, 0), mlb => mlb._Peak2PeakAbsMax),
                UnitId = "unit_micrometer",
                RangeMin = 0.0,
                Source = new BlockAddress(19, 1, 3)
            };
            //SMax
            _scalarDisplacement0P = new NumericScalarSource("Smax", I18N, "lblSmaxDisplacement0P")
            {
                ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVib, float>(new BlockAddress(33, 1, 0), mlb => mlb._Zero2PeakVectMax),
                UnitId = "unit_micrometer",
                RangeMin = 0.0,
                Source = new BlockAddress(19, 1, 1)
            };
            //SMaxPP
            _scalarVelocityPP = new NumericScalarSource("SmaxPP", I18N, "lblSmaxVelocityPP")
            {
                ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVib, float>(new BlockAddress(33, 1, 0), mlb => mlb._Peak2PeakAbsMax),
                UnitId = "unit_millimeter_per_second",
                RangeMin = 0.0,
                Source = new BlockAddress(19, 1, 3)
            };
            //SMax
            _scalarVelocity0P = new NumericScalarSource("Smax", I18N, "lblSmaxVelocity0P")
            {
                ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVib, float>(new BlockAddress(33, 1, 0), mlb => mlb._Zero2PeakVectMax),
                UnitId = "unit_millimeter_per_second",
                RangeMin = 0.0,
                Source = new BlockAddress(19, 1, 1)
            };
            //SMaxPP
            _scalarAccelerationPP = new NumericScalarSource("SmaxPP", I18N, "lblSmaxAccelerationPP")
            {
                ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVib, float>(new BlockAddress(33, 1, 0), mlb => mlb._Peak2PeakAbsMax),
                UnitId = "unit_gravity",
                RangeMin = 0.0,
                Source = new BlockAddress(19, 1, 3)
            };
            //SMax
            _scalarAcceleration0P = new NumericScalarSource("Smax", I18N, "lblSmaxAcceleration0P")
            {
                ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVib, float>(new BlockAddress(33, 1, 0), mlb => mlb._Zero2PeakVectMax),
                UnitId = "unit_gravity",
                RangeMin = 0.0,
                Source = new BlockAddress(19, 1, 1)
            };

            // SelectedEvaluation is still null during construction, so this call changes nothing
            // then.
            UpdateScalarSource();
        }

        /// <summary>
        /// Picks the one source matching SelectedEvaluation by reference. With no match,
        /// ScalarSources keeps its previous content.
        /// </summary>
        protected void UpdateScalarSource()
        {
            if (SelectedEvaluation == _displacement0P)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarDisplacement0P };
            }
            else if (SelectedEvaluation == _displacementPP)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarDisplacementPP };
            }
            else if (SelectedEvaluation == _velocity0P)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarVelocity0P };
            }
            else if (SelectedEvaluation == _velocityPP)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarVelocityPP };
            }
            else if (SelectedEvaluation == _acceleration0P)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarAcceleration0P };
            }
            else if (SelectedEvaluation == _accelerationPP)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarAccelerationPP };
                return;
            }
        }

        /// <summary>
        /// Replaced by UpdateScalarSource. WriteMetadataToContainer reads its first element.
        /// </summary>
        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get { return _scalarSources; }
            set
            {
                _scalarSources = value;
                RaisePropertyChanged(nameof(ScalarSources));
            }
        }

        /// <summary>
        /// The only caller here passes 0 for rangeMin. The values reach all six sources, not just
        /// the active one.
        /// </summary>
        private void UpdateMeasuringRange(double rangeMin, double rangeMax)
        {
            _scalarDisplacement0P.RangeMax = rangeMax;
            _scalarDisplacementPP.RangeMax = rangeMax;
            _scalarVelocity0P.RangeMax = rangeMax;
            _scalarVelocityPP.RangeMax = rangeMax;
            _scalarAcceleration0P.RangeMax = rangeMax;
            _scalarAccelerationPP.RangeMax = rangeMax;

            _scalarDisplacement0P.RangeMin = rangeMin;
            _scalarDisplacementPP.RangeMin = rangeMin;
            _scalarVelocity0P.RangeMin = rangeMin;
            _scalarVelocityPP.RangeMin = rangeMin;
            _scalarAcceleration0P.RangeMin = rangeMin;
            _scalarAccelerationPP.RangeMin = rangeMin;
        }

        #region changes
        /// <summary>
        /// Registers the tracked properties and takes their current values as originals.
        /// ReadFromContainer calls SetOriginals again after loading. The bypass flags and
        /// custom-setting flags are not tracked.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<AbstractSMaxMeasurementViewModel>(this);
            // ORs in the run-up/down state, mirroring _runUpDownViewModel_PropertyChanged.
            _changeDetector.SetHasChanges = (x) => { HasChanges = x || _runUpDownViewModel.HasChanges; };
            _changeDetector.Add(x => x.SelectedKeySource);
            _changeDetector.Add(x => x.SelectedEvaluation);
            _changeDetector.Add(x => x.MeasuringRange);
            _changeDetector.Add(x => x.NominalSpeed);
            _changeDetector.Add(x => x.Subspeed);
            _changeDetector.Add(x => x.OverSpeed);
            _changeDetector.Add(x => x.SpeedTolerance);
            _changeDetector.Add(x => x.LowerCutoffFrequency);
            _changeDetector.Add(x => x.UpperCutoffFrequency);
            _changeDetector.Add(x => x.RotationsPerCycleInstationary);
            _changeDetector.Add(x => x.RotationsPerCycleStationary);
            _changeDetector.Add(x => x.PointId);
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// The private setter is called only by the detector callback and the run-up/down handler.
        /// </summary>
        public bool HasChanges
        {
            get { return _hasChanges; }
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged(nameof(HasChanges));
            }
        }
        #endregion

        /// <summary>
        /// Creates the six evaluations that every comparison in this class refers to. It is virtual
        /// and runs from the base constructor through Init, so an override cannot rely on fields a
        /// derived constructor sets.
        /// </summary>
        protected virtual void InitEvaluations()
        {
            _displacement0P = new Evaluation(I18N, "lblSmaxDisplacement0P", "unit_micrometer", 1);
            _displacementPP = new Evaluation(I18N, "lblSmaxDisplacementPP", "unit_micrometer", 2);
            _velocity0P = new Evaluation(I18N, "lblSmaxVelocity0P", "unit_millimeter_per_second", 4);
            _velocityPP = new Evaluation(I18N, "lblSmaxVelocityPP", "unit_millimeter_per_second", 5);
            _acceleration0P = new Evaluation(I18N, "lblSmaxAcceleration0P", "unit_gravity", 7);
            _accelerationPP = new Evaluation(I18N, "lblSmaxAccelerationPP", "unit_gravity", 8);
        }

        /// <summary>
        /// Unknown units leave the list unchanged. If nothing is selected yet, the first entry is
        /// selected, for example acceleration 0P for a unit_gravity sensor. Otherwise only a change
        /// notification is raised.
        /// </summary>
        protected void UpdateAvailableEvaluations(String sensorUnit)
        {
            switch (sensorUnit)
            {
                case "unit_meter_per_second_squared":
                case "unit_gravity":
                    // Acceleration sensors offer acceleration and, through integration, velocity.
                    AvailableEvaluations = new List<Evaluation>() { _acceleration0P, _accelerationPP, _velocity0P, _velocityPP };
                    break;
                case "unit_meter_per_second":
                case "unit_millimeter_per_second":
                    // Velocity sensors offer velocity and, through integration, displacement.
                    AvailableEvaluations = new List<Evaluation>() { _velocity0P, _velocityPP, _displacement0P, _displacementPP };
                    break;
                case "unit_meter":
                case "unit_micrometer":
                case "unit_millimeter":
                    // Displacement sensors offer displacement only, with no integration.
                    AvailableEvaluations = new List<Evaluation>() { _displacement0P, _displacementPP };
                    break;
                default:
                    break;
            }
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
        /// Amplitude integration factor. Approximately the maximum amplitude coefficient of the filter (0-45Hz).
        /// Formula m/s² -> m/s²*10^3/187.49024956623884, Formula m/s -> m/s²*10^3*187.49024956623884
        /// </summary>
        protected double IntegrationFactor { get { return 187.49024956623884; } }

        /// <summary>
        /// covert value after integration into mm/s or um
        /// </summary>
        /// <returns></returns>
        protected virtual bool NeedsIntegration()
        {
            // True only when the evaluation is one integration step away from the channel 1 unit:
            // velocity from an acceleration sensor, or displacement from a velocity sensor.
            switch (_feeder1.UnitId)
            {
                case "unit_meter_per_second_squared":
                case "unit_gravity":
                    if (SelectedEvaluation == _velocity0P)
                        return true;
                    else if (SelectedEvaluation == _velocityPP)
                        return true;
                    return false;
                case "unit_meter_per_second":
                case "unit_millimeter_per_second":
                    if (SelectedEvaluation == _displacement0P)
                        return true;
                    else if (SelectedEvaluation == _displacementPP)
                        return true;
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
        /// Returns 9.81 only for a unit_gravity sensor with a velocity evaluation. Every other
        /// combination, including unit_meter_per_second_squared, yields 1.
        /// </summary>
        protected virtual double IntegrationUnitFactor()
        {
            switch (_feeder1.UnitId)
            {
                case "unit_gravity":
                    if (SelectedEvaluation == _velocity0P)
                        return 9.81;
                    else if (SelectedEvaluation == _velocityPP)
                        return 9.81;
                    else
                        return 1.0;
                case "unit_meter_per_second":
                case "unit_millimeter_per_second":
                    if (SelectedEvaluation == _displacement0P)
                        return 1.0;
                    else if (SelectedEvaluation == _displacementPP)
                        return 1.0;
                    else
                        return 1.0;
                case "unit_meter":
                case "unit_micrometer":
                case "unit_millimeter":
                    return 1.0;
                default:
                    return 1.0;
            }
        }
        #endregion

        #region CustomSetting & asSMLike Properties

        /// <summary>
        /// Only the exact Measurement group pattern triggers a reset; other names are ignored.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
            if (groupName == "^Measurement$")
            {
                ResetSpeedCustomSetting();
            }
        }

        /// <summary>
        /// Example: at 3000 rpm this sets sub speed 250, tolerance 50 and over speed 3500. At 60000
        /// the over speed is clamped to 65535, and the tolerance is recomputed as half the gap,
        /// (65535 - 60000) / 2 truncated to 2767.
        /// </summary>
        private void ResetSpeedCustomSetting()
        {
            // The Max with 1 keeps sub speed at least 1. For example, nominal speed 11 gives 0
            // before the clamp.
            PropertyHelper.ForcePropertyChange(x => Subspeed = x, Math.Max((int)(NominalSpeed * 0.08333333334), 1));
            PropertyHelper.ForcePropertyChange(x => SpeedTolerance = x, (int)(NominalSpeed * 0.01666666667));
            PropertyHelper.ForcePropertyChange(x => OverSpeed = x, Math.Min((int)(NominalSpeed * 1.16666666667), UInt16.MaxValue));
            if (OverSpeed >= UInt16.MaxValue)
            {
                PropertyHelper.ForcePropertyChange(x => SpeedTolerance = x, (int)((OverSpeed - NominalSpeed) * 0.5));
            }
            PropertyHelper.ForcePropertyChange(x => RotationsPerCycleInstationary = x, (short)2);
            PropertyHelper.ForcePropertyChange(x => RotationsPerCycleStationary = x, (short)4);
            // The cutoffs take the full range of the selected evaluation, so this needs
            // CutoffFreqMin and CutoffFreqMax to be set already.
            PropertyHelper.ForcePropertyChange(x => UpperCutoffFrequency = x, CutoffFreqMax);
            PropertyHelper.ForcePropertyChange(x => LowerCutoffFrequency = x, CutoffFreqMin);
        }

        /// <summary>
        /// Every group reports that it has custom settings.
        /// </summary>
        public bool HasCustomSettings(string groupName)
        {
            return true;
        }

        public bool GetCustomSettings(string groupName)
        {
            // Missing keys count as false, so a new model starts without custom settings.
            return _customSettings.ContainsKey(groupName) && _customSettings[groupName];
        }

        public void SetCustomSettings(string groupName, bool value)
        {
            _customSettings[groupName] = value;
            // An empty property name reports that all properties changed, since the flag affects
            // many of them through asMeasurement.
            RaisePropertyChanged("");
        }
        #endregion

        #region Write To / Read From Container

        /// <summary>
        /// BasisInfo paths for the stored evaluation id, range and custom flag. WriteToContainer
        /// and ReadFromContainer both use them.
        /// </summary>
        protected string EvaluationMetaPath
        {
            get { return "Measurement.Evaluation"; }
        }

        protected string MeasurementRangeMetaPath
        {
            get { return "Measurement.Range"; }
        }

        protected string MeasurementCustomSettingsMetaPath
        {
            get { return "MeasurementCS"; }
        }

        /// <summary>
        /// Supplies the frequency limits, block length and the set and check logic per evaluation.
        /// It is also called from the SelectedEvaluation setter during construction.
        /// </summary>
        protected abstract AbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation);

        /// <summary>
        /// Writes identical measurement settings into both channel blocks, then configures the
        /// combination block, status states and data log requests, then the run-up/down part, and
        /// finally the metadata. SelectedEvaluation and SelectedKeySource must be set.
        /// </summary>
        public void WriteToContainer(AtgContainer configContainer)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            MeasureVibDyn measVibDyn1 = configContainer.GetBlock<MeasureVibDyn>(_ba_MeasureVibDyn1);
            MeasureVibDyn measVibDyn2 = configContainer.GetBlock<MeasureVibDyn>(_ba_MeasureVibDyn2);
            MeasureCombVib measVibDynComb = configContainer.GetBlock<MeasureCombVib>(_ba_MeasureVibDynComb);
            StatusManager config = configContainer.GetBlock<StatusManager>(_ba_statusManager);
            DataLogReq dataLogReq1 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq1);
            DataLogReq dataLogReq2 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq2);

            basisInfo.SetValue(EvaluationMetaPath, SelectedEvaluation.EvaluationId);
            basisInfo.SetValue(MeasurementRangeMetaPath, MeasuringRange);
            basisInfo.SetValue(MeasurementCustomSettingsMetaPath, GetCustomSettings("^Measurement$"));
            basisInfo.SetValue("PointIdCombined", PointId);

            // Example: a unit_gravity sensor with Volt2SIFactor 0.1 and a velocity evaluation
            // writes integrate 1 with factor 0.981. A displacement sensor writes 0 and the plain
            // factor.
            short intergateValue = (short)(NeedsIntegration() ? 1 : 0);
            float intergateFactor = (float)(_feeder1.Volt2SIFactor * IntegrationUnitFactor());//Change unit from meter or g to micrometer/s or mm/s
            var acquisitionSetting = GetAcquisitionSetting(SelectedEvaluation);
            // Custom mode uses the user's cutoffs. Otherwise the acquisition setting's own
            // frequency range is used and the cutoff properties are ignored.
            if (GetCustomSettings("^Measurement$"))
            {
                //Set measurement
                acquisitionSetting.SetMeasurement(measVibDyn1.Measvibdyn, intergateValue, (float)LowerCutoffFrequency, (float)UpperCutoffFrequency, intergateFactor);
                acquisitionSetting.SetMeasurement(measVibDyn2.Measvibdyn, intergateValue, (float)LowerCutoffFrequency, (float)UpperCutoffFrequency, intergateFactor);

            }
            else
            {
                acquisitionSetting.SetMeasurement(measVibDyn1.Measvibdyn, intergateValue, acquisitionSetting.MeasureFreqRangeMin, acquisitionSetting.MeasureFreqRangeMax, intergateFactor);
                acquisitionSetting.SetMeasurement(measVibDyn2.Measvibdyn, intergateValue, acquisitionSetting.MeasureFreqRangeMin, acquisitionSetting.MeasureFreqRangeMax, intergateFactor);
            }

            // Each channel gets its own source and valid ranges, while the measurement settings
            // above are identical for both.
            acquisitionSetting.SetAcquisition(measVibDyn1.Acqvibdyn, _feeder1.Source, (float)_feeder1.ValidACRangeMin, (float)_feeder1.ValidACRangeMax, (float)_feeder1.ValidDCRangeMin, (float)_feeder1.ValidDCRangeMax);
            acquisitionSetting.SetAcquisition(measVibDyn2.Acqvibdyn, _feeder2.Source, (float)_feeder2.ValidACRangeMin, (float)_feeder2.ValidACRangeMax, (float)_feeder2.ValidDCRangeMin, (float)_feeder2.ValidDCRangeMax);

            // Same path as MeasurementCustomSettingsMetaPath, written again with the same value.
            basisInfo.SetValue("MeasurementCS", GetCustomSettings("^Measurement$"));

            // Three speed-setting cases: the time key without a tacho, a tacho with values derived
            // from NominalSpeed, or a tacho with all custom speed values.
            if (SelectedKeySource.Value.Index == 0)
            {
                //Without tacho speedsetting
                SpeedsettingsHelper.SetSpeedsettingWithoutTach(measVibDyn1.Measvibdyn.Speedsetting, (int)acquisitionSetting.BlockLen);
                SpeedsettingsHelper.SetSpeedsettingWithoutTach(measVibDyn2.Measvibdyn.Speedsetting, (int)acquisitionSetting.BlockLen);
            }
            else if (!GetCustomSettings("^Measurement$"))
            {
                //Tacho speedsetting with default settings
                SpeedsettingsHelper.SetSpeedsettingWithTach(measVibDyn1.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, (int)acquisitionSetting.BlockLen);
                SpeedsettingsHelper.SetSpeedsettingWithTach(measVibDyn2.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, (int)acquisitionSetting.BlockLen);
            }
            else
            {
                //tacho speedsetting with custom settings
                SpeedsettingsHelper.SetSpeedsettingWithTach(measVibDyn1.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, Subspeed, SpeedTolerance, OverSpeed, RotationsPerCycleInstationary, RotationsPerCycleStationary, (int)acquisitionSetting.BlockLen);
                SpeedsettingsHelper.SetSpeedsettingWithTach(measVibDyn2.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, Subspeed, SpeedTolerance, OverSpeed, RotationsPerCycleInstationary, RotationsPerCycleStationary, (int)acquisitionSetting.BlockLen);
            }

            //combination
            measVibDynComb.Datasource1 = _ba_MeasureVibDyn1_Value;
            measVibDynComb.Datasource2 = _ba_MeasureVibDyn2_Value;
            measVibDynComb.Factor1 = 1.0f;
            measVibDynComb.Factor2 = 1.0f;
            measVibDynComb.Calculation = 0;

            //Set the internal state so that we have separate not-ok signals for each channel.

            config.Internalstate[0].Expectationvalue = 0;
            // Six internal states, all expecting 0. In order: the full mask of channel 1, of
            // channel 2, and of both; then the delayed-only mask of channel 1, of channel 2, and
            // of both.
            config.Internalstate[0].Internalstatusmask = (int)GetChannelNOkDelayedMask(1);
            config.Internalstate[1].Expectationvalue = 0;
            config.Internalstate[1].Internalstatusmask = (int)GetChannelNOkDelayedMask(2);
            config.Internalstate[2].Expectationvalue = 0;
            config.Internalstate[2].Internalstatusmask = (int)(GetChannelNOkDelayedMask(1) | GetChannelNOkDelayedMask(2));
            config.Internalstate[3].Expectationvalue = 0;
            config.Internalstate[3].Internalstatusmask = (int)GetChannelNOkDelayedOnlyMask(1);
            config.Internalstate[4].Expectationvalue = 0;
            config.Internalstate[4].Internalstatusmask = (int)GetChannelNOkDelayedOnlyMask(2);
            config.Internalstate[5].Expectationvalue = 0;
            config.Internalstate[5].Internalstatusmask = (int)(GetChannelNOkDelayedOnlyMask(1) | GetChannelNOkDelayedOnlyMask(2));

            // Each data log request points at an address in its own channel's measurement block.
            DataLogReqHelper.SetDataLogReq(dataLogReq1, new BlockAddress(3, 1, 3));
            DataLogReqHelper.SetDataLogReq(dataLogReq2, new BlockAddress(3, 2, 3));

            //RunUpDowns
            RunUpDown.WriteToContainer(configContainer, this, _ba_MeasureVibDyn1_Speed);

            // Metadata is written last, so it sees the acquisition blocks as SetAcquisition left
            // them.
            WriteMetadataToContainer(configContainer, measVibDyn1.Acqvibdyn, measVibDyn2.Acqvibdyn);
        }

        /// <summary>
        /// Restores the properties from the blocks, then checks each block against what
        /// WriteToContainer would have written, using the same branches. Finally it makes the
        /// loaded state the change baseline.
        /// </summary>
        public void ReadFromContainer(AtgContainer configContainer)
        {
            // Missing bypass entries default to true. The flags are restored before the other
            // settings.
            var guiMetaData = ProfileHelper.GetStatusMetaData(configContainer);
            //BypassCok-flags befüllen
            BypassAffectsCok = guiMetaData.GetElementValueOrFallback<bool>(WendyBaseInterface.WidgetPaths.BypassCokHelper.GetBypassAffectsChannelOkBsonPath(1), true);
            BypassAffectsCok2 = guiMetaData.GetElementValueOrFallback<bool>(WendyBaseInterface.WidgetPaths.BypassCokHelper.GetBypassAffectsChannelOkBsonPath(2), true);

            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            MeasureVibDyn measVibDyn1 = configContainer.GetBlock<MeasureVibDyn>(_ba_MeasureVibDyn1);
            MeasureVibDyn measVibDyn2 = configContainer.GetBlock<MeasureVibDyn>(_ba_MeasureVibDyn2);
            StatusManager config = configContainer.GetBlock<StatusManager>(_ba_statusManager);
            DataLogReq dataLogReq1 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq1);
            DataLogReq dataLogReq2 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq2);

            byte evalId = basisInfo.GetValue<byte>(EvaluationMetaPath);
            // FirstOrDefault yields null when the stored id is not in AvailableEvaluations for the
            // current sensor unit.
            SelectedEvaluation = AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == evalId);
            // Setting MeasuringRange also updates the ranges of all scalar sources.
            MeasuringRange = basisInfo.GetValue<double>(MeasurementRangeMetaPath);
            if (basisInfo.PathExist("PointIdCombined"))
            {
                PointId = basisInfo.GetValue<string>("PointIdCombined");
            }
            // The custom flag must be known before the measurement check chooses between the
            // user's cutoffs and the default cutoffs.
            SetCustomSettings("^Measurement$", basisInfo.GetValue<bool>(MeasurementCustomSettingsMetaPath));

            short intergateValue = (short)(NeedsIntegration() ? 1 : 0);
            float intergateFactor = (float)(_feeder1.Volt2SIFactor * IntegrationUnitFactor());//Change unit from meter or g to micrometer/s or mm/s
            var acquisitionSetting = GetAcquisitionSetting(SelectedEvaluation);
            acquisitionSetting.CheckAcquisition(measVibDyn1.Acqvibdyn, _feeder1.Source, (float)_feeder1.ValidACRangeMin, (float)_feeder1.ValidACRangeMax, (float)_feeder1.ValidDCRangeMin, (float)_feeder1.ValidDCRangeMax);
            acquisitionSetting.CheckAcquisition(measVibDyn2.Acqvibdyn, _feeder2.Source, (float)_feeder2.ValidACRangeMin, (float)_feeder2.ValidACRangeMax, (float)_feeder2.ValidDCRangeMin, (float)_feeder2.ValidDCRangeMax);
            if (GetCustomSettings("^Measurement$"))
            {
                // Cutoffs are read from channel 1 only, then checked against both channels.
                UpperCutoffFrequency = measVibDyn1.Measvibdyn.Bandwidthsettings.Cutofffrequencyhigh;
                LowerCutoffFrequency = measVibDyn1.Measvibdyn.Bandwidthsettings.Cutofffrequencylow;
                acquisitionSetting.CheckMeasurement(measVibDyn1.Measvibdyn, intergateValue, (float)LowerCutoffFrequency, (float)UpperCutoffFrequency, intergateFactor);
                acquisitionSetting.CheckMeasurement(measVibDyn2.Measvibdyn, intergateValue, (float)LowerCutoffFrequency, (float)UpperCutoffFrequency, intergateFactor);
            }
            else
            {
                acquisitionSetting.CheckMeasurement(measVibDyn1.Measvibdyn, intergateValue, acquisitionSetting.MeasureFreqRangeMin, acquisitionSetting.MeasureFreqRangeMax, intergateFactor);
                acquisitionSetting.CheckMeasurement(measVibDyn2.Measvibdyn, intergateValue, acquisitionSetting.MeasureFreqRangeMin, acquisitionSetting.MeasureFreqRangeMax, intergateFactor);
            }

            // Same path as MeasurementCustomSettingsMetaPath, so the flag is set again to the same
            // value.
            SetCustomSettings("^Measurement$", basisInfo.GetValue<bool>("MeasurementCS"));

            //check speedsetting
            SelectedKeySource = KeySources.FirstOrDefault(x => x.Value.Index == measVibDyn1.Measvibdyn.Speedsetting.Tachselect.Index && x.Value.Component == measVibDyn1.Measvibdyn.Speedsetting.Tachselect.Component);
            // The key source is recovered from channel 1's tach selection by Index and Component.
            // With a tacho, the speed values come from channel 1's trigger modes.
            if (SelectedKeySource.Value.Index == 0)
            {
                //Without tacho speedsetting
                SpeedsettingsHelper.CheckSpeedsettingWithoutTach(measVibDyn1.Measvibdyn.Speedsetting, (int)acquisitionSetting.BlockLen);
                SpeedsettingsHelper.CheckSpeedsettingWithoutTach(measVibDyn2.Measvibdyn.Speedsetting, (int)acquisitionSetting.BlockLen);
            }
            else
            {
                // Modes 0 and 3 give sub speed and over speed, and modes 1 and 2 give the band.
                // For example, 2950 and 3050 give nominal 3000 and tolerance 50.
                Subspeed = measVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[0].Speedvalue;
                OverSpeed = measVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[3].Speedvalue;
                NominalSpeed = (measVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue + measVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                SpeedTolerance = (measVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue - measVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                RotationsPerCycleStationary = (short)measVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Triggersourcevalue;
                RotationsPerCycleInstationary = (short)measVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Triggersourcevalue;
                if (!GetCustomSettings("^Measurement$"))
                {
                    //check speedsetting with default settings
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(measVibDyn1.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, (int)acquisitionSetting.BlockLen);
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(measVibDyn2.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, (int)acquisitionSetting.BlockLen);
                    // In default mode the custom fields are recomputed from the loaded nominal
                    // speed, replacing the values just read.
                    ResetSpeedCustomSetting();
                }
                else
                {
                    //check speedsettings with custom settigs
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(measVibDyn1.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, Subspeed, SpeedTolerance, OverSpeed, RotationsPerCycleInstationary, RotationsPerCycleStationary, (int)acquisitionSetting.BlockLen);
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(measVibDyn2.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, Subspeed, SpeedTolerance, OverSpeed, RotationsPerCycleInstationary, RotationsPerCycleStationary, (int)acquisitionSetting.BlockLen);
                }
            }

            DataLogReqHelper.CheckDataLogReq(dataLogReq1, new BlockAddress(3, 1, 3));
            DataLogReqHelper.CheckDataLogReq(dataLogReq2, new BlockAddress(3, 2, 3));

            //RunUpDowns
            RunUpDown.ReadFromContainer(configContainer, this, _ba_MeasureVibDyn1_Speed);

            // The loaded values become the originals, so a configuration that was just read starts
            // without pending changes in the detector.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Every mask includes the four bits also used for the card health flag. The bypass and
        /// delayed error bits are added only when the bypass affects that channel, then the sensor
        /// and AC/DC signal bits of channel 1 or 2. Other channel numbers get only the four common
        /// bits.
        /// </summary>
        public uint GetChannelNOkDelayedMask(byte channelNo)
        {
            SystemStateConst _systemStateConst = new SystemStateConst();
            uint mask = 0;
            mask |= _systemStateConst.SW_ERR;
            mask |= _systemStateConst.HW_ERR;
            mask |= _systemStateConst.TEMP_SHUTDOWN;
            mask |= _systemStateConst.STATUS_NOT_OPERATIONAL;
            if ((channelNo == 1 && BypassAffectsCok) || (channelNo == 2 && BypassAffectsCok2))
            {
                mask |= _systemStateConst.BYPASS;
                mask |= _systemStateConst.ERR_DELAYED;
            }

            if (channelNo == 1)
            {
                mask |= _systemStateConst.SENSOR_IDX1_NOK;
                mask |= _systemStateConst.SENSOR_IDX1_NOK_DELAYED;
                mask |= _systemStateConst.SIGNAL_AC_IDX1_NOK;
                mask |= _systemStateConst.SIGNAL_AC_IDX1_NOK_DELAYED;
                mask |= _systemStateConst.SIGNAL_DC_IDX1_NOK;
                mask |= _systemStateConst.SIGNAL_DC_IDX1_NOK_DELAYED;
            }
            if (channelNo == 2)
            {
                mask |= _systemStateConst.SENSOR_IDX2_NOK;
                mask |= _systemStateConst.SENSOR_IDX2_NOK_DELAYED;
                mask |= _systemStateConst.SIGNAL_AC_IDX2_NOK;
                mask |= _systemStateConst.SIGNAL_AC_IDX2_NOK_DELAYED;
                mask |= _systemStateConst.SIGNAL_DC_IDX2_NOK;
                mask |= _systemStateConst.SIGNAL_DC_IDX2_NOK_DELAYED;
            }
            return mask;
        }

        /// <summary>
        /// Only the delayed bits: the common delayed error bit plus the channel's delayed sensor
        /// and AC/DC signal bits. Unlike the full mask, it ignores the bypass flags.
        /// </summary>
        public uint GetChannelNOkDelayedOnlyMask(int channelNo)
        {
            SystemStateConst _systemStateConst = new SystemStateConst();
            uint mask = 0;
            mask |= _systemStateConst.ERR_DELAYED;

            if (channelNo == 1)
            {
                mask |= _systemStateConst.SENSOR_IDX1_NOK_DELAYED;
                mask |= _systemStateConst.SIGNAL_AC_IDX1_NOK_DELAYED;
                mask |= _systemStateConst.SIGNAL_DC_IDX1_NOK_DELAYED;
            }
            if (channelNo == 2)
            {
                mask |= _systemStateConst.SENSOR_IDX2_NOK_DELAYED;
                mask |= _systemStateConst.SIGNAL_AC_IDX2_NOK_DELAYED;
                mask |= _systemStateConst.SIGNAL_DC_IDX2_NOK_DELAYED;
            }
            return mask;
        }

        #endregion

        /// <summary>
        /// For an SMax profile, changes on either key function raise SelectedKeySource, whose
        /// validity CheckKeySetting judges from those digital inputs.
        /// </summary>
        public AbstractConfigProfile Profile
        {
            get { return _profile; }
            set
            {
                _profile = value;
                if (value is AbstractSMaxProfile aSMax)
                {
                    aSMax.DigitalInPins.Key1Fct.PropertyChanged += (s, e) =>
                    {
                        RaisePropertyChanged(nameof(SelectedKeySource));
                    };
                    aSMax.DigitalInPins.Key2Fct.PropertyChanged += (s, e) =>
                    {
                        RaisePropertyChanged(nameof(SelectedKeySource));
                    };
                }
            }
        }

        /// <summary>
        /// Changing this does not rebuild data sources that already exist. WriteToContainer and
        /// WriteMetadataToContainer read the current value.
        /// </summary>
        public bool BypassAffectsCok { get => _bypassAffectsCok; set { _bypassAffectsCok = value; RaisePropertyChanged(nameof(BypassAffectsCok)); } }
        public bool BypassAffectsCok2 { get => _bypassAffectsCok2; set { _bypassAffectsCok2 = value; RaisePropertyChanged(nameof(BypassAffectsCok2)); } }
    }
}
