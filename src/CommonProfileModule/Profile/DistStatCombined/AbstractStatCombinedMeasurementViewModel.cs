/*
 * Edits the settings of a combined static measurement that derives one value from two sensor
 * inputs, and maps those settings to and from device configuration blocks and UI metadata. The
 * constructor wires both feeders and a run-up/down model, then runs Init, the speed defaults, the
 * feeder handlers and the change detector, in that order. The selected Evaluation drives most of
 * the logic: UpdateScalarSource, CalctypeFromEvaluation, the Is…Active properties and the metadata
 * writer all compare it with the nine instances made in InitEvaluations. WriteToContainer fills
 * the static, combined, status-manager and data-log blocks and then calls
 * WriteMetadataToContainer. ReadFromContainer restores the editable properties from the same
 * blocks and BasisInfo paths, checks the remaining blocks against what a write would produce, and
 * resets the change baseline.
 */
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.Linearization;
using CommonProfileModule.Profile.RunUpDown;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using WendyProfilModule.Groups;
using PelraVia.GeneratedCode;
using GenericUIModule.WidgetDescription;
using Prism.Mvvm;
using BsonParser;
using System.ComponentModel.Composition;
using PelraVia.DefaultDataDescriptions;
using CommonProfileModule.Profile.AcquisitionSetting;

namespace CommonProfileModule.Profile.DistStatCombined
{

    /// <summary>
    /// Subclasses supply the measurement key, the name, the config groups and the acquisition
    /// setting for an evaluation. The evaluation set, the scalar sources, the block addresses and
    /// all reading and writing live in this class, unless InitEvaluations is overridden. The state
    /// shared between methods is the selected evaluation, the ten scalar sources, the key sources
    /// and the block addresses. All of these are created during construction and reused for the
    /// object's lifetime.
    /// </summary>
    [I18N("CommonProfileModule")]
    public abstract class AbstractStatCombinedMeasurementViewModel : BindableBase, IScalarMeasurement, IProfilePart, IBypassCokCombined
    {

        #region Constants
        /// <summary>
        /// These are the default bounds behind MRangeMin and MRangeMax. The RangeValidator
        /// attributes on MeasuringBegin, MeasuringEnd, MeasuringShift and ManualIntersectionPoint
        /// refer to those properties by name with the '!' prefix, so the limits can change without
        /// touching the attributes.
        /// </summary>
        public const double RangeLimitMin = -1000;
        public const double RangeLimitMax = 1000;
        #endregion

        #region PostConstruct

        /// <summary>
        /// Order matters here. Init must create the evaluations and block addresses before the
        /// feeder handlers run, because those handlers call UpdateScalarSource, which reads the
        /// evaluation fields. The change detector is created last so its originals are the defaults
        /// set here.
        /// </summary>
        public AbstractStatCombinedMeasurementViewModel(
            ISensorInput feeder1,
            ISensorInput feeder2,
            LinearizationViewModel linViewModel1,
            LinearizationViewModel linViewModel2)
        {
            // If the service locator is not set up, the exception is swallowed and _msgProvider
            // stays null. Code using it has to allow for that.
            try {
                _msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            } catch { }

            // Both feeders must be non-null. The handlers attached below are also called at the
            // end of the constructor, and they read UnitId and adjust the linearization at once.
            _feeder1 = feeder1;
            _feeder2 = feeder2;

            // Either feeder changing its ranges or sensor recomputes the evaluation list and the
            // linearization for that side. The handlers are also called directly below so the
            // initial state matches the feeders.
            _feeder1.RangesAndCoChanged += _feeder1_RangesAndCoChanged;
            _feeder2.RangesAndCoChanged += _feeder2_RangesAndCoChanged;

            // Each linearization model pairs with the feeder of the same number. The feeder
            // handlers call AdjustToFeeder on the matching model, and AdjustToEvaluation moves the
            // end points of one or both models depending on the evaluation.
            _linViewModel1 = linViewModel1;
            _linViewModel2 = linViewModel2;

            // The channel is fixed to the combined channel. It has to be set before the next line,
            // because the run-up/down model receives it through MeasureChannel.
            _measureChannel = ChannelEnum.ChannelComb;

            // The run-up/down model has to exist before Init. InitKeySources assigns
            // SelectedKeySource, and that setter writes RunUpDown.KeyAvailable. If this line moved
            // below Init, that assignment would fail on a null model.
            _runUpDownViewModel = new RunUpDownViewModel(1, MeasureChannel);

            // HasChanges is the OR of this model's own tracked properties and the run-up/down
            // model, so a change in either marks the measurement dirty.
            _runUpDownViewModel.PropertyChanged +=
                (s, e) =>
                {
                    // The property name is matched as a literal string, so renaming HasChanges on
                    // the run-up/down model would stop this handler firing. The handler also reads
                    // _changeDetector, which InitChangeDetector creates last, so the run-up/down
                    // model must not report HasChanges before the constructor ends.
                    if (e.PropertyName == "HasChanges")
                    {
                        HasChanges = _runUpDownViewModel.HasChanges || _changeDetector.HasChanges;
                    }
                };

            // Init has to run before ResetMeasurementCustomSetting. Its defaults derive from
            // NominalSpeed and go through property setters that raise change notifications.
            Init();
            // With the default NominalSpeed of 3000 this gives Subspeed 250, SpeedTolerance 50 and
            // OverSpeed 3500.
            ResetMeasurementCustomSetting();  // set speedrelated default values

            // These calls fill AvailableEvaluations and pick the first one if none is selected.
            // They come after InitMeasurementSources so UpdateScalarSource finds the scalar
            // sources already built.
            _feeder1_RangesAndCoChanged();
            _feeder2_RangesAndCoChanged();

            // The change detector must come after all defaults are set. Otherwise SetOriginals
            // would record half-initialised values, and the setup would show as user changes.
            InitChangeDetector();            
        }
        #endregion

        #region Methods

        /// <summary>
        /// Besides localization, this builds block addresses, evaluations, key sources and
        /// measurement sources. InitKeySources depends on the tach addresses from InitBlockAddress.
        /// </summary>
        protected void Init()
        {
            // Unlike the message provider above, the i18n manager is fetched without a try/catch.
            // Construction therefore needs a configured service locator.
            var tM = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // DisplayName and MeasurementDisplayName are re-pushed by the i18n manager under
            // MeasurementKey, so a subclass must return a valid key by the time the constructor
            // runs.
            tM.RegisterPropertyUpdate(this, "CommonProfileModule", MeasurementKey, x => x.DisplayName);
            tM.RegisterPropertyUpdate(this, "CommonProfileModule", MeasurementKey, x => x.MeasurementDisplayName);

            InitBlockAddress();
            // The evaluations must exist before InitMeasurementSources runs. Its final
            // UpdateScalarSource call compares the still-null selection with the evaluation fields
            // using ==. If those fields were also null, the selection would equal _Tandem and the
            // tandem source would be published with nothing selected.
            InitEvaluations();
            InitKeySources();
            InitMeasurementSources();
        }

        /// <summary>
        /// This handles RangesAndCoChanged from feeder 1, and the constructor also calls it once.
        /// It rebuilds the evaluation list, then fits linearization 1 to the feeder, then
        /// republishes the scalar sources. If UpdateAvailableEvaluations picked a first evaluation,
        /// its setter already published the sources, and the last call repeats that for the same
        /// selection.
        /// </summary>
        private void _feeder1_RangesAndCoChanged()
        {
            UpdateAvailableEvaluations(_feeder1.UnitId);

            _linViewModel1.AdjustToFeeder();

            UpdateScalarSource();
        }

        /// <summary>
        /// This mirrors the feeder 1 handler for the second side. Both handlers share one
        /// AvailableEvaluations list, so a millimetre unit on either feeder fills it. Each handler
        /// adjusts only its own linearization model.
        /// </summary>
        private void _feeder2_RangesAndCoChanged()
        {
            UpdateAvailableEvaluations(_feeder2.UnitId);

            _linViewModel2.AdjustToFeeder();

            UpdateScalarSource();
        }
        #endregion

        #region Members

        /// <summary>
        /// The MEF Import attribute only takes effect if a composition container composes this
        /// object. The constructor does not rely on it and fetches the provider from the service
        /// locator itself. The field is protected so subclasses can reach it.
        /// </summary>
        [Import]
        protected IMsgProvider _msgProvider;

        /// <summary>
        /// These are the two single-channel sensor inputs. Their UnitId, SelectedSensorType, valid
        /// DC range, Volt2SIFactor, Source and PointId are read when writing, when reading and when
        /// building metadata. The handlers attached in the constructor stay attached for the life
        /// of this object.
        /// </summary>
        protected ISensorInput _feeder1;
        protected ISensorInput _feeder2;

        /// <summary>
        /// InitMeasurementSources creates these four status-manager addresses, and the IProfilePart
        /// properties expose them. They are null only until Init has run inside the constructor.
        /// </summary>
        protected BlockAddress _measurementNotOkSource;
        protected BlockAddress _measurementDelayedNotOkSource;
        protected BlockAddress _measurementOkSource;
        protected BlockAddress _measurementDelayedOkSource;
        /// <summary>
        /// This is the backing field for DisplayName. Init registers it with the i18n manager under
        /// MeasurementKey.
        /// </summary>
        protected string _displayName;

        private LinearizationViewModel _linViewModel1;
        private LinearizationViewModel _linViewModel2;

        private RunUpDownViewModel _runUpDownViewModel;

        /// <summary>
        /// This caches the result of CreateConfigGroups. It stays null until ConfigGroups is first
        /// read and is never rebuilt afterwards.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> _configGroups;

        #endregion

        #region Properties
        /// <summary>
        /// Used only for the cutoff-frequency validator limits. WriteToContainer and
        /// ReadFromContainer use their own setting from GetAcquisitionSetting.
        /// </summary>
        private AbstractDistStatAcquisitionSetting acqSetting = new DistStatAcq();

        /// <summary>
        /// This exposes the run-up/down model created in the constructor. SelectedKeySource writes
        /// its KeyAvailable flag. WriteToContainer and ReadFromContainer pass it this object and
        /// the speed object of static measurement 1.
        /// </summary>
        public RunUpDownViewModel RunUpDown
        {
            get { return _runUpDownViewModel; }
        }

        /// <summary>
        /// This data source reports the not-OK state of both channels together.
        /// InitMeasurementSources builds it from the system-state block, and it is returned through
        /// MeasurementNotOkBlockDataSource.
        /// </summary>
        private BlockDataSource _measurementNotOkBlockDataSource;

        /// <summary>
        /// InitKeySources builds this list in display order: key 1, key 2, then the time-based key.
        /// SelectedKeySource, the Selection attribute and ReadFromContainer all pick from this one
        /// list.
        /// </summary>
        private List<KeySource> _keySources;

        /// <summary>
        /// InitBlockAddress fills these block addresses. The KeySource values wrap the tach
        /// addresses, and CheckKeySetting compares the selected key with _ba_Tach1 and _ba_Tach2
        /// using ==. Replacing these objects after the key sources are built would break that
        /// comparison.
        /// </summary>
        private BlockAddress _ba_statusManager;
        private BlockAddress _ba_SystemState;
        private BlockAddress _ba_DataLogReq1;
        private BlockAddress _ba_DataLogReq2;

        private BlockAddress _ba_BasisInfo;
        private BlockAddress _ba_NoTach;
        private BlockAddress _ba_Tach1;
        private BlockAddress _ba_Tach2;
        private BlockAddress _ba_MeasureStatic1;
        private BlockAddress _ba_MeasureStatic2;
        private BlockAddress _ba_MeasureCombStatic;
        private BlockAddress _ba_MeasureStaticValue1;
        private BlockAddress _ba_MeasureStaticValue2;

        private BlockAddress _ba_MeasureStatic1_Speed;

        /// <summary>
        /// This stays null until a feeder with a millimetre unit fills AvailableEvaluations and
        /// UpdateAvailableEvaluations picks the first entry. WriteToContainer reads EvaluationId
        /// from it, and WriteMetadataToContainer reads Unit_id, so both need a selection.
        /// </summary>
        private Evaluation _selectedEvaluation;
        private string _pointId = "";
        /// <summary>
        /// The default measuring range is -2..2, the same as DefRangeBegin and DefRangeEnd.
        /// </summary>
        private double _measuringBegin = -2.0;
        private double _measuringEnd = 2.0;
        private double _measuringShift = 0.0;
        private bool _shiftAffectMeasuringRange = false;
        private bool _measuringInvert = false;
        /// <summary>
        /// Auto mode is on by default. IsIntersectionPointActive is therefore false, and
        /// ManualIntersectionPoint cannot be edited until the user turns auto mode off while tandem
        /// is selected.
        /// </summary>
        private bool _autoModeIntersectionPoint = true;
        private double _manualIntersectionPoint = 0.0;
        private double _rampAngle1 = 0.0;


        private KeySource _selectedKeySource;
        /// <summary>
        /// ResetMeasurementCustomSetting reads this default during construction to derive the
        /// subspeed, tolerance and overspeed defaults. Changing NominalSpeed later does not
        /// recompute those values. Only another reset does.
        /// </summary>
        private double _nominalSpeed = 3000.0;
        private bool _useSpeed = false;
        /// <summary>
        /// The speed band fields start at 0. ResetMeasurementCustomSetting replaces these values in
        /// the constructor before the change detector records its originals.
        /// </summary>
        private double _subspeed = 0.0;
        private double _overSpeed = 0.0;

        private double speedTolerance = 0.0;

        /// <summary>
        /// ResetMeasurementCustomSetting sets the stationary count to 4 and the instationary count
        /// to 2. When a tach is in use, ReadFromContainer reads stationary from the trigger source
        /// value of trigger mode 1 and instationary from mode 2.
        /// </summary>
        private short rotationsPerCycleStationary = 0;
        private short rotationsPerCycleInstationary = 0;
        /// <summary>
        /// After ResetMeasurementCustomSetting these are 10 Hz upper and 0 Hz lower.
        /// WriteToContainer passes both to SetMeasurement for each static measurement.
        /// ReadFromContainer only reads them back in custom mode.
        /// </summary>
        private double _upperCutoffFrequency = 0.0;
        private double _lowerCutoffFrequency = 0.0;
        public const double DefRangeBegin = -2.0;
        public const double DefRangeEnd = 2.0;

        private ChannelEnum _measureChannel;

        private string _measurementDisplayName;

        /// <summary>
        /// There is one source per evaluation, except MinMax, which has two. UpdateScalarSource
        /// publishes a new list holding these same instances. They are never recreated, so their
        /// ranges and settings carry over across evaluation switches.
        /// </summary>
        private NumericScalarSource _scalarTandem = null;
        private NumericScalarSource _scalarCone1 = null;
        private NumericScalarSource _scalarCone2 = null;
        private NumericScalarSource _scalarDoubleCone1 = null;
        private NumericScalarSource _scalarDoubleCone2 = null;
        private NumericScalarSource _scalarMin = null;
        private NumericScalarSource _scalarMax = null;
        private NumericScalarSource _scalarAdd = null;
        private NumericScalarSource _scalarSub = null;
        private NumericScalarSource _scalarDiff = null;

        /// <summary>
        /// This starts as an empty list rather than null. The metadata code that calls
        /// FirstOrDefault or enumerates the sources therefore works before any evaluation is
        /// selected.
        /// </summary>
        protected IEnumerable<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();

        /// <summary>
        /// This stays empty until a millimetre feeder reports. The Selection attribute on
        /// SelectedEvaluation and CheckSelectedEvaluation both read it.
        /// </summary>
        private IEnumerable<Evaluation> _availableEvaluations = new List<Evaluation>();

        /// <summary>
        /// These are per-group custom-settings flags, keyed by the group pattern string. This class
        /// only ever uses the key "^Measurement$".
        /// </summary>
        private Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();

        /// <summary>
        /// InitChangeDetector creates this last in the constructor and ReadFromContainer resets it.
        /// It compares the tracked properties with the originals recorded by SetOriginals.
        /// </summary>
        private ChangeDetector<AbstractStatCombinedMeasurementViewModel> _changeDetector;

        private bool _hasChanges;

       

        /// <summary>
        /// InitEvaluations creates these evaluation instances. UpdateScalarSource,
        /// CalctypeFromEvaluation, the Is…Active properties, the metadata evaluation code and
        /// WriteToContainer all compare the selection with these fields using ==. An evaluation
        /// added to this set needs a branch in each of those places.
        /// </summary>
        protected Evaluation _Tandem;
        protected Evaluation _Cone1;
        protected Evaluation _Cone2;
        protected Evaluation _Cone3_DoubleCone1;
        protected Evaluation _DoubleCone2;
        protected Evaluation _MinMax;
        protected Evaluation _Add;
        protected Evaluation _Sub;
        protected Evaluation _Diff;

        /// <summary>
        /// This is only stored and returned by EditorDeviceContext. Nothing else in this class
        /// reads it.
        /// </summary>
        private IConfigurableDevice _editorDeviceContext;
        #endregion

        #region GetterMethods


        /// <summary>
        /// Subclasses decide which acquisition setting applies to an evaluation. WriteToContainer
        /// uses its Set methods to fill both static measurements, and ReadFromContainer uses its
        /// Check methods. Its BlockLen feeds every speed-setting call.
        /// </summary>
        protected abstract AbstractDistStatAcquisitionSetting
            GetAcquisitionSetting(Evaluation evaluation);

        /// <summary>
        /// Init reads this key while the base constructor runs, before the subclass constructor
        /// body. A subclass must return it without depending on values assigned in its own
        /// constructor body. Its field initializers have already run by then.
        /// </summary>
        public abstract string MeasurementKey { get; }

        public abstract string Name { get; }

        /// <summary>
        /// ConfigGroups calls this lazily on first access and keeps the result.
        /// </summary>
        protected abstract IEnumerable<ProfileConfigGroup> CreateConfigGroups();
        #endregion

        #region Evaluation

        /// <summary>
        /// The order defines the selection list, and the first entry, key 1, is the default. The
        /// time entry uses the INDEX_0 tach address, and the code treats index 0 as running without
        /// a speed key.
        /// </summary>
        protected void InitKeySources()
        {
            _keySources = new List<KeySource>();
            // KeySource values are the block addresses built in InitBlockAddress, so that method
            // must have run first.
            _keySources.Add(new KeySource("lblKey1", _ba_Tach1));
            _keySources.Add(new KeySource("lblKey2", _ba_Tach2));
            _keySources.Add(new KeySource("lblTime", _ba_NoTach));
            // The assignment goes through the property, so its setter also sets UseSpeed and
            // RunUpDown.KeyAvailable to match key 1. The first key is the default until
            // ReadFromContainer or the user changes it.
            SelectedKeySource = _keySources.FirstOrDefault();
        }

        /// <summary>
        /// This creates every block address used for reading and writing the configuration. Each
        /// address is a component, an index and an object number. The object number is 0 for the
        /// whole-block addresses, and 12 or 1 for the value and speed addresses further down.
        /// </summary>
        protected void InitBlockAddress()
        {
            _ba_BasisInfo = new BlockAddress((byte)BlockAddress.COMPONENT_METADATA, (byte)BlockAddress.INDEX_CHANNEL_1, (short)0);
            // The time-based key uses this address. The setter and the speed code recognise that
            // key only by its Index being 0.
            _ba_NoTach = new BlockAddress((byte)BlockAddress.COMPONENT_UNDEFINED, (byte)BlockAddress.INDEX_INACTIVE, (short)0);
            _ba_Tach1 = new BlockAddress((byte)BlockAddress.COMPONENT_TACH_IN, (byte)BlockAddress.INDEX_CHANNEL_1, (short)0);
            _ba_Tach2 = new BlockAddress((byte)BlockAddress.COMPONENT_TACH_IN, (byte)BlockAddress.INDEX_CHANNEL_2, (short)0);

            // The status manager and system-state addresses exist only at channel index 1 and
            // serve both channels. The data log requests have one block per channel.
            _ba_statusManager = new BlockAddress((byte)BlockAddress.COMPONENT_STATUSMANAGER, (byte)BlockAddress.INDEX_CHANNEL_1, (short)0);
            _ba_SystemState = new BlockAddress((byte)BlockAddress.COMPONENT_SYSTEM_STATUSDATA, (byte)BlockAddress.INDEX_CHANNEL_1, (short)0);
            _ba_DataLogReq1 = new BlockAddress((byte)BlockAddress.COMPONENT_DATA_LOG_REQ, (byte)BlockAddress.INDEX_CHANNEL_1, (short)0);
            _ba_DataLogReq2 = new BlockAddress((byte)BlockAddress.COMPONENT_DATA_LOG_REQ, (byte)BlockAddress.INDEX_CHANNEL_2, (short)0);

            // Static measurements 1 and 2 belong to feeder 1 and feeder 2. The combined
            // measurement is a separate component at channel index 1.
            _ba_MeasureStatic1 = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, (byte)BlockAddress.INDEX_CHANNEL_1, (short)0);
            _ba_MeasureStatic2 = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, (byte)BlockAddress.INDEX_CHANNEL_2, (short)0);
            _ba_MeasureCombStatic = new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC, (byte)BlockAddress.INDEX_CHANNEL_1, (short)0);
            // OBJ_INDEX_LAST addresses the last object of each static measurement. The combined
            // block takes these two as its inputs in WriteToContainer.
            _ba_MeasureStaticValue1 = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, (byte)BlockAddress.INDEX_CHANNEL_1, (short)12);
            _ba_MeasureStaticValue2 = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, (byte)BlockAddress.INDEX_CHANNEL_2, (short)12);

            // This is the speed object of static measurement 1. It is passed to the run-up/down
            // model on both write and read.
            _ba_MeasureStatic1_Speed = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, (byte)BlockAddress.INDEX_CHANNEL_1, (short)1);
        }

        /// <summary>
        /// This is the point id of the combined channel, limited to 64 ASCII characters by its
        /// Cardinality attribute. WriteToContainer stores it in BasisInfo under PointIdCombined.
        /// The metadata writer also puts it into the card info and the combined data path.
        /// </summary>
        [Important(true)]
        [DisplayName("lblPointId")]
        [Description("ttPointId")]
        [Cardinality(64, "ascii")]
        [Group("Measurement")]
        [Order(20)]
        public string PointId
        {
            get { return _pointId; }
            set { _pointId = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// The selection drives the published scalar sources, the calculation type, the acquisition
        /// setting chosen for write and read, the metadata evaluation code, and the Active state of
        /// several fields. The Selection attribute lists AvailableEvaluations by DisplayName.
        /// </summary>
        [Important(true)]
        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [Group("Measurement")]
        [Order(30)]
        [Selection("AvailableEvaluations", "DisplayName")]
        public Evaluation SelectedEvaluation
        {
            get
            {
                return _selectedEvaluation;
            }
            set
            {
                // Changing the evaluation swaps the published scalar sources immediately, so the
                // value displays follow the selection.
                _selectedEvaluation = value;
                RaisePropertyChanged();
                UpdateScalarSource();
            }
        }

        /// <summary>
        /// This is the lower end of the measuring range, in the unit of the selected evaluation. It
        /// is stored in BasisInfo unshifted, and the trend widgets use it as their lower value
        /// range. CheckBeginEndDiffer requires it to be below MeasuringEnd.
        /// </summary>
        [DisplayName("lblMeasuringBegin")]
        [Description("ttMeasuringBegin")]
        [Group("Measurement")]
        [Order(40)]
        [Unit("!MeasuringRangeUnit", "false")]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        public double MeasuringBegin
        {
            get
            {
                return _measuringBegin;
            }
            set
            {
                _measuringBegin = value;
                RaisePropertyChanged();
                // All three range setters and the shift flag push the range into every scalar
                // source, not only the active one. That way switching evaluation later needs no
                // range update.
                UpdateMeasuringRange(_measuringBegin, _measuringEnd, _measuringShift);
            }
        }
        /// <summary>
        /// This is the upper end of the measuring range. Like MeasuringBegin, it is stored
        /// unshifted in BasisInfo and is the upper value range of every trend widget.
        /// </summary>
        [DisplayName("lblMeasuringEnd")]
        [Description("ttMeasuringEnd")]
        [Group("Measurement")]
        [Order(50)]
        [Unit("!MeasuringRangeUnit", "false")]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        public double MeasuringEnd
        {
            get
            {
                return _measuringEnd;
            }
            set
            {
                _measuringEnd = value;
                RaisePropertyChanged();
                UpdateMeasuringRange(_measuringBegin, _measuringEnd, _measuringShift);
            }
        }

        /// <summary>
        /// This shift is validated against MRangeMin and MRangeMax. WriteToContainer writes it to
        /// the combined block with its sign reversed. When ShiftAffectsMeasuringRange is set, it
        /// also lowers both range limits of every scalar source by this amount.
        /// </summary>
        [DisplayName("lblMeasuringShift")]
        [Description("ttMeasuringShift")]
        [Group("Measurement")]
        [Order(60)]
        [Unit("!MeasuringRangeUnit", "false")]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        public double MeasuringShift
        {
            get
            {
                return _measuringShift;
            }
            set
            {
                _measuringShift = value;
                RaisePropertyChanged();
                UpdateMeasuringRange(_measuringBegin, _measuringEnd, _measuringShift);
            }
        }

        /// <summary>
        /// No device block holds this flag. WriteToContainer keeps it in BasisInfo, and
        /// ReadFromContainer falls back to false when the entry is absent.
        /// </summary>
        [Group("Measurement")]
        [Order(61)]
        [DisplayName("lblShiftAffectsMeasuringRange")]
        [Description("ttShiftAffectsMeasuringRange")]
        public bool ShiftAffectsMeasuringRange
        {
            get
            {
                return _shiftAffectMeasuringRange;
            }
            set
            {
                _shiftAffectMeasuringRange = value;
                RaisePropertyChanged();
                UpdateMeasuringRange(_measuringBegin, _measuringEnd, _measuringShift);
            }
        }


        /// <summary>
        /// This is computed from the selection and raises no notification of its own. Attributes
        /// and bindings that use it depend on notifications for SelectedEvaluation. It also decides
        /// the DC-limit widening in write and read and the third field of the values widget.
        /// </summary>
        public bool IsTandemMeasuringActive
        {
            get
            {
                return SelectedEvaluation == _Tandem;
            }
        }
        /// <summary>
        /// This is true only for the Add and Diff evaluations. Sub returns false.
        /// </summary>
        public bool IsAddDiffMeasuringActive
        {
            get
            {
                return SelectedEvaluation == _Add || SelectedEvaluation == _Diff;
            }
        }
        public bool IsRampAngleActive
        {
            get
            {
                // The ramp angle applies to all four cone variants. Only DoubleCone2 also gets a
                // second angle written.
                return SelectedEvaluation == _Cone1 || SelectedEvaluation == _Cone2 || SelectedEvaluation == _Cone3_DoubleCone1 || SelectedEvaluation == _DoubleCone2;
            }
        }

        public bool IsIntersectionPointActive
        {
            get
            {
                // A manual intersection point is editable only in tandem mode with auto mode
                // switched off.
                return IsTandemMeasuringActive && !AutoModeIntersectionPoint;
            }
        }


        /// <summary>
        /// This is copied to the combined block's Invert flag on write and read back from it. It is
        /// separate from the inversion WriteToContainer sets on static measurement 2 for
        /// DoubleCone2.
        /// </summary>
        [DisplayName("lblMeasuringInvert")]
        [Description("ttMeasuringInvert")]
        [Group("Measurement")]
        [Order(70)]
        public bool MeasuringInvert
        {
            get
            {
                return _measuringInvert;
            }
            set
            {
                _measuringInvert = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This field is active only while tandem is selected. Turning it off in tandem mode makes
        /// ManualIntersectionPoint editable through IsIntersectionPointActive.
        /// </summary>
        [DisplayName("lblIntersectionPointAutoMode")]
        [Description("ttIntersectionPointAutoMode")]
        [Group("Measurement")]
        [Order(80)]
        [Active("!IsTandemMeasuringActive")]
        public bool AutoModeIntersectionPoint
        {
            get
            {
                return _autoModeIntersectionPoint;
            }
            set
            {
                _autoModeIntersectionPoint = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The manual intersection point is written to the combined block in every mode. The Active
        /// attribute controls only whether the user can edit it.
        /// </summary>
        [DisplayName("lblIntersectionPoint")]
        [Description("ttSetIntersectionPoint")]
        [Group("Measurement")]
        [Order(82)]
        [Unit("!MeasuringRangeUnit", "false")]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        [Active("!IsIntersectionPointActive")]
        [ActionHook("GetIntersectionPoint", "M", "")]
        public double ManualIntersectionPoint
        {
            get
            {
                return _manualIntersectionPoint;
            }
            set
            {
                _manualIntersectionPoint = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is the ramp angle in degrees, 0 to 100 by its validator. WriteToContainer writes it
        /// as Angle1 for every calculation type. It is read back from the combined block's Angle1.
        /// </summary>
        [DisplayName("lblRampAngle")]
        [Description("ttRampAngle")]
        [Group("Measurement")]
        [Order(90)]
        [Unit("unit_grad", "false")]
        [RangeValidator(Min = "0", Max = "100")]
        [Active("!IsRampAngleActive")]
        public double RampAngle1
        {
            get
            {
                return _rampAngle1;
            }
            set
            {
                _rampAngle1 = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// This is null before InitKeySources runs. Afterwards it always holds the same three key
        /// sources in fixed order.
        /// </summary>
        public IEnumerable<KeySource> KeySources
        {
            get
            {
                return _keySources;
            }
        }

        /// <summary>
        /// This is the key used for speed. ReadFromContainer matches it with the tach selection
        /// stored in static measurement 1. CheckKeySetting checks it against the digital input
        /// configuration of a combined profile.
        /// </summary>
        [DisplayName("lblTacho")]
        [Description("ttTacho")]
        [Group("Measurement")]
        [Order(190)]
        [Selection("KeySources", "DisplayName")]
        public KeySource SelectedKeySource
        {
            get
            {
                return _selectedKeySource;
            }
            set
            {
                // Setting the key also decides whether speed settings apply. The INDEX_0 time
                // source switches speed off and hides the speed fields through their Visible
                // attributes.
                _selectedKeySource = value;
                RaisePropertyChanged();

                // Example: choosing the time-based key, whose address index is 0, sets UseSpeed to
                // false. Key 1 or key 2 sets it to true. UseSpeed is used by the Visible
                // attributes of NominalSpeed, Subspeed, OverSpeed and SpeedTolerance.
                if (SelectedKeySource.Value.Index == 0) UseSpeed = false;
                else UseSpeed = true;

                // The run-up/down model is told whether a speed key exists, so its own
                // speed-dependent options follow this selection.
                RunUpDown.KeyAvailable = UseSpeed;
            }
        }

        /// <summary>
        /// This is derived from SelectedKeySource. The setter is protected, and within this class
        /// only the SelectedKeySource setter writes it.
        /// </summary>
        public bool UseSpeed
        {
            get
            {
                return _useSpeed;
            }
            protected set
            {
                _useSpeed = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is the nominal speed in rpm, 1 to 65000 by its validator. It is written to both
        /// static measurements whenever a tach key is selected, with or without custom settings.
        /// With a tach, ReadFromContainer rebuilds it from the stored trigger speeds.
        /// </summary>
        [DisplayName("lblNominalSpeed")]
        [Description("ttNominalSpeed")]
        [Unit("unit_rotations_per_minute", "false")]
        [Group("Measurement"), Order(195)]
        [RangeValidator(Min = "1", Max = "65000")]
        [Visible("!UseSpeed")]
        [DecimalPlaces("0")]
        public double NominalSpeed
        {
            get
            {
                return _nominalSpeed;
            }
            set
            {
                _nominalSpeed = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This returns a string because the Active attributes refer to it by name. "true" means
        /// the user enabled custom measurement settings, which unlocks the Measurement_O fields.
        /// </summary>
        public string asMeasurement()
        {
            if (!GetCustomSettings("^Measurement$"))
                return "false";
            else
                return "true";
        }

        /// <summary>
        /// This returns the unit id of the selected evaluation, or an empty string with no
        /// selection. The range, shift and intersection fields take their unit from it through the
        /// '!MeasuringRangeUnit' reference. Every evaluation in this class uses millimetres.
        /// </summary>
        public string MeasuringRangeUnit
        {
            get
            {
                if (SelectedEvaluation != null)
                {
                    return SelectedEvaluation.Unit_id;
                }

                return "";
            }
        }

        public virtual double MRangeMin
        {
            // This is virtual so derived cards can narrow the ±1000 limit used by the range
            // validators on begin, end, shift and intersection point.
            get { return StandartConversion.Convert<double>(RangeLimitMin); }
        }

        /// <summary>
        /// This is the upper counterpart of MRangeMin. It is also virtual, and the same range
        /// validators use it.
        /// </summary>
        public virtual double MRangeMax
        {
            get { return StandartConversion.Convert<double>(RangeLimitMax); }
        }


        /// <summary>
        /// This is the lower speed limit in rpm. It reaches the device only in custom mode, where
        /// it is written together with the tolerance and the overspeed. ReadFromContainer takes it
        /// from trigger mode 0 whenever a tach is selected.
        /// </summary>
        [DisplayName("lblSubSpeed")]
        [Description("ttSubSpeed")]
        [Unit("unit_rotations_per_minute", "false")]
        [Group("Measurement_O"), Order(200)]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
        [RangeValidator(Min = "1", Max = "65000")]
        [DecimalPlaces("0")]
        public double Subspeed
        {
            get
            {
                return _subspeed;
            }
            set
            {
                _subspeed = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is the upper speed limit in rpm. Its validator allows up to 65535, unlike the other
        /// speed fields, and ResetMeasurementCustomSetting caps its default at that value.
        /// ReadFromContainer takes it from trigger mode 3.
        /// </summary>
        [DisplayName("lblOverSpeed")]
        [Description("ttOverSpeed")]
        [Unit("unit_rotations_per_minute", "false")]
        [Group("Measurement_O"), Order(210)]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
        [RangeValidator(Min = "1", Max = "65535")]
        [DecimalPlaces("0")]
        public double OverSpeed
        {
            get
            {
                return _overSpeed;
            }
            set
            {
                _overSpeed = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is the half width of the nominal speed band in rpm, and 0 is allowed. The band runs
        /// from nominal minus tolerance to nominal plus tolerance. CheckSubspeedSetting and
        /// CheckOverSpeedSetting compare against those two edges.
        /// </summary>
        [DisplayName("lblSpeedTolerance")]
        [Description("ttSpeedTolerance")]
        [Unit("unit_rotations_per_minute", "false")]
        [Group("Measurement_O"), Order(220)]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
        [RangeValidator(Min = "0", Max = "65000")]
        [DecimalPlaces("0")]
        public double SpeedTolerance
        {
            get
            {
                return speedTolerance;
            }
            set
            {
                speedTolerance = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This count is hidden through Visible("false") and is not passed to the speed helpers in
        /// WriteToContainer. Its value comes from ResetMeasurementCustomSetting or from the
        /// read-back trigger data.
        /// </summary>
        [DisplayName("lblRotationsPerCycleStationary")]
        [Description("ttRotationsPerCycleStationary")]
        [Group("Measurement_O"), Order(230)]
        [Active("!asMeasurement")]
        [Visible("false")]
        [RangeValidator(Min = "1", Max = "128")]
        public short RotationsPerCycleStationary
        {
            get
            {
                return rotationsPerCycleStationary;
            }
            set
            {
                rotationsPerCycleStationary = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This count is hidden like the stationary count. ReadFromContainer fills it from the
        /// trigger source value of trigger mode 2.
        /// </summary>
        [DisplayName("lblRotationsPerCycleInstationar")]
        [Description("ttRotationsPerCycleInstationar")]
        [Group("Measurement_O"), Order(240)]
        [Active("!asMeasurement")]
        [Visible("false")]
        [RangeValidator(Min = "1", Max = "128")]
        public short RotationsPerCycleInstationary
        {
            get
            {
                return rotationsPerCycleInstationary;
            }
            set
            {
                rotationsPerCycleInstationary = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is the upper band limit in Hz. Its validator takes its bounds from CutoffFreqMin
        /// and CutoffFreqMax of the fixed DistStatAcq setting. When custom settings are on, it must
        /// be strictly greater than LowerCutoffFrequency.
        /// </summary>
        [DisplayName("lblUpperCutoffFrequency")]
        [Description("ttUpperCutoffFrequency")]
        [Unit("unit_hertz", "false")]
        [Group("Measurement_O"), Order(250)]
        [Active("!asMeasurement")]
        [RangeValidator(Min = "!CutoffFreqMin", Max = "!CutoffFreqMax")]
        public double UpperCutoffFrequency
        {
            get
            {
                return _upperCutoffFrequency;
            }
            set
            {
                _upperCutoffFrequency = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is the lower band limit in Hz. It is passed together with the upper limit to
        /// SetMeasurement and CheckMeasurement for both static measurements.
        /// </summary>
        [DisplayName("lblLowerCutoffFrequency")]
        [Description("ttLowerCutoffFrequency")]
        [Unit("unit_hertz", "false")]
        [Group("Measurement_O"), Order(260)]
        [Active("!asMeasurement")]
        [RangeValidator(Min = "!CutoffFreqMin", Max = "!CutoffFreqMax")]
        public double LowerCutoffFrequency
        {
            get
            {
                return _lowerCutoffFrequency;
            }
            set
            {
                _lowerCutoffFrequency = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Cross checks run only when custom measurement settings are on. Otherwise these values
        /// are not written and their defaults are not validated.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckCutoffFrequencySetting()
        {
            if (GetCustomSettings("^Measurement$"))
            {
                // Equal frequencies are rejected too. Example: upper 10 Hz with lower 10 Hz fails,
                // while upper 10 Hz with lower 0 Hz (the defaults) passes.
                if (UpperCutoffFrequency <= LowerCutoffFrequency)
                {
                    // The two localized display names fill placeholders 0 and 1 of the message,
                    // upper first and lower second. Both properties are added to the result.
                    string ufu1 = PropertyHelper.GetDisplayName<double>(() => UpperCutoffFrequency, "CommonProfileModule");
                    string ufu2 = PropertyHelper.GetDisplayName<double>(() => LowerCutoffFrequency, "CommonProfileModule");

                    CheckResult cr = new CheckResult();
                    cr.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "CommonProfileModule"), ufu1, ufu2);
                    cr.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => UpperCutoffFrequency));
                    cr.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => LowerCutoffFrequency));
                    return cr;
                }
            }
            // A null result means this check passed. This also covers the case where custom
            // settings are off.
            return null;
        }

        [CrossCheckMethod]
        public CheckResult CheckSubspeedSetting()
        {
            if (GetCustomSettings("^Measurement$"))
            {
                // Subspeed must lie at or below the lower edge of the nominal band. With nominal
                // 3000 and tolerance 50, any Subspeed above 2950 fails. There is no check without
                // a speed key.
                if ((SelectedKeySource.Value.Index != 0) && (Subspeed > NominalSpeed - SpeedTolerance))
                {
                    // The message takes the subspeed, nominal and tolerance display names as
                    // placeholders 0, 1 and 2. All three properties are attached to the result.
                    string ufu1 = PropertyHelper.GetDisplayName<double>(() => Subspeed, "CommonProfileModule");
                    string ufu2 = PropertyHelper.GetDisplayName<double>(() => NominalSpeed, "CommonProfileModule");
                    string ufu3 = PropertyHelper.GetDisplayName<double>(() => SpeedTolerance, "CommonProfileModule");

                    CheckResult cr = new CheckResult();
                    cr.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeLessThan1Including2", "CommonProfileModule"), ufu1, ufu2, ufu3);
                    cr.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => Subspeed));
                    cr.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => NominalSpeed));
                    cr.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => SpeedTolerance));
                    return cr;
                }
            }
            return null;
        }

        [CrossCheckMethod]
        public CheckResult CheckOverSpeedSetting()
        {
            if (GetCustomSettings("^Measurement$"))
            {
                // OverSpeed must lie at or above the upper edge of the nominal band. With nominal
                // 3000 and tolerance 50, any OverSpeed below 3050 fails.
                if ((SelectedKeySource.Value.Index != 0) && (OverSpeed < NominalSpeed + SpeedTolerance))
                {
                    string ufu1 = PropertyHelper.GetDisplayName<double>(() => OverSpeed, "CommonProfileModule");
                    string ufu2 = PropertyHelper.GetDisplayName<double>(() => NominalSpeed, "CommonProfileModule");
                    string ufu3 = PropertyHelper.GetDisplayName<double>(() => SpeedTolerance, "CommonProfileModule");

                    CheckResult cr = new CheckResult();
                    cr.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1Including2", "CommonProfileModule"), ufu1, ufu2, ufu3);
                    cr.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => OverSpeed));
                    cr.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => NominalSpeed));
                    cr.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => SpeedTolerance));
                    return cr;
                }
            }
            return null;
        }

        [CrossCheckMethod]
        public CheckResult CheckKeySetting()
        {
            CheckResult cr = null;
            // If Profile is not a combined profile, both inputs count as available and this check
            // never fails.
            bool din1UseDin1 = true;
            bool din2UseDin2 = true;

            if (Profile is AbstractStatCombinedProfile)
            {
                // These flags state whether key function 1 and key function 2 are assigned to
                // their digital inputs in the profile's pin configuration. A selected key without
                // its input fails below.
                var aStatCombP = Profile as AbstractStatCombinedProfile;

                din1UseDin1 = aStatCombP.DigitalInPins.Key1Fct.UseDin1;
                din2UseDin2 = aStatCombP.DigitalInPins.Key2Fct.UseDin2;
            }

            // The chosen key is compared by reference with the tach address objects created in
            // InitBlockAddress. Only one key is selected at a time, so at most one branch applies.
            if (SelectedKeySource.Value == _ba_Tach1 && !din1UseDin1)
            {
                cr = new CheckResult();
                cr.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey1Selected", "CommonProfileModule"));
                cr.PropertyInfos.Add(PropertyHelper.GetProperty<KeySource>(() => SelectedKeySource));
            }
            if (SelectedKeySource.Value == _ba_Tach2 && !din2UseDin2)
            {
                cr = new CheckResult();
                cr.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey2Selected", "CommonProfileModule"));
                cr.PropertyInfos.Add(PropertyHelper.GetProperty<KeySource>(() => SelectedKeySource));
            }
            return cr;
        }

        /// <summary>
        /// The cutoff-frequency RangeValidator attributes reference this as '!CutoffFreqMin'.
        /// CutoffFreqMax serves the upper bound the same way.
        /// </summary>
        public float CutoffFreqMin
        {
            get { return acqSetting.MeasureFreqRangeMin; }
        }

        public float CutoffFreqMax
        {
            get { return acqSetting.MeasureFreqRangeMax; }
        }

        #endregion

        #region IProfilePart
        /// <summary>
        /// This is the combined not-OK data source created in InitMeasurementSources. It is built
        /// from the bypass flags as they were at construction.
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
        /// The combined measurement has no additional OK source, so this always returns null.
        /// </summary>
        public BlockAddress AdditionalMeasurementOkSource
        {
            get { return null; }
        }

        /// <summary>
        /// The i18n manager sets this under MeasurementKey, as registered in Init. The profile data
        /// does not set it.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// WriteMetadataToContainer builds its widget paths from the same literal prefix rather
        /// than from this property. Changing one without the other would separate them.
        /// </summary>
        public string MetaDataGuiPath
        {
            get
            {
                return "GUI.Channels.Combined";
            }
        }

        /// <summary>
        /// This is the root of the combined value's data metadata. WriteMetadataToContainer appends
        /// Value, Value2, ValueRangeMin, ChannelOK, Evaluation, Measurement and similar keys to it.
        /// </summary>
        public string MetaDataDataPath
        {
            get
            {
                return "Data.ChannelCombined";
            }
        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // The groups are built lazily on first access and then cached for the object's
                // lifetime.
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }

        /// <summary>
        /// Init calls this after the block addresses, evaluations and key sources exist. It sets up
        /// the status addresses and data source exposed through IProfilePart, then builds the
        /// scalar sources.
        /// </summary>
        protected void InitMeasurementSources()
        {
            // These four status-manager objects belong to internal states written in
            // WriteToContainer. The NOK entries use the immediate masks and the NOK_DEL entries
            // use the delayed-only masks.
            _measurementNotOkSource = new BlockAddress((byte)BlockAddress.COMPONENT_STATUSMANAGER, (byte)BlockAddress.INDEX_CHANNEL_1, (short)19);
            _measurementDelayedNotOkSource = new BlockAddress((byte)BlockAddress.COMPONENT_STATUSMANAGER, (byte)BlockAddress.INDEX_CHANNEL_1, (short)22);
            _measurementOkSource = new BlockAddress((byte)BlockAddress.COMPONENT_STATUSMANAGER, (byte)BlockAddress.INDEX_CHANNEL_1, (short)3);
            _measurementDelayedOkSource = new BlockAddress((byte)BlockAddress.COMPONENT_STATUSMANAGER, (byte)BlockAddress.INDEX_CHANNEL_1, (short)6);

            // This source tests the system-state word against the union of both channel not-OK
            // masks, so either channel being not OK shows here. The masks are computed now from
            // the default bypass flags. Changing BypassAffectsCok later does not rebuild this
            // source.
            _measurementNotOkBlockDataSource =
                BlockDataSourceHelper.
                CreateBlockDataSource<SystemStatus, uint>(
                    _ba_SystemState,
                    (SystemStatus blk) => blk._SystemStatus,
                    (ushort)4,
                    GetChannelNotOkMask(1) | GetChannelNotOkMask(2)
                    ); ;

            InitScalarSources();
        }

        /// <summary>
        /// This is always the combined channel, set once in the constructor.
        /// </summary>
        public ChannelEnum MeasureChannel
        {
            get { return _measureChannel; }
        }

        /// <summary>
        /// The i18n manager updates this under MeasurementKey. The metadata writer passes it as the
        /// measurement name in the capturable channel info for both feeders.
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
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This builds the card's status and UI metadata, then stores it back into the container.
        /// It has to run after the blocks are filled, because it reads the current selection,
        /// scalar sources and acquisition settings.
        /// </summary>
        private void WriteMetadataToContainer(AtgContainer container, AcquisitionStatic acqSetting1, AcquisitionStatic acqSetting2)
        {
            // The status metadata is fetched here and edited through SetElement calls.
            // SetStatusMetaData hands it back to the container at the end of the method.
            var bson = WendyProfileModule.ProfileHelper.GetStatusMetaData(container);

            // Both bypass flags are stored so ReadFromContainer can restore them from the same
            // paths.
            bson.SetElement(WendyBaseInterface.WidgetPaths.BypassCokHelper.GetBypassAffectsChannelOkBsonPath(1), BypassAffectsCok);
            bson.SetElement(WendyBaseInterface.WidgetPaths.BypassCokHelper.GetBypassAffectsChannelOkBsonPath(2), BypassAffectsCok2);

            // strPath is reused for each widget in turn: COK1, then COK2, then CurrentValues. Each
            // block reassigns it before use.
            string strPath = "";
            string strDataSetPostFix = ".DS";

            //Common information
            bson.SetElement("GUI.Channels.Combined.Name.TT", "lblChannelCombined");
            bson.SetElement("GUI.Channels.Combined.PointId.C", PointId);
            
            // The card info fields are keyed by a card code and a field code. CC/CHC is the
            // combined point id, CC/CHV the value, and C1/CH1 and C2/CH2 belong to the two
            // feeders.
            bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("CC", "CHC") + ".TT", "lblPointIdCombined");
            bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("CC", "CHC") + ".C", PointId);

            // The card header shows the first numeric scalar source. For Min/Max that is the Min
            // source, because of its list order.
            var scalarSource = ScalarSources.FirstOrDefault(x=> x is NumericScalarSource) as NumericScalarSource;
            if (scalarSource != null)
            {
                // description for value display, eg. Displacement, knownm in header
                bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("CC", "CHV") + ".TT", "lblValue");
                bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_UNIT("CC", "CHV") + ".C", scalarSource.UnitId);
                bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("CC", "CHV") + ".DS", scalarSource.ValueSource);
            }

            // Each feeder's own point id goes into its card field. It is read from the feeder, not
            // from this model's PointId.
            bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "CH1") + ".TT", "lblPointId1");
            bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "CH1") + ".C", _feeder1.PointId);

            bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "CH2") + ".TT", "lblPointId2");
            bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "CH2") + ".C", _feeder2.PointId);


            //Widgets Combined Channel 1&2
            var strBaseWidgetPath = "GUI.Channels.Combined.Widgets";
            var strBaseTimeDataWidgetPath = "GUI.Channels.Combined.TimeDataWidgets";

            //Flags Channel 1
            var nSystemStateConst = new SystemStateConst();
            // This source watches only the card-wide errors. It feeds the card health flag of both
            // the channel 1 and the channel 2 widget.
            var ds1cok = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                _ba_SystemState,
                (SystemStatus blk) => blk._SystemStatus,
                (ushort)4,
                nSystemStateConst.SW_ERR | nSystemStateConst.HW_ERR | nSystemStateConst.TEMP_SHUTDOWN | nSystemStateConst.STATUS_NOT_OPERATIONAL
                );

            // These masks are computed now, so they reflect the current bypass flags. The not-OK
            // source built during Init used the defaults.
            uint channelOKNot1Mask = GetChannelNotOkMask(1);
            uint channelOKNot2Mask = GetChannelNotOkMask(2);

            // There is one head-flag source per channel plus one for their union. All read the
            // same system-state word and differ only in the mask.
            var nChannel1CombinedCokMask = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                _ba_SystemState,
                (SystemStatus blk) => blk._SystemStatus,
                (ushort)4,
                channelOKNot1Mask
                );
            var nChannel2CombinedCokMask = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                _ba_SystemState,
                (SystemStatus blk) => blk._SystemStatus,
                (ushort)4,
                channelOKNot2Mask
                );
            var nChannel1and2CombinedCokMask = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                _ba_SystemState,
                (SystemStatus blk) => blk._SystemStatus,
                (ushort)4,
                channelOKNot1Mask | channelOKNot2Mask
                );

            // The sensor and DC signal flags use only the immediate NOK bit of each index. The
            // delayed bits that the channel masks also include are left out here.
            var nSensorOutOfRange1 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                _ba_SystemState,
                (SystemStatus blk) => blk._SystemStatus,
                (ushort)4,
                nSystemStateConst.SENSOR_IDX1_NOK
                );
            var nSignalOutOfRange1 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                _ba_SystemState,
                (SystemStatus blk) => blk._SystemStatus,
                (ushort)4,
                nSystemStateConst.SIGNAL_DC_IDX1_NOK
                );
            var nSensorOutOfRange2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                _ba_SystemState,
                (SystemStatus blk) => blk._SystemStatus,
                (ushort)4,
                nSystemStateConst.SENSOR_IDX2_NOK
                );
            var nSignalOutOfRange2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                _ba_SystemState,
                (SystemStatus blk) => blk._SystemStatus,
                (ushort)4,
                nSystemStateConst.SIGNAL_DC_IDX2_NOK
                );

            // The optional protection flags of both channels and the separate bypass widget all
            // share this source.
            var nBypassActive = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                _ba_SystemState,
                (SystemStatus blk) => blk._SystemStatus,
                (ushort)4,
                nSystemStateConst.BYPASS
                );

            // The COK1 widget holds a head flag for channel 1's combined not-OK state, followed by
            // numbered detail flags for bypass, sensor, signal and card health.
            strPath = strBaseWidgetPath + ".COK1";
            UIMetaDataFlagsWidgetPaths.SetUiWidget(bson, strPath, 1, GuiWidgetOrder.CHANNELOK, "lblCombinedChannel1Ok");

            bson.SetElement(strPath + ".HeadFlag.TrueColor.C", "ChNotOk");
            bson.SetElement(strPath + ".HeadFlag.FalseColor.C", "Ok");
            bson.SetElement(strPath + ".HeadFlag.State.DS", nChannel1CombinedCokMask);

            // Flag position 1 is reserved for the bypass flag. If bypass does not affect channel
            // OK, position 1 stays empty and the sensor flag still starts at 2.
            int nPos = 1;
            string nr = nPos.ToString();

            if (BypassAffectsCok)
            {
                bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(nr) + ".TT", "lblProtection");
                bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(nr) + ".C", "ChNotOk");
                bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(nr) + ".C", "Ok");
                bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(nr) + ".DS", nBypassActive);
            }

            // Example: with bypass off, channel 1 writes flags 2, 3 and 4 and leaves flag 1 unset.
            // With bypass on, it writes flags 1 to 4. Either way nPos ends at 4.
            nr = (++nPos).ToString();
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(nr) + ".TT", "lblSensor1");
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(nr) + ".C", "ChNotOk");
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(nr) + ".C", "Ok");
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(nr) + ".DS", nSensorOutOfRange1);

            nr = (++nPos).ToString();
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(nr) + ".TT", "lblSignal1");
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(nr) + ".C", "ChNotOk");
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(nr) + ".C", "Ok");
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(nr) + ".DS", nSignalOutOfRange1);

            // Card health uses the card-wide source ds1cok. Channel 2 repeats the same flag.
            nr = (++nPos).ToString();
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(nr) + ".TT", "lblCardHealth");
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(nr) + ".C", "ChNotOk");
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(nr) + ".C", "Ok");
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(nr) + ".DS", ds1cok);

            //Flags Channel 2
            strPath = strBaseWidgetPath + ".COK2";
            UIMetaDataFlagsWidgetPaths.SetUiWidget(bson, strPath, 1, GuiWidgetOrder.CHANNELOK, "lblCombinedChannel2Ok");

            bson.SetElement(strPath + ".HeadFlag.TrueColor.C", "ChNotOk");
            bson.SetElement(strPath + ".HeadFlag.FalseColor.C", "Ok");
            bson.SetElement(strPath + ".HeadFlag.State.DS", nChannel2CombinedCokMask);

            // The channel 2 flags keep counting on from channel 1 and do not restart at 1.
            // Example: with bypass set for both, channel 1 uses 1 to 4 and channel 2 uses 5 to 8.
            if (BypassAffectsCok2)
            {
                nr = (++nPos).ToString();
                bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(nr) + ".TT", "lblProtection");
                bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(nr) + ".C", "ChNotOk");
                bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(nr) + ".C", "Ok");
                bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(nr) + ".DS", nBypassActive);
            }

            // Example: without bypass on channel 2, numbering continues straight from 4. Channel 2
            // then uses 5 for the sensor, 6 for the signal and 7 for card health.
            nr = (++nPos).ToString();
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(nr) + ".TT", "lblSensor2");
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(nr) + ".C", "ChNotOk");
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(nr) + ".C", "Ok");
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(nr) + ".DS", nSensorOutOfRange2);

            nr = (++nPos).ToString();
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(nr) + ".TT", "lblSignal2");
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(nr) + ".C", "ChNotOk");
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(nr) + ".C", "Ok");
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(nr) + ".DS", nSignalOutOfRange2);

            nr = (++nPos).ToString();
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(nr) + ".TT", "lblCardHealth");
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(nr) + ".C", "ChNotOk");
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(nr) + ".C", "Ok");
            bson.SetElement(strPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(nr) + ".DS", ds1cok);

            // A separate bypass widget appears only when at least one channel does not include
            // bypass in its OK flag. It reuses the last flag number from channel 2.
            if (!BypassAffectsCok || !BypassAffectsCok2)
            {
                string strBypassPath = strBaseWidgetPath + ".Bypass";
                UIMetaDataFlagsWidgetPaths.SetUiWidget(bson, strBypassPath, 1, GuiWidgetOrder.GLOBAL_FLAGS, "lblProtection");

                bson.SetElement(strBypassPath + ".HeadFlag.TrueColor.C", "ChNotOk");
                bson.SetElement(strBypassPath + ".HeadFlag.FalseColor.C", "Ok");
                bson.SetElement(strBypassPath + ".HeadFlag.State.DS", nBypassActive);

                // At this point nr still holds the last channel 2 flag number. Example: with
                // bypass only on channel 1, channel 2 ends at 7, so the bypass widget's single
                // detail flag is number 7.
                bson.SetElement(strBypassPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(nr) + ".TT", "lblProtection");
                bson.SetElement(strBypassPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(nr) + ".C", "ChNotOk");
                bson.SetElement(strBypassPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(nr) + ".C", "Ok");
                bson.SetElement(strBypassPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(nr) + ".DS", nBypassActive);
            }

            //Widget CurrentValues
            strPath = strBaseWidgetPath + ".CurrentValues";
            // The values widget has five fields in fixed order. They are speed, rotational
            // frequency, the intersection point or an empty placeholder, and the DC voltage of
            // each sensor.
            UIMetaDataFieldsWidgetPaths.SetUiWidget(bson, strPath, 2,
                                                    GuiWidgetOrder.SCALAR, "lblValues");

            // speed (rps)
            nPos = 1;
            nr = nPos.ToString();

            bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(nr) + ".TT", "lblSpeed");

            // Speed comes from channel 1's static status block, which serves for both channels.
            // The same source is reused below for the rotational frequency field and the
            // RotationFrequency and RotationSpeed data entries.
            var dataSourceStaticSpeed = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStatic,float>(
                new BlockAddress((byte)BlockAddress.COMPONENT_STATIC_STATUS, (byte)BlockAddress.INDEX_CHANNEL_1, (short)0),
                (blk)=>blk._TachoFrequency
                );

            bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(nr) + strDataSetPostFix, dataSourceStaticSpeed);
            // The tacho frequency is in Hz, and scale 60 turns it into rpm. Example: 50 Hz shows
            // as 3000 rpm with no decimals.
            bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(nr) + ".S", 60.0f);
            bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(nr) + ".O", 0.0f);
            bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(nr) + ".DP", 0);
            bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(nr) + ".C", "unit_rotations_per_minute");

            // rot freq (hz)

            nr = (++nPos).ToString();
            bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(nr) + ".TT", "lblRotationalFrequency");

            // The same source is shown unscaled as rotational frequency in Hz, with one decimal.
            bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(nr) + ".DS", dataSourceStaticSpeed);

            // No scale or offset is written for this field, unlike the speed field, so the raw Hz
            // value is shown.
            bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(nr) + ".DP", 1);
            bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(nr) + ".C", "unit_hertz");

            //Current Value3 Field
            nr = (++nPos).ToString();
            // The third field is filled only for tandem. Otherwise it gets an empty constant name,
            // so the field keeps its position.
            if (IsTandemMeasuringActive)
            {
                bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(nr) + ".TT", "lblIntersectionPoint");

                var intersectionPoint = BlockDataSourceHelper.
                    CreateBlockDataSource<ServiceExtra,float>(
                    new BlockAddress((byte)BlockAddress.COMPONENT_SERVICE, (byte)BlockAddress.INDEX_CHANNEL_1, (short)0),
                    (s) => s._IntersectionPoint
                    );


                bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(nr) + strDataSetPostFix, intersectionPoint);

                bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(nr) + ".DP", 2);
                bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(nr) + ".C", "unit_millimeter");
            }
            else
            {
                // Only an empty constant name is written here, so this field has no value source
                // outside tandem mode.
                bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(nr) + ".C", "");
            }

            //Current Value4 Field
            nr = (++nPos).ToString();
            // Each sensor's DC voltage comes from that channel's static status block. It is shown
            // in volts with two decimals.
            bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(nr) + ".TT", "lblSensor1Dc");

            var scv1 = BlockDataSourceHelper.
                CreateBlockDataSource<StatusDataStatic, float>(
                new BlockAddress((byte)BlockAddress.COMPONENT_STATIC_STATUS, (byte)BlockAddress.INDEX_CHANNEL_1, (short)0),
                (s) => s._VoltageDC
                );

            bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(nr) + strDataSetPostFix, scv1);
            bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(nr) + ".DP", 2);
            bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(nr) + ".C", "unit_volt");

            //Current Value5 Field
            nr = (++nPos).ToString();
            bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(nr) + ".TT", "lblSensor2Dc");

            var scv2 = BlockDataSourceHelper.
                CreateBlockDataSource<StatusDataStatic, float>(
                new BlockAddress((byte)BlockAddress.COMPONENT_STATIC_STATUS, (byte)BlockAddress.INDEX_CHANNEL_2, (short)0),
                (s) => s._VoltageDC
                );

            bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(nr) + strDataSetPostFix, scv2);
            bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(nr) + ".DP", 2);
            bson.SetElement(strPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(nr) + ".C", "unit_volt");

            //Trend Display
            int nCounter = 1;
            // Trend widgets are numbered from 1 in the order of ScalarSources. A single-source
            // evaluation gets one trend, and MinMax gets two, Min then Max. The cast to
            // NumericScalarSource holds for every list UpdateScalarSource publishes. With an empty
            // list no trend is written.
            foreach(NumericScalarSource trendSource in this.ScalarSources)
            {
                var trendWidgetPath = strBaseTimeDataWidgetPath + ".Trend" + nCounter.ToString();
                UIMetaDataTrendWidgetPaths.SetUiWidgetWithConstandName(bson, trendWidgetPath, 2, GuiWidgetOrder.TREND, trendSource.DisplayName);
                bson.SetElement(trendWidgetPath + ".UnitId.C", trendSource.UnitId);
                // use begin and enc as value range -> this is the DispalyRange set for scalarSource.RangeMin
                bson.SetElement(trendWidgetPath + ".ValueRangeMin.C", MeasuringBegin); 
                bson.SetElement(trendWidgetPath + ".ValueRangeMax.C", MeasuringEnd);
                bson.SetElement(trendWidgetPath + ".Value.DS", trendSource.ValueSource);
                // This sets 100 for each trend's Value.TD element.
                bson.SetElement(trendWidgetPath + ".Value.TD", 100);
                nCounter++;
            }

            Ii18nManager serviceLocator = ServiceLocator.Current.GetInstance<Ii18nManager>();

            // The sample frequencies come from the Decimationratedc field of each channel's
            // acquisition block, which WriteToContainer has just filled. They are written with the
            // Hz unit id.
            string IOPath = string.Format("Data.IO.SampleFrequencyCH{0}", 1);
            bson.SetElement(IOPath + ".C", Convert.ToSingle(acqSetting1.Decimationratedc));
            bson.SetElement(IOPath + ".U", serviceLocator.GetUnitId("unit_hertz"));
            // The guard means the format arguments are built only when debug output is on.
            if (Log.IsDebugEnabled)
                Log.DebugFormat("{0}: set DecimationRateDC: {1}", MethodBase.GetCurrentMethod().DeclaringType.Name, Convert.ToSingle(acqSetting1.Decimationratedc));

            IOPath = string.Format("Data.IO.SampleFrequencyCH{0}", 2);
            bson.SetElement(IOPath + ".C", Convert.ToSingle(acqSetting2.Decimationratedc));
            bson.SetElement(IOPath + ".U", serviceLocator.GetUnitId("unit_hertz"));
            if (Log.IsDebugEnabled)
                Log.DebugFormat("{0}: set DecimationRateDC: {1}", MethodBase.GetCurrentMethod().DeclaringType.Name, Convert.ToSingle(acqSetting2.Decimationratedc));

            // Both bypass entries share one source. Its mask adds two further bits to BYPASS.
            var bypassActive = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                _ba_SystemState,
                (SystemStatus blk) => blk._SystemStatus,
                (ushort)4,
                nSystemStateConst.BYPASS | 0x01000000u | 0x02000000u
                );
            bson.SetElement("Data.IO.BypassCH1.DS", bypassActive);
            bson.SetElement("Data.IO.BypassCH2.DS", bypassActive);

            // The first scalar source provides the main value, and for MinMax that is Min. If the
            // list is empty, everything from here to the evaluation code is skipped, including the
            // per-channel Data.Channel1 and Data.Channel2 entries.
            var scMeasurement = ScalarSources.FirstOrDefault() as NumericScalarSource;
            if (scMeasurement != null)
            {
                bson.SetElement(this.MetaDataDataPath + ".Value.DS", scMeasurement.ValueSource);
                bson.SetElement(this.MetaDataDataPath + ".Value.U", serviceLocator.GetUnitId(scMeasurement.UnitId));
                bson.SetElement(this.MetaDataDataPath + ".Value.IV", true);

                // Scale and offset are written only when they differ from the identity values 1
                // and 0. Consumers must treat a missing entry as identity.
                if (scMeasurement.Scale != 1.0)
                {
                    bson.SetElement(this.MetaDataDataPath + ".Value.S", scMeasurement.Scale);
                }
                if (scMeasurement.Offset != 0.0)
                {
                    bson.SetElement(this.MetaDataDataPath + ".Value.O", scMeasurement.Offset);
                }

                AddSecondValueToMetaData(bson);

                // The value range comes from the scalar source, so it reflects the shifted range
                // when ShiftAffectsMeasuringRange is on. The trend widgets above use the unshifted
                // MeasuringBegin and MeasuringEnd instead.
                bson.SetElement(this.MetaDataDataPath + ".ValueRangeMin.C", scMeasurement.RangeMin);
                bson.SetElement(this.MetaDataDataPath + ".ValueRangeMin.U", serviceLocator.GetUnitId(scMeasurement.UnitId));
                bson.SetElement(this.MetaDataDataPath + ".ValueRangeMax.C", scMeasurement.RangeMax);
                bson.SetElement(this.MetaDataDataPath + ".ValueRangeMax.U", serviceLocator.GetUnitId(scMeasurement.UnitId));

                // The combined value's ChannelOK uses the union of both channel masks. The
                // per-channel entries below use each mask alone.
                bson.SetElement(this.MetaDataDataPath + ".ChannelOK.DS", nChannel1and2CombinedCokMask);
                bson.SetElement(this.MetaDataDataPath + ".ChannelOK.I", true);
                bson.SetElement(this.MetaDataDataPath + ".ChannelOK.IV", true);

                bson.SetElement(this.MetaDataDataPath + ".RotationFrequency.DS", dataSourceStaticSpeed);
                bson.SetElement(this.MetaDataDataPath + ".RotationFrequency.U", serviceLocator.GetUnitId("unit_hertz"));

                bson.SetElement(this.MetaDataDataPath + ".RotationSpeed.DS", dataSourceStaticSpeed);
                bson.SetElement(this.MetaDataDataPath + ".RotationSpeed.S", 60.0f);
                bson.SetElement(this.MetaDataDataPath + ".RotationSpeed.U", serviceLocator.GetUnitId("unit_rotations_per_minute"));

                bson.SetElement(this.MetaDataDataPath + ".PointId.C", this.PointId);

                // Per-channel OK state, DC voltage, point id and displacement go under
                // Data.Channel1 and Data.Channel2, next to the combined data path.
                string basePath = "Data";

                var Channel1CombinedCok = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                    _ba_SystemState,
                    (SystemStatus blk) => blk._SystemStatus,
                    (ushort)4,
                    channelOKNot1Mask
                    );
                var Channel2CombinedCok = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                    _ba_SystemState,
                    (SystemStatus blk) => blk._SystemStatus,
                    (ushort)4,
                    channelOKNot2Mask
                    );

                bson.SetElement(basePath + ".Channel1" + ".ChannelOK.DS", Channel1CombinedCok);
                bson.SetElement(basePath + ".Channel1" + ".ChannelOK.I", true);
                bson.SetElement(basePath + ".Channel2" + ".ChannelOK.DS", Channel2CombinedCok);
                bson.SetElement(basePath + ".Channel2" + ".ChannelOK.I", true);

                var VoltageDCSource1 = BlockDataSourceHelper.
                CreateBlockDataSource<StatusDataStatic, float>(
                    new BlockAddress((byte)BlockAddress.COMPONENT_STATIC_STATUS, (byte)BlockAddress.INDEX_CHANNEL_1, (short)0),
                    (s) => s._VoltageDC
                    );
                var VoltageDCSource2 = BlockDataSourceHelper.
                    CreateBlockDataSource<StatusDataStatic, float>(
                    new BlockAddress((byte)BlockAddress.COMPONENT_STATIC_STATUS, (byte)BlockAddress.INDEX_CHANNEL_2, (short)0),
                    (s) => s._VoltageDC
                    );

                bson.SetElement(basePath + ".Channel1" + ".VoltageDC.DS", VoltageDCSource1);
                bson.SetElement(basePath + ".Channel1" + ".VoltageDC.U", serviceLocator.GetUnitId("unit_volt"));
                bson.SetElement(basePath + ".Channel2" + ".VoltageDC.DS", VoltageDCSource2);
                bson.SetElement(basePath + ".Channel2" + ".VoltageDC.U", serviceLocator.GetUnitId("unit_volt"));

                bson.SetElement(basePath + ".Channel1" + ".PointId.C", _feeder1.PointId);
                bson.SetElement(basePath + ".Channel2" + ".PointId.C", _feeder2.PointId);

                // This reads each channel's displacement from its static status block and
                // publishes it with the volt unit id.
                var Value1Source = BlockDataSourceHelper.
                    CreateBlockDataSource<StatusDataStatic, float>(
                    new BlockAddress((byte)BlockAddress.COMPONENT_STATIC_STATUS, (byte)BlockAddress.INDEX_CHANNEL_1, (short)0),
                    (s) => s._Displacement
                    );
                var Value2Source = BlockDataSourceHelper.
                    CreateBlockDataSource<StatusDataStatic, float>(
                    new BlockAddress((byte)BlockAddress.COMPONENT_STATIC_STATUS, (byte)BlockAddress.INDEX_CHANNEL_2, (short)0),
                    (s) => s._Displacement
                    );

                bson.SetElement(basePath + ".Channel1" + ".Value.DS", Value1Source);
                bson.SetElement(basePath + ".Channel1" + ".Value.U", serviceLocator.GetUnitId("unit_volt"));
                bson.SetElement(basePath + ".Channel2" + ".Value.DS", Value2Source);
                bson.SetElement(basePath + ".Channel2" + ".Value.U", serviceLocator.GetUnitId("unit_volt"));

                // This is the evaluation code published in the metadata. It is a separate
                // numbering from Evaluation.EvaluationId, which runs 1 to 9. It stays 0 if no
                // evaluation matches.
                byte measurementId = 0;

                if (SelectedEvaluation == _Tandem)
                    measurementId = 21;
                else if (SelectedEvaluation == _Cone1)
                    measurementId = 22;
                else if (SelectedEvaluation == _Cone2)
                    measurementId = 23;
                else if (SelectedEvaluation == _Cone3_DoubleCone1)
                    measurementId = 24;
                else if (SelectedEvaluation == _DoubleCone2)
                    measurementId = 25;
                else if (SelectedEvaluation == _MinMax)
                    measurementId = 19;
                else if (SelectedEvaluation == _Add)
                    measurementId = 26;
                else if (SelectedEvaluation == _Sub)
                    measurementId = 27;
                else if (SelectedEvaluation == _Diff)
                    measurementId = 28;

                bson.SetElement(this.MetaDataDataPath + ".Evaluation.C", measurementId);
            }

            // This is outside the scalar-source check and reads SelectedEvaluation directly, so an
            // evaluation has to be selected when metadata is written.
            bson.SetElement(this.MetaDataDataPath + ".Measurement.PhysicalQuantity.C", (byte)CommonUIInterface.I18n.Units.GetPhysicalQuantity(SelectedEvaluation.Unit_id).Id);

            // Profile must be set before metadata is written, because its config groups are read
            // here without a null check.
            var profileConfigGroups = Profile.ConfigGroups.OfType<WendyDavConfigGroup>();
            // Card name and machine come from the basic monitor group. When that group is absent,
            // "-" is used.
            var wendyDavConfigGroup = profileConfigGroups.FirstOrDefault(g => g.Model is WendyProfileModule.WendyMonitorBasicViewModel);  // same divice settings for both channels

            string cardName = "-";
            string machine = "-";

            if (wendyDavConfigGroup != null)
            {
                var model = wendyDavConfigGroup.Model as WendyProfileModule.WendyMonitorBasicViewModel;

                if (model != null)
                {
                    cardName = model.CardName;
                    machine = model.Machine;
                }
            }

            // Each feeder is registered as a capturable channel with its own point id, scale
            // factor and unit, and shares the card name, machine and measurement name. Its OK path
            // points at the per-channel ChannelOK entry, which is written above only when a scalar
            // source exists.
            CapturableChannelsMetaDataPaths.SetChannelInfo(
                bson,
                (byte)1,
                _feeder1.PointId,
                cardName,
                machine,
                MeasurementDisplayName,
                (float)_feeder1.Volt2SIFactor,
                _feeder1.UnitId,
                Units.GetPhysicalQuantity(_feeder1.UnitId).Name,
                "Data.Channel1.ChannelOK");

            CapturableChannelsMetaDataPaths.SetChannelInfo(
                bson,
                (byte)2,
                _feeder2.PointId,
                cardName,
                machine,
                MeasurementDisplayName,
                (float)_feeder2.Volt2SIFactor,
                _feeder2.UnitId,
                Units.GetPhysicalQuantity(_feeder2.UnitId).Name,
                "Data.Channel2.ChannelOK");

            bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "CH1") + ".TT", "lblPointId1");
            bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "CH1") + ".C", _feeder1.PointId);

            bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "CH2") + ".TT", "lblPointId2");
            bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "CH2") + ".C", _feeder2.PointId);


            WendyProfileModule.ProfileHelper.SetStatusMetaData(container, bson);
        }

        /// <summary>
        /// This is virtual so a subclass can publish a different second value. By default it
        /// publishes only when a second numeric source exists, which is the Max source for Min/Max.
        /// </summary>
        protected virtual void AddSecondValueToMetaData(BsonDocument bson)
        {
            // ElementAtOrDefault returns null when there is only one source. Every evaluation
            // except MinMax therefore publishes no Value2.
            var scSecond = ScalarSources.ElementAtOrDefault(1) as NumericScalarSource;
            if(scSecond != null)
            {
                var serviceLocator = ServiceLocator.Current.GetInstance<Ii18nManager>();

                bson.SetElement(this.MetaDataDataPath + ".Value2.DS", scSecond.ValueSource);
                bson.SetElement(this.MetaDataDataPath + ".Value2.U", serviceLocator.GetUnitId(scSecond.UnitId));
                bson.SetElement(this.MetaDataDataPath + ".Value2.IV", true);

                // The second value follows the same rule as the main value: scale and offset are
                // written only when they differ from 1 and 0.
                if (scSecond.Scale != 1.0)
                {
                    bson.SetElement(this.MetaDataDataPath + ".Value2.S", scSecond.Scale);
                }
                if (scSecond.Offset != 0.0)
                {
                    bson.SetElement(this.MetaDataDataPath + ".Value2.O", scSecond.Offset);
                }
            }

        }
        #endregion

        #region Scalar Source
        /// <summary>
        /// All ten sources read the combined status block at the same index. Most read the plain
        /// displacement, and Min and Max read their own fields. All use lower-limit-only alarming
        /// and a RangeMin of 0 until UpdateMeasuringRange overrides it.
        /// </summary>
        private void InitScalarSources()
        {
            // All sources use channel index 1 of the combined status and combined measurement
            // components. This matches the single combined measurement address built in
            // InitBlockAddress.
            byte statDataCombInd = (byte)BlockAddress.INDEX_CHANNEL_1;

            // These are the object numbers in the combined measurement block used as limit
            // sources. 12 is shared by eight sources, and 13 and 14 belong to Min and Max.
            var targetMax = (short)14;
            var targetMin = (short)13;

            var targetLim = (short)12;

            // Each source pairs a value reader on the combined status block with a limit Source
            // address on the combined measurement block. Each also carries an Id, running from
            // 0x0003 for tandem to 0x000C for Diff across the ten sources.
            _scalarTandem = new NumericScalarSource("Tandem", "CommonProfileModule", "lblTandem");
            _scalarTandem.ValueSource =
                BlockDataSourceHelper.
                CreateBlockDataSource<StatusDataCombStatic, float>(
                    new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC_STATUS, statDataCombInd, (short)0),
                    (s) => s._Displacement
                    );
            _scalarTandem.UnitId = "unit_millimeter";
            _scalarTandem.RangeMin = 0;
            _scalarTandem.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative;
            _scalarTandem.Source = new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC, statDataCombInd, targetLim);
            _scalarTandem.Id = 0x0003;

            _scalarCone1 = new NumericScalarSource("Cone 1", "CommonProfileModule", "lblCone1");
            _scalarCone1.ValueSource =
                BlockDataSourceHelper.
                CreateBlockDataSource<StatusDataCombStatic, float>(
                    new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC_STATUS, statDataCombInd, (short)0),
                    (s) => s._Displacement
                    );
            _scalarCone1.UnitId = "unit_millimeter";
            _scalarCone1.RangeMin = 0;
            _scalarCone1.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative;
            _scalarCone1.Source = new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC, statDataCombInd, targetLim);
            _scalarCone1.Id = 0x0004;

            _scalarCone2 = new NumericScalarSource("Cone 2", "CommonProfileModule", "lblCone2");
            _scalarCone2.ValueSource =
                BlockDataSourceHelper.
                CreateBlockDataSource<StatusDataCombStatic, float>(
                    new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC_STATUS, statDataCombInd, (short)0),
                    (s) => s._Displacement
                    );
            _scalarCone2.UnitId = "unit_millimeter";
            _scalarCone2.RangeMin = 0;
            _scalarCone2.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative;
            _scalarCone2.Source = new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC, statDataCombInd, targetLim);
            _scalarCone2.Id = 0x0005;

            _scalarDoubleCone1 = new NumericScalarSource("Double cone 1", "CommonProfileModule", "lblDoubleCone1");
            _scalarDoubleCone1.ValueSource =
                BlockDataSourceHelper.
                CreateBlockDataSource<StatusDataCombStatic, float>(
                    new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC_STATUS, statDataCombInd, (short)0),
                    (s) => s._Displacement
                    );
            _scalarDoubleCone1.UnitId = "unit_millimeter";
            _scalarDoubleCone1.RangeMin = 0;
            _scalarDoubleCone1.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative;
            _scalarDoubleCone1.Source = new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC, statDataCombInd, targetLim);
            _scalarDoubleCone1.Id = 0x0006;

            _scalarDoubleCone2 = new NumericScalarSource("Double cone 2", "CommonProfileModule", "lblDoubleCone2");
            _scalarDoubleCone2.ValueSource =
                BlockDataSourceHelper.
                CreateBlockDataSource<StatusDataCombStatic, float>(
                    new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC_STATUS, statDataCombInd, (short)0),
                    (s) => s._Displacement
                    );
            _scalarDoubleCone2.UnitId = "unit_millimeter";
            _scalarDoubleCone2.RangeMin = 0;
            _scalarDoubleCone2.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative;
            _scalarDoubleCone2.Source = new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC, statDataCombInd, targetLim);
            _scalarDoubleCone2.Id = 0x0007;

            _scalarMax = new NumericScalarSource("Max", "CommonProfileModule", "lblMax");
            _scalarMax.ValueSource =
                BlockDataSourceHelper.
                CreateBlockDataSource<StatusDataCombStatic, float>(
                    new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC_STATUS, statDataCombInd, (short)0),
                    (s) => s._DisplacementMax
                    );
            _scalarMax.UnitId = "unit_millimeter";
            _scalarMax.RangeMin = 0;
            _scalarMax.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative;
            // Min and Max take their limit source from dedicated object indices. Every other
            // evaluation uses OBJ_INDEX_LAST of the combined block.
            _scalarMax.Source = new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC, statDataCombInd, targetMax);
            _scalarMax.Id = 0x0008;

            _scalarMin = new NumericScalarSource("Min", "CommonProfileModule", "lblMin");
            _scalarMin.ValueSource =
                BlockDataSourceHelper.
                CreateBlockDataSource<StatusDataCombStatic, float>(
                    new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC_STATUS, statDataCombInd, (short)0),
                    (s) => s._DisplacementMin
                    );
            _scalarMin.UnitId = "unit_millimeter";
            _scalarMin.RangeMin = 0;
            _scalarMin.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative;
            _scalarMin.Source = new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC, statDataCombInd, targetMin);
            _scalarMin.Id = 0x0009;

            _scalarAdd = new NumericScalarSource("Add", "CommonProfileModule", "lblAddition");
            _scalarAdd.ValueSource =
                BlockDataSourceHelper.
                CreateBlockDataSource<StatusDataCombStatic, float>(
                    new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC_STATUS, statDataCombInd, (short)0),
                    (s) => s._Displacement
                    );
            _scalarAdd.UnitId = "unit_millimeter";
            _scalarAdd.RangeMin = 0;
            _scalarAdd.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative;
            _scalarAdd.Source = new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC, statDataCombInd, targetLim);
            _scalarAdd.Id = 0x000A;

            _scalarSub = new NumericScalarSource("Sub", "CommonProfileModule", "lblSubtraction");
            _scalarSub.ValueSource =
                BlockDataSourceHelper.
                CreateBlockDataSource<StatusDataCombStatic, float>(
                    new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC_STATUS, statDataCombInd, (short)0),
                    (s) => s._Displacement
                    );
            _scalarSub.UnitId = "unit_millimeter";
            _scalarSub.RangeMin = 0;
            _scalarSub.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative;
            _scalarSub.Source = new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC, statDataCombInd, targetLim);
            _scalarSub.Id = 0x000B;

            _scalarDiff = new NumericScalarSource("Diff", "CommonProfileModule", "lblAbsoluteDifference");
            _scalarDiff.ValueSource =
                BlockDataSourceHelper.
                CreateBlockDataSource<StatusDataCombStatic, float>(
                new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC_STATUS, statDataCombInd, (short)0),
                (s) => s._Displacement
                );
            _scalarDiff.UnitId = "unit_millimeter";
            _scalarDiff.RangeMin = 0;
            _scalarDiff.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative;
            _scalarDiff.Source = new BlockAddress((byte)BlockAddress.COMPONENT_MEAS_COMBSTATIC, statDataCombInd, targetLim);
            _scalarDiff.Id = 0x000C;

            // This publishes the sources for whatever is selected. During construction nothing is
            // selected yet, so ScalarSources keeps its empty initial list.
            UpdateScalarSource();
        }


        /// <summary>
        /// This is called from the SelectedEvaluation setter, from both feeder handlers and at the
        /// end of InitScalarSources. Each call builds a new list, so a ScalarSources notification
        /// fires even when the selection did not change.
        /// </summary>
        protected void UpdateScalarSource()
        {
            // Evaluations are compared by reference with the instances made in InitEvaluations. If
            // nothing matches, ScalarSources keeps its previous value.
            if (SelectedEvaluation == _Tandem)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarTandem }; 
            }
            else if (SelectedEvaluation == _Cone1)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarCone1 };
            }
            else if (SelectedEvaluation == _Cone2)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarCone2 };
            }
            else if (SelectedEvaluation == _Cone3_DoubleCone1)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarDoubleCone1 };
            }
            else if (SelectedEvaluation == _DoubleCone2)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarDoubleCone2 };
            }
            else if (SelectedEvaluation == _MinMax)
            {
                // MinMax is the only evaluation with two sources, and Min comes first. The main
                // value, Value2 and trend numbering in the metadata depend on that order.
                ScalarSources = new List<AbstractScalarSource>() { _scalarMin, _scalarMax };
            }
            else if (SelectedEvaluation == _Add)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarAdd };
            }
            else if (SelectedEvaluation == _Sub)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarSub };
            }
            else if (SelectedEvaluation == _Diff)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarDiff };
            }
        }

        /// <summary>
        /// This maps the selected evaluation to the calculation type written into the combined
        /// block. Example: DoubleCone2 gives DOUBLE_CONE, and Cone3_DoubleCone1 gives CONE3. The
        /// angle switch in WriteToContainer reads the result back from the block.
        /// </summary>
        protected CalculationType CalctypeFromEvaluation()
        {
            if (SelectedEvaluation == _Tandem)
            {
                return CalculationType.TANDEM;
            }
            else if (SelectedEvaluation == _Cone1)
            {
                return CalculationType.CONE1;
            }
            else if (SelectedEvaluation == _Cone2)
            {
                return CalculationType.CONE2;
            }
            else if (SelectedEvaluation == _Cone3_DoubleCone1)
            {
                return CalculationType.CONE3;
            }
            else if (SelectedEvaluation == _DoubleCone2)
            {
                return CalculationType.DOUBLE_CONE;
            }
            else if (SelectedEvaluation == _MinMax)
            {
                return CalculationType.MIN_MAX;
            }
            else if (SelectedEvaluation == _Add)
            {
                return CalculationType.ADD;
            }
            else if (SelectedEvaluation == _Sub)
            {
                return CalculationType.SUB;
            }
            else if (SelectedEvaluation == _Diff)
            {
                return CalculationType.DIFF;
            }
            // With no match, including a null selection, this falls back to TANDEM, the same
            // default as EvaluationFromCalctype.
            return CalculationType.TANDEM;
        }

        /// <summary>
        /// This reverses CalctypeFromEvaluation. An unknown calculation type read from the device
        /// maps to tandem.
        /// </summary>
        protected Evaluation EvaluationFromCalctype(CalculationType calcType)
        {
            // Each of the nine calculation types returns the evaluation that
            // CalctypeFromEvaluation maps to it. A write followed by a read therefore restores the
            // same instance.
            if (calcType == CalculationType.TANDEM)
            {
                return _Tandem;
            }
            else if (calcType == CalculationType.CONE1)
            {
                return _Cone1;
            }
            else if (calcType == CalculationType.CONE2)
            {
                return _Cone2;
            }
            else if (calcType == CalculationType.CONE3)
            {
                return _Cone3_DoubleCone1;
            }
            else if (calcType == CalculationType.DOUBLE_CONE)
            {
                return _DoubleCone2;
            }
            else if (calcType == CalculationType.MIN_MAX)
            {
                return _MinMax;
            }
            else if (calcType == CalculationType.ADD)
            {
                return _Add;
            }
            else if (calcType == CalculationType.SUB)
            {
                return _Sub;
            }
            else if (calcType == CalculationType.DIFF)
            {
                return _Diff;
            }

            return _Tandem;
        }

        /// <summary>
        /// The list is replaced as a whole rather than modified. Each evaluation change raises a
        /// single notification carrying the new list.
        /// </summary>
        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get
            {
                return _scalarSources;
            }
            set
            {
                _scalarSources = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// When the shift affects the range, both limits move by minus the shift. Example: begin
        /// -2, end 2, shift 0.5 gives -2.5 to 1.5. Without the flag the range stays -2 to 2.
        /// </summary>
        public void UpdateMeasuringRange(double rangeMin, double rangeMax, double shift)
        {
            // rangeMin and rangeMax are local parameters. The stored MeasuringBegin and
            // MeasuringEnd keep their entered values, and only the scalar sources receive the
            // shifted range.
            rangeMin = rangeMin - (ShiftAffectsMeasuringRange ? shift : 0);
            rangeMax = rangeMax - (ShiftAffectsMeasuringRange ? shift : 0);

            // This needs InitScalarSources to have run, because all ten source fields are
            // dereferenced here.
            _scalarTandem.DisplayRangeMin = rangeMin;
            _scalarCone1.DisplayRangeMin = rangeMin;
            _scalarCone2.DisplayRangeMin = rangeMin;
            _scalarDoubleCone1.DisplayRangeMin = rangeMin;
            _scalarDoubleCone2.DisplayRangeMin = rangeMin;
            _scalarMin.DisplayRangeMin = rangeMin;
            _scalarMax.DisplayRangeMin = rangeMin;
            _scalarAdd.DisplayRangeMin = rangeMin;
            _scalarSub.DisplayRangeMin = rangeMin;
            _scalarDiff.DisplayRangeMin = rangeMin;

            _scalarTandem.DisplayRangeMax = rangeMax;
            _scalarCone1.DisplayRangeMax = rangeMax;
            _scalarCone2.DisplayRangeMax = rangeMax;
            _scalarDoubleCone1.DisplayRangeMax = rangeMax;
            _scalarDoubleCone2.DisplayRangeMax = rangeMax;
            _scalarMin.DisplayRangeMax = rangeMax;
            _scalarMax.DisplayRangeMax = rangeMax;
            _scalarAdd.DisplayRangeMax = rangeMax;
            _scalarSub.DisplayRangeMax = rangeMax;
            _scalarDiff.DisplayRangeMax = rangeMax;

            // RangeMin and RangeMax replace the 0 set in InitScalarSources.
            // WriteMetadataToContainer publishes the first source's values as ValueRangeMin and
            // ValueRangeMax.
            _scalarTandem.RangeMin = rangeMin;
            _scalarCone1.RangeMin = rangeMin;
            _scalarCone2.RangeMin = rangeMin;
            _scalarDoubleCone1.RangeMin = rangeMin;
            _scalarDoubleCone2.RangeMin = rangeMin;
            _scalarMin.RangeMin = rangeMin;
            _scalarMax.RangeMin = rangeMin;
            _scalarAdd.RangeMin = rangeMin;
            _scalarSub.RangeMin = rangeMin;
            _scalarDiff.RangeMin = rangeMin;

            _scalarTandem.RangeMax = rangeMax;
            _scalarCone1.RangeMax = rangeMax;
            _scalarCone2.RangeMax = rangeMax;
            _scalarDoubleCone1.RangeMax = rangeMax;
            _scalarDoubleCone2.RangeMax = rangeMax;
            _scalarMin.RangeMax = rangeMax;
            _scalarMax.RangeMax = rangeMax;
            _scalarAdd.RangeMax = rangeMax;
            _scalarSub.RangeMax = rangeMax;
            _scalarDiff.RangeMax = rangeMax;
        }
        #endregion

        #region Linearization
        /// <summary>
        /// This moves both linearization end points by the same amount. Eddy-current sensors use
        /// the first point's position as the amount, while inductive and LVDT sensors use the last.
        /// Example: eddy points at 0.5 and 2.5 mm become 1.0 and 3.0 mm. Cone 1 and 2 adjust only
        /// sensor 1, while tandem and double cones adjust both.
        /// </summary>
        public void AdjustToEvaluation()
        { 
            if (SelectedEvaluation == _Cone1 || SelectedEvaluation == _Cone2)
            {
                // Eddy-current detection uses IsAssignableFrom, so any subclass of
                // AbstractEddyCurrentSensor matches. Inductive and LVDT sensors are matched by
                // exact type only.
                if (typeof(AbstractEddyCurrentSensor).IsAssignableFrom(_feeder1.SelectedSensorType))
                {
                    // The offset is read before the first point changes, so both points move by
                    // the original value.
                    var diff = _linViewModel1.Points.First().PositionInMm;
                    _linViewModel1.Points.First().PositionInMm += diff;
                    _linViewModel1.Points.Last().PositionInMm += diff;
                }
                if (_feeder1.SelectedSensorType == typeof(InductiveSensor) || _feeder1.SelectedSensorType == typeof(LVDTSensor))
                {
                    var diff = _linViewModel1.Points.Last().PositionInMm;
                    _linViewModel1.Points.First().PositionInMm += diff;
                    _linViewModel1.Points.Last().PositionInMm += diff;
                }
            }
            // This is a separate if, not an else-if, but the two evaluation groups do not overlap,
            // so at most one block runs. MinMax, Add, Sub and Diff leave both linearizations
            // unchanged.
            if (SelectedEvaluation == _Cone3_DoubleCone1 || SelectedEvaluation == _DoubleCone2 || SelectedEvaluation == _Tandem)
            {
                if (typeof(AbstractEddyCurrentSensor).IsAssignableFrom(_feeder1.SelectedSensorType))
                {
                    var diff = _linViewModel1.Points.First().PositionInMm;
                    _linViewModel1.Points.First().PositionInMm += diff;
                    _linViewModel1.Points.Last().PositionInMm += diff;
                }
                // A sensor type that passes neither test leaves that side's points as they are.
                if (_feeder1.SelectedSensorType == typeof(InductiveSensor) || _feeder1.SelectedSensorType == typeof(LVDTSensor))
                {
                    var diff = _linViewModel1.Points.Last().PositionInMm;
                    _linViewModel1.Points.First().PositionInMm += diff;
                    _linViewModel1.Points.Last().PositionInMm += diff;
                }

                if (typeof(AbstractEddyCurrentSensor).IsAssignableFrom(_feeder2.SelectedSensorType))
                {
                    var diff = _linViewModel2.Points.First().PositionInMm;
                    _linViewModel2.Points.First().PositionInMm += diff;
                    _linViewModel2.Points.Last().PositionInMm += diff;
                }
                if (_feeder2.SelectedSensorType == typeof(InductiveSensor) || _feeder2.SelectedSensorType == typeof(LVDTSensor))
                {
                    var diff = _linViewModel2.Points.Last().PositionInMm;
                    _linViewModel2.Points.First().PositionInMm += diff;
                    _linViewModel2.Points.Last().PositionInMm += diff;
                }
            }
        }
        #endregion

        #region ChangeDetector
        /// <summary>
        /// Nineteen properties are tracked. UseSpeed, the bypass flags and the custom-settings
        /// flags are not among them, so changing only those does not set HasChanges.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<AbstractStatCombinedMeasurementViewModel>(this);
            // The detector and the run-up/down model feed one HasChanges flag. Each side ORs in
            // the other's state so neither clears the other's dirty flag.
            _changeDetector.SetHasChanges = x => HasChanges = x || _runUpDownViewModel.HasChanges;

            _changeDetector.Add(x => x.SelectedKeySource);
            _changeDetector.Add(x => x.SelectedEvaluation);
            _changeDetector.Add(x => x.MeasuringBegin);
            _changeDetector.Add(x => x.MeasuringEnd);
            _changeDetector.Add(x => x.NominalSpeed);
            _changeDetector.Add(x => x.Subspeed);
            _changeDetector.Add(x => x.OverSpeed);
            _changeDetector.Add(x => x.SpeedTolerance);
            _changeDetector.Add(x => x.LowerCutoffFrequency);
            _changeDetector.Add(x => x.UpperCutoffFrequency);
            _changeDetector.Add(x => x.RotationsPerCycleInstationary);
            _changeDetector.Add(x => x.RotationsPerCycleStationary);
            _changeDetector.Add(x => x.PointId);
            _changeDetector.Add(x => x.MeasuringShift);
            _changeDetector.Add(x => x.ShiftAffectsMeasuringRange);
            _changeDetector.Add(x => x.MeasuringInvert);
            _changeDetector.Add(x => x.RampAngle1);
            _changeDetector.Add(x => x.AutoModeIntersectionPoint);
            _changeDetector.Add(x => x.ManualIntersectionPoint);

            // The current values become the clean baseline. ReadFromContainer calls this again
            // after loading.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// The setter is private. Only the change detector callback and the run-up/down handler
        /// write it, and each combines both sources of change.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                return _hasChanges;
            }

            private set
            {
                _hasChanges = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Evaluation Magic

        /// <summary>
        /// The fourth constructor argument is the EvaluationId stored in BasisInfo, 1 to 9 in list
        /// order. It is virtual so a subclass can replace the evaluation set.
        /// </summary>
        protected virtual void InitEvaluations()
        {
            // Every evaluation uses millimetres, which is also the only feeder unit for which
            // UpdateAvailableEvaluations fills the list.
            _Tandem = new Evaluation("CommonProfileModule", "lblTandem", "unit_millimeter", (byte)1);
            _Cone1 = new Evaluation("CommonProfileModule", "lblCone1", "unit_millimeter", (byte)2);
            _Cone2 = new Evaluation("CommonProfileModule", "lblCone2", "unit_millimeter", (byte)3);
            _Cone3_DoubleCone1 = new Evaluation("CommonProfileModule", "lblDoubleCone1", "unit_millimeter", (byte)4);
            _DoubleCone2 = new Evaluation("CommonProfileModule", "lblDoubleCone2", "unit_millimeter", (byte)5);
            _MinMax = new Evaluation("CommonProfileModule", "lblMinSlashMax", "unit_millimeter", (byte)6);
            _Add = new Evaluation("CommonProfileModule", "lblAddition", "unit_millimeter", (byte)7);
            _Sub = new Evaluation("CommonProfileModule", "lblSubtraction", "unit_millimeter", (byte)8);
            _Diff = new Evaluation("CommonProfileModule", "lblAbsoluteDifference", "unit_millimeter", (byte)9);
        }

        /// <summary>
        /// Both feeder handlers call this with their own feeder's unit id. Example: feeder 1 in
        /// millimetres and feeder 2 in another unit still leaves the full list, because the second
        /// call keeps it.
        /// </summary>
        protected void UpdateAvailableEvaluations(string sensorUnit)
        {
            // The list is filled only for a millimetre feeder. For any other unit it keeps its
            // previous content, which at start is empty.
            if (sensorUnit == "unit_millimeter")
            {
                AvailableEvaluations = new List<Evaluation>()
                {
                    _Tandem,
                    _Cone1,
                    _Cone2,
                    _Cone3_DoubleCone1,
                    _DoubleCone2,
                    _MinMax,
                    _Add,
                    _Sub,
                    _Diff
                };
            }

            // The first available entry is chosen only when nothing is selected yet. An existing
            // choice is kept and re-announced, so bound views and the Active and Visible
            // attributes that depend on it are re-evaluated.
            if (SelectedEvaluation == null)
            {
                // The assignment goes through the property, so the sources are republished. With
                // an empty list FirstOrDefault gives null, nothing matches in UpdateScalarSource,
                // and ScalarSources stays as it was.
                SelectedEvaluation = AvailableEvaluations.FirstOrDefault();
            }
            else
            {
                RaisePropertyChanged("SelectedEvaluation");
            }
        }

        /// <summary>
        /// The setter is protected. Within this class only UpdateAvailableEvaluations assigns it.
        /// </summary>
        public IEnumerable<Evaluation> AvailableEvaluations
        {
            get
            {
                return _availableEvaluations;
            }

            protected set
            {
                _availableEvaluations = value;
                RaisePropertyChanged();
            }
        }

        [CrossCheckMethod]
        public CheckResult CheckSelectedEvaluation()
        {
            // This fails when the selection is not in the current list, including a null selection
            // or an empty list for a non-millimetre feeder.
            if (!AvailableEvaluations.Contains(SelectedEvaluation))
            {
                CheckResult cr = new CheckResult();

                cr.Message = PropertyHelper.GetLocalizedString("lblSelectEvaluation", "CommonProfileModule");
                cr.PropertyInfos.Add(PropertyHelper.GetProperty<Evaluation>(() => SelectedEvaluation));

                return cr;
            }

            return null;
        }
        #endregion

        #region CustomSettings
        /// <summary>
        /// Only the Measurement group pattern is handled. Any other group name does nothing.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
            if (groupName == "^Measurement$")
            {
                ResetMeasurementCustomSetting();
            }
        }

        private void ResetMeasurementCustomSetting()
        {
            // Defaults are fractions of NominalSpeed, truncated to whole rpm: Subspeed is 1/12
            // with a minimum of 1, tolerance is 1/60, and OverSpeed is 7/6 capped at 65535.
            // Example: nominal 3000 gives 250, 50 and 3500.
            PropertyHelper.ForcePropertyChange(x => Subspeed = x, (int)Math.Max((NominalSpeed * (1 / 12.0)), 1));

            PropertyHelper.ForcePropertyChange(x => SpeedTolerance = x, (int)(NominalSpeed * (1 / 60.0)));
            PropertyHelper.ForcePropertyChange(x => OverSpeed = x, (int)Math.Min((NominalSpeed * (7 / 6.0)), 65535));

            // Near the top of the range OverSpeed hits the cap, so the tolerance is reset to half
            // the gap. Example: nominal 60000 gives OverSpeed 65535 and tolerance 2767.
            if (OverSpeed >= 65535)
            {
                PropertyHelper.ForcePropertyChange(x => SpeedTolerance = x, (int)((OverSpeed - NominalSpeed) * 0.5));
            }

            // These counts are fixed defaults and do not depend on NominalSpeed.
            PropertyHelper.ForcePropertyChange(x => RotationsPerCycleInstationary = x, (short)2);
            PropertyHelper.ForcePropertyChange(x => RotationsPerCycleStationary = x, (short)4);

            // The filter defaults are 0 to 10 Hz, which passes CheckCutoffFrequencySetting.
            PropertyHelper.ForcePropertyChange(x => UpperCutoffFrequency = x, 10);
            PropertyHelper.ForcePropertyChange(x => LowerCutoffFrequency = x, 0);
        }

        /// <summary>
        /// Every group reports that it has custom settings, regardless of its name.
        /// </summary>
        public bool HasCustomSettings(string groupName)
        {
            return true;
        }

        /// <summary>
        /// A group that was never set counts as not customised.
        /// </summary>
        public bool GetCustomSettings(string groupName)
        {
            return _customSettings.ContainsKey(groupName) && _customSettings[groupName];
        }

        /// <summary>
        /// This stores the flag and forces a full property refresh. Switching custom settings off
        /// does not reset any values. ResetCustomSetting does that separately.
        /// </summary>
        public void SetCustomSettings(string groupName, bool value)
        {
            _customSettings[groupName] = value;
            // An empty property name tells WPF that all properties changed. That re-evaluates
            // every Active attribute that refers to asMeasurement.
            RaisePropertyChanged(String.Empty); // force update of all ActiveAttributes
        }
        #endregion

        #region Readback
        /// <summary>
        /// These are paths inside BasisInfo shared by WriteToContainer and ReadFromContainer.
        /// Changing one would stop older containers from reading back the value stored under the
        /// old path.
        /// </summary>
        protected string MeasurementEvaluationMetaPath
        {
            get
            {
                return "Measurement.Evaluation";
            }
        }

        protected string MeasurementBeginMetaPath
        {
            get
            {
                return "Measurement.Begin";
            }
        }

        protected string MeasurementEndMetaPath
        {
            get
            {
                return "Measurement.End";
            }
        }

        protected string MeasurementCustomSettingsMetaPath
        {
            get
            {
                return "MeasurementCS";
            }
        }

        /// <summary>
        /// This writes the full configuration into the container blocks. The metadata goes last
        /// because it reads values that were just applied.
        /// </summary>
        public void WriteToContainer(AtgContainer configContainer)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            // The acquisition setting depends on the evaluation, so SelectedEvaluation must be set
            // before writing.
            AbstractDistStatAcquisitionSetting acqSetting = GetAcquisitionSetting(SelectedEvaluation);

            var measureStatic1 = configContainer.GetBlock<MeasureStatic>(_ba_MeasureStatic1);
            var measureStatic2 = configContainer.GetBlock<MeasureStatic>(_ba_MeasureStatic2);

            // Both static measurements get the same cutoff frequencies, but each gets its own
            // feeder's Volt2SIFactor.
            acqSetting.SetMeasurement(measureStatic1.Measstatic, LowerCutoffFrequency, UpperCutoffFrequency, _feeder1.Volt2SIFactor);
            acqSetting.SetMeasurement(measureStatic2.Measstatic, LowerCutoffFrequency, UpperCutoffFrequency, _feeder2.Volt2SIFactor);

            // For DoubleCone2, the second static measurement is written with Invert = 1.
            if (SelectedEvaluation == _DoubleCone2)
            {
                measureStatic2.Measstatic.Invert = 1;
            }

            // Each side starts from its feeder's valid DC range. Outside tandem mode these limits
            // are written unchanged.
            float acqMin1 = (float)_feeder1.ValidDCRangeMin;
            float acqMin2 = (float)_feeder2.ValidDCRangeMin;
            float acqMax1 = (float)_feeder1.ValidDCRangeMax;
            float acqMax2 = (float)_feeder2.ValidDCRangeMax;

            // In tandem mode, eddy-current sensors get no lower DC limit and inductive or LVDT
            // sensors get no upper limit. ReadFromContainer applies the same widening, so both
            // sides check against matching values.
            if (IsTandemMeasuringActive)
            {
                if (typeof(AbstractEddyCurrentSensor).IsAssignableFrom(_feeder1.SelectedSensorType))
                {
                    acqMin1 = float.MinValue;
                }

                if (typeof(AbstractEddyCurrentSensor).IsAssignableFrom(_feeder2.SelectedSensorType))
                {
                    acqMin2 = float.MinValue;
                }

                if (_feeder1.SelectedSensorType == typeof(InductiveSensor) || _feeder1.SelectedSensorType == typeof(LVDTSensor))
                {
                    acqMax1 = float.MaxValue;
                }
                if (_feeder2.SelectedSensorType == typeof(InductiveSensor) || _feeder2.SelectedSensorType == typeof(LVDTSensor))
                {
                    acqMax2 = float.MaxValue;
                }
            }

            // The acquisition block of each static measurement receives its feeder's Source and
            // the limits decided above.
            acqSetting.SetAcquisition(measureStatic1.Acqstatic, _feeder1.Source, acqMin1, acqMax1);
            acqSetting.SetAcquisition(measureStatic2.Acqstatic, _feeder2.Source, acqMin2, acqMax2);

            var combStatic = configContainer.GetBlock<MeasureCombStatic>(_ba_MeasureCombStatic);

            var statusManager = configContainer.GetBlock<StatusManager>(_ba_statusManager);

            var dataLogReq1 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq1);
            var dataLogReq2 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq2);

            // The evaluation id, range and custom flag go into BasisInfo because the device blocks
            // do not hold them. ReadFromContainer reads them back from the same paths.
            basisInfo.SetValue(MeasurementEvaluationMetaPath, SelectedEvaluation.EvaluationId);
            // The stored begin and end are the values as entered, not the shifted range.
            // SelectedEvaluation.EvaluationId is written just before, so an evaluation must be
            // selected when writing.
            basisInfo.SetValue(MeasurementBeginMetaPath, MeasuringBegin);
            basisInfo.SetValue(MeasurementEndMetaPath, MeasuringEnd);
            basisInfo.SetValue(MeasurementCustomSettingsMetaPath, GetCustomSettings("^Measurement$"));

            // ReadFromContainer restores this only when the path exists.
            basisInfo.SetValue("PointIdCombined", PointId);
            basisInfo.SetValue(MeasurementCustomSettingsMetaPath, GetCustomSettings("^Measurement$"));

            // There are three speed modes. Without a tach the setting is time based. With a tach
            // but no custom settings only nominal speed is written. With both, the full
            // sub/over/tolerance band is written.
            if (SelectedKeySource.Value.Index == 0)
            {
                // The acquisition setting's BlockLen is passed to every speed-setting variant, so
                // a different evaluation can change the speed settings even with the same key.
                SpeedsettingsHelper.SetStaticSpeedsettingWithoutTach(measureStatic1.Measstatic.Speedsetting, (int)acqSetting.BlockLen);
                SpeedsettingsHelper.SetStaticSpeedsettingWithoutTach(measureStatic2.Measstatic.Speedsetting, (int)acqSetting.BlockLen);
            }
            else if (!GetCustomSettings("^Measurement$"))
            {
                // Both measurements get the same key and nominal speed. Subspeed, tolerance and
                // overspeed are not written in this branch.
                SpeedsettingsHelper.SetStaticSpeedsettingWithTach(measureStatic1.Measstatic.Speedsetting, SelectedKeySource.Value,
                                     NominalSpeed, (int)acqSetting.BlockLen);
                SpeedsettingsHelper.SetStaticSpeedsettingWithTach(measureStatic2.Measstatic.Speedsetting, SelectedKeySource.Value,
                                     NominalSpeed, (int)acqSetting.BlockLen);
            }
            else
            {
                SpeedsettingsHelper.SetStaticSpeedsettingWithTach(measureStatic1.Measstatic.Speedsetting, SelectedKeySource.Value,
                                     NominalSpeed, Subspeed, SpeedTolerance, OverSpeed, (int)acqSetting.BlockLen);
                SpeedsettingsHelper.SetStaticSpeedsettingWithTach(measureStatic2.Measstatic.Speedsetting, SelectedKeySource.Value,
                                     NominalSpeed, Subspeed, SpeedTolerance, OverSpeed, (int)acqSetting.BlockLen);
            }

            combStatic.Datasource1 = _ba_MeasureStaticValue1;
            combStatic.Datasource2 = _ba_MeasureStaticValue2;

            // The calculation type is derived from the selection. The angle switch below reads it
            // back from the block.
            combStatic.Calctype = CalctypeFromEvaluation();
            combStatic.Invert = MeasuringInvert;

            // The shift is stored negated, and ReadFromContainer negates it again. Example: a user
            // shift of 0.5 is written as -0.5.
            combStatic.Shift = (float)MeasuringShift * -1;

            basisInfo.SetValue("ShiftAffectsMeasuringRange", ShiftAffectsMeasuringRange);


            double angle2 = 0.0f;

            // Only DOUBLE_CONE_2 gets a second angle, equal to the first. Every other type writes
            // 0 for Angle2.
            switch (combStatic.Calctype)
            {
                case CalculationType.DOUBLE_CONE:
                    angle2 = RampAngle1;
                    break;
                case CalculationType.CONE1:
                    break;
                case CalculationType.CONE2:
                    break;
                case CalculationType.CONE3:
                    break;
                case CalculationType.TANDEM:
                    break;
                case CalculationType.ADD:
                    break;
                case CalculationType.SUB:
                    break;
            }


            // Angle1 is written for every calculation type, including those where the ramp angle
            // field is inactive.
            combStatic.Angle1 = (float)RampAngle1;
            combStatic.Angle2 = (float)angle2;

            // The device has two flags for one mode, and they are always written as opposites.
            combStatic.Automodeintersectionpoint = AutoModeIntersectionPoint;
            combStatic.Setintersectionpoint = !AutoModeIntersectionPoint;
            // The manual point is written whatever the auto flag says.
            combStatic.Manualintersectionpoint = (float)ManualIntersectionPoint;

            // The status-manager slots are fixed: 0 and 1 hold the per-channel not-OK masks, 2
            // their union, and 3 to 5 the same for delayed-only errors. An expectation of 0 means
            // the state is OK while no masked bit is set.
            statusManager.Internalstate[0].Expectationvalue = 0;
            statusManager.Internalstate[0].Internalstatusmask = (int)GetChannelNotOkMask(1);
            statusManager.Internalstate[1].Expectationvalue = 0;
            statusManager.Internalstate[1].Internalstatusmask = (int)GetChannelNotOkMask(2);
            statusManager.Internalstate[2].Expectationvalue = 0;
            statusManager.Internalstate[2].Internalstatusmask = (int)(GetChannelNotOkMask(1) | GetChannelNotOkMask(2));
            statusManager.Internalstate[3].Expectationvalue = 0;
            statusManager.Internalstate[3].Internalstatusmask = (int)GetChannelNOkDelayedOnlyMask(1);
            statusManager.Internalstate[4].Expectationvalue = 0;
            statusManager.Internalstate[4].Internalstatusmask = (int)GetChannelNOkDelayedOnlyMask(2);
            statusManager.Internalstate[5].Expectationvalue = 0;
            statusManager.Internalstate[5].Internalstatusmask = (int)(GetChannelNOkDelayedOnlyMask(1) | GetChannelNOkDelayedOnlyMask(2));

            // Each data log request points at the last object of its own static measurement.
            // ReadFromContainer checks the same two addresses.
            DataLogReqHelper.SetDataLogReq(dataLogReq1, new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, (byte)BlockAddress.INDEX_CHANNEL_1, (short)12));
            DataLogReqHelper.SetDataLogReq(dataLogReq2, new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, (byte)BlockAddress.INDEX_CHANNEL_2, (short)12));

            // The run-up/down model writes its part against the speed object of static measurement
            // 1.
            _runUpDownViewModel.WriteToContainer(configContainer, this, _ba_MeasureStatic1_Speed);

            WriteMetadataToContainer(configContainer, measureStatic1.Acqstatic, measureStatic2.Acqstatic);
        }

        /// <summary>
        /// This is the reverse of WriteToContainer. The evaluation is set first because
        /// IsTandemMeasuringActive and GetAcquisitionSetting depend on it further down.
        /// </summary>
        public void ReadFromContainer(AtgContainer configContainer)
        {
            // The bypass flags come from the status metadata, not from BasisInfo, and are restored
            // before anything else.
            var bson = WendyProfileModule.ProfileHelper.GetStatusMetaData(configContainer);

            // Bypass flags missing from older metadata default to true, which matches the field
            // defaults.
            BypassAffectsCok = bson.GetElementValueOrFallback<bool>(WendyBaseInterface.WidgetPaths.BypassCokHelper.GetBypassAffectsChannelOkBsonPath(1), true);
            BypassAffectsCok2 = bson.GetElementValueOrFallback<bool>(WendyBaseInterface.WidgetPaths.BypassCokHelper.GetBypassAffectsChannelOkBsonPath(2), true);

            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            var measureStatic1 = configContainer.GetBlock<MeasureStatic>(_ba_MeasureStatic1);
            var measureStatic2 = configContainer.GetBlock<MeasureStatic>(_ba_MeasureStatic2);

            var statusManager = configContainer.GetBlock<StatusManager>(_ba_statusManager);

            var dataLogReq1 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq1);
            var dataLogReq2 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq2);

            var combStatic = configContainer.GetBlock<MeasureCombStatic>(_ba_MeasureCombStatic);

            // The raw stored field is cast to CalculationType. Setting SelectedEvaluation here
            // also republishes the scalar sources before the range setters below push new limits
            // into them.
            SelectedEvaluation = EvaluationFromCalctype((CalculationType)combStatic._CalcType);

            MeasuringInvert = combStatic.Invert;

            // Only Angle1 is read back. The model has no property for Angle2.
            RampAngle1 = combStatic._Angle1;

            // This undoes the negation applied when the shift was written.
            MeasuringShift = combStatic._Shift * -1;
            AutoModeIntersectionPoint = combStatic.Automodeintersectionpoint;
            ManualIntersectionPoint = combStatic.Manualintersectionpoint;

            // A missing entry gives false. In older containers the shift then leaves the range
            // limits alone.
            ShiftAffectsMeasuringRange = basisInfo.GetValueOrFallback<bool>("ShiftAffectsMeasuringRange", false);

            // An older container without a stored combined point id keeps the current PointId.
            if (basisInfo.PathExist("PointIdCombined"))
            {
                PointId = basisInfo.GetValue<string>("PointIdCombined");
            }
            // Begin and end are set after the shift and its flag. Their setters therefore push the
            // final, possibly shifted range into all scalar sources.
            MeasuringBegin = basisInfo.GetValue<double>(MeasurementBeginMetaPath);
            MeasuringEnd = basisInfo.GetValue<double>(MeasurementEndMetaPath);

            // Unlike the shift flag, these values are read with GetValue and no fallback value.
            SetCustomSettings("^Measurement$", basisInfo.GetValue<bool>(MeasurementCustomSettingsMetaPath));

            // The setting used for the checks is the same one WriteToContainer would choose for
            // the restored selection.
            AbstractDistStatAcquisitionSetting acqSetting = GetAcquisitionSetting(SelectedEvaluation);

            // The Check calls compare the stored blocks with what these settings would produce.
            // They set no properties here.
            acqSetting.CheckMeasurement(measureStatic1.Measstatic, LowerCutoffFrequency, UpperCutoffFrequency, _feeder1.Volt2SIFactor);

            float acqMin1 = (float)_feeder1.ValidDCRangeMin;
            float acqMax1 = (float)_feeder1.ValidDCRangeMax;

            if (IsTandemMeasuringActive)
            {
                if (typeof(AbstractEddyCurrentSensor).IsAssignableFrom(_feeder1.SelectedSensorType))
                {
                    acqMin1 = float.MinValue;
                }

                if (_feeder1.SelectedSensorType == typeof(InductiveSensor) || _feeder1.SelectedSensorType == typeof(LVDTSensor))
                {
                    acqMax1 = float.MaxValue;
                }
            }

            acqSetting.CheckAcquisition(measureStatic1.Acqstatic, _feeder1.Source, acqMin1, acqMax1);

            acqSetting.CheckMeasurement(measureStatic2.Measstatic, LowerCutoffFrequency, UpperCutoffFrequency, _feeder2.Volt2SIFactor);

            float acqMin2 = (float)_feeder2.ValidDCRangeMin;
            float acqMax2 = (float)_feeder2.ValidDCRangeMax;

            if (IsTandemMeasuringActive)
            {

                if (typeof(AbstractEddyCurrentSensor).IsAssignableFrom(_feeder2.SelectedSensorType))
                {
                    acqMin2 = float.MinValue;
                }


                if (_feeder2.SelectedSensorType == typeof(InductiveSensor) || _feeder2.SelectedSensorType == typeof(LVDTSensor))
                {
                    acqMax2 = float.MaxValue;
                }
            }

            acqSetting.CheckAcquisition(measureStatic2.Acqstatic, _feeder2.Source, acqMin2, acqMax2);

            // The custom flag is re-read before the speed fields are decoded, since it decides
            // which speed check applies.
            SetCustomSettings("^Measurement$", basisInfo.GetValue<bool>("MeasurementCS"));

            // The key is matched to the stored tach selection by index and component. Static
            // measurement 1 is the reference for both channels. If nothing matches, the
            // time-based source (index 0) is used.
            SelectedKeySource = KeySources.Where(x =>
                x.Value.Index == measureStatic1.Measstatic.Speedsetting.Tachselect.Index &&
                x.Value.Component == measureStatic1.Measstatic.Speedsetting.Tachselect.Component)
                .Concat(KeySources.Where(x => x.Value.Index == 0))
                .FirstOrDefault();

            // Only speedsettings1 supplies property values. speedsettings2 is only checked against
            // what those values would produce.
            var speedsettings1 = measureStatic1.Measstatic.Speedsetting;
            var speedsettings2 = measureStatic2.Measstatic.Speedsetting;

            if (SelectedKeySource.Value.Index == 0)
            {
                SpeedsettingsHelper.CheckSpeedsettingWithoutTach(speedsettings1, (int)acqSetting.BlockLen);
                SpeedsettingsHelper.CheckSpeedsettingWithoutTach(speedsettings2, (int)acqSetting.BlockLen);
            }
            else
            {
                // The trigger modes store a speed band. Mode 0 is subspeed and mode 3 is
                // overspeed. Modes 1 and 2 are the lower and upper nominal edges, so nominal is
                // their midpoint and tolerance half their span. Example: 2950 and 3050 give
                // nominal 3000 and tolerance 50.
                Subspeed = speedsettings1.Speedstarttriggermode[0].Speedvalue;
                OverSpeed = speedsettings1.Speedstarttriggermode[3].Speedvalue;
                NominalSpeed = (speedsettings1.Speedstarttriggermode[2].Speedvalue +
                                speedsettings1.Speedstarttriggermode[1].Speedvalue) / 2;
                SpeedTolerance = (speedsettings1.Speedstarttriggermode[2].Speedvalue -
                                  speedsettings1.Speedstarttriggermode[1].Speedvalue) / 2;
                // Example: trigger source values 4 in mode 1 and 2 in mode 2 give stationary 4 and
                // instationary 2, which are also the reset defaults.
                RotationsPerCycleStationary =
                    (short)speedsettings1.Speedstarttriggermode[1].Triggersourcevalue;
                RotationsPerCycleInstationary =
                    (short)speedsettings1.Speedstarttriggermode[2].Triggersourcevalue;

                // Without custom settings the nominal-only check is used, matching the branch
                // WriteToContainer would take.
                if (!GetCustomSettings("^Measurement$"))
                {
                    SpeedsettingsHelper.CheckStaticSpeedsettingWithTach(speedsettings1, SelectedKeySource.Value, NominalSpeed, (int)acqSetting.BlockLen);
                    SpeedsettingsHelper.CheckStaticSpeedsettingWithTach(speedsettings2, SelectedKeySource.Value, NominalSpeed, (int)acqSetting.BlockLen);
                }
                else
                {
                    // Cutoff frequencies are read back only in custom mode. Otherwise the defaults
                    // stay in place.
                    LowerCutoffFrequency = measureStatic1.Measstatic.Bandwidthsettings.Cutofffrequencylow;
                    UpperCutoffFrequency = measureStatic1.Measstatic.Bandwidthsettings.Cutofffrequencyhigh;

                    SpeedsettingsHelper.CheckStaticSpeedsettingWithTach(speedsettings1, SelectedKeySource.Value, NominalSpeed, Subspeed, SpeedTolerance, OverSpeed, (int)acqSetting.BlockLen);
                    SpeedsettingsHelper.CheckStaticSpeedsettingWithTach(speedsettings2, SelectedKeySource.Value, NominalSpeed, Subspeed, SpeedTolerance, OverSpeed, (int)acqSetting.BlockLen);
                }
            }

            DataLogReqHelper.CheckDataLogReq(dataLogReq1, new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, (byte)BlockAddress.INDEX_CHANNEL_1, (short)12));
            DataLogReqHelper.CheckDataLogReq(dataLogReq2, new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, (byte)BlockAddress.INDEX_CHANNEL_2, (short)12));

            // The run-up/down model reads its own part. Its HasChanges stays separate and is
            // combined by the handlers set up in the constructor.
            _runUpDownViewModel.ReadFromContainer(configContainer, this, _ba_MeasureStatic1_Speed);

            // The loaded values become the new clean baseline, so reading does not mark the model
            // as changed.
            _changeDetector.SetOriginals();
        }
        #endregion

        #region StatusManager
        /// <summary>
        /// Every channel mask includes card-wide errors. Bypass and the general delayed error are
        /// added only when bypass affects that channel's OK. Any other channel number gets only the
        /// card-wide bits.
        /// </summary>
        public uint GetChannelNotOkMask(byte channelNo)
        {
            SystemStateConst stateConst = new SystemStateConst();

            uint mask = 0;

            mask |= stateConst.SW_ERR;
            mask |= stateConst.HW_ERR;
            mask |= stateConst.STATUS_NOT_OPERATIONAL;
            mask |= stateConst.TEMP_SHUTDOWN;

            // Example: channel 1 with BypassAffectsCok false gets the four card-wide bits plus its
            // four sensor and signal bits, without BYPASS or ERR_DELAYED. With it true, those two
            // bits are added.
            if ((channelNo == 1 && BypassAffectsCok) || (channelNo == 2 && BypassAffectsCok2))
            {
                mask |= stateConst.BYPASS;
                mask |= stateConst.ERR_DELAYED;
            }

            if (channelNo == 1)
            {
                mask |= stateConst.SENSOR_IDX1_NOK;
                mask |= stateConst.SENSOR_IDX1_NOK_DELAYED;
                mask |= stateConst.SIGNAL_DC_IDX1_NOK;
                mask |= stateConst.SIGNAL_DC_IDX1_NOK_DELAYED;
            }

            if (channelNo == 2)
            {
                mask |= stateConst.SENSOR_IDX2_NOK;
                mask |= stateConst.SENSOR_IDX2_NOK_DELAYED;
                mask |= stateConst.SIGNAL_DC_IDX2_NOK;
                mask |= stateConst.SIGNAL_DC_IDX2_NOK_DELAYED;
            }

            return mask;
        }

        /// <summary>
        /// This mask holds only delayed error bits, so it covers conditions reported after a delay.
        /// Unlike GetChannelNotOkMask, it ignores the bypass setting.
        /// </summary>
        public uint GetChannelNOkDelayedOnlyMask(int channelNo)
        {
            SystemStateConst stateConst = new SystemStateConst();

            uint mask = 0;
            // ERR_DELAYED is included for every channel number, including numbers other than 1 and
            // 2.
            mask |= stateConst.ERR_DELAYED;

            if (channelNo == 1)
            {
                mask |= stateConst.SENSOR_IDX1_NOK_DELAYED;
                mask |= stateConst.SIGNAL_DC_IDX1_NOK_DELAYED;
            }

            if (channelNo == 2)
            {
                mask |= stateConst.SENSOR_IDX2_NOK_DELAYED;
                mask |= stateConst.SIGNAL_DC_IDX2_NOK_DELAYED;
            }

            return mask;
        }
        #endregion

        #region IMeasurement
        public IConfigurableDevice EditorDeviceContext
        {
            get
            {
                return _editorDeviceContext;
            }
            set
            {
                _editorDeviceContext = value;
            }
        }

        #endregion

        #region CheckMethods
        /// <summary>
        /// Equal values also fail. Example: begin 2 with end 2 fails, while begin -2 with end 2
        /// passes. The message placeholders are filled end first, then begin.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckBeginEndDiffer()
        {
            if (MeasuringBegin >= MeasuringEnd)
            {
                string ufu1 = PropertyHelper.GetDisplayName<double>(() => MeasuringBegin, "CommonProfileModule");
                string ufu2 = PropertyHelper.GetDisplayName<double>(() => MeasuringEnd, "CommonProfileModule");

                CheckResult cr = new CheckResult();
                cr.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "CommonProfileModule"), ufu2, ufu1);
                cr.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => MeasuringBegin));
                cr.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => MeasuringEnd));
                return cr;
            }
            return null;
        }
        #endregion

        #region IBypassCOK
        /// <summary>
        /// Profile must be set before WriteToContainer, because WriteMetadataToContainer reads
        /// Profile.ConfigGroups. CheckKeySetting accepts null or any other profile type by treating
        /// both inputs as available.
        /// </summary>
        public AbstractConfigProfile Profile
        {
            get
            {
                return _profile;
            }
            set
            {
                _profile = value;
                // A combined profile's digital input changes re-raise SelectedKeySource, so
                // CheckKeySetting is evaluated again. These handlers are added on every assignment
                // and never removed.
                if (value is AbstractStatCombinedProfile)
                {
                    (value as AbstractStatCombinedProfile).DigitalInPins.Key1Fct.PropertyChanged +=
                        (o, s) => RaisePropertyChanged("SelectedKeySource");
                    (value as AbstractStatCombinedProfile).DigitalInPins.Key2Fct.PropertyChanged +=
                        (o, s) => RaisePropertyChanged("SelectedKeySource");
                }
            }
        }
        AbstractConfigProfile _profile;

        /// <summary>
        /// These flags decide whether BYPASS and ERR_DELAYED join a channel's not-OK mask. They
        /// also decide whether the protection flag sits inside that channel's widget or in the
        /// separate bypass widget.
        /// </summary>
        private bool _bypassAffectsCok = true;
        private bool _bypassAffectsCok2 = true;

        /// <summary>
        /// Setting this raises a notification but does not rebuild the not-OK data source made
        /// during Init. The status-manager masks and metadata pick it up on the next
        /// WriteToContainer.
        /// </summary>
        public bool BypassAffectsCok
        {
            get
            {
                return _bypassAffectsCok;
            }
            set
            {
                _bypassAffectsCok = value;
                RaisePropertyChanged();
            }
        }
        public bool BypassAffectsCok2
        {
            get
            {
                return _bypassAffectsCok2;
            }
            set
            {
                _bypassAffectsCok2 = value;
                RaisePropertyChanged();
            }
        }

        #endregion IBypassCOK

        #region ILog
        /// <summary>
        /// This is the logger for this type, used for the debug output of the sample frequencies.
        /// </summary>
        static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
    }
}
