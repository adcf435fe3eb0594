/*
 * Implements a two-channel combined vibration measurement view model. The unit of feeder 1 decides
 * which evaluations are offered, and the selected evaluation decides the frequency limits, scalar
 * sources and time windows that are written to, or checked against, the measurement, combined and
 * status blocks of an AtgContainer. The SelectedEvaluation setter is the hub that refreshes these
 * dependent lists, and MeasuringRange pushes its bounds into every scalar source. Derived classes
 * supply the acquisition setting, time windows, analysis view models and keys through abstract
 * members that already run inside this constructor. Change tracking merges a local detector with
 * the run-up/down and both analysis view models, and most cross checks report only while the
 * measurement group is customised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using DravaRia.AtgCommunication;
using BsonParser;
using PelraVia.GeneratedCode;
using PelraVia.DefaultDataDescriptions;
using CommonAdministrativeInterface;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using DixonBaseInterface;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using log4net;
using Prism.Mvvm;
using WendyMonitorModule;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using WendyProfilModule.Groups;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfile;
using CommonUIInterface.I18n;
using GenericUIModule.WidgetDescription;
using GenericUIModule;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using CommonProfileModule.Profile.RunUpDown;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;
using DixonProfileModule.Properties;
using SpeedsettingsHelper = WendyProfileModule.Common.SpeedsettingsHelper;

namespace DixonProfileModule.ProfileDixon.SMax
{
    /// <summary>
    /// Resource set for this class's own labels. The i18n registrations in Init and every
    /// cross-check message also use DixonProfileModule.
    /// </summary>
    [I18NAttribute("DixonProfileModule")]
    public abstract class AbstractSMaxMeasurementViewModel : BindableBase, IProfilePart, IMeasurementWithChannelSubparts, IScalarMeasurement, INominalSpeed,ISubOverSpeedMRangeMeasurement, ISubOverSpeedMeasurement, IMeasurementParent
    {
        /// <summary>
        /// Assigned in InitViewModels, where its PropertyChanged is wired to
        /// SubViewModel_PropertyChanged. Its config groups, HasChanges flag and container read and
        /// write are merged into this view model's, and the SelectedKeySource setter pushes
        /// KeyAvailable into it.
        /// </summary>
        public RunUpDownViewModel RunUpDownViewModel { get; set; }

        /// <summary>
        /// A single simulation manager shared by all 32 simulated scalar sources built in
        /// InitScalarSources. UpdateScalarSource selects sources in it, WriteToContainer points the
        /// selected ones at blocks, and WriteMetadataToContainer writes its metadata.
        /// </summary>
        private readonly SimulationModeManager simManager = new SimulationModeManager(true);
        /// <summary>
        /// MethodBase.GetCurrentMethod().DeclaringType is this abstract class here, so every
        /// derived view model logs under the base class name.
        /// </summary>
        private static readonly ILog Log =LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public SimulationModeManager SimManager { get { return simManager; } }

        public abstract string Name { get; }

        /// <summary>
        /// Init reads this during the base constructor for the i18n registrations, and
        /// WriteMetadataToContainer passes it to the simulation metadata. An override must
        /// therefore return a value that does not depend on derived constructor state.
        /// </summary>
        public abstract string MeasurementKey { get; }

        /// <summary>
        /// Called twice from InitViewModels, once per feeder with channel numbers 1 and 2, while
        /// the base constructor is still running.
        /// </summary>
        protected abstract DixonAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber);

        /// <summary>
        /// May return null for an evaluation the derived class does not map. UpdateFrequencyRanges
        /// and CheckTimeWindowSetting test for null, while WriteToContainer and ReadFromContainer
        /// call members on the result directly.
        /// </summary>
        protected abstract DixonAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation);

        #region constructor
        /// <summary>
        /// Construction order matters. The property setters called by Init already reach into
        /// RunUpDownViewModel and the analysis view models, so InitViewModels has to run first. The
        /// change detector is created last, so its originals are the defaults set here and not an
        /// empty state.
        /// </summary>
        public AbstractSMaxMeasurementViewModel(ISensorInputExt feeder1, ISensorInputExt feeder2)
        {
            // Both feeders must be non-null, because their events are subscribed at once and their
            // units and ranges are read throughout construction.
            _feeder1 = feeder1;
            _feeder2 = feeder2;
            // Only feeder 1 raises the range-and-unit event that rebuilds the evaluation and
            // scalar source lists, since its unit alone decides which evaluations exist.
            _feeder1.RangesAndCoChanged += Feeder1_RangesAndCoChanged;
            _feeder1.PropertyChanged += Feeder1_PropertyChanged;
            // Feeder 2 changes only reach the empty virtual handler below. A derived class must
            // override it to react to them.
            _feeder2.PropertyChanged += Feeder2_PropertyChanged;

            InitViewModels();
            // Init ends up calling the abstract members GetAcquisitionSetting and
            // GetAvailableTimeWindows through the SelectedEvaluation setter. Derived overrides
            // therefore run before the derived constructor body, so they must not depend on fields
            // that body assigns.
            Init();
            // Explicit first call so the evaluation list and scalar sources match the feeder unit
            // without waiting for the first change event.
            Feeder1_RangesAndCoChanged();

            // The speed defaults are derived from NominalSpeed (3000 from the field initialiser)
            // and the cutoff defaults from the limits set by the selected evaluation. Both must
            // exist before this call.
            ResetSpeedCustomSetting();
            // Must stay last. SetOriginals snapshots the current values, so anything assigned
            // after it would show up as a user change.
            InitChangeDetector();
        }

        protected virtual void Feeder1_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Names are compared through nameof on ISensorInput, so only the two AC range
            // properties are handled. Any other feeder 1 property change is ignored.
            switch (e.PropertyName)
            {
                case nameof(ISensorInput.ValidACRangeMin):
                case nameof(ISensorInput.ValidACRangeMax):
                    // Only the upper limit is re-published. MeasuringRange itself is not adjusted,
                    // so a stored range can exceed the new maximum until the validator flags it.
                    RaisePropertyChanged(nameof(MRangeMax));
                    break;
            }
        }

        protected virtual void Feeder2_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // nothing to do right now
        }

        /// <summary>
        /// Builds the run-up/down model first and then, per channel, the analysis view model and
        /// the subpart that wraps it. Each subpart receives the analysis view model of its own
        /// channel, so the order inside each channel matters.
        /// </summary>
        protected virtual void InitViewModels()
        {
            // The run-up/down model is bound to the combined channel returned by MeasureChannel.
            // Its speed data is written and read at the speed element of the channel 1 measurement
            // block.
            RunUpDownViewModel = new RunUpDownViewModel(1, MeasureChannel);
            RunUpDownViewModel.PropertyChanged += SubViewModel_PropertyChanged;

            // CreateAnalysisViewModel is abstract, so the derived override runs here before the
            // derived constructor body has assigned any of its own fields.
            AnalysisViewModel1 = CreateAnalysisViewModel(_feeder1, 1);
            AnalysisViewModel1.PropertyChanged += SubViewModel_PropertyChanged;
            // The subpart depends on the analysis view model created on the line before, which is
            // why the analysis view model is built first.
            Channel1Parts = CreateMeasurementSubpartViewModel(_feeder1, AnalysisViewModel1);

            AnalysisViewModel2 = CreateAnalysisViewModel(_feeder2, 2);
            AnalysisViewModel2.PropertyChanged += SubViewModel_PropertyChanged;
            Channel2Parts = CreateMeasurementSubpartViewModel(_feeder2, AnalysisViewModel2);
        }

        /// <summary>
        /// Virtual, so a derived class can supply its own subpart type. The default passes the
        /// feeder, the channel's analysis view model and this view model as parent.
        /// </summary>
        protected virtual MeasurementSubpartViewModel CreateMeasurementSubpartViewModel(ISensorInputExt inputFeeder, DixonAnalysisViewModel analysisVM)
        {
            return new MeasurementSubpartViewModel(inputFeeder, analysisVM, this);
        }

        protected virtual void SubViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(HasChanges))
            {
                // All sub view models and the local detector are combined, so one clean child
                // cannot hide another's changes.
                var hasChanges = AnalysisViewModel1.HasChanges || AnalysisViewModel2.HasChanges || RunUpDownViewModel.HasChanges;
                // Relies on _changeDetector, which exists only after InitChangeDetector has run at
                // the end of the constructor.
                HasChanges = hasChanges || _changeDetector.HasChanges;

            }
        }

        protected void Init()
        {
            // Requires ServiceLocator.Current to be set up before any view model is constructed.
            var i18NManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // DisplayName and MeasurementDisplayName are both registered with the i18n manager to
            // be filled from the MeasurementKey entry of the DixonProfileModule resources.
            i18NManager.RegisterPropertyUpdate<AbstractSMaxMeasurementViewModel>(this,
                "DixonProfileModule", MeasurementKey, x => x.DisplayName);
            i18NManager.RegisterPropertyUpdate<AbstractSMaxMeasurementViewModel>(this,
                "DixonProfileModule", MeasurementKey, x => x.MeasurementDisplayName);

            // The order of these steps matters. Block addresses come first, because key sources
            // use the tach addresses. Evaluations come before scalar sources, because both take
            // feeder 1's unit. InitKeySources sets SelectedKeySource, which needs
            // RunUpDownViewModel to exist already.
            InitBlockAddress();
            InitEvaluations();
            InitKeySources();
            InitMeasurementSources();
            InitScalarSources();

            // Fills AvailableEvaluations from feeder 1's unit and, since no evaluation is selected
            // yet, selects the first one offered.
            UpdateAvailableEvaluations();
            // Starts at the full available range. The setter also pushes the range into every
            // scalar source.
            MeasuringRange = MRangeMax;
        }

        #endregion

        #region private event methods
        /// <summary>
        /// Handles the feeder 1 event and the explicit constructor call. When
        /// UpdateAvailableEvaluations keeps an existing selection, the setter does not run, so only
        /// the UpdateScalarSource call here applies a changed feeder unit to the acceleration
        /// sources.
        /// </summary>
        private void Feeder1_RangesAndCoChanged()
        {
            UpdateAvailableEvaluations();
            UpdateScalarSource();
        }
        #endregion

        #region Messurement Notifications

        /// <summary>
        /// Null until UpdateMeasurementNotOkBlockDataSource runs. WriteToContainer calls that first
        /// on every write.
        /// </summary>
        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            get { return _measurementNotOkBlockDataSource; }
        }

        /// <summary>
        /// The four measurement addresses point into the block that shares its first two values
        /// with _ba_statusManager. They are assigned in InitMeasurementSources during Init.
        /// </summary>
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
        /// No additional ok source exists for this measurement, so consumers always get null.
        /// </summary>
        public BlockAddress AdditionalMeasurementOkSource
        {
            get { return null; }
        }

        /// <summary>
        /// The ChannelOk objects come from field initialisers that set GlobalCardWarning.
        /// InitMeasurementSources then fills their ok and not-ok addresses.
        /// </summary>
        public IChannelOk Channel1Ok
        {
            get { return _channel1Ok; }
        }

        public IChannelOk Channel2Ok
        {
            get { return _channel2Ok; }
        }
        #endregion

        #region IProfilePart
        /// <summary>
        /// Filled through the i18n registration in Init. The setter raises PropertyChanged without
        /// comparing the old value with the new one.
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                RaisePropertyChanged(nameof(DisplayName));
            }
        }

        /// <summary>
        /// GUI root of the combined channel. WriteMetadataToContainer writes its Name, PointId and
        /// TimeDataWidgets entries under the same literal prefix.
        /// </summary>
        public string MetaDataGuiPath
        {
            get
            {
                return "GUI.Channels.Combined";
            }
        }

        /// <summary>
        /// Data root of the combined channel. WriteMetadataToContainer writes the combined value,
        /// ranges, ChannelOK, rotation entries and the evaluation code under it.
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
                // Built once on first access and cached afterwards. The sub view models have to
                // exist by then, because their groups are appended.
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }
        #endregion

        #region attributes and method for base configuration
        /// <summary>
        /// Virtual, so a derived class can add groups. The default puts the measurement group
        /// first, followed by the run-up/down groups and then the channel 1 and channel 2 analysis
        /// groups.
        /// </summary>
        protected virtual IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            // The first pattern matches the properties in Group("Measurement") and the second
            // those in Group("Measurement_O"). The same ^Measurement$ string is the key for
            // ResetCustomSetting and GetCustomSettings.
            var configGroups = new List<ProfileConfigGroup>
            {
                new WendyDavConfigGroup(
                    this,
                    "^Measurement$",
                    "^Measurement_O$",
                    "DixonProfileModule",
                    "lblMeasurement",
                    OverviewColumn.Processing,
                    MeasureChannel,
                    GroupType.Measuring)
            };

            configGroups.AddRange(RunUpDownViewModel.ConfigGroups);
            configGroups.AddRange(AnalysisViewModel1.ConfigGroups);
            configGroups.AddRange(AnalysisViewModel2.ConfigGroups);

            return configGroups;
        }

        /// <summary>
        /// Always the combined channel. It is passed to the run-up/down model and to the
        /// measurement config group.
        /// </summary>
        public ChannelEnum MeasureChannel { get { return ChannelEnum.ChannelComb; } }

        /// <summary>
        /// Fixed addresses shared by write, read and metadata. The value and speed addresses of a
        /// channel differ from that channel's measurement block address only in the last argument:
        /// 2 for the value, 1 for the speed.
        /// </summary>
        protected void InitBlockAddress()
        {
            _ba_BasisInfo = new BlockAddress(10, 0x01, 0);
            _ba_NoTach = new BlockAddress(0x00, 0, 0);
            // CheckKeySetting compares SelectedKeySource.Value with these two instances to find
            // the digital input that the chosen key needs.
            _ba_Tach1 = new BlockAddress(16, 1, 0);
            _ba_Tach2 = new BlockAddress(16, 2, 0);
            // The same first two values as every measurement and channel status address set in
            // InitMeasurementSources. WriteToContainer fills internal states 0 to 5 of this block.
            _ba_statusManager = new BlockAddress(4, 1, 0);
            // Every channel-state, card-health and bypass data source in the metadata reads the
            // system status word from this block.
            _ba_SystemState = new BlockAddress(25, 1, 0);
            _ba_MeasureVibDyn1 = new BlockAddress(3, 1, 0);
            _ba_MeasureVibDyn2 = new BlockAddress(3, 2, 0);
            // Combined block. WriteToContainer points its two data sources at the channel value
            // elements and binds the combined simulated sources to it.
            _ba_MeasureVibDynComb = new BlockAddress(19, 1, 0);
            _ba_MeasureVibDyn1_Value = new BlockAddress(3, 1, 2);
            _ba_MeasureVibDyn1_Speed = new BlockAddress(3, 1, 1);
            _ba_MeasureVibDyn2_Value = new BlockAddress(3, 2, 2);
        }
        #endregion

        #region PointId
        /// <summary>
        /// The combined point id is written to BasisInfo under PointIdCombined and into the
        /// combined GUI and data metadata. Each channel uses its feeder's own point id instead.
        /// </summary>
        [Important(true)]
        [DisplayName("lblPointId")]
        [Description("ttPointId")]
        [Group("Measurement")]
        [Order(11)]
        [Cardinality(64, "ascii")]
        public string PointId
        {
            get { return _pointId; }
            set
            {
                _pointId = value;
                RaisePropertyChanged(nameof(PointId));
            }
        }
        #endregion

        #region KeySource

        /// <summary>
        /// One entry each for key 1, key 2 and time. They are built from the address instances of
        /// InitBlockAddress, which the reference comparisons elsewhere depend on.
        /// </summary>
        protected void InitKeySources()
        {
            _keySources = new List<KeySource>
            {
                new KeySource("lblKey1", _ba_Tach1),
                new KeySource("lblKey2", _ba_Tach2),
                new KeySource("lblTime", _ba_NoTach),
            };
            // The list always has three entries, so this selects key 1, the first one, as the
            // default for a new view model.
            SelectedKeySource = KeySources.FirstOrDefault();
        }

        /// <summary>
        /// Fixed list from InitKeySources. ReadFromContainer looks the stored tach selection up in
        /// it by Index and Component.
        /// </summary>
        public IEnumerable<KeySource> KeySources
        {
            get { return _keySources; }
        }

        [DisplayName("lblTacho")]
        [Description("ttTacho")]
        [Group("Measurement")]
        [Order(40)]
        [Selection("KeySources", "DisplayName")]
        public KeySource SelectedKeySource
        {
            get { return _selectedKeySource; }
            set
            {
                _selectedKeySource = value;
                RaisePropertyChanged(nameof(SelectedKeySource));
                // An index of 0 is the time entry. Null, a null address or index 0 all disable
                // speed use, which hides the speed fields and tells the run-up/down view model
                // there is no key.
                if (SelectedKeySource == null || SelectedKeySource.Value == null || SelectedKeySource.Value.Index == 0)
                {
                    UseSpeed = false;
                }
                else
                {
                    UseSpeed = true;
                }
                // RunUpDownViewModel has to exist before the first assignment, which is why
                // InitViewModels runs before Init.
                RunUpDownViewModel.KeyAvailable = UseSpeed;
            }
        }

        /// <summary>
        /// Only the SelectedKeySource setter writes it. Several speed fields name it in their
        /// Visible attribute.
        /// </summary>
        public bool UseSpeed
        {
            get => _useSpeed;
            protected set
            {
                _useSpeed = value;
                RaisePropertyChanged(nameof(UseSpeed));
            }
        }
        #endregion

        #region NominalSpeed
        /// <summary>
        /// The validator allows 1 to 65000 rpm. The setter only stores the value, so SubSpeed,
        /// OverSpeed and SpeedTolerance keep their values until ResetSpeedCustomSetting runs.
        /// GetRangeMax_SubSpeed and the speed cross checks read the new value at once.
        /// </summary>
        [Important(true)]
        [DisplayName("lblNominalSpeed")]
        [Description("ttNominalSpeed")]
        [RangeValidator(Min = "1", Max = "65000")]
        [Unit("unit_rotations_per_minute", "false")]
        [Group("Measurement")]
        [Order(50)]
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
        #endregion

        #region MeasuringRange
        /// <summary>
        /// Returned as a string because the Active attribute conditions refer to it by name.
        /// </summary>
        public string asMeasurement()
        {
            // Every Measurement_O field names this method in its Active attribute, so those fields
            // are active only while the measurement group is customised.
            if (GetCustomSettings("^Measurement$"))
            {
                return "true";
            }
            else
            {
                return "false";
            }
        }

        [Important(true)]
        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [Group("Measurement")]
        [Order(21)]
        [Visible("false")]
        public string Evaluation
        {
            // Hidden, but it provides the evaluation name as text for the important-fields
            // overview. It is empty when nothing is selected.
            get { return _selectedEvaluation == null ? "" : _selectedEvaluation.DisplayName; }
        }

        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [Group("Measurement")]
        [Order(20)]
        [Selection("AvailableEvaluations", "DisplayName")]
        public Evaluation SelectedEvaluation
        {
            get { return _selectedEvaluation; }
            set
            {
                // The field is stored before the updates, because all three read
                // SelectedEvaluation back through the property.
                _selectedEvaluation = value;
                // Changing the evaluation refreshes the frequency limits, the scalar source list
                // and the time window list, in that order. The current cutoff values are not
                // clamped to the new limits.
                UpdateFrequencyRanges(SelectedEvaluation);
                UpdateScalarSource();
                UpdateTimeWindow();

                // Raised last, after the frequency limits, scalar sources and time window list
                // have already been replaced.
                RaisePropertyChanged(nameof(SelectedEvaluation));
            }
        }

        private void UpdateFrequencyRanges(Evaluation sEvaluation)
        {
            // Without an acquisition setting for the evaluation, the previous limits stay in
            // place.
            var setting = GetAcquisitionSetting(sEvaluation);
            if (setting != null)
            {
                // Only the limits change here. UpperCutoffFrequency and LowerCutoffFrequency take
                // these limits as their values only in ResetSpeedCustomSetting.
                CutoffFreqMax = setting.MeasureFreqRangeMax;
                CutoffFreqMin = setting.MeasureFreqRangeMin;
                // Published for bindings. No other member of this class reads it.
                AcqUpperCutOffFrequencyAC = setting.UpperCutOffFrequencyAC;
            }
        }

        /// <summary>
        /// Lower bound for both cutoff validators, taken from MeasureFreqRangeMin of the current
        /// acquisition setting.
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

        /// <summary>
        /// Upper bound for both cutoff validators, and the value ResetSpeedCustomSetting gives
        /// UpperCutoffFrequency.
        /// </summary>
        public float CutoffFreqMax
        {
            get { return _cutoffFreqMax; }
            set
            {
                _cutoffFreqMax = value;
                RaisePropertyChanged(nameof(CutoffFreqMax));
            }
        }

        public float AcqUpperCutOffFrequencyAC
        {
            get => _acqUpperCutOffFrequencyAC;
            protected set
            {
                _acqUpperCutOffFrequencyAC = value;
                RaisePropertyChanged(nameof(AcqUpperCutOffFrequencyAC));
            }
        }

        public string MeasuringRangeUnit
        {
            get
            {
                // Empty unit while no evaluation is selected.
                if (SelectedEvaluation != null)
                {
                    return SelectedEvaluation.Unit_id;
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Lower validator bound for MeasuringRange. It is always 0 unless a derived class
        /// overrides it.
        /// </summary>
        public virtual double MRangeMin
        {
            get { return 0; }
        }

        /// <summary>
        /// The default ignores the channel and returns feeder 1's factor. A derived class can
        /// return feeder 2's factor for Channel2. With the default, the Math.Min over both channels
        /// compares feeder 1's factor with itself.
        /// </summary>
        protected virtual double GetVolt2SiFactorByChannel(ChannelEnum channel) => _feeder1.Volt2SIFactor;

        /// <summary>
        /// Public per-channel variant. The channel defaults to Channel1, and integration and unit
        /// factor are supplied by the caller instead of derived from the selected evaluation.
        /// </summary>
        public double GetValuePeakPeak(bool integrate, double integrationUnitFactor, ChannelEnum channel = ChannelEnum.Channel1)
        {
            var volt2SiFactor = GetVolt2SiFactorByChannel(channel);
            return GetValuePeakPeak(integrate, integrationUnitFactor, volt2SiFactor);
        }

        /// <summary>
        /// Full peak-to-peak input span in SI units, capped by a corner value. Example without
        /// integration: ValidACRange -10 to 10 with factor 1 gives 20, the corner is 25 * 1 = 25,
        /// so the result is 20.
        /// </summary>
        private double GetValuePeakPeak(bool integrate, double integrationUnitFactor, double volt2SiFactor)
        {
            // The span uses the factor passed in, while the corner value below always uses feeder
            // 1's factor, whichever channel was asked for.
            double rangePeakPeak = Math.Abs(_feeder1.ValidACRangeMax - _feeder1.ValidACRangeMin) * volt2SiFactor;

            // 20Hz highpass is 25Hz canonical due to 20% attenuation at the highpass frequency
            double cornerFreq = 25 * _feeder1.Volt2SIFactor;

            if (integrate)
            {
                // With integration the span is scaled by the unit factor, 1000 and
                // IntegrationFactor, and the corner is scaled by the unit factor. For 20 at 9.81
                // that gives 20 * 9.81 * 1000 / 187.49 ≈ 1046.5 against a corner of 245.25, so
                // 245.25 is returned.
                rangePeakPeak = rangePeakPeak * integrationUnitFactor * 1000 / IntegrationFactor;
                cornerFreq *= integrationUnitFactor;
            }
            rangePeakPeak = Math.Min(rangePeakPeak, cornerFreq);
            return rangePeakPeak;
        }

        private double GetValuePeakPeak()
        {
            // The smaller factor of the two channels is used, so the resulting range fits the
            // channel with the narrower span.
            var volt2SiFactor1 = GetVolt2SiFactorByChannel(ChannelEnum.Channel1);
            var volt2SiFactor2 = GetVolt2SiFactorByChannel(ChannelEnum.Channel2);
            var volt2SiFactor = Math.Min(volt2SiFactor1, volt2SiFactor2);
            // Both helpers read feeder 1's unit and the current SelectedEvaluation, so MRangeMax
            // changes when either of them changes.
            var integrate = NeedsIntegration();
            var integrationUnitFactor = IntegrationUnitFactor();

            return GetValuePeakPeak(integrate, integrationUnitFactor, volt2SiFactor);
        }

        /// <summary>
        /// Not cached. Each read recomputes it from the feeder ranges, the factors and the selected
        /// evaluation, and the MeasuringRange validator reads it as its upper bound.
        /// </summary>
        public virtual double MRangeMax
        {
            get
            {
                double rangePeakPeak = GetValuePeakPeak();

                // Zero-to-peak evaluations get half of the peak-to-peak span. In the integrated
                // example, 245.25 / 2 = 122.625 after rounding to three decimals.
                if (SelectedEvaluation == _acceleration0P ||
                    SelectedEvaluation == _displacement0P ||
                    SelectedEvaluation == _velocity0P ||
                    SelectedEvaluation == _voltageInput0P)
                    //Velocity, Displacemet and Acceleration have a step of two between Min and Max
                    rangePeakPeak /= 2;

                return Math.Round(rangePeakPeak, 3);
            }
        }

        [DisplayName("lblMeasuringRange")]
        [Description("ttMeasuringRange")]
        [Group("Measurement")]
        [Order(30)]
        [Unit("!MeasuringRangeUnit", "false")]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        public double MeasuringRange
        {
            get { return _measuringRange; }
            set
            {
                _measuringRange = value;
                RaisePropertyChanged(nameof(MeasuringRange));
                // Pushes 0 to the new value into every scalar source, not only those in the
                // current list, so a later evaluation change finds its sources already ranged.
                UpdateMeasuringRange(0, value);
            }
        }
        #endregion

        #region SubOverSpeed
        /// <summary>
        /// The validator accepts 1 up to GetRangeMax_SubSpeed. CheckSubspeedSetting repeats the
        /// nominal-minus-tolerance rule as a cross check, but only while a tacho key is selected
        /// and the group is customised.
        /// </summary>
        [DisplayName("lblSubSpeed")]
        [Description("ttSubSpeed")]
        [Group("Measurement_O")]
        [Order(100)]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
        [Unit("unit_rotations_per_minute", "false")]        
        [RangeValidator(Min = "1", Max = "!GetRangeMax_SubSpeed")]
        [DecimalPlaces("0")]
        public double SubSpeed
        {
            get { return _subspeed; }
            set
            {
                _subspeed = value;
                RaisePropertyChanged(nameof(SubSpeed));
            }
        }

        private double GetRangeMax_SubSpeed
        {
            // The SubSpeed limit is nominal minus tolerance, at least 1 and at most 65535. With
            // 3000 and 50 that is 2950.
            get { return Math.Min(65535, (_nominalSpeed - speedTolerance) < 1 ? 1 : (_nominalSpeed - speedTolerance)); }
        }

        /// <summary>
        /// The validator only checks 1 to 65535. The rule that OverSpeed must reach nominal plus
        /// tolerance is enforced in CheckOverSpeedSetting.
        /// </summary>
        [DisplayName("lblOverSpeed")]
        [Description("ttOverSpeed")]
        [Group("Measurement_O")]
        [Order(110)]
        [Active("!asMeasurement")]
        [Unit("unit_rotations_per_minute", "false")]
        [Visible("!UseSpeed")]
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
        /// The lower bound of 0 allows a zero tolerance. With zero, CheckOverSpeedSetting only
        /// requires OverSpeed to be at least NominalSpeed.
        /// </summary>
        [DisplayName("lblSpeedTolerance")]
        [Description("ttSpeedTolerance")]
        [Group("Measurement_O")]
        [Order(120)]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
        [Unit("unit_rotations_per_minute", "false")]
        [RangeValidator(Min = "0", Max = "!GetRangeMax_DeltaSpeed")]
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
        /// The tolerance limit is the smaller distance of nominal to OverSpeed or to SubSpeed, kept
        /// within 1 to 65535. With sub 250, nominal 3000 and over 3500 this returns "500".
        /// </summary>
        private string GetRangeMax_DeltaSpeed()
        {
            // Ties take the else branch. With sub 2500, nominal 3000 and over 3500 both gaps are
            // 500, so the SubSpeed gap is used and the result is again "500".
            if (_overSpeed - _nominalSpeed < _nominalSpeed - _subspeed)
            {
                // Math.Max keeps the bound at 1 even when OverSpeed is below nominal. For nominal
                // 3000 and over 2900 the raw gap of -100 becomes "1".
                return Math.Min(65535, Math.Max(1, (_overSpeed - _nominalSpeed))).ToString();
            }
            else
            {
                return Math.Min(65535, Math.Max(1, (_nominalSpeed - _subspeed))).ToString();
            }
        }

        /// <summary>
        /// The validator allows 1 to 128. The default of 4 comes from the field initialiser and
        /// from ResetSpeedCustomSetting, and ReadFromContainer takes the value from the stationary
        /// nominal-speed trigger entry.
        /// </summary>
        [DisplayName("lblRotationsPerCycleStationary")]
        [Description("ttRotationsPerCycleStationary")]
        [RangeValidator(Min = "1", Max = "128" )]
        [Group("Measurement_O")]
        [Order(130)]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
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
        /// The same range as the stationary value, with a default of 2. ReadFromContainer takes it
        /// from the instationary nominal-speed trigger entry.
        /// </summary>
        [DisplayName("lblRotationsPerCycleInstationar")]
        [Description("ttRotationsPerCycleInstationar")]
        [RangeValidator(Min = "1", Max = "128")]
        [Group("Measurement_O")]
        [Order(140)]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
        public short RotationsPerCycleInstationary
        {
            get { return rotationsPerCycleInstationary; }
            set
            {
                rotationsPerCycleInstationary = value;
                RaisePropertyChanged(nameof(RotationsPerCycleInstationary));
            }
        }
        #endregion

        #region Measuring Frequency Range
        
         /// <summary>
         /// The validator bounds are CutoffFreqMin and CutoffFreqMax of the current evaluation. The
         /// rule that upper must exceed lower is checked separately by CheckCutoffFrequencySetting.
         /// </summary>
         [DisplayName("lblUpperCutoffFrequency")]
         [Description("ttUpperCutoffFrequency")]
         [RangeValidator(Min = "!CutoffFreqMin", Max = "!CutoffFreqMax")]
         [Group("Measurement_O")]
         [Order(150)]
         [Active("!asMeasurement")]
         [Unit("unit_hertz", "false")]
         public double UpperCutoffFrequency
         {
             get { return _upperCutoffFrequency; }
             set
             {
                 _upperCutoffFrequency = value;
                 RaisePropertyChanged(nameof(UpperCutoffFrequency));
                 // Both channels share one band maximum, so the analysis view models must exist
                 // before this setter runs.
                 AnalysisViewModel1.BandRangeRangeMax = value;
                 AnalysisViewModel2.BandRangeRangeMax = value;
             }
         }

         /// <summary>
         /// Unlike the upper cutoff, this value is not copied into the analyses unconditionally.
         /// Each analysis decides through UpdateBandMinRangeFrequency whether it uses it.
         /// </summary>
         [DisplayName("lblLowerCutoffFrequency")]
         [Description("ttLowerCutoffFrequency")]
         [RangeValidator(Min = "!CutoffFreqMin", Max = "!CutoffFreqMax")]
         [Group("Measurement_O")]
         [Order(160)]
         [Active("!asMeasurement")]
         [Unit("unit_hertz", "false")]
         public double LowerCutoffFrequency
         {
             get { return _lowerCutoffFrequency; }
             set
             {
                 _lowerCutoffFrequency = value;
                 RaisePropertyChanged(nameof(LowerCutoffFrequency));
                 UpdateBandMinRangeFrequency(AnalysisViewModel1);
                 UpdateBandMinRangeFrequency(AnalysisViewModel2);
             }
         }
         #endregion

        /// <summary>
        /// Within this class it is called only from the LowerCutoffFrequency setter, so toggling
        /// BandAnalysisIntegrationEnabled alone does not update the band minimum here.
        /// </summary>
        public void UpdateBandMinRangeFrequency(AbstractAnalysisViewModel analysis)
        {
            // With band integration enabled, the band minimum is fixed at 1 Hz for low-frequency
            // measurements and 25 Hz otherwise. Without it, the band minimum follows
            // LowerCutoffFrequency.
            if (analysis.BandAnalysisIntegrationEnabled)
                analysis.BandRangeRangeMin = IsLowFrequencyMeasurement ? 1 : 25;
            else // high pass cutoff frequency shouldn't be larger than the measurement's lower cutoff frequency
                analysis.BandRangeRangeMin = LowerCutoffFrequency;
        }

        /// <summary>
        /// Decides between the 1 Hz and the 25 Hz band minimum in UpdateBandMinRangeFrequency.
        /// </summary>
        public abstract bool IsLowFrequencyMeasurement { get; }

        #region TimeWindow 

        /// <summary>
        /// Shown only while IsTimeModeSelected is true. The value can be null after
        /// UpdateTimeWindow drops a window that the new list no longer offers.
        /// </summary>
        [DisplayName("lblTimeWindow")]
        [Description("lblTimeWindow")]
        [Group("Measurement_O")]
        [Order(170)]
        [Active("!asMeasurement")]
        [Visible("!IsTimeModeSelected")]
        [Selection("AvailableTimeWindows", "DisplayName")]
        public TimeWindow SelectedTimeWindow
        {
            get { return _selectedTimeWindow; }
            set
            {
                _selectedTimeWindow = value;
                RaisePropertyChanged(nameof(SelectedTimeWindow));
            }
        }

        /// <summary>
        /// Replaced only by UpdateTimeWindow, with the list the derived class returns for the
        /// current evaluation.
        /// </summary>
        public IEnumerable<TimeWindow> AvailableTimeWindows
        {
            get => _availableTimeWindows;
            protected set
            {
                _availableTimeWindows = value;
                RaisePropertyChanged(nameof(AvailableTimeWindows));
            }
        }

        /// <summary>
        /// Picks the entry with the largest TimeInMs. For example, with windows of 100, 200, 500,
        /// 1000, 2000 and 5000 ms, the 5000 ms window is returned.
        /// </summary>
        public TimeWindow GetDefaultTimeWindow()
        {

            int maxTime = AvailableTimeWindows.Max(x => x.TimeInMs);
            return AvailableTimeWindows.Single(x => x.TimeInMs == maxTime);
        }

        private void UpdateTimeWindow()
        {
            // The previous selection is kept if the new list still contains it. Otherwise it is
            // cleared instead of being replaced by a default.
            var oldSelectedTimeWindow = SelectedTimeWindow;
            // The derived list is requested for the evaluation that the setter has just stored.
            AvailableTimeWindows = GetAvailableTimeWindows();

            // On the first call from the constructor, SelectedTimeWindow is still null, so the
            // selection stays null here, and ResetSpeedCustomSetting in the constructor assigns
            // the largest window afterwards. In SmaxAbvLfMeasurementViewModel, switching from
            // velocity to acceleration drops a selected TenThousandMs window, because the
            // acceleration list does not offer it.
            if (AvailableTimeWindows.Contains(oldSelectedTimeWindow))
            {
                SelectedTimeWindow = oldSelectedTimeWindow;
                return;
            }

            SelectedTimeWindow = null;
        }

        protected abstract IEnumerable<TimeWindow> GetAvailableTimeWindows();

        #endregion

        #region CrossCheck
        public bool IsTimeModeSelected
        {
            get
            {
                // Reference comparison. It holds because the time KeySource was built with this
                // same _ba_NoTach instance and only entries from KeySources are assigned.
                if (SelectedKeySource.Value == _ba_NoTach) // element Time = 0x00 0x00 0x00
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns null when nothing is wrong or when the measurement group is not customised. Only
        /// one result is produced, and a missing window is reported as an error before any warning
        /// is considered.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckTimeWindowSetting()
        {
            CheckResult checkResult = null;
            if (GetCustomSettings("^Measurement$"))
            {
                if (IsTimeModeSelected)
                {
                    // No window selected in time mode is an error. UpdateTimeWindow sets null when
                    // the previous window is no longer offered.
                    if (SelectedTimeWindow == null)
                    {
                        // The localized display name of the property is inserted into the message,
                        // so the text names the field the user must change.
                        var selectedTimeWindowName = PropertyHelper.GetDisplayName(() => SelectedTimeWindow, "DixonProfileModule");
                        checkResult = new CheckResult
                        {
                            Level = CheckLevel.Error,
                            Message = string.Format(PropertyHelper.GetLocalizedString(nameof(Resources.lblSelectNewValue), "DixonProfileModule"), selectedTimeWindowName),
                        };
                        checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedTimeWindow));
                    }
                    else
                    {
                        var acquisitionSetting = GetAcquisitionSetting(SelectedEvaluation);
                        // The effective lower cutoff is the larger of the DC removal cutoff of the
                        // acquisition setting and the user lower cutoff. Only the user value is
                        // used when no setting exists.
                        var effectiveCutoffFrequencyDcRemove = acquisitionSetting != null ? Math.Max(acquisitionSetting.GetCutoffFrequencyDcRemoval(), LowerCutoffFrequency) : LowerCutoffFrequency;
                        // TimeInMs times cutoff in Hz, divided by 1000, is the number of cutoff
                        // periods inside the window. At least one period is wanted. A 1000 ms
                        // window at 5 Hz gives 5000, which passes. A 100 ms window at 5 Hz gives
                        // 500, which warns.
                        var effectiveRotFreqInHz = SelectedTimeWindow.TimeInMs * effectiveCutoffFrequencyDcRemove; // timeInMs = 1 / cutoffFreqInHz => timeInMs * cutoffFreqInHz = 1 => rotFreqInHz * cutoffFreqInHz > 1
                        if (effectiveRotFreqInHz < 1000)
                        {
                            var lowerCutoffFrequencyName = PropertyHelper.GetDisplayName(() => LowerCutoffFrequency, "DixonProfileModule");
                            checkResult = new CheckResult
                            {
                                Level = CheckLevel.Warn,
                                Message = string.Format(PropertyHelper.GetLocalizedString(nameof(Resources.lblNotRecommendedTimeWindow), "DixonProfileModule"), lowerCutoffFrequencyName)
                            };
                            checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => LowerCutoffFrequency));
                            checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedTimeWindow));
                        }
                    }
                }
            }
            return checkResult;
        }

        /// <summary>
        /// The level is left at the CheckResult default, unlike the explicit Error and Warn levels
        /// set in CheckTimeWindowSetting.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckCutoffFrequencySetting()
        {
            CheckResult checkResult = null;
            if (GetCustomSettings("^Measurement$"))
            {
                // Equal cutoffs are rejected as well, because the band must have a positive width.
                if (UpperCutoffFrequency <= LowerCutoffFrequency)
                {
                    var upperCutoffFrequencyName = PropertyHelper.GetDisplayName(() => UpperCutoffFrequency, "DixonProfileModule");
                    var lowerCutoffFrequencyName = PropertyHelper.GetDisplayName(() => LowerCutoffFrequency, "DixonProfileModule");
                    checkResult = new CheckResult
                    {
                        Message = string.Format(PropertyHelper.GetLocalizedString(nameof(Resources.lbl0MustBeGreaterThan1),"DixonProfileModule"), upperCutoffFrequencyName, lowerCutoffFrequencyName)
                    };
                    checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => UpperCutoffFrequency));
                    checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => LowerCutoffFrequency));
                }
            }
            return checkResult;
        }

        [CrossCheckMethod]
        public CheckResult CheckSubspeedSetting()
        {
            CheckResult checkResult = null;
            if (GetCustomSettings("^Measurement$"))
            {
                if (SelectedKeySource.Value.Index != 0)
                {
                    // Only checked when a tacho is used and nominal minus tolerance is positive.
                    // SubSpeed may equal the limit. With 3000 and 50, any SubSpeed above 2950 is
                    // rejected.
                    double maxSubSpeed = NominalSpeed - SpeedTolerance;
                    // A non-positive limit disables the check. With nominal 40 and tolerance 50,
                    // maxSubSpeed is -10 and any SubSpeed passes.
                    if (maxSubSpeed > 0)
                    {
                        if (SubSpeed > maxSubSpeed)
                        {
                            var subSpeedName = PropertyHelper.GetDisplayName(() => SubSpeed, "DixonProfileModule");
                            var nominalSpeedName = PropertyHelper.GetDisplayName(() => NominalSpeed, "DixonProfileModule");
                            var speedToleranceName = PropertyHelper.GetDisplayName(() => SpeedTolerance, "DixonProfileModule");
                            checkResult = new CheckResult
                            {
                                Message = string.Format(PropertyHelper.GetLocalizedString(nameof(Resources.lbl0MustBeLessThan1Including2), "DixonProfileModule"),
                                    subSpeedName, nominalSpeedName, speedToleranceName)
                            };
                            checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => SubSpeed));
                            checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => NominalSpeed));
                            checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => SpeedTolerance));
                        }
                    }
                }
            }
            return checkResult;
        }

        /// <summary>
        /// Has the same preconditions as CheckSubspeedSetting: a customised measurement group, a
        /// tacho key and a positive nominal speed minus tolerance.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckOverSpeedSetting()
        {
            CheckResult checkResult = null;
            if (GetCustomSettings("^Measurement$"))
            {
                if (SelectedKeySource.Value.Index != 0)
                {
                    // OverSpeed must reach at least nominal plus tolerance. With 3000 and 50,
                    // OverSpeed 3049 is rejected and 3050 passes.
                    if ((NominalSpeed - SpeedTolerance > 0) && (OverSpeed < (NominalSpeed + SpeedTolerance)))
                    {
                        var overSpeedName = PropertyHelper.GetDisplayName(() => OverSpeed, "DixonProfileModule");
                        var nominalSpeedName = PropertyHelper.GetDisplayName(() => NominalSpeed, "DixonProfileModule");
                        var speedToleranceName = PropertyHelper.GetDisplayName(() => SpeedTolerance, "DixonProfileModule");
                        checkResult = new CheckResult
                        {
                            Message = string.Format(PropertyHelper.GetLocalizedString(nameof(Resources.lbl0MustBeGreaterThan1Including2), "DixonProfileModule"), overSpeedName, nominalSpeedName, speedToleranceName)
                        };
                        checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => OverSpeed));
                        checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => NominalSpeed));
                        checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => SpeedTolerance));
                    }
                }
            }
            return checkResult;
        }

        /// <summary>
        /// Unlike the other speed and cutoff checks, this one runs whether or not the measurement
        /// group is customised.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckKeySetting()
        {
            CheckResult checkResult = null;
            bool useInput1 = true;
            bool useInput2 = true;
            // Outside an AbstractDixonSMaxProfile both digital inputs count as available, so no
            // key error is raised.
            if (Profile is AbstractDixonSMaxProfile)
            {
                // Key 1 depends on UseDin1 of Key1Fct and key 2 on UseDin2 of Key2Fct, the one
                // input that each key function leaves enabled.
                useInput1 = ((AbstractDixonSMaxProfile)Profile).DigitalInPins.Key1Fct.UseDin1;
                useInput2 = ((AbstractDixonSMaxProfile)Profile).DigitalInPins.Key2Fct.UseDin2;
            }


            // The comparison is made against the address instances built in InitBlockAddress. The
            // time key matches neither, so it never produces a result.
            if (SelectedKeySource.Value == _ba_Tach1 && useInput1 == false)
            {
                checkResult = new CheckResult
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString(nameof(Resources.lblNoDigitalInForKey1Selected), "DixonProfileModule"))
                };
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedKeySource));

            }
            // This check runs after the key 1 check and replaces its result. Only one CheckResult
            // is returned.
            if (SelectedKeySource.Value == _ba_Tach2 && useInput2 == false)
            {
                checkResult = new CheckResult
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString(nameof(Resources.lblNoDigitalInForKey2Selected), "DixonProfileModule"))
                };
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedKeySource));

            }
            return checkResult;
        }
        #endregion


        #region Init measurement block sources and blockaddresse
        #region Measurement
        /// <summary>
        /// All addresses share their first two values with _ba_statusManager. Elements 1 to 6 hold
        /// the ok states and 17 to 22 the not-ok states, each in the order channel 1, channel 2,
        /// measurement, then channel 1, channel 2 and measurement again for the delayed variants.
        /// </summary>
        protected virtual void InitMeasurementSources()
        {
            _measurementNotOkSource = new BlockAddress(4, 1, 19);
            _measurementDelayedNotOkSource = new BlockAddress(4, 1, 22);
            _measurementOkSource = new BlockAddress(4, 1, 3);
            _measurementDelayedOkSource = new BlockAddress(4, 1, 6);

            // _channel1Ok and _channel2Ok already exist from their field initialisers, so only
            // their addresses are set here.
            _channel1Ok.ChannelNotOkSource = new BlockAddress(4, 1, 17);
            _channel1Ok.ChannelDelayedNotOkSource = new BlockAddress(4, 1, 20);
            _channel1Ok.ChannelOkSource = new BlockAddress(4, 1, 1);
            _channel1Ok.ChannelDelayedOkSource = new BlockAddress(4, 1, 4);

            _channel2Ok.ChannelNotOkSource = new BlockAddress(4, 1, 18);
            _channel2Ok.ChannelDelayedNotOkSource = new BlockAddress(4, 1, 21);
            _channel2Ok.ChannelOkSource = new BlockAddress(4, 1, 2);
            _channel2Ok.ChannelDelayedOkSource = new BlockAddress(4, 1, 5);
        }

        /// <summary>
        /// Filled through the i18n registration in Init. WriteMetadataToContainer passes it as the
        /// measurement name to SetChannelInfo for both channels.
        /// </summary>
        public string MeasurementDisplayName
        {
            get { return _measurementDisplayName; }
            set
            {
                _measurementDisplayName = value;
                RaisePropertyChanged(nameof(MeasurementDisplayName));
            }
        }

        /// <summary>
        /// Takes the status metadata from the container, fills card info, channel-ok widgets, the
        /// current-values widget, the trend, the per-channel time data widgets, the data paths,
        /// channel info and simulation entries, and stores the result back with SetStatusMetaData
        /// as the last step.
        /// </summary>
        protected virtual void WriteMetadataToContainer(AtgContainer container, AcquisitionVibDyn acqVibDyn1, AcquisitionVibDyn acqVibDyn2)
        {
            var metaData = ProfileHelper.GetStatusMetaData(container);
            // Reassigned to the time-data root of the combined channel, then channel 1, then
            // channel 2. Each widget path below is taken from its value at that moment.
            string widgetDataPath = "";

            // Combined
            metaData.SetElement("GUI.Channels.Combined.Name.TT", "lblChannelCombined");
            // The combined point id is the view model's own PointId, while the channel entries use
            // the feeders' point ids.
            metaData.SetElement("GUI.Channels.Combined.PointId.C", PointId);

            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("CC", "CHC") + ".TT", "lblPointIdCombined");
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("CC", "CHC") + ".C", PointId);

            // The search skips a non-numeric first entry such as the off source. With no numeric
            // source, the three card-info value entries are left out.
            var scalarSource = ScalarSources.FirstOrDefault(x => x is NumericScalarSource) as NumericScalarSource;
            if (scalarSource != null)
            {
                 metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("CC", "CHV") + ".TT", "lblValue");
                 metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_UNIT("CC", "CHV") + ".C", scalarSource.UnitId);
                 metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("CC", "CHV") + ".DS", scalarSource.ValueSource);
            }

            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "CH1") + ".TT", "lblPointId1");
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "CH1") + ".C", _feeder1.PointId);
                                                        
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "CH2") + ".TT", "lblPointId2");
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "CH2") + ".C", _feeder2.PointId);

            widgetDataPath = "GUI.Channels.Combined.TimeDataWidgets";

            // A single instance provides all the status bit constants combined into the masks
            // below.
            var dCommonState = new PelraVia.GeneratedCode.SystemStateConst();

            // Card health uses only the general error bits, without any channel-specific or bypass
            // bits.
            var dBlockSourceStateNotOk = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4,
                                            dCommonState.SW_ERR |
                                            dCommonState.HW_ERR |
                                            dCommonState.TEMP_SHUTDOWN |
                                            dCommonState.STATUS_NOT_OPERATIONAL);

            // GetExtendedChannelNOkDelayedMask is virtual. By default it returns the full channel
            // mask, which contains the bypass bits only when that feeder lets bypass affect the
            // channel state.
            var extNok1Mask = GetExtendedChannelNOkDelayedMask(1);
            var extNok2Mask = GetExtendedChannelNOkDelayedMask(2);

            var blockDataSourceExtNotOkCh1 = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4, extNok1Mask);

            var blockDataSourceExtNotOkCh2 = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4, extNok2Mask);

            // The OR of both channel masks, used for the combined ChannelOK entry under
            // MetaDataDataPath.
            var blockDataSourceExtNotOkCh12 = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4,
                                            extNok1Mask |
                                            extNok2Mask);

            // Sensor and signal sources each combine the immediate and the delayed bits of their
            // channel, so a field shows not ok in either case.
            var blockDataSourceSensorNotOkCh1 = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4,
                                            dCommonState.SENSOR_IDX1_NOK |
                                            dCommonState.SENSOR_IDX1_NOK_DELAYED);

            var blockDataSourceSignalNotOkCh1 = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4,
                                            dCommonState.SIGNAL_AC_IDX1_NOK |
                                            dCommonState.SIGNAL_DC_IDX1_NOK |
                                            dCommonState.SIGNAL_AC_IDX1_NOK_DELAYED |
                                            dCommonState.SIGNAL_DC_IDX1_NOK_DELAYED);


            var blockDataSourceSensorNotOkCh2 = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4,
                                            dCommonState.SENSOR_IDX2_NOK |
                                            dCommonState.SENSOR_IDX2_NOK_DELAYED);

            var blockDataSourceSignalNotOkCh2 = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4,
                                            dCommonState.SIGNAL_AC_IDX2_NOK |
                                            dCommonState.SIGNAL_DC_IDX2_NOK |
                                            dCommonState.SIGNAL_AC_IDX2_NOK_DELAYED |
                                            dCommonState.SIGNAL_DC_IDX2_NOK_DELAYED);

            // The bypass bit alone. The protection row of both channel widgets shares it.
            var blockDataSourceBypassCh12 = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4,
                                            dCommonState.BYPASS);

                // Field 1 of each channel widget is reserved for the bypass row, which is only
                // written when bypass affects the channel state. Sensor, signal and card health
                // always use fields 2 to 4.
                var widgetId = 1;

                var widgetPath = "GUI.Channels.1.Widgets" + ".COK1";
                UIMetaDataFieldsWidgetPaths.SetUiWidget(metaData, widgetPath, 1, GuiWidgetOrder.CHANNELOK, "lblChannelOk");

                // The head flag takes the ChNotOk colour while the extended not-ok source of
                // channel 1 is true, and Ok otherwise.
                metaData.SetElement(widgetPath + ".HeadFlag.TrueColor.C", "ChNotOk");
                metaData.SetElement(widgetPath + ".HeadFlag.FalseColor.C", "Ok");
                metaData.SetElement(widgetPath + ".HeadFlag.State.DS", blockDataSourceExtNotOkCh1);

                if (_feeder1.BypassAffectsCokViewModel.BypassAffectsCok)
                {
                    var field = widgetId.ToString();
                    metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(field) + ".TT", "lblProtection");
                    metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(field, 1) + ".DS", blockDataSourceBypassCh12);
                    metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(field, 1) + ".C", "ChNotOk");
                    metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(field, 2) + ".C", true);
                    metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(field, 2) + ".C", "Ok");

                    // Adds the card-level bypass notification for channel 1. Channel 2 gets the
                    // same call with 2 below.
                    StatusHelper.WriteCardBypassAffectsCokNotification(metaData, _ba_SystemState, 1);
                }
                
                widgetId = widgetId + 1;
                var fieldId = widgetId.ToString();
                // Each row below gets two states. State 1 uses the row's status source with the
                // ChNotOk colour, and state 2 is the constant true with the Ok colour.
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldId) + ".TT", "lblSensor");
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldId, 1) + ".DS", blockDataSourceSensorNotOkCh1);
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldId, 1) + ".C", "ChNotOk");
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldId, 2) + ".C", true);
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldId, 2) + ".C", "Ok");

                widgetId = widgetId + 1;
                fieldId = widgetId.ToString();
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldId) + ".TT", "lblSignal");
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldId, 1) + ".DS", blockDataSourceSignalNotOkCh1);
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldId, 1) + ".C", "ChNotOk");
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldId, 2) + ".C", true);
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldId, 2) + ".C", "Ok");

                widgetId = widgetId + 1;
                fieldId = widgetId.ToString();
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldId) + ".TT", "lblCardHealth");
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldId, 1) + ".DS", dBlockSourceStateNotOk);
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldId, 1) + ".C", "ChNotOk");
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldId, 2) + ".C", true);
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldId, 2) + ".C", "Ok");


                // Field numbering restarts for the channel 2 widget.
                widgetId = 1;

                widgetPath = "GUI.Channels.2.Widgets" + ".COK2";
                UIMetaDataFieldsWidgetPaths.SetUiWidget(metaData, widgetPath, 1, GuiWidgetOrder.CHANNELOK, "lblChannelOk");
                metaData.SetElement(widgetPath + ".HeadFlag.TrueColor.C", "ChNotOk");
                metaData.SetElement(widgetPath + ".HeadFlag.FalseColor.C", "Ok");
                metaData.SetElement(widgetPath + ".HeadFlag.State.DS", blockDataSourceExtNotOkCh2);

                if (_feeder2.BypassAffectsCokViewModel.BypassAffectsCok)
                {
                    var field = widgetId.ToString();
                    metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(field) + ".TT", "lblProtection");
                    metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(field, 1) + ".DS", blockDataSourceBypassCh12);
                    metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(field, 1) + ".C", "ChNotOk");
                    metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(field, 2) + ".C", true);
                    metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(field, 2) + ".C", "Ok");

                    StatusHelper.WriteCardBypassAffectsCokNotification(metaData, _ba_SystemState, 2);
                }

                widgetId = widgetId + 1;
                fieldId = widgetId.ToString();
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldId) + ".TT", "lblSensor");
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldId, 1) + ".DS", blockDataSourceSensorNotOkCh2);
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldId, 1) + ".C", "ChNotOk");
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldId, 2) + ".C", true);
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldId, 2) + ".C", "Ok");

                widgetId = widgetId + 1;
                fieldId = widgetId.ToString();
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldId) + ".TT", "lblSignal");
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldId, 1) + ".DS", blockDataSourceSignalNotOkCh2);
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldId, 1) + ".C", "ChNotOk");
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldId, 2) + ".C", true);
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldId, 2) + ".C", "Ok");

                widgetId = widgetId + 1;
                fieldId = widgetId.ToString();
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldId) + ".TT", "lblCardHealth");
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldId, 1) + ".DS", dBlockSourceStateNotOk);
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldId, 1) + ".C", "ChNotOk");
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldId, 2) + ".C", true);
                metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldId, 2) + ".C", "Ok");

                // Combined current-values widget with order 2. It shows speed, rotational
                // frequency and the DC and AC voltages of both sensors as fields 1 to 6.
                var widgetPath1 = "GUI.Channels.Combined.Widgets" + ".CurrentValues";
                UIMetaDataFieldsWidgetPaths.SetUiWidget(metaData, widgetPath1, 2, GuiWidgetOrder.SCALAR, "lblValues");

                // The tacho frequency is taken from status block instance 1 only. Both the speed
                // field and the rotational frequency field read it.
                var stateSource = BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(24, 1, 0), (StatusData s) => s._TachoFrequency);

                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_NAME("1") + ".TT", "lblSpeed");
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DS", stateSource);
                // The tacho frequency source is in Hz. A scale of 60 shows it in rpm, and the same
                // source without scale is the rotational frequency field.
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".S", 60f);
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".O", 0f);
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DP", 0);
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("1") + ".C", "unit_rotations_per_minute");

                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_NAME("2") + ".TT", "lblRotationalFrequency");
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DS", stateSource);
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DP", 1);
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("2") + ".C", "unit_hertz");

                // Sensor 1 DC and AC values come from status instance 1 and sensor 2 values from
                // instance 2. The same sources are reused under Data.Channel1 and Data.Channel2
                // further down.
                var stateSourceDc = BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(24, 1, 0), (StatusData s) => s._VoltageDC);

                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_NAME("3") + ".TT", "lblSensor1Dc");
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DS", stateSourceDc);
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DP", 2);
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("3") + ".C", "unit_volt");

                var stateSource1 = BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(24, 1, 0), (StatusData s) => s._VoltagePeakPeakAC);

                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_NAME("4") + ".TT", "lblSensor1Ac");
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4") + ".DS", stateSource1);
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4") + ".DP", 2);
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("4") + ".C", "unit_volt");

                var stateSource2 = BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(24, 2, 0), (StatusData s) => s._VoltageDC);

                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_NAME("5") + ".TT", "lblSensor2Dc");
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("5") + ".DS", stateSource2);
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("5") + ".DP", 2);
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("5") + ".C", "unit_volt");

                var stateSource3 = BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(24, 2, 0), (StatusData s) => s._VoltagePeakPeakAC);

                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_NAME("6") + ".TT", "lblSensor2Ac");
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("6") + ".DS", stateSource3);
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("6") + ".DP", 2);
                metaData.SetElement(widgetPath1 + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("6") + ".C", "unit_volt");

                // Combined
                var trendPath = widgetDataPath + ".Trend";
               

                // Unlike the card-info lookup, this takes the very first source without searching
                // by type.
                var trendScalarScource = ScalarSources.FirstOrDefault() as NumericScalarSource;

                metaData.SetElement(trendPath + ".UIType.Name.C", "Trend");
                metaData.SetElement(trendPath + ".UIType.Version.C", 1);
                metaData.SetElement(trendPath + ".UIPriority.C", 2);
                metaData.SetElement(trendPath + ".UIOrder.C", 10);
                // Assumes the first scalar source is numeric. The off source is always last and
                // never first.
                metaData.SetElement(trendPath + ".UnitId.C", trendScalarScource.UnitId);
                metaData.SetElement(trendPath + ".ValueRangeMin.C", 0.0);
                // The trend axis runs from 0 to the MeasuringRange at write time, so a later range
                // change appears only after the next write.
                metaData.SetElement(trendPath + ".ValueRangeMax.C", MeasuringRange);
                metaData.SetElement(trendPath + ".Value.DS", trendScalarScource.ValueSource);
                metaData.SetElement(trendPath + ".Value.TD", 100);


                //Channel 1
                metaData.SetElement("GUI.Channels.1.Name.TT", "lblChannel1");
                metaData.SetElement("GUI.Channels.1.PointId.C", _feeder1.PointId);

                widgetDataPath = "GUI.Channels.1.TimeDataWidgets";

                var fft1WidgetPath = widgetDataPath + ".FFT1";
                // Channel 1 time data comes from instance 1 of block 71 and channel 2 from
                // instance 2. Both use the same ushort argument.
                var fft1 = BlockDataSourceHelper.CreateTimeDataBlockDataSource(new BlockAddress(71, 1, 0), (ushort)2068);
                // The peak-waveform view is only used when it is enabled and the selected analysis
                // is the peak analysis. Otherwise the same time data is shown as an FFT scaled to
                // MeasuringRange.
                if (AnalysisViewModel1.UsePeakVueWaveform && AnalysisViewModel1.SelectedAnalysis == AnalysisEnum.PeakVueAnalysis)
                {
                    metaData.SetElement(fft1WidgetPath + ".UIType.Name.C", "PeakVueWaveform");
                    metaData.SetElement(fft1WidgetPath + ".UIType.Version.C", 1);
                    metaData.SetElement(fft1WidgetPath + ".UIPriority.C", 1);
                    metaData.SetElement(fft1WidgetPath + ".UIOrder.C", 20);
                    metaData.SetElement(fft1WidgetPath + ".UnitId.C", AnalysisViewModel1.PeakVueUnit);
                    // The PeakVue axis is symmetric around zero, from minus to plus
                    // PeakVueMeasuringRangeMax.
                    metaData.SetElement(fft1WidgetPath + ".ValueRangeMin.C", AnalysisViewModel1.PeakVueMeasuringRangeMax*-1);
                    metaData.SetElement(fft1WidgetPath + ".ValueRangeMax.C", AnalysisViewModel1.PeakVueMeasuringRangeMax);
                    metaData.SetElement(fft1WidgetPath + ".Data.DS", fft1);
                    metaData.SetElement(fft1WidgetPath + ".Data.OA", true);
                }
                else
                {
                    metaData.SetElement(fft1WidgetPath + ".UIType.Name.C", "FFT");
                    metaData.SetElement(fft1WidgetPath + ".UIType.Version.C", 1);
                    metaData.SetElement(fft1WidgetPath + ".UIPriority.C", 1);
                    metaData.SetElement(fft1WidgetPath + ".UIOrder.C", 20);
                    metaData.SetElement(fft1WidgetPath + ".UnitId.C", MeasuringRangeUnit);
                    // The spectrum range and the symmetric axis both follow MeasuringRange. A
                    // range of 10 gives an axis from -10 to 10.
                    metaData.SetElement(fft1WidgetPath + ".SpectrumRange.C", MeasuringRange);
                    metaData.SetElement(fft1WidgetPath + ".ValueRangeMin.C", MeasuringRange*-1);
                    metaData.SetElement(fft1WidgetPath + ".ValueRangeMax.C", MeasuringRange);
                    metaData.SetElement(fft1WidgetPath + ".Data.DS", fft1);
                    metaData.SetElement(fft1WidgetPath + ".Data.OA", true);
                }

                //Channel 2
                metaData.SetElement("GUI.Channels.2.Name.TT", "lblChannel2");
                metaData.SetElement("GUI.Channels.2.PointId.C", _feeder2.PointId);

                widgetDataPath = "GUI.Channels.2.TimeDataWidgets";

                var fft2WidgetPath= widgetDataPath + ".FFT2";
                var fft2 = BlockDataSourceHelper.CreateTimeDataBlockDataSource(new BlockAddress(71, 2, 0), (ushort)2068);
                if (AnalysisViewModel2.UsePeakVueWaveform && AnalysisViewModel2.SelectedAnalysis == AnalysisEnum.PeakVueAnalysis)
                {
                    metaData.SetElement(fft2WidgetPath + ".UIType.Name.C", "PeakVueWaveform");
                    metaData.SetElement(fft2WidgetPath + ".UIType.Version.C", 1);
                    metaData.SetElement(fft2WidgetPath + ".UIPriority.C", 1);
                    // UIOrder 30 puts channel 2 after channel 1 at 20 and the trend at 10.
                    metaData.SetElement(fft2WidgetPath + ".UIOrder.C", 30);
                    metaData.SetElement(fft2WidgetPath + ".UnitId.C", AnalysisViewModel2.PeakVueUnit);
                    metaData.SetElement(fft2WidgetPath + ".ValueRangeMin.C", AnalysisViewModel2.PeakVueMeasuringRangeMax * -1);
                    metaData.SetElement(fft2WidgetPath + ".ValueRangeMax.C", AnalysisViewModel2.PeakVueMeasuringRangeMax);
                    metaData.SetElement(fft2WidgetPath + ".Data.DS", fft2);
                    metaData.SetElement(fft2WidgetPath + ".Data.OA", true);
                }
                else
                {
                    metaData.SetElement(fft2WidgetPath + ".UIType.Name.C", "FFT");
                    metaData.SetElement(fft2WidgetPath + ".UIType.Version.C", 1);
                    metaData.SetElement(fft2WidgetPath + ".UIPriority.C", 1);
                    metaData.SetElement(fft2WidgetPath + ".UIOrder.C", 30);
                    metaData.SetElement(fft2WidgetPath + ".UnitId.C", MeasuringRangeUnit);
                    metaData.SetElement(fft2WidgetPath + ".SpectrumRange.C", MeasuringRange);
                    metaData.SetElement(fft2WidgetPath + ".ValueRangeMin.C", MeasuringRange*-1);
                    metaData.SetElement(fft2WidgetPath + ".ValueRangeMax.C", MeasuringRange);
                    metaData.SetElement(fft2WidgetPath + ".Data.DS", fft2);
                    metaData.SetElement(fft2WidgetPath + ".Data.OA", true);
                }


                ////Data
                var iManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
                var confPath = String.Format("Data.IO.SampleFrequencyCH{0}", 1);
                // The sample frequency entries take each channel's decimation rate from the
                // acquisition block passed in, converted to int and then to float.
                metaData.SetElement(confPath + ".C", Convert.ToSingle((int)acqVibDyn1.Decimationrateac));
                metaData.SetElement(confPath + ".U", iManager.GetUnitId("unit_hertz"));
                // The value is converted again for the log line only when debug logging is
                // enabled.
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("{0}: set DecimationRateAC: {1}", MethodBase.GetCurrentMethod().DeclaringType.Name, Convert.ToSingle((int)acqVibDyn1.Decimationrateac));
                }

                confPath = String.Format("Data.IO.SampleFrequencyCH{0}", 2);
                metaData.SetElement(confPath + ".C", Convert.ToSingle((int)acqVibDyn2.Decimationrateac));
                metaData.SetElement(confPath + ".U", iManager.GetUnitId("unit_hertz"));
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("{0}: set DecimationRateAC: {1}", MethodBase.GetCurrentMethod().DeclaringType.Name, Convert.ToSingle((int)acqVibDyn2.Decimationrateac));
                }

                // The same bypass source is published for both channels.
                var blockDataSourceBypassCh1Ch2 = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4,
                                                            dCommonState.BYPASS |
                                                            0x01000000u |
                                                            0x02000000u);

                metaData.SetElement("Data.IO.BypassCH1.DS", blockDataSourceBypassCh1Ch2);
                metaData.SetElement("Data.IO.BypassCH2.DS", blockDataSourceBypassCh1Ch2);

                // If the first source is not numeric, every entry inside the following block is
                // skipped, including the per-channel data paths and the evaluation code.
                var channelScalarSource = ScalarSources.FirstOrDefault() as NumericScalarSource;
                if (channelScalarSource != null)
                {
                    metaData.SetElement(MetaDataDataPath + ".Value.DS", channelScalarSource.ValueSource);
                    metaData.SetElement(MetaDataDataPath + ".Value.U", iManager.GetUnitId(channelScalarSource.UnitId));
                    metaData.SetElement(MetaDataDataPath + ".Value.IV", true);
                    // Scale and offset are written only when they differ from the neutral values 1
                    // and 0.
                    if (channelScalarSource.Scale != 1.0d) metaData.SetElement(MetaDataDataPath + ".Value.S", channelScalarSource.Scale);
                    if (channelScalarSource.Offset != 0.0d) metaData.SetElement(MetaDataDataPath + ".Value.O", channelScalarSource.Offset);
                    metaData.SetElement(MetaDataDataPath + ".ValueRangeMin.C", channelScalarSource.RangeMin);
                    metaData.SetElement(MetaDataDataPath + ".ValueRangeMin.U", iManager.GetUnitId(channelScalarSource.UnitId));
                    metaData.SetElement(MetaDataDataPath + ".ValueRangeMax.C", channelScalarSource.RangeMax);
                    metaData.SetElement(MetaDataDataPath + ".ValueRangeMax.U", iManager.GetUnitId(channelScalarSource.UnitId));
                    // The combined ChannelOK entry reads the OR of both channel masks built above.
                    metaData.SetElement(MetaDataDataPath + ".ChannelOK.DS", blockDataSourceExtNotOkCh12);
                    metaData.SetElement(MetaDataDataPath + ".ChannelOK.I", true);
                    metaData.SetElement(MetaDataDataPath + ".ChannelOK.IV", true);
                    metaData.SetElement(MetaDataDataPath + ".RotationFrequency.DS", stateSource);
                    metaData.SetElement(MetaDataDataPath + ".RotationFrequency.U", iManager.GetUnitId("unit_hertz"));

                    // RotationSpeed reuses the Hz tacho source scaled by 60, so 25 Hz reads as
                    // 1500 rpm.
                    metaData.SetElement(MetaDataDataPath + ".RotationSpeed.DS", stateSource);
                    metaData.SetElement(MetaDataDataPath + ".RotationSpeed.S", 60f);
                    metaData.SetElement(MetaDataDataPath + ".RotationSpeed.U", iManager.GetUnitId("unit_rotations_per_minute"));

                    metaData.SetElement(MetaDataDataPath + ".PointId.C", PointId);


                    // The per-channel entries below sit under the plain Data root, not under
                    // MetaDataDataPath.
                    var dataPath = "Data";
                    // These are separate sources with the same masks as the channel head-flag
                    // sources built above.
                    var dBlockSourceCh1NotOk = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4, extNok1Mask);
                    var dBlockSourceCh2NotOk = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4, extNok2Mask);

                    metaData.SetElement(dataPath + ".Channel1.ChannelOK.DS", dBlockSourceCh1NotOk);
                    metaData.SetElement(dataPath + ".Channel1.ChannelOK.I", true);
                    metaData.SetElement(dataPath + ".Channel2.ChannelOK.DS", dBlockSourceCh2NotOk);
                    metaData.SetElement(dataPath + ".Channel2.ChannelOK.I", true);

                    metaData.SetElement(dataPath + ".Channel1.VoltageDC.DS", stateSourceDc);
                    metaData.SetElement(dataPath + ".Channel1.VoltageDC.U", iManager.GetUnitId("unit_volt"));
                    metaData.SetElement(dataPath + ".Channel2.VoltageDC.DS", stateSource2);
                    metaData.SetElement(dataPath + ".Channel2.VoltageDC.U", iManager.GetUnitId("unit_volt"));

                    metaData.SetElement(dataPath + ".Channel1.VoltageAC.DS", stateSource1);
                    metaData.SetElement(dataPath + ".Channel1.VoltageAC.U", iManager.GetUnitId("unit_volt"));
                    metaData.SetElement(dataPath + ".Channel2.VoltageAC.DS", stateSource3);
                    metaData.SetElement(dataPath + ".Channel2.VoltageAC.U", iManager.GetUnitId("unit_volt"));

                    //Data.Channel1.
                    metaData.SetElement(dataPath + ".Channel1.PointId.C", _feeder1.PointId);
                    metaData.SetElement(dataPath + ".Channel2.PointId.C", _feeder2.PointId);

                    // Per-channel 0-P values come from the _Zero2Peak element of each channel's
                    // status data and carry the unit of the combined scalar source.
                    var dBlockSourceCh1Out = BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(24, 1, 0), (StatusData blk) => blk._Zero2Peak);
                    var dBlockSourceCh2Out = BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(24, 2, 0), (StatusData blk) => blk._Zero2Peak);

                    metaData.SetElement(dataPath + ".Channel1.Value0P.DS", dBlockSourceCh1Out);
                    metaData.SetElement(dataPath + ".Channel1.Value0P.U", iManager.GetUnitId(channelScalarSource.UnitId));
                    metaData.SetElement(dataPath + ".Channel2.Value0P.DS", dBlockSourceCh2Out);
                    metaData.SetElement(dataPath + ".Channel2.Value0P.U", iManager.GetUnitId(channelScalarSource.UnitId));

                    // The channel ranges are written as float, from 0 to MeasuringRange, the same
                    // bounds the scalar sources received.
                    metaData.SetElement(dataPath + ".Channel1.ValueRangeMin.C", (float)0.0);
                    metaData.SetElement(dataPath + ".Channel1.ValueRangeMin.U", iManager.GetUnitId(channelScalarSource.UnitId));

                    metaData.SetElement(dataPath + ".Channel2.ValueRangeMin.C", (float)0.0);
                    metaData.SetElement(dataPath + ".Channel2.ValueRangeMin.U", iManager.GetUnitId(channelScalarSource.UnitId));

                    metaData.SetElement(dataPath + ".Channel1.ValueRangeMax.C", (float)MeasuringRange);
                    metaData.SetElement(dataPath + ".Channel1.ValueRangeMax.U", iManager.GetUnitId(channelScalarSource.UnitId));

                    metaData.SetElement(dataPath + ".Channel2.ValueRangeMax.C", (float)MeasuringRange);
                    metaData.SetElement(dataPath + ".Channel2.ValueRangeMax.U", iManager.GetUnitId(channelScalarSource.UnitId));

                    // Timedata
                    metaData.SetElement(dataPath + ".Channel1.TimeData.DS", fft1);
                    metaData.SetElement(dataPath + ".Channel1.TimeData.OA", true);

                    metaData.SetElement(dataPath + ".Channel2.TimeData.DS", fft2);
                    metaData.SetElement(dataPath + ".Channel2.TimeData.OA", true);

                    // These codes differ from the EvaluationId values written to BasisInfo. For
                    // example, displacement 0-P has id 0x01 but code 3. An unmatched evaluation
                    // writes 0.
                    byte evaluationCode = 0;
                    if (SelectedEvaluation == _displacement0P)
                        evaluationCode = 3;
                    else if (SelectedEvaluation == _displacementPP)
                        evaluationCode = 4;
                    else if (SelectedEvaluation == _velocity0P)
                        evaluationCode = 8;
                    else if (SelectedEvaluation == _velocityPP)
                        evaluationCode = 9;
                    else if (SelectedEvaluation == _acceleration0P)
                        evaluationCode = 13;
                    else if (SelectedEvaluation == _accelerationPP)
                        evaluationCode = 14;
                    else if (SelectedEvaluation == _voltageInput0P)
                        evaluationCode = 54;
                    else if (SelectedEvaluation == _voltageInputPP)
                        evaluationCode = 55;

                    metaData.SetElement(MetaDataDataPath + ".Evaluation.C", evaluationCode);
                }

                // Card name and machine come from the basic view model found among the profile's
                // config groups. When none is found, "-" is written for both.
                var basicViewModel = BasicViewModelHelper.GetBasicViewModel<DixonMonitorBasicViewModel>(Profile.ConfigGroups);

                var cardName = basicViewModel != null ? basicViewModel.CardName : "-";
                var machine = basicViewModel != null ? basicViewModel.Machine : "-";

                // Each channel's info carries that feeder's own factor and unit, and the physical
                // quantity name is looked up from the same unit.
                CapturableChannelsMetaDataPaths.SetChannelInfo(metaData, 1, _feeder1.PointId, cardName, machine, MeasurementDisplayName, (float)_feeder1.Volt2SIFactor, _feeder1.UnitId, Units.GetPhysicalQuantity(_feeder1.UnitId).Name, "Data.Channel1.ChannelOK");
                CapturableChannelsMetaDataPaths.SetChannelInfo(metaData, 2, _feeder2.PointId, cardName, machine, MeasurementDisplayName, (float)_feeder2.Volt2SIFactor, _feeder2.UnitId, Units.GetPhysicalQuantity(_feeder2.UnitId).Name, "Data.Channel2.ChannelOK");
                // SelectedEvaluation must not be null here, because its unit decides the physical
                // quantity written.
                metaData.SetElement(MetaDataDataPath + ".Measurement.PhysicalQuantity.C", (byte)Units.GetPhysicalQuantity(SelectedEvaluation.Unit_id).Id);

                // Phase metadata is added only for channels whose analysis has order analysis
                // active.
                if (AnalysisViewModel1.OrderAnalysisActiv)
                {
                    OrderAnalysisHelper.WriteMetaDataPhasesToContainer(metaData, 1);
                }

                if (AnalysisViewModel2.OrderAnalysisActiv)
                {
                    OrderAnalysisHelper.WriteMetaDataPhasesToContainer(metaData, 2);
                }

          
                // channelScalarSource is dereferenced outside the null check above, so a numeric
                // first source is required.
                simManager.WriteMetaDataToContainer(metaData, MeasurementKey, channelScalarSource.RangeMin,channelScalarSource.RangeMax, GetActiveMaskSimModeByIndex);
                

                ProfileHelper.SetStatusMetaData(container, metaData);
        }

        /// <summary>
        /// Passed as a delegate to the simulation manager's metadata write. The default forwards to
        /// StatusHelper, and derived classes can redirect it.
        /// </summary>
        protected virtual BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return StatusHelper.GetActiveMaskSimModeByIndex(index);
        }

        /// <summary>
        /// Handed to every SimulatedNumericScalarSource in InitScalarSources as the provider of
        /// simulated values. Being virtual, it lets derived classes redirect those values.
        /// </summary>
        public virtual BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
        {
            return StatusHelper.GetSimulationModeValueSource(simItem);
        }
        #endregion

        #region Scalarsource
        private void InitScalarSources()
        {
            // Ids are consecutive from 1 to 32 across all evaluation and channel variants. The
            // combined peak-to-peak and zero-to-peak sources of different quantities share one
            // block address and differ only in unit.
            var simScalarSmaxPP = new SimulatedNumericScalarSource(simManager,GetSimulationModeValueSource,
                                                                                        SimChannelType.Me_Ch_C,
                                                                                        "SmaxPP", "lblSmaxDisplacementPP", "unit_micrometer", new BlockAddress(19, 1, 3));
            // Combined sources use the ScalarSource of their simulated wrapper, while channel
            // sources use ScalarSourceExtended.
            _scalarDisplacementPP = simScalarSmaxPP.ScalarSource;
            _scalarDisplacementPP.Id = 1;

            // Channel elements follow one pattern in instance 1 or 2 of block 3: element 2 for
            // P-P, 3 for RMS and 4 for 0-P. Combined 0-P and P-P use elements 1 and 3 of block 19.
            var simScalarPPCh1 = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_1b,
                                                        "DisplacementPPCh1", 
                                                        "lblDisplacementPPCh1", "unit_micrometer", new BlockAddress(3, 1, 2));
            _scalarDisplacementPPCh1 = simScalarPPCh1.ScalarSourceExtended;
            _scalarDisplacementPPCh1.Id = 2;

            // SimChannelType pairs with the value kind: suffix b for P-P, c for RMS, no suffix for
            // 0-P, and Me_Ch_C for the combined values.
            var simScalarPPCh2 = new SimulatedNumericScalarSource(simManager,GetSimulationModeValueSource, SimChannelType.Me_Ch_2b,
                "DisplacementPPCh2",
                "lblDisplacementPPCh2", "unit_micrometer", new BlockAddress(3, 2, 2));
            _scalarDisplacementPPCh2 = simScalarPPCh2.ScalarSourceExtended;
            _scalarDisplacementPPCh2.Id = 3;

            var simScalar0P = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_C,
                                                             "Smax",
                                                             "lblSmaxDisplacement0P", "unit_micrometer", new BlockAddress(19, 1, 1));
            _scalarDisplacement0P = simScalar0P.ScalarSource;
            _scalarDisplacement0P.Id = 4;

            var simScalar0PCh1 = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource,
                                                                   SimChannelType.Me_Ch_1,
                                                                           "Displacement 0-P Channel 1",
                                                                           "lblDisplacement0PCh1", "unit_micrometer", new BlockAddress(3, 1, 4));
            _scalarDisplacement0PCh1 = simScalar0PCh1.ScalarSourceExtended;
            _scalarDisplacement0PCh1.Id = 5;

            var simScalar0PCh2 = new SimulatedNumericScalarSource(simManager,GetSimulationModeValueSource,
                                                                   SimChannelType.Me_Ch_2,
                                                                           "Displacement 0-P Channel 2",
                                                                           "lblDisplacement0PCh2", "unit_micrometer", new BlockAddress(3, 2, 4));
            _scalarDisplacement0PCh2 = simScalar0PCh2.ScalarSourceExtended;
            _scalarDisplacement0PCh2.Id = 6;

            var simScalarRmsCh1 = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_1c,
                                                     "Displacement RMS Channel 1",
                                                     "lblDisplacementRMSCh1", "unit_micrometer", new BlockAddress(3, 1, 3));
            _scalarDisplacementRmsCh1 = simScalarRmsCh1.ScalarSourceExtended;
            _scalarDisplacementRmsCh1.Id = 7;

            var simScalarRmsCh2 = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_2c,
                                                     "DisplacementRmsCh2",
                                                     "lblDisplacementRMSCh2", "unit_micrometer", new BlockAddress(3, 2, 3));
            _scalarDisplacementRmsCh2 = simScalarRmsCh2.ScalarSourceExtended;
            _scalarDisplacementRmsCh2.Id = 8;

            var simScalarVelPP = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_C,
                                                                "SmaxPP",
                                                                "lblSmaxVelocityPP", "unit_millimeter_per_second", new BlockAddress(19, 1, 3));
            _scalarVelocityPP = simScalarVelPP.ScalarSource;
            _scalarVelocityPP.Id = 9;

            var simScalarVelPPCh1 = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_1b,
                                                       "VelocityPPCh1",
                                                       "lblVelocityPPCh1", "unit_millimeter_per_second", new BlockAddress(3, 1, 2));
            _scalarVelocityPPCh1 = simScalarVelPPCh1.ScalarSourceExtended;
            _scalarVelocityPPCh1.Id = 10;

            var simScalarVelPPCh2 = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_2b,
                                                       "VelocityPPCh2",
                                                       "lblVelocityPPCh2", "unit_millimeter_per_second", new BlockAddress(3, 2, 2));
            _scalarVelocityPPCh2 = simScalarVelPPCh2.ScalarSourceExtended;
            _scalarVelocityPPCh2.Id = 11;

            var simScalarVel0P = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_C,
                                                                "Smax",
                                                                "lblSmaxVelocity0P", "unit_millimeter_per_second", new BlockAddress(19, 1, 1));
            _scalarVelocity0P = simScalarVel0P.ScalarSource;
            _scalarVelocity0P.Id = 12;

            var simScalarVel0PCh1 = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_1,
                                                       "Velocity0PCh1",
                                                       "lblVelocity0PCh1", "unit_millimeter_per_second", new BlockAddress(3, 1, 4));
            _scalarVelocity0PCh1 = simScalarVel0PCh1.ScalarSourceExtended;
            _scalarVelocity0PCh1.Id = 13;

            var simScalarVel0PCh2 = new SimulatedNumericScalarSource(simManager,GetSimulationModeValueSource, SimChannelType.Me_Ch_2,
                                                       "Velocity0PCh2",
                                                       "lblVelocity0PCh2", "unit_millimeter_per_second", new BlockAddress(3, 2, 4));
            _scalarVelocity0PCh2 = simScalarVel0PCh2.ScalarSourceExtended;
            _scalarVelocity0PCh2.Id = 14;

            var simScalarVelRmsCh1 = new SimulatedNumericScalarSource(simManager,GetSimulationModeValueSource, SimChannelType.Me_Ch_1c,
                                                        "VelocityRmsCh1",
                                                        "lblVelocityRMSCh1", "unit_millimeter_per_second", new BlockAddress(3, 1, 3));
            _scalarVelocityRmsCh1 = simScalarVelRmsCh1.ScalarSourceExtended;
            _scalarVelocityRmsCh1.Id = 15;

            var simScalarVelRmsCh2 = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_2c,
                                                        "VelocityRmsCh2",
                                                        "lblVelocityRMSCh2", "unit_millimeter_per_second", new BlockAddress(3, 2, 3));
            _scalarVelocityRmsCh2 = simScalarVelRmsCh2.ScalarSourceExtended;
            _scalarVelocityRmsCh2.Id = 16;

            var simScalarAccPP = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_C,
                                                                "SmaxPP",
                                                                "lblSmaxAccelerationPP", "unit_gravity", new BlockAddress(19, 1, 3));
            _scalarAccelerationPP = simScalarAccPP.ScalarSource;
            _scalarAccelerationPP.Id = 17;

            var simScalarAccPPCh1 = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_1b,
                                                       "AccelerationPPCh1",
                                                       "lblAccelerationPPCh1", "unit_gravity", new BlockAddress(3, 1, 2));
            _scalarAccelerationPPCh1 = simScalarAccPPCh1.ScalarSourceExtended;
            _scalarAccelerationPPCh1.Id = 18;

            var simScalarAccPPCh2 = new SimulatedNumericScalarSource(simManager,GetSimulationModeValueSource, SimChannelType.Me_Ch_2b,
                                                       "AccelerationPPCh2",
                                                       "lblAccelerationPPCh2", "unit_gravity", new BlockAddress(3, 2, 2));
            _scalarAccelerationPPCh2 = simScalarAccPPCh2.ScalarSourceExtended;
            _scalarAccelerationPPCh2.Id = 19;

            var simScalarAcc0P = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_C,
                                                                "Smax",
                                                                "lblSmaxAcceleration0P", "unit_gravity", new BlockAddress(19, 1, 1));
            _scalarAcceleration0P = simScalarAcc0P.ScalarSource;
            _scalarAcceleration0P.Id = 20;

            var simScalarAcc0PCh1 = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_1,
                                                             "Acceleration0PCh1",
                                                             "lblAcceleration0PCh1", "unit_gravity", new BlockAddress(3, 1, 4));
            _scalarAcceleration0PCh1 = simScalarAcc0PCh1.ScalarSourceExtended;
            _scalarAcceleration0PCh1.Id = 21;

            var simScalarAcc0PCh2 = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_2,
                                                                     "Acceleration0PCh2",
                                                                     "lblAcceleration0PCh2", "unit_gravity", new BlockAddress(3, 2, 4));
            _scalarAcceleration0PCh2 = simScalarAcc0PCh2.ScalarSourceExtended;
            _scalarAcceleration0PCh2.Id = 22;

            var simScalarAccRmsCh1 = new SimulatedNumericScalarSource(simManager,GetSimulationModeValueSource, SimChannelType.Me_Ch_1c,
                                                      "AccelerationRmsCh1",
                                                      "lblAccelerationRMSCh1", "unit_gravity", new BlockAddress(3, 1, 3));
            _scalarAccelerationRmsCh1 = simScalarAccRmsCh1.ScalarSourceExtended;
            _scalarAccelerationRmsCh1.Id = 23;

            var simScalarAccRmsCh2 = new SimulatedNumericScalarSource(simManager,GetSimulationModeValueSource, SimChannelType.Me_Ch_2c,
                                                      "AccelerationRmsCh2",
                                                      "lblAccelerationRMSCh2", "unit_gravity", new BlockAddress(3, 2, 3));
            _scalarAccelerationRmsCh2 = simScalarAccRmsCh2.ScalarSourceExtended;
            _scalarAccelerationRmsCh2.Id = 24;


            // The voltage sources of both channels take feeder 1's unit at creation.
            // UpdateAvailableEvaluations and UpdateScalarSource can relabel them later.
            var simScalarVoltageInputPP = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_C,
                "VoltageInput P-P", "lblSmaxVoltageInputPP", _feeder1.UnitId, new BlockAddress(19, 1, 3));
            _scalarVoltageInputPP = simScalarVoltageInputPP.ScalarSource;
            _scalarVoltageInputPP.Id = 25;

            var simScalarInputPPCh1 = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_1b,
                "VoltageInput P-P CH1", "lblVoltageInputPPCh1", _feeder1.UnitId, new BlockAddress(3, 1, 2));
            _scalarVoltageInputPPCh1 = simScalarInputPPCh1.ScalarSourceExtended;
            _scalarVoltageInputPPCh1.Id = 26;

            var simScalarInputPPCh2 = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_2b,
                                                       "VoltageInput P-P CH2",
                                                       "lblVoltageInputPPCh2", _feeder1.UnitId, new BlockAddress(3, 2, 2));
            _scalarVoltageInputPPCh2 = simScalarInputPPCh2.ScalarSourceExtended;
            _scalarVoltageInputPPCh2.Id = 27;

            var simScalarVoltageInput0P = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource,
                SimChannelType.Me_Ch_C,
                "VoltageInput 0-P", "lblSmaxVoltageInput0P", _feeder1.UnitId, new BlockAddress(19, 1, 1));
            _scalarVoltageInput0P = simScalarVoltageInput0P.ScalarSource;
            _scalarVoltageInput0P.Id = 28;

            var simScalarInput0PCh1 = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_1,
                "VoltageInput 0-P CH1", "lblVoltageInput0PCh1", _feeder1.UnitId, new BlockAddress(3, 1, 4));
            _scalarVoltageInput0PCh1 = simScalarInput0PCh1.ScalarSourceExtended;
            _scalarVoltageInput0PCh1.Id = 29;

            var simScalarInput0PCh2 = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_2,
                "VoltageInput 0-P CH2", "lblVoltageInput0PCh2", _feeder1.UnitId, new BlockAddress(3, 2, 4));
            _scalarVoltageInput0PCh2 = simScalarInput0PCh2.ScalarSourceExtended;
            _scalarVoltageInput0PCh2.Id = 30;

            var simScalarVoltageInputRmsCh1 = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_1c,
                "VoltageInput RMS CH1", "lblVoltageInputRMSCh1", _feeder1.UnitId, new BlockAddress(3, 1, 3));
            _scalarVoltageInputRmsCh1 = simScalarVoltageInputRmsCh1.ScalarSourceExtended;
            _scalarVoltageInputRmsCh1.Id = 31;

            var simScalarVoltageInputRmsCh2 = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, SimChannelType.Me_Ch_2c,
                "VoltageInput RMS CH2", "lblVoltageInputRMSCh2", _feeder1.UnitId, new BlockAddress(3, 2, 3));
            _scalarVoltageInputRmsCh2 = simScalarVoltageInputRmsCh2.ScalarSourceExtended;
            _scalarVoltageInputRmsCh2.Id = 32;

            // The off source has id 0 and an all-zero address. It is appended to every evaluation
            // list.
            _scalarOff = new OffScalarSource("Off", "DixonProfileModule", "lblOff") {Source = new BlockAddress(0, 0, 0), Id = 0};

            // SelectedEvaluation is still null at this point, so no branch matches, ScalarSources
            // stays the empty initial list and nothing is selected in the simulation manager.
            // UpdateAvailableEvaluations in Init fills the list right afterwards.
            UpdateScalarSource();
        }

        protected void UpdateScalarSource()
        {
            // The combined-channel simulation selection is cleared first, and the first source of
            // the new list is selected again at the end. This way the selection follows the
            // evaluation.
            simManager.deSelectSelectedSourcesOfChannel(SimChannelType.Me_Ch_C);
            // If SelectedEvaluation matches none of the branches, for example null, ScalarSources
            // keeps its previous list.
            if (SelectedEvaluation == _displacement0P)
            {
                // Order matters. The first entry is the combined value, which the simulation
                // selection, the trend and the channel value metadata all take via FirstOrDefault.
                // The off source is always last.
                ScalarSources = new List<AbstractScalarSource>
                {
                    _scalarDisplacement0P,
                    _scalarDisplacement0PCh1,
                    _scalarDisplacementPPCh1,
                    _scalarDisplacementRmsCh1,
                    _scalarDisplacement0PCh2,
                    _scalarDisplacementPPCh2,
                    _scalarDisplacementRmsCh2,
                    _scalarOff
                };
            }
            else if (SelectedEvaluation == _displacementPP)
            {
                ScalarSources = new List<AbstractScalarSource>
                {
                    _scalarDisplacementPP,
                    _scalarDisplacement0PCh1,
                    _scalarDisplacementPPCh1,
                    _scalarDisplacementRmsCh1,
                    _scalarDisplacement0PCh2,
                    _scalarDisplacementPPCh2,
                    _scalarDisplacementRmsCh2,
                    _scalarOff
                };
            }
            else if (SelectedEvaluation == _velocity0P)
            {
                // Velocity and displacement sources keep the fixed units they were created with.
                // Only the acceleration and voltage branches relabel their sources.
                ScalarSources = new List<AbstractScalarSource> { _scalarVelocity0P, _scalarVelocity0PCh1, _scalarVelocityPPCh1, _scalarVelocityRmsCh1, _scalarVelocity0PCh2, _scalarVelocityPPCh2, _scalarVelocityRmsCh2, _scalarOff };
            }
            else if (SelectedEvaluation == _velocityPP)
            {
                ScalarSources = new List<AbstractScalarSource> { _scalarVelocityPP, _scalarVelocity0PCh1, _scalarVelocityPPCh1, _scalarVelocityRmsCh1, _scalarVelocity0PCh2, _scalarVelocityPPCh2, _scalarVelocityRmsCh2, _scalarOff };
            }
            else if (SelectedEvaluation == _acceleration0P)
            {
                var acceleration0PScalarSourceList = new List<AbstractScalarSource> { _scalarAcceleration0P, _scalarAcceleration0PCh1, _scalarAccelerationPPCh1, _scalarAccelerationRmsCh1, _scalarAcceleration0PCh2, _scalarAccelerationPPCh2, _scalarAccelerationRmsCh2 };
                // Acceleration sources take the unit of the evaluation, which
                // UpdateAvailableEvaluations set to the feeder unit. The displayed unit therefore
                // follows a sensor in either m/s² or g.
                acceleration0PScalarSourceList.ForEach(source => source.UnitId = _acceleration0P.Unit_id);
                acceleration0PScalarSourceList.Add(_scalarOff);
                ScalarSources = acceleration0PScalarSourceList;
            }
            else if (SelectedEvaluation == _accelerationPP)
            {
                var accelerationPPScalarSourceList = new List<AbstractScalarSource> { _scalarAccelerationPP, _scalarAcceleration0PCh1, _scalarAccelerationPPCh1, _scalarAccelerationRmsCh1, _scalarAcceleration0PCh2, _scalarAccelerationPPCh2, _scalarAccelerationRmsCh2 };
                accelerationPPScalarSourceList.ForEach(source => source.UnitId = _accelerationPP.Unit_id);
                accelerationPPScalarSourceList.Add(_scalarOff);
                ScalarSources = accelerationPPScalarSourceList;
            }
            else if (SelectedEvaluation == _voltageInput0P)
            {
                var voltageInput0PScalarSourceList = new List<AbstractScalarSource>
                {
                    _scalarVoltageInput0P,
                    _scalarVoltageInput0PCh1,
                    _scalarVoltageInputPPCh1,
                    _scalarVoltageInputRmsCh1,
                    _scalarVoltageInput0PCh2,
                    _scalarVoltageInputPPCh2,
                    _scalarVoltageInputRmsCh2
                };
                // Voltage sources are created with the feeder unit at construction. They are
                // relabelled here in case the feeder unit changed since then.
                voltageInput0PScalarSourceList.ForEach(source => source.UnitId = _voltageInput0P.Unit_id);                
                voltageInput0PScalarSourceList.Add(_scalarOff);
                ScalarSources = voltageInput0PScalarSourceList;
            }
            else if (SelectedEvaluation == _voltageInputPP)
            {
                var voltageInputPPScalarSourceList = new List<AbstractScalarSource>
                {
                    _scalarVoltageInputPP,
                    _scalarVoltageInput0PCh1,
                    _scalarVoltageInputPPCh1,
                    _scalarVoltageInputRmsCh1,
                    _scalarVoltageInput0PCh2,
                    _scalarVoltageInputPPCh2,
                    _scalarVoltageInputRmsCh2
                };
                voltageInputPPScalarSourceList.ForEach(source => source.UnitId = _voltageInputPP.Unit_id);
                voltageInputPPScalarSourceList.Add(_scalarOff);                
                ScalarSources = voltageInputPPScalarSourceList;
            }

            // Only the first source, the combined value, is selected for simulation. SetUnit
            // receives the whole list, including the off source.
            if (ScalarSources.Any())
            {
                simManager.SetSelectedSources(ScalarSources.Take(1));
                simManager.SetUnit(ScalarSources);
            }
        }

        /// <summary>
        /// Replaced as a whole by UpdateScalarSource. The individual source objects are reused
        /// across evaluation changes, so their ranges and units persist.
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
        /// Its only caller is the MeasuringRange setter, which passes 0 as rangeMin. All 32 numeric
        /// sources and the off source get the same bounds, so MeasuringRange 10 gives 0 to 10 for
        /// each of them.
        /// </summary>
        private void UpdateMeasuringRange(double rangeMin, double rangeMax)
        {
            _scalarDisplacement0P.RangeMin = rangeMin;
            _scalarDisplacement0P.RangeMax = rangeMax;

            _scalarDisplacementPP.RangeMin = rangeMin;
            _scalarDisplacementPP.RangeMax = rangeMax;

            _scalarDisplacement0PCh1.RangeMin = rangeMin;
            _scalarDisplacement0PCh1.RangeMax = rangeMax;

            _scalarDisplacementPPCh1.RangeMin = rangeMin;
            _scalarDisplacementPPCh1.RangeMax = rangeMax;

            _scalarDisplacement0PCh2.RangeMin = rangeMin;
            _scalarDisplacement0PCh2.RangeMax = rangeMax;

            _scalarDisplacementPPCh2.RangeMin = rangeMin;
            _scalarDisplacementPPCh2.RangeMax = rangeMax;

            _scalarDisplacementRmsCh1.RangeMin = rangeMin;
            _scalarDisplacementRmsCh1.RangeMax = rangeMax;

            _scalarDisplacementRmsCh2.RangeMin = rangeMin;
            _scalarDisplacementRmsCh2.RangeMax = rangeMax;

            _scalarVelocity0P.RangeMin = rangeMin;
            _scalarVelocity0P.RangeMax = rangeMax;

            _scalarVelocityPP.RangeMin = rangeMin;
            _scalarVelocityPP.RangeMax = rangeMax;

            _scalarVelocity0PCh1.RangeMin = rangeMin;
            _scalarVelocity0PCh1.RangeMax = rangeMax;

            _scalarVelocityPPCh1.RangeMin = rangeMin;
            _scalarVelocityPPCh1.RangeMax = rangeMax;

            _scalarVelocity0PCh2.RangeMin = rangeMin;
            _scalarVelocity0PCh2.RangeMax = rangeMax;

            _scalarVelocityPPCh2.RangeMin = rangeMin;
            _scalarVelocityPPCh2.RangeMax = rangeMax;

            _scalarVelocityRmsCh1.RangeMin = rangeMin;
            _scalarVelocityRmsCh1.RangeMax = rangeMax;

            _scalarVelocityRmsCh2.RangeMin = rangeMin;
            _scalarVelocityRmsCh2.RangeMax = rangeMax;

            _scalarAcceleration0P.RangeMin = rangeMin;
            _scalarAcceleration0P.RangeMax = rangeMax;

            _scalarAccelerationPP.RangeMin = rangeMin;
            _scalarAccelerationPP.RangeMax = rangeMax;

            _scalarAcceleration0PCh1.RangeMin = rangeMin;
            _scalarAcceleration0PCh1.RangeMax = rangeMax;

            _scalarAccelerationPPCh1.RangeMin = rangeMin;
            _scalarAccelerationPPCh1.RangeMax = rangeMax;

            _scalarAcceleration0PCh2.RangeMin = rangeMin;
            _scalarAcceleration0PCh2.RangeMax = rangeMax;

            _scalarAccelerationPPCh2.RangeMin = rangeMin;
            _scalarAccelerationPPCh2.RangeMax = rangeMax;

            _scalarAccelerationRmsCh1.RangeMin = rangeMin;
            _scalarAccelerationRmsCh1.RangeMax = rangeMax;

            _scalarAccelerationRmsCh2.RangeMin = rangeMin;
            _scalarAccelerationRmsCh2.RangeMax = rangeMax;

            _scalarVoltageInput0P.RangeMin = rangeMin;
            _scalarVoltageInput0P.RangeMax = rangeMax;

            _scalarVoltageInputPP.RangeMax = rangeMax;
            _scalarVoltageInputPP.RangeMin = rangeMin;

            _scalarVoltageInput0PCh1.RangeMin = rangeMin;
            _scalarVoltageInput0PCh1.RangeMax = rangeMax;

            _scalarVoltageInputPPCh1.RangeMin = rangeMin;
            _scalarVoltageInputPPCh1.RangeMax = rangeMax;

            _scalarVoltageInput0PCh2.RangeMin = rangeMin;
            _scalarVoltageInput0PCh2.RangeMax = rangeMax;

            _scalarVoltageInputPPCh2.RangeMin = rangeMin;
            _scalarVoltageInputPPCh2.RangeMax = rangeMax;

            _scalarVoltageInputRmsCh1.RangeMin = rangeMin;
            _scalarVoltageInputRmsCh1.RangeMax = rangeMax;

            _scalarVoltageInputRmsCh2.RangeMin = rangeMin;
            _scalarVoltageInputRmsCh2.RangeMax = rangeMax;

            _scalarOff.RangeMin = rangeMin;
            _scalarOff.RangeMax = rangeMax;
        }
        #endregion

        #region change detection
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<AbstractSMaxMeasurementViewModel>(this);
            // Same combination as in SubViewModel_PropertyChanged, seen from the local detector
            // side.
            _changeDetector.SetHasChanges = x => HasChanges = x || RunUpDownViewModel.HasChanges || AnalysisViewModel1.HasChanges || AnalysisViewModel2.HasChanges;

            // Tracks the measurement and speed fields. The evaluation-dependent lists and the
            // custom-settings flags are not tracked.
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
            _changeDetector.Add(x => x.PointId);
            _changeDetector.Add(x => x.SelectedTimeWindow);
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// The private setter is used by SubViewModel_PropertyChanged and by the detector callback,
        /// and both combine the same four sources.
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
        #endregion

        #region evaluations
        /// <summary>
        /// The last argument is the EvaluationId that WriteToContainer stores and ReadFromContainer
        /// matches. The voltage evaluations start with feeder 1's unit as it is at construction.
        /// </summary>
        protected virtual void InitEvaluations()
        {
            _displacement0P = new Evaluation("DixonProfileModule", nameof(Resources.lblSmaxDisplacement0P), "unit_micrometer", 0x01);
            _displacementPP = new Evaluation("DixonProfileModule", nameof(Resources.lblSmaxDisplacementPP), "unit_micrometer", 0x02);
            _velocity0P =     new Evaluation("DixonProfileModule", nameof(Resources.lblSmaxVelocity0P), "unit_millimeter_per_second", 0x04);
            _velocityPP =     new Evaluation("DixonProfileModule", nameof(Resources.lblSmaxVelocityPP), "unit_millimeter_per_second", 0x05);
            _acceleration0P = new Evaluation("DixonProfileModule", nameof(Resources.lblSmaxAcceleration0P), "unit_gravity", 0x07);
            _accelerationPP = new Evaluation("DixonProfileModule", nameof(Resources.lblSmaxAccelerationPP), "unit_gravity", 0x08);
            _voltageInput0P = new Evaluation("DixonProfileModule", nameof(Resources.lblSmaxVoltageInput0P), _feeder1.UnitId, 54);
            _voltageInputPP = new Evaluation("DixonProfileModule", nameof(Resources.lblSmaxVoltageInputPP), _feeder1.UnitId, 55);
        }

        protected void UpdateAvailableEvaluations()
        {
            // The sensor unit decides which evaluations are offered. Acceleration sensors can also
            // be shown as velocity, velocity sensors as displacement, and any other unit only as
            // plain voltage input.
            switch (_feeder1.UnitId)
            {
                case "unit_meter_per_second_squared":
                case "unit_gravity":
                    // The acceleration evaluations adopt the feeder unit, so g and m/s² sensors
                    // keep their own unit.
                    _acceleration0P.Unit_id = _feeder1.UnitId;
                    _accelerationPP.Unit_id = _feeder1.UnitId;
                    AvailableEvaluations = new List<Evaluation>
                    {
                        _acceleration0P,
                        _accelerationPP,
                        _velocity0P,
                        _velocityPP
                    };
                    break;
                case "unit_meter_per_second":
                case "unit_millimeter_per_second":
                    // Velocity evaluations keep unit_millimeter_per_second even for a sensor in
                    // unit_meter_per_second.
                    AvailableEvaluations = new List<Evaluation>
                    {
                        _velocity0P, 
                        _velocityPP, 
                        _displacement0P, 
                        _displacementPP
                    };
                    break;
                case "unit_meter":
                case "unit_micrometer":
                case "unit_millimeter":
                    AvailableEvaluations = new List<Evaluation>
                    {
                        _displacement0P, 
                        _displacementPP
                    };
                    break;
                default:
                    // In the default branch, all voltage-input scalar sources and evaluations are
                    // relabelled with whatever unit the feeder reports.
                    _scalarVoltageInput0P.UnitId = _feeder1.UnitId;
                    _scalarVoltageInput0PCh1.UnitId = _feeder1.UnitId;
                    _scalarVoltageInput0PCh2.UnitId = _feeder1.UnitId;
                    _scalarVoltageInputPP.UnitId = _feeder1.UnitId;
                    _scalarVoltageInputPPCh1.UnitId = _feeder1.UnitId;
                    _scalarVoltageInputPPCh2.UnitId = _feeder1.UnitId;
                    _scalarVoltageInputRmsCh1.UnitId = _feeder1.UnitId;
                    _scalarVoltageInputRmsCh2.UnitId = _feeder1.UnitId;
                    _voltageInput0P.Unit_id = _feeder1.UnitId;
                    _voltageInputPP.Unit_id = _feeder1.UnitId;
                    AvailableEvaluations = new List<Evaluation>
                    {
                        _voltageInput0P,
                        _voltageInputPP
                    };
                    break;
            }

            // An existing selection is kept even if it is no longer in the new list.
            // CheckSelectedEvaluation reports that case. Only a null selection is replaced by the
            // first offered evaluation.
            if (SelectedEvaluation == null)
            {
                // Assigning through the setter also runs UpdateFrequencyRanges, UpdateScalarSource
                // and UpdateTimeWindow for the new selection. With an empty list, FirstOrDefault
                // yields null.
                SelectedEvaluation = AvailableEvaluations.FirstOrDefault();
            }
            else
            {
                // Re-raised so bindings re-evaluate the kept selection against the new
                // AvailableEvaluations.
                RaisePropertyChanged(nameof(SelectedEvaluation));
            }
        }

        /// <summary>
        /// Used only as the divisor in GetValuePeakPeak when integration is needed.
        /// </summary>
        protected double IntegrationFactor => 187.49024956623884;

        /// <summary>
        /// Integration is needed only when the evaluation is one step above the sensor quantity:
        /// velocity from acceleration, or displacement from velocity.
        /// </summary>
        protected virtual bool NeedsIntegration()
        {
            // A g sensor with velocity 0-P selected returns true, while the same sensor with
            // acceleration 0-P returns false.
            switch (_feeder1.UnitId)
            {
                case "unit_meter_per_second_squared":
                case "unit_gravity":
                    if (SelectedEvaluation == _velocity0P)
                        return true;
                    if (SelectedEvaluation == _velocityPP)
                        return true;
                    return false;
                case "unit_meter_per_second":
                case "unit_millimeter_per_second":
                    if (SelectedEvaluation == _displacement0P)
                        return true;
                    if (SelectedEvaluation == _displacementPP)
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
        /// Only g needs conversion to SI before integrating to velocity, so the factor is 9.81.
        /// Every other combination uses 1.0.
        /// </summary>
        protected virtual double IntegrationUnitFactor()
        {
            // Besides the range calculation, the result also scales the per-channel volt-to-SI
            // factors in WriteToContainer and ReadFromContainer.
            switch (_feeder1.UnitId)
            {
                case "unit_gravity":
                    if (SelectedEvaluation == _velocity0P)
                        return 9.81;
                    if (SelectedEvaluation == _velocityPP)
                        return 9.81;
                    return 1.0;
                case "unit_meter_per_second_squared":
                    return 1.0;
                case "unit_meter_per_second":
                case "unit_millimeter_per_second":
                    if (SelectedEvaluation == _displacement0P)
                        return 1.0;
                    if (SelectedEvaluation == _displacementPP)
                        return 1.0;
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
        /// Replaced as a whole by UpdateAvailableEvaluations. CheckSelectedEvaluation and
        /// ReadFromContainer search it.
        /// </summary>
        public IEnumerable<Evaluation> AvailableEvaluations
        {
            get { return _availableEvaluations; }
            protected set
            {
                _availableEvaluations = value;
                RaisePropertyChanged(nameof(AvailableEvaluations));
            }
        }

        #region CrossCheck
        [CrossCheckMethod]
        public CheckResult CheckSelectedEvaluation()
        {
            // A null selection is reported as well, because the lists built in
            // UpdateAvailableEvaluations hold only the evaluation fields. This check ignores the
            // custom-settings flag.
            if (!AvailableEvaluations.Contains(SelectedEvaluation))
            {
                var result = new CheckResult
                {
                    Message = PropertyHelper.GetLocalizedString(nameof(Resources.lblSelectEvaluation), "DixonProfileModule")
                };
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedEvaluation));
                return result;
            }
            return null;
        }
        #endregion
        #endregion

        #region reset speedsettings
        /// <summary>
        /// The reset covers speeds, rotations per cycle, cutoffs and the time window, all through
        /// ResetSpeedCustomSetting.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
            // Only the measurement group has resettable settings. Other group names are ignored.
            if(groupName == "^Measurement$")
                ResetSpeedCustomSetting();
        }

        private void ResetSpeedCustomSetting()
        {
            // Defaults are fractions of nominal speed. With NominalSpeed 3000, SubSpeed =
            // (int)250.00000002 = 250, SpeedTolerance = (int)50.00000001 = 50 and OverSpeed =
            // (int)3500.0000000 = 3500. SubSpeed never drops below 1.
            PropertyHelper.ForcePropertyChange(x => SubSpeed = x, Math.Max((int)(NominalSpeed * 0.08333333334), 1));
            PropertyHelper.ForcePropertyChange(x => SpeedTolerance = x, (int)(NominalSpeed * 0.01666666667));
            // OverSpeed is capped at 65535, the upper limit its range validator allows. With
            // NominalSpeed 60000 the raw value 70000 is clamped to 65535.
            PropertyHelper.ForcePropertyChange(x => OverSpeed = x, Math.Min((int)(NominalSpeed * 1.16666666667), 65535));
            // When the cap was hit, the tolerance is shrunk to half of the remaining headroom
            // above nominal. For 60000 that gives (65535 - 60000) * 0.5 = 2767, so nominal plus
            // tolerance still stays below OverSpeed.
            if (OverSpeed >= 65535)
            {
                PropertyHelper.ForcePropertyChange(x => SpeedTolerance = x, (int)((OverSpeed- NominalSpeed)*0.5));
            }
            // Rotations per cycle default to 2 instationary and 4 stationary, the same as the
            // field initialisers.
            PropertyHelper.ForcePropertyChange(x => RotationsPerCycleInstationary = x, (short)2);
            PropertyHelper.ForcePropertyChange(x => RotationsPerCycleStationary = x, (short)4);
            // Cutoff defaults come from CutoffFreqMax and CutoffFreqMin, which
            // UpdateFrequencyRanges sets from the acquisition setting of the current evaluation.
            // When no setting exists they keep their previous values.
            PropertyHelper.ForcePropertyChange(x => UpperCutoffFrequency = x, CutoffFreqMax);
            PropertyHelper.ForcePropertyChange(x => LowerCutoffFrequency = x, CutoffFreqMin);
            // GetDefaultTimeWindow needs a non-empty AvailableTimeWindows. Otherwise Max throws,
            // and Single throws if two windows share the largest time.
            SelectedTimeWindow = GetDefaultTimeWindow();
        }

        #endregion

        #region CustomSettings
        /// <summary>
        /// Every group reports that it supports custom settings, whatever its name.
        /// </summary>
        public bool HasCustomSettings(string groupName)
        {
            return true;
        }

        public bool GetCustomSettings(string groupName)
        {
            // A group with no stored entry counts as not customised.
            return _customSettings.ContainsKey(groupName) && _customSettings[groupName];
        }

        /// <summary>
        /// Stores the flag under the exact group name. Write, read and the cross checks only ever
        /// query ^Measurement$.
        /// </summary>
        public void SetCustomSettings(string groupName, bool value)
        {
            _customSettings[groupName] = value;
            // An empty property name makes WPF refresh every binding, because the Active and
            // Visible conditions of many fields depend on this flag.
            RaisePropertyChanged("");
        }
        #endregion

        #region container handling

        /// <summary>
        /// Existing profiles store the evaluation under this path, so it must not change.
        /// </summary>
        protected string EvaluationMetaPath { get { return "Measurement.Evaluation"; } } // This is matching existing profiles -> keep for compatibility 

        protected string MeasurementRangeMetaPath { get { return "Measurement.Range"; } }

        /// <summary>
        /// Existing profiles store the custom-settings flag under this key, so it must not change.
        /// </summary>
        protected string MeasurementCustomSettingsMetaPath { get { return "MeasurementCS"; } } // This is matching existing profiles -> keep for compatibility 

        /// <summary>
        /// Holds the TimeInMs of the selected window. ReadFromContainer matches it against the
        /// current AvailableTimeWindows.
        /// </summary>
        protected string TimeWindowMetaPath { get { return "Measurement.TimeWindow"; } }

        /// <summary>
        /// Virtual. The default ORs the extended masks of both channels, the same combination used
        /// for the combined ChannelOK metadata.
        /// </summary>
        protected virtual void UpdateMeasurementNotOkBlockDataSource()
        {
            var mask = GetExtendedChannelNOkDelayedMask(1) | GetExtendedChannelNOkDelayedMask(2);
            _measurementNotOkBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, (ushort)4, mask);
        }

        public virtual void WriteToContainer(AtgContainer configContainer)
        {
            // Rebuilt on every write because the mask depends on the bypass setting of each
            // feeder, which can change between writes.
            UpdateMeasurementNotOkBlockDataSource();

            // All five blocks are fetched from the container at the fixed addresses from
            // InitBlockAddress before any value is set.
            var basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            var measureVibDynExt1 = configContainer.GetBlock<MeasureVibDynExt>(_ba_MeasureVibDyn1);
            var measureVibDynExt2 = configContainer.GetBlock<MeasureVibDynExt>(_ba_MeasureVibDyn2);
            var measureCombVib = configContainer.GetBlock<MeasureCombVib>(_ba_MeasureVibDynComb);
            var statusManager = configContainer.GetBlock<StatusManager>(_ba_statusManager);

            // SelectedEvaluation must be set. Its EvaluationId, for example 0x07 for acceleration
            // 0-P, is what ReadFromContainer later matches.
            basisInfo.SetValue(EvaluationMetaPath, SelectedEvaluation.EvaluationId);
            basisInfo.SetValue(MeasurementRangeMetaPath, MeasuringRange);
            basisInfo.SetValue(MeasurementCustomSettingsMetaPath, GetCustomSettings("^Measurement$"));
            basisInfo.SetValue("PointIdCombined", PointId);
            // SelectedTimeWindow is dereferenced unconditionally, so a window has to be selected
            // even when the key source is a tacho.
            basisInfo.SetValue(TimeWindowMetaPath, SelectedTimeWindow.TimeInMs);


            //Update Measurement
            var needsIntegration = (short)(NeedsIntegration() ? 1 : 0);

            double integrationUnitFactor = IntegrationUnitFactor();
            // Scaling factors per channel already include the unit factor. For a sensor in g
            // measured as velocity, each factor is multiplied by 9.81.
            var volt2SiFactor1 = (float)(GetVolt2SiFactorByChannel(ChannelEnum.Channel1) * integrationUnitFactor);
            var volt2SiFactor2 = (float)(GetVolt2SiFactorByChannel(ChannelEnum.Channel2) * integrationUnitFactor);

            // A fresh setting object from the derived class. It supplies the frequency range,
            // block length and decimation rate used in the steps below.
            var setting = GetAcquisitionSetting(SelectedEvaluation);
            
            // With custom settings off, the user cutoffs are ignored and the frequency range of
            // the acquisition setting is written. The user values only reach the device when the
            // measurement group is customised.
            if (GetCustomSettings("^Measurement$"))
            {
                setting.SetMeasurement(measureVibDynExt1.Measvibdyn, needsIntegration, (float)LowerCutoffFrequency, (float)UpperCutoffFrequency, volt2SiFactor1);
                setting.SetMeasurement(measureVibDynExt2.Measvibdyn, needsIntegration, (float)LowerCutoffFrequency, (float)UpperCutoffFrequency, volt2SiFactor2);
            }
            else
            {
                setting.SetMeasurement(measureVibDynExt1.Measvibdyn, needsIntegration, setting.MeasureFreqRangeMin, setting.MeasureFreqRangeMax, volt2SiFactor1);
                setting.SetMeasurement(measureVibDynExt2.Measvibdyn, needsIntegration, setting.MeasureFreqRangeMin, setting.MeasureFreqRangeMax, volt2SiFactor2);
            }
            // Acquisition is written from each feeder's own source and valid AC and DC ranges, the
            // same whether or not custom settings are on.
            setting.SetAcquisition(measureVibDynExt1.Acqvibdyn, _feeder1.Source, (float)_feeder1.ValidACRangeMin, (float)_feeder1.ValidACRangeMax, (float)_feeder1.ValidDCRangeMin, (float)_feeder1.ValidDCRangeMax); // fixed
            setting.SetAcquisition(measureVibDynExt2.Acqvibdyn, _feeder2.Source, (float)_feeder2.ValidACRangeMin, (float)_feeder2.ValidACRangeMax, (float)_feeder2.ValidDCRangeMin, (float)_feeder2.ValidDCRangeMax); // fixed
            // The same flag as the one written under MeasurementCustomSettingsMetaPath above, so
            // both keys hold identical values.
            basisInfo.SetValue("MeasurementCS", GetCustomSettings("^Measurement$"));


            // An index of 0 selects the time-based key. Block length then comes from the
            // decimation rate and the chosen time window instead of from speed triggers.
            if (SelectedKeySource.Value.Index == 0)
            {
                // SelectedTimeWindow must be set here. The cross-check only reports a missing
                // window as an error when custom settings are on.
                var adjustedTimeBlockLen = SpeedSettingsExtHelper.GetAdjustedTimeBlockLen(setting.DecimationrateAC, SelectedTimeWindow);
                SpeedsettingsHelper.SetSpeedsettingWithoutTach(measureVibDynExt1.Measvibdyn.Speedsetting, adjustedTimeBlockLen);
                SpeedsettingsHelper.SetSpeedsettingWithoutTach(measureVibDynExt2.Measvibdyn.Speedsetting, adjustedTimeBlockLen);
            }
            else
            {
                if (!GetCustomSettings("^Measurement$"))
                {
                    // Without custom settings only the key, nominal speed and block length are
                    // passed. The user's SubSpeed, OverSpeed, tolerance and rotations are not
                    // written.
                    SpeedsettingsHelper.SetSpeedsettingWithTach(measureVibDynExt1.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, (int)setting.BlockLen);
                    SpeedsettingsHelper.SetSpeedsettingWithTach(measureVibDynExt2.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, (int)setting.BlockLen);
                }
                else
                {
                    SpeedsettingsHelper.SetSpeedsettingWithTach(measureVibDynExt1.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed, (int)RotationsPerCycleInstationary, (int)RotationsPerCycleStationary, (int)setting.BlockLen);
                    SpeedsettingsHelper.SetSpeedsettingWithTach(measureVibDynExt2.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed, (int)RotationsPerCycleInstationary, (int)RotationsPerCycleStationary, (int)setting.BlockLen);
                }
            }

            // The combined block reads the value element of both channel measurement blocks with
            // equal weights of 1.0 and calculation mode 0.
            measureCombVib.Datasource1 = _ba_MeasureVibDyn1_Value;
            measureCombVib.Datasource2 = _ba_MeasureVibDyn2_Value;
            measureCombVib.Factor1 = 1.0f;
            measureCombVib.Factor2 = 1.0f;
            measureCombVib.Calculation = 0;

            // Selected simulated sources are pointed at the block of their channel: combined
            // sources at the combined block, the 1/1b/1c types at channel 1 and the 2/2b/2c types
            // at channel 2.
            simManager.getEnumeratorOfSelectedSources(SimChannelType.Me_Ch_C).ForEach(x => x.setDataSource(configContainer, _ba_MeasureVibDynComb));
            simManager.getEnumeratorOfSelectedSources(SimChannelType.Me_Ch_1, SimChannelType.Me_Ch_1b, SimChannelType.Me_Ch_1c).ForEach(x => x.setDataSource(configContainer, _ba_MeasureVibDyn1));
            simManager.getEnumeratorOfSelectedSources(SimChannelType.Me_Ch_2, SimChannelType.Me_Ch_2b, SimChannelType.Me_Ch_2c).ForEach(x => x.setDataSource(configContainer, _ba_MeasureVibDyn2));
            

            // Internal states 0 to 2 hold the full not-ok masks for channel 1, channel 2 and both.
            // States 3 to 5 hold the delayed-only masks in the same order. Every state expects 0,
            // meaning no masked bit set.
            statusManager.Internalstate[0].Expectationvalue = 0;
            statusManager.Internalstate[0].Internalstatusmask = (int)GetChannelNOkDelayedMask(1);
            statusManager.Internalstate[1].Expectationvalue = 0;
            statusManager.Internalstate[1].Internalstatusmask = (int)GetChannelNOkDelayedMask(2);
            statusManager.Internalstate[2].Expectationvalue = 0;
            statusManager.Internalstate[2].Internalstatusmask = (int)(GetChannelNOkDelayedMask(1) | GetChannelNOkDelayedMask(2));
            statusManager.Internalstate[3].Expectationvalue = 0;
            statusManager.Internalstate[3].Internalstatusmask = (int)GetChannelNOkDelayedOnlyMask(1);
            statusManager.Internalstate[4].Expectationvalue = 0;
            statusManager.Internalstate[4].Internalstatusmask = (int)GetChannelNOkDelayedOnlyMask(2);
            statusManager.Internalstate[5].Expectationvalue = 0;
            statusManager.Internalstate[5].Internalstatusmask = (int)(GetChannelNOkDelayedOnlyMask(1) | GetChannelNOkDelayedOnlyMask(2));

            // Sub view models write after the main blocks are filled, and the metadata is written
            // last so it reflects the final acquisition blocks.
            RunUpDownViewModel.WriteToContainer(configContainer, this, _ba_MeasureVibDyn1_Speed);
            AnalysisViewModel1.WriteToContainer(configContainer, Channel1Parts);
            AnalysisViewModel2.WriteToContainer(configContainer, Channel2Parts);

            WriteMetadataToContainer(configContainer, measureVibDynExt1.Acqvibdyn, measureVibDynExt2.Acqvibdyn);
        }

        /// <summary>
        /// Reads in a fixed order: evaluation first, since it drives limits, sources and windows,
        /// then range, point id, custom flag, time window, acquisition and measurement checks, key
        /// source and speeds, and the sub view models. A fresh change-detector snapshot comes last.
        /// The Check calls verify the stored blocks against the settings now in the view model.
        /// </summary>
        public virtual void ReadFromContainer(AtgContainer configContainer)
        {
            var basicContainer = ProfileHelper.GetStatusMetaData(configContainer);

            var basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            var measureVibDynExt1 = configContainer.GetBlock<MeasureVibDynExt>(_ba_MeasureVibDyn1);
            var measureVibDynExt2 = configContainer.GetBlock<MeasureVibDynExt>(_ba_MeasureVibDyn2);
            var statusManager = configContainer.GetBlock<StatusManager>(_ba_statusManager);


            // Read as a byte, matching EvaluationId values such as 0x01 or 54.
            var evalId = basisInfo.GetValue<byte>(EvaluationMetaPath);
            // The stored id is looked up only among the evaluations offered for the current feeder
            // unit. An id outside that list leaves SelectedEvaluation null, and later steps
            // dereference it.
            SelectedEvaluation = AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == evalId);

            // Assigned after the evaluation, so the setter pushes the stored range into the scalar
            // sources. The value is not limited to MRangeMax here.
            MeasuringRange = basisInfo.GetValue<double>(MeasurementRangeMetaPath);

            //update Pointid
            if (basisInfo.PathExist("PointIdCombined"))
            {
                PointId = basisInfo.GetValue<string>("PointIdCombined");
            }

            // The custom-settings flag has to be known before the cutoff branch below, because it
            // decides whether user cutoff values or the acquisition defaults are checked.
            SetCustomSettings("^Measurement$", basisInfo.GetValue<bool>(MeasurementCustomSettingsMetaPath));
            // Older containers without a time window entry fall back to the largest available
            // window. A stored value that matches no offered window aborts the read with
            // ProfileConstandException.
            int timeWindowValue = basisInfo.GetValueOrFallback(TimeWindowMetaPath, GetDefaultTimeWindow().TimeInMs);
            // Matched by TimeInMs within the list for the evaluation that was just selected.
            TimeWindow selectedTimeWindow = AvailableTimeWindows.FirstOrDefault(x => x.TimeInMs == timeWindowValue);
            if (selectedTimeWindow == null)
            {
                throw new ProfileConstandException(
                    "Unknown Time window with value " + timeWindowValue + " ms was written");
            }
            SelectedTimeWindow = selectedTimeWindow;


            var needsIntegration = (short)(NeedsIntegration() ? 1 : 0);

            double integrationUnitFactor = IntegrationUnitFactor();

            var volt2SiFactor1 = (float)(GetVolt2SiFactorByChannel(ChannelEnum.Channel1) * integrationUnitFactor);
            var volt2SiFactor2 = (float)(GetVolt2SiFactorByChannel(ChannelEnum.Channel2) * integrationUnitFactor);

            // The acquisition blocks of both channels are checked the same way, whatever the
            // custom-settings state.
            var setting = GetAcquisitionSetting(SelectedEvaluation);
            setting.CheckAcquisition(measureVibDynExt1.Acqvibdyn, _feeder1.Source, (float)_feeder1.ValidACRangeMin, (float)_feeder1.ValidACRangeMax, (float)_feeder1.ValidDCRangeMin, (float)_feeder1.ValidDCRangeMax); // fixed
            setting.CheckAcquisition(measureVibDynExt2.Acqvibdyn, _feeder2.Source, (float)_feeder2.ValidACRangeMin, (float)_feeder2.ValidACRangeMax, (float)_feeder2.ValidDCRangeMin, (float)_feeder2.ValidDCRangeMax); // fixed

            // With custom settings on, the user cutoffs are taken from channel 1 only. Channel 2
            // is then checked against the same values, so both channels are expected to carry
            // identical bandwidth settings.
            if (GetCustomSettings("^Measurement$"))
            {
                //update user settings visible in this group
                UpperCutoffFrequency = measureVibDynExt1.Measvibdyn.Bandwidthsettings.Cutofffrequencyhigh;
                LowerCutoffFrequency = measureVibDynExt1.Measvibdyn.Bandwidthsettings.Cutofffrequencylow;

                setting.CheckMeasurement(measureVibDynExt1.Measvibdyn, needsIntegration, (float)LowerCutoffFrequency, (float)UpperCutoffFrequency, volt2SiFactor1);
                setting.CheckMeasurement(measureVibDynExt2.Measvibdyn, needsIntegration, (float)LowerCutoffFrequency, (float)UpperCutoffFrequency, volt2SiFactor2);
            }
            else
            {
                setting.CheckMeasurement(measureVibDynExt1.Measvibdyn, needsIntegration, setting.MeasureFreqRangeMin, setting.MeasureFreqRangeMax, volt2SiFactor1);
                setting.CheckMeasurement(measureVibDynExt2.Measvibdyn, needsIntegration, setting.MeasureFreqRangeMin, setting.MeasureFreqRangeMax, volt2SiFactor2);
            }
            // Same key as MeasurementCustomSettingsMetaPath, written twice by WriteToContainer, so
            // this reads the same flag again.
            SetCustomSettings("^Measurement$", basisInfo.GetValue<bool>("MeasurementCS"));

            // The key source is matched by index and component against the fixed list from
            // InitKeySources. The next line dereferences the result, so the stored tach selection
            // has to be one of those three entries.
            SelectedKeySource = KeySources.FirstOrDefault(x => x.Value.Index == measureVibDynExt1.Measvibdyn.Speedsetting.Tachselect.Index && x.Value.Component == measureVibDynExt1.Measvibdyn.Speedsetting.Tachselect.Component);

            // In time mode only the speed block is verified, against the block length from the
            // decimation rate and the time window. No speed fields are read.
            if (SelectedKeySource.Value.Index == 0)
            {
                int adjustedTimeBlocklen = SpeedSettingsExtHelper.GetAdjustedTimeBlockLen(setting.DecimationrateAC, SelectedTimeWindow);
                SpeedsettingsHelper.CheckSpeedsettingWithoutTach(measureVibDynExt1.Measvibdyn.Speedsetting, adjustedTimeBlocklen);
                SpeedsettingsHelper.CheckSpeedsettingWithoutTach(measureVibDynExt2.Measvibdyn.Speedsetting, adjustedTimeBlocklen);
            }
            else
            {
                // SubSpeed and OverSpeed come straight from their trigger entries, and only
                // channel 1's block is read.
                SubSpeed = measureVibDynExt1.Measvibdyn.Speedsetting.Speedstarttriggermode[(int)SpeedStartTriggerMode.ESpeedStartTriggerMode.SUBSPEED].Speedvalue;
                OverSpeed = measureVibDynExt1.Measvibdyn.Speedsetting.Speedstarttriggermode[(int)SpeedStartTriggerMode.ESpeedStartTriggerMode.OVERSPEED].Speedvalue;
                // Nominal speed and tolerance are not stored directly. They are rebuilt from the
                // two trigger entries at index 1 and 2 as midpoint and half-distance. Entries 2950
                // and 3050 give NominalSpeed 3000 and SpeedTolerance 50.
                NominalSpeed = (measureVibDynExt1.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue + measureVibDynExt1.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                SpeedTolerance = (measureVibDynExt1.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue - measureVibDynExt1.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;

                // Rotations per cycle come from the Triggersourcevalue of the stationary and
                // instationary nominal-speed entries and are narrowed to short.
                RotationsPerCycleStationary = (short)measureVibDynExt1.Measvibdyn.Speedsetting.Speedstarttriggermode[(int)SpeedStartTriggerMode.ESpeedStartTriggerMode.NOMINALSPEED_STATION].Triggersourcevalue;
                RotationsPerCycleInstationary = (short)measureVibDynExt1.Measvibdyn.Speedsetting.Speedstarttriggermode[(int)SpeedStartTriggerMode.ESpeedStartTriggerMode.NOMINALSPEED_INSTAT].Triggersourcevalue;

                if (!GetCustomSettings("^Measurement$"))
                {
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(measureVibDynExt1.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, (int)setting.BlockLen);
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(measureVibDynExt2.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, (int)setting.BlockLen);
                    // Without custom settings the stored speed values are only verified. The
                    // user-facing speed fields are then reset to the defaults derived from the
                    // nominal speed that was just read.
                    ResetSpeedCustomSetting(); // don't use user settings if SetCustomSettings(MeasurementCustomSettingsCs, false)
                }
                else
                {
                    // With custom settings, channel 2 is checked against the values just read from
                    // channel 1.
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(measureVibDynExt1.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed, (int)RotationsPerCycleInstationary, (int)RotationsPerCycleStationary, (int)setting.BlockLen);
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(measureVibDynExt2.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed, (int)RotationsPerCycleInstationary, (int)RotationsPerCycleStationary, (int)setting.BlockLen);
                }
            }

            // The sub view models are read after the main settings, in the same order as
            // WriteToContainer writes them.
            RunUpDownViewModel.ReadFromContainer(configContainer, this, _ba_MeasureVibDyn1_Speed);
            AnalysisViewModel1.ReadFromContainer(configContainer, Channel1Parts);
            AnalysisViewModel2.ReadFromContainer(configContainer, Channel2Parts);

            // Re-snapshot after loading, so values read from the container do not count as unsaved
            // changes.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Hook for derived classes. It feeds the channel and combined not-ok sources in the
        /// metadata and UpdateMeasurementNotOkBlockDataSource, while the status manager states call
        /// GetChannelNOkDelayedMask directly.
        /// </summary>
        protected virtual uint GetExtendedChannelNOkDelayedMask(byte channelNo)
        {
            return GetChannelNOkDelayedMask(channelNo);
        }

        /// <summary>
        /// A channel number other than 1 or 2 gets only the general error bits, with no
        /// channel-specific or bypass bits.
        /// </summary>
        public virtual uint GetChannelNOkDelayedMask(byte channelNo)
        {
            // A new constants object per call, used only for its bit values.
            PelraVia.GeneratedCode.SystemStateConst sys = new PelraVia.GeneratedCode.SystemStateConst();
            uint mask = 0;
            mask |= sys.SW_ERR;
            mask |= sys.HW_ERR;
            mask |= sys.TEMP_SHUTDOWN;
            mask |= sys.STATUS_NOT_OPERATIONAL;

            // A bypass only affects the channel state when the feeder is configured so. In that
            // case the bypass and delayed-error bits are added.
            if ((channelNo == 1 && _feeder1.BypassAffectsCokViewModel.BypassAffectsCok) ||
                (channelNo == 2 && _feeder2.BypassAffectsCokViewModel.BypassAffectsCok))
            {
                mask |= sys.BYPASS;
                mask |= sys.ERR_DELAYED;
            }

            if (channelNo == 1)
            {
                mask |= sys.SENSOR_IDX1_NOK;
                mask |= sys.SENSOR_IDX1_NOK_DELAYED;
                mask |= sys.SIGNAL_AC_IDX1_NOK;
                mask |= sys.SIGNAL_AC_IDX1_NOK_DELAYED;
                mask |= sys.SIGNAL_DC_IDX1_NOK;
                mask |= sys.SIGNAL_DC_IDX1_NOK_DELAYED;
            }
            if (channelNo == 2)
            {
                mask |= sys.SENSOR_IDX2_NOK;
                mask |= sys.SENSOR_IDX2_NOK_DELAYED;
                mask |= sys.SIGNAL_AC_IDX2_NOK;
                mask |= sys.SIGNAL_AC_IDX2_NOK_DELAYED;
                mask |= sys.SIGNAL_DC_IDX2_NOK;
                mask |= sys.SIGNAL_DC_IDX2_NOK_DELAYED;

            }
            return mask;
        }

        /// <summary>
        /// Delayed bits only. A channel number other than 1 or 2 yields just ERR_DELAYED.
        /// </summary>
        public uint GetChannelNOkDelayedOnlyMask(int channelNo)
        {
            PelraVia.GeneratedCode.SystemStateConst sys = new PelraVia.GeneratedCode.SystemStateConst();
            uint mask = 0;
            mask |= sys.ERR_DELAYED;

            if (channelNo == 1)
            {
                mask |= sys.SENSOR_IDX1_NOK_DELAYED;
                mask |= sys.SIGNAL_AC_IDX1_NOK_DELAYED;
                mask |= sys.SIGNAL_DC_IDX1_NOK_DELAYED;
            }
            if (channelNo == 2)
            {
                mask |= sys.SENSOR_IDX2_NOK_DELAYED;
                mask |= sys.SIGNAL_AC_IDX2_NOK_DELAYED;
                mask |= sys.SIGNAL_DC_IDX2_NOK_DELAYED;
            }
            return mask;
        }
        #endregion

        #region Profile

        /// <summary>
        /// Read by CheckKeySetting and by WriteMetadataToContainer, which looks up the basic view
        /// model among its ConfigGroups.
        /// </summary>
        public AbstractConfigProfile Profile
        {
            get { return _profile; }
            set
            {
                _profile = value;
                // Key function changes re-raise SelectedKeySource, so CheckKeySetting is evaluated
                // again when a digital input is assigned or removed.
                if (value is AbstractDixonSMaxProfile)
                {
                    ((AbstractDixonSMaxProfile) value).DigitalInPins.Key1Fct.PropertyChanged += (s, e) =>
                    {
                        RaisePropertyChanged(nameof(SelectedKeySource));
                    };
                    ((AbstractDixonSMaxProfile) value).DigitalInPins.Key2Fct.PropertyChanged += (s, e) =>
                    {
                        RaisePropertyChanged(nameof(SelectedKeySource));
                    };
                }
            }
        }

        /// <summary>
        /// One analysis view model per channel. Their HasChanges flags, config groups and container
        /// data are merged into this view model's, and the cutoff setters write their band limits.
        /// </summary>
        public DixonAnalysisViewModel AnalysisViewModel1 { get; set; }
        public DixonAnalysisViewModel AnalysisViewModel2 { get; set; }

        /// <summary>
        /// Built in InitViewModels from the matching feeder and analysis view model, and handed to
        /// that analysis view model on write and read.
        /// </summary>
        public IMeasurementChannelSpecificSubpart Channel1Parts
        {
            get { return _channel1Parts; }
            set
            {
                _channel1Parts = value;
                RaisePropertyChanged(nameof(Channel1Parts));
            }
        }

        public IMeasurementChannelSpecificSubpart Channel2Parts
        {
            get { return _channel2Parts; }
            set
            {
                _channel2Parts = value;
                RaisePropertyChanged(nameof(Channel2Parts));
            }
        }
        #endregion

        /// <summary>
        /// Feeder 1 decides the unit, evaluations, integration and range span. Feeder 2 is used for
        /// its own channel's acquisition ranges, analysis, point id, bypass flag and channel info.
        /// </summary>
        protected ISensorInputExt _feeder1;
        protected ISensorInputExt _feeder2;

        #region MeasurementMetaData
        protected BlockAddress _measurementNotOkSource;

        protected BlockAddress _measurementDelayedNotOkSource;

        protected BlockAddress _measurementOkSource;

        protected BlockAddress _measurementDelayedOkSource;

        protected BlockDataSource _measurementNotOkBlockDataSource;

        /// <summary>
        /// Both channels share the same GlobalCardWarning address, element 32 of the block whose
        /// first two values are 4 and 1.
        /// </summary>
        protected ChannelOk _channel1Ok = new ChannelOk
        {
            GlobalCardWarning = new BlockAddress(4, 1, 32),
        };

        protected ChannelOk _channel2Ok = new ChannelOk
        {
            GlobalCardWarning = new BlockAddress(4, 1, 32),
        };
        #endregion

        #region IProfilePart private attributes
        protected string _displayName;
        /// <summary>
        /// Cached by the ConfigGroups getter and null until its first read.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> _configGroups;
        #endregion

        #region basic config group private attribute

        /// <summary>
        /// Starts empty instead of null, so a new view model writes an empty point id until one is
        /// set.
        /// </summary>
        private string _pointId = "";

        List<KeySource> _keySources;
        private BlockAddress _ba_statusManager;

        protected BlockAddress _ba_SystemState;
        private BlockAddress _ba_BasisInfo;
        private BlockAddress _ba_NoTach;
        private BlockAddress _ba_Tach1;
        private BlockAddress _ba_Tach2;
        private BlockAddress _ba_MeasureVibDyn1;
        private BlockAddress _ba_MeasureVibDyn2;
        private BlockAddress _ba_MeasureVibDynComb;
        private BlockAddress _ba_MeasureVibDyn1_Value;
        private BlockAddress _ba_MeasureVibDyn1_Speed;
        private BlockAddress _ba_MeasureVibDyn2_Value;
        private KeySource _selectedKeySource;
        private bool _useSpeed;
        #endregion

        #region Init for MeasurementMetaData and evaluations
        private WendyBaseInterface.WendyProfile.Evaluation _selectedEvaluation;
        private float _cutoffFreqMin;
        private float _cutoffFreqMax;
        private float _acqUpperCutOffFrequencyAC;
        private double _measuringRange;
        private double _subspeed;
        private double _overSpeed;
        private double speedTolerance;
        /// <summary>
        /// Used for the base constructor's speed defaults. A derived constructor can change it only
        /// afterwards and must then reset again, as SmaxAbvLfMeasurementViewModel does.
        /// </summary>
        private double _nominalSpeed = 3000;
        private short rotationsPerCycleStationary = 4;
        private short rotationsPerCycleInstationary = 2;

        protected WendyBaseInterface.WendyProfile.Evaluation _displacement0P;
        protected WendyBaseInterface.WendyProfile.Evaluation _displacementPP;
        protected WendyBaseInterface.WendyProfile.Evaluation _velocity0P;
        protected WendyBaseInterface.WendyProfile.Evaluation _velocityPP;
        protected WendyBaseInterface.WendyProfile.Evaluation _acceleration0P;
        protected WendyBaseInterface.WendyProfile.Evaluation _accelerationPP;
        protected WendyBaseInterface.WendyProfile.Evaluation _voltageInput0P;
        protected WendyBaseInterface.WendyProfile.Evaluation _voltageInputPP;

        TimeWindow _selectedTimeWindow;
        IEnumerable<TimeWindow> _availableTimeWindows;

        /// <summary>
        /// Initial cutoffs in Hz. ResetSpeedCustomSetting in the constructor replaces them with
        /// CutoffFreqMax and CutoffFreqMin.
        /// </summary>
        private double _upperCutoffFrequency = 332;
        private double _lowerCutoffFrequency = 5;
        string _measurementDisplayName;
        #endregion

        #region private ScalarSource
        /// <summary>
        /// Starts empty, so ScalarSources.Any() in UpdateScalarSource works before the first list
        /// is set.
        /// </summary>
        protected IEnumerable<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();
        /// <summary>
        /// Starts empty and is filled by UpdateAvailableEvaluations during Init.
        /// </summary>
        private IEnumerable<Evaluation> _availableEvaluations = new List<Evaluation>();
        /// <summary>
        /// One flag per group name. A missing entry means the group is not customised.
        /// </summary>
        private readonly Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();

        private NumericScalarSource _scalarDisplacement0P;
        private NumericScalarSource _scalarDisplacement0PCh1;
        private NumericScalarSource _scalarDisplacement0PCh2;

        private NumericScalarSource _scalarDisplacementPP;
        private NumericScalarSource _scalarDisplacementPPCh1;
        private NumericScalarSource _scalarDisplacementPPCh2;

        private NumericScalarSource _scalarVelocity0P;
        private NumericScalarSource _scalarVelocity0PCh1;
        private NumericScalarSource _scalarVelocity0PCh2;

        private NumericScalarSource _scalarVelocityPP;
        private NumericScalarSource _scalarVelocityPPCh1;
        private NumericScalarSource _scalarVelocityPPCh2;

        private NumericScalarSource _scalarAcceleration0P;
        private NumericScalarSource _scalarAcceleration0PCh1;
        private NumericScalarSource _scalarAcceleration0PCh2;

        private NumericScalarSource _scalarAccelerationPP;
        private NumericScalarSource _scalarAccelerationPPCh1;
        private NumericScalarSource _scalarAccelerationPPCh2;

        private OffScalarSource _scalarOff;

        private NumericScalarSource _scalarDisplacementRmsCh1;
        private NumericScalarSource _scalarDisplacementRmsCh2;
        private NumericScalarSource _scalarVelocityRmsCh1;
        private NumericScalarSource _scalarVelocityRmsCh2;
        private NumericScalarSource _scalarAccelerationRmsCh1;
        private NumericScalarSource _scalarAccelerationRmsCh2;

        private NumericScalarSource _scalarVoltageInput0P;
        private NumericScalarSource _scalarVoltageInput0PCh1;
        private NumericScalarSource _scalarVoltageInput0PCh2;

        private NumericScalarSource _scalarVoltageInputPP;
        private NumericScalarSource _scalarVoltageInputPPCh1;
        private NumericScalarSource _scalarVoltageInputPPCh2;

        private NumericScalarSource _scalarVoltageInputRmsCh1;
        private NumericScalarSource _scalarVoltageInputRmsCh2;
        #endregion

        #region ChangeableValues
        private bool _hasChanges;
        /// <summary>
        /// Null until InitChangeDetector runs at the end of the constructor.
        /// </summary>
        private ChangeDetector<AbstractSMaxMeasurementViewModel> _changeDetector;
        #endregion

        private AbstractConfigProfile _profile;

        private IMeasurementChannelSpecificSubpart _channel1Parts;

        private IMeasurementChannelSpecificSubpart _channel2Parts;
    }
}
