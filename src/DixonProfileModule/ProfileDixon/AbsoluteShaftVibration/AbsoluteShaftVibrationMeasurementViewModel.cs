/*
 * Configures one absolute shaft vibration measurement that combines two sensor channels, exposes
 * its settings as bindable properties, and moves them to and from an AtgContainer. The constructor
 * stores the two sensor feeders and runs Init, which builds both analysis view models, the block
 * addresses, key sources, alarm addresses, scalar sources, default speed values and the change
 * detector. WriteToContainer copies the properties into BasisInfo, the two per-channel vibration
 * blocks, the combined block, the status manager and the data log requests, then has each analysis
 * view model write its part and finally writes GUI and data metadata. ReadFromContainer reads the
 * same places back, checks the fixed block contents and resets the change detector. Shared state
 * runs through acqSetting, the two feeders, the simulation manager and the custom flag stored for
 * the "^Measurement$" group.
 */
#region using

using DravaRia.AtgCommunication;
using BsonParser;
using PelraVia;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Profile;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonUIInterface.I18n;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using DixonProfileModule.ProfileDixon.SMax;
using GenericUIModule.WidgetDescription;
using Prism.Commands;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;
using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Linq;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfilModule.Groups;
using WendyProfileModule.Interfaces;
using StatusHelper = DixonProfileModule.Common.StatusHelper;

#endregion

namespace DixonProfileModule.ProfileDixon.AbsoluteShaftVibration
{
    /// <summary>
    /// View Model for the 'Absolute Shaft Vibration' Measurement Functionality.
    ///
    /// Derives from <see cref="BindableBase"/>, so it can be used as a view model itself.
    /// Warning: Extend this class, if you need extra properties or methods that are relevant only to the GUI. Everything
    /// else must be implemented at a more basic level.
    /// </summary>
    /// <remarks>
    /// See https://www.nuget.org/packages/Prism.Core/ for documentation on Prism.
    /// </remarks>
    [I18N("DixonProfileModule")]
    public class AbsoluteShaftVibrationMeasurementViewModel : BindableBase,
                                           IScalarMeasurement,
                                           IResetCustomSetting,
                                           IMeasurementWithChannelSubparts,
                                           IMeasurementParent,
                                           INominalSpeed,
                                           ISubOverSpeedMRangeMeasurement,
                                           ISubOverSpeedMeasurement
    {
        /// <summary>
        /// Holds the acquisition constants and the write and check routines for both channels. The
        /// same instance serves WriteToContainer and ReadFromContainer. Field initializers run
        /// before the constructor body, so its frequency range is available when InitViewModels
        /// copies it into the band analysis limits.
        /// </summary>
        private AbsoluteShaftVibrationAcq acqSetting = new AbsoluteShaftVibrationAcq();

        /// <summary>
        /// Exposes the simulation manager. InitScalarSources registers one item per scalar in it,
        /// WriteToContainer redirects the selected items to their blocks, and
        /// WriteMetadataToContainer has it write its own metadata.
        /// </summary>
        public SimulationModeManager SimManager
        {
            get { return simManager; }
        }

        #region Fields

        /// <summary>
        /// Channel 1 input. Besides supplying its own acquisition limits, its AC range and
        /// Volt2SIFactor alone decide GetValuePeakPeak and therefore the upper bound of
        /// MeasuringRange, and Init subscribes to its property changes.
        /// </summary>
        protected ISensorInputExt _feeder1;
        /// <summary>
        /// Channel 2 input. It supplies the acquisition limits, scaling factor, point id and bypass
        /// flag for the second channel only.
        /// </summary>
        protected ISensorInputExt _feeder2;
        /// <summary>
        /// Channel ok addresses for channel 1. Only GlobalCardWarning is set here. The remaining
        /// four addresses are assigned in InitMeasurementSources, which Init calls during
        /// construction. Both channel objects share the same GlobalCardWarning address.
        /// </summary>
        protected ChannelOk _channel1Ok = new ChannelOk()
        {
            GlobalCardWarning = new BlockAddress(4, 1, 32)
        };

        protected ChannelOk _channel2Ok = new ChannelOk()
        {
            GlobalCardWarning = new BlockAddress(4, 1, 32)
        };

        /// <summary>
        /// The four measurement-level alarm addresses. They are assigned in InitMeasurementSources
        /// and only read afterwards through the matching getters.
        /// </summary>
        protected BlockAddress _measurementNotOkSource;
        protected BlockAddress _measurementDelayedNotOkSource;
        protected BlockAddress _measurementOkSource;
        protected BlockAddress _measurementDelayedOkSource;
        protected string _displayName;
        /// <summary>
        /// Built by UpdateMeasurementNotOkBlockDataSource, which only WriteToContainer calls. Until
        /// the first write the MeasurementNotOkBlockDataSource getter returns null.
        /// </summary>
        protected BlockDataSource _measurementNotOkBlockDataSource;
        /// <summary>
        /// Filled once by InitKeySources. ReadFromContainer searches this list to turn the tacho
        /// address stored in the device block back into a KeySource object.
        /// </summary>
        private List<KeySource> _keySources;
        /// <summary>
        /// Tracks the registered user settings against their originals. It is created last in Init
        /// and its originals are reset at the end of every ReadFromContainer.
        /// </summary>
        protected ChangeDetector<AbsoluteShaftVibrationMeasurementViewModel> _changeDetector;
        /// <summary>
        /// Backing value for HasChanges. It is written only through the private setter, from the
        /// change detector callback or from SubViewModel_PropertyChanged.
        /// </summary>
        private bool _hasChanges;

        /// <summary>
        /// Created with argument true. Each scalar source reads its value through an item made by
        /// this manager.
        /// </summary>
        private SimulationModeManager simManager = new SimulationModeManager(true);

        /// <summary>
        /// Allows to set set /get the custom setting visiblitlity of the gui group
        /// </summary>
        private Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();

        /// <summary>
        /// Block addresses assigned in InitBlockAddress. They have to exist before InitKeySources,
        /// because the key sources capture the tacho addresses as values.
        /// </summary>
        private BlockAddress _ba_statusManager;

        protected BlockAddress _ba_SystemState;
        private BlockAddress _ba_DataLogReq1;
        private BlockAddress _ba_DataLogReq2;
        protected BlockAddress _ba_BasisInfo;
        private BlockAddress _ba_NoTach;
        private BlockAddress _ba_Tach1;
        private BlockAddress _ba_Tach2;
        private BlockAddress _ba_MeasureVibDyn1;
        private BlockAddress _ba_MeasureVibDyn2;
        private BlockAddress _ba_MeasureVibDynComb;
        private BlockAddress _ba_MeasureVibDyn1_Value;
        private BlockAddress _ba_MeasureVibDyn2_Value;
        /// <summary>
        /// Starts as an empty string. ReadFromContainer replaces it only when BasisInfo has a
        /// "PointIdCombined" entry, so older containers keep the current value.
        /// </summary>
        private string _pointId = "";
        private KeySource _selectedKeySource;
        /// <summary>
        /// Kept in sync by the SelectedKeySource setter: false for a key whose address index equals
        /// INDEX_INACTIVE, and true for any other key.
        /// </summary>
        private bool _useSpeed;
        /// <summary>
        /// Default nominal speed in rpm. During Init, ResetSpeedCustomSetting derives sub speed
        /// 249, tolerance 49 and over speed 3499 from this 3000, and those become the change
        /// detector originals.
        /// </summary>
        double _nominalSpeed = 3000;
        /// <summary>
        /// Stays 0 until ReadFromContainer or a binding assigns MeasuringRange. The setter is what
        /// pushes the range to the scalar sources.
        /// </summary>
        double _measuringRange;
        double _subspeed;
        double _overSpeed;
        double speedTolerance;
        /// <summary>
        /// Sensor damping and cutoff defaults. ReadFromContainer divides the stored damping by
        /// 1000, so this 0.56 corresponds to a stored 560.
        /// </summary>
        double _sensor1Damping = 0.56;
        double _sensor1CutoffFrequency = 4.5;
        /// <summary>
        /// These defaults match the values that ResetSpeedCustomSetting assigns again: 4 rotations
        /// for stationary and 2 for instationary.
        /// </summary>
        short rotationsPerCycleStationary = 4;
        short rotationsPerCycleInstationary = 2;
        /// <summary>
        /// Used as the initial selection, as the fallback when BasisInfo has no time window entry,
        /// and as the reset target. It is also the last entry of AvailableTimeWindows, so the
        /// fallback value is always found there.
        /// </summary>
        protected static TimeWindow DefaultTimeWindow = TimeWindowImplHelper.OneThousandSixHundredTwentyFiveMs;
        private TimeWindow _selectedTimeWindow = DefaultTimeWindow;
        /// <summary>
        /// Built on first access of AvailableTimeWindows and then kept.
        /// </summary>
        private IEnumerable<TimeWindow> _availableTimeWindows;
        /// <summary>
        /// Set to ChannelComb in the constructor. It is passed to the measurement config group in
        /// CreateConfigGroups.
        /// </summary>
        private CommonDeviceInterface.Profile.ChannelEnum _measureChannel;
        private string _measurementDisplayName;

        //scalar definitions:
        protected NumericScalarSource _scalarDisplacement0P;
        /// <summary>
        /// Per-channel displacement scalars. Like the combined scalar they are created in
        /// InitScalarSources and receive every MeasuringRange change through UpdateMeasuringRange.
        /// </summary>
        protected NumericScalarSource _scalarValueChannel1;
        protected NumericScalarSource _scalarValueChannel2;
        // scalar for sim mode
        protected IEnumerable<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();

        /// <summary>
        /// The "Off" choice among the scalar sources. It has no value source, but it still receives
        /// range updates.
        /// </summary>
        protected OffScalarSource _scalarOff;

        /// <summary>
        /// Cached result of CreateConfigGroups, built on the first ConfigGroups access.
        /// </summary>
        private IEnumerable<ProfileConfigGroup> _configGroups;
        /// <summary>
        /// Set from outside through Profile. CheckKeySetting and WriteMetadataToContainer read it.
        /// </summary>
        private AbstractConfigProfile _profile;

        private DixonAnalysisViewModel _analysisViewModel1;
        private DixonAnalysisViewModel _analysisViewModel2;
        /// <summary>
        /// Default evaluation for 0-P displacement in micrometres. WriteMetadataToContainer
        /// publishes its EvaluationId.
        /// </summary>
        private Evaluation _selectedEvaluation = new Evaluation("DixonProfileModule", "lblDisplacement0P", "unit_micrometer", (byte)1);
        /// <summary>
        /// Subparts created in InitViewModels. Each is passed back to its analysis view model on
        /// write and read.
        /// </summary>
        private IMeasurementChannelSpecificSubpart _channel1Parts;
        private IMeasurementChannelSpecificSubpart _channel2Parts;

        #endregion Fields

        #region Construction

        /// <summary>
        /// The feeders must be non-null and must implement INotifyPropertyChanged, because Init
        /// casts feeder 1 to that interface to subscribe to it.
        /// </summary>
        public AbsoluteShaftVibrationMeasurementViewModel(ISensorInputExt feeder1, ISensorInputExt feeder2)
        {
            _feeder1 = feeder1;
            _feeder2 = feeder2;

            _measureChannel = CommonDeviceInterface.Profile.ChannelEnum.ChannelComb;

            // Init calls virtual methods, so an override in a derived class runs before that
            // class's own constructor body.
            Init();
        }

        /// <summary>
        /// Order matters here. Block addresses must exist before key sources and measurement
        /// sources use them. Scalar sources must exist before ResetSpeedCustomSetting and
        /// MeasuringRange touch them. The change detector must come last so it records the
        /// initialised values as originals.
        /// </summary>
        private void Init()
        {
            // The analysis view models come first because InitChangeDetector's callback and
            // CreateConfigGroups both read them.
            InitViewModels();

            // Looked up through the common service locator. The two registrations tie DisplayName
            // and MeasurementDisplayName to the localized text for MeasurementKey in the
            // "DixonProfileModule" resource set.
            var i18NManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();
            i18NManager.RegisterPropertyUpdate(this, "DixonProfileModule", MeasurementKey, x => x.DisplayName);
            i18NManager.RegisterPropertyUpdate(this, "DixonProfileModule", MeasurementKey,
                                               x => x.MeasurementDisplayName);

            InitBlockAddress();
            InitKeySources();
            InitMeasurementSources();
            InitScalarSources();
            // This runs before InitChangeDetector, so the derived speed defaults and the default
            // time window are recorded as unchanged values.
            ResetSpeedCustomSetting();
            InitChangeDetector();

            // For M.6565, we have to handle PropertyChanged of Interface _feeder1
            PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)_feeder1, Feeder1_PropertyChanged, string.Empty);
        }

        /// <summary>
        /// Factory hook for derived cards. Each analysis view model gets its channel number, its
        /// feeder, this view model as parent and the three enabled analysis kinds: band, energy in
        /// band and order.
        /// </summary>
        protected virtual DixonAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            return new DixonAnalysisViewModel(channelNumber, feeder, true, this, new AnalysisEnum[]
            {
                            AnalysisEnum.BandAnalysis,
                            AnalysisEnum.EnergyInBandAnalysis,
                            AnalysisEnum.OrderAnalysis,
            });
        }

        /// <summary>
        /// Both analysis view models are created before the subparts, and their HasChanges changes
        /// feed this view model's HasChanges.
        /// </summary>
        protected virtual void InitViewModels()
        {
            _analysisViewModel1 = CreateAnalysisViewModel(_feeder1, 1);
            // The band limits are copied from acqSetting before the subpart is created, so the
            // subpart sees the final range.
            _analysisViewModel1.BandRangeRangeMin = acqSetting.MeasureFreqRangeMin;
            _analysisViewModel1.BandRangeRangeMax = acqSetting.MeasureFreqRangeMax;
            // Subscribing here routes each analysis HasChanges change into this view model through
            // SubViewModel_PropertyChanged.
            _analysisViewModel1.PropertyChanged += SubViewModel_PropertyChanged;
            // The setter raises Channel1Parts, so a bound view picks up the new subpart.
            Channel1Parts = CreateMeasurementSubpartViewModel(_feeder1, _analysisViewModel1);

            _analysisViewModel2 = CreateAnalysisViewModel(_feeder2, 2);
            _analysisViewModel2.BandRangeRangeMin = acqSetting.MeasureFreqRangeMin;
            _analysisViewModel2.BandRangeRangeMax = acqSetting.MeasureFreqRangeMax;
            _analysisViewModel2.PropertyChanged += SubViewModel_PropertyChanged;
            Channel2Parts = CreateMeasurementSubpartViewModel(_feeder2, _analysisViewModel2);
        }

        public void UpdateBandMinRangeFrequency(AbstractAnalysisViewModel analysis)
        {
        }

        /// <summary>
        /// Exposes acqSetting's AC upper cutoff. IsLowFrequencyMeasurement is a constant false for
        /// this measurement.
        /// </summary>
        public float AcqUpperCutOffFrequencyAC { get { return acqSetting.UpperCutOffFrequencyAC; } }
        public bool IsLowFrequencyMeasurement { get { return false; } }

        /// <summary>
        /// Factory hook. The subpart receives the feeder, its analysis view model and this view
        /// model as parent.
        /// </summary>
        protected virtual MeasurementSubpartViewModel CreateMeasurementSubpartViewModel(ISensorInputExt inputFeeder, DixonAnalysisViewModel analysisVM)
        {
            return new MeasurementSubpartViewModel(inputFeeder, analysisVM, this);
        }

        /// <summary>
        /// HasChanges is true if either analysis or this view model's own detector reports a
        /// change.
        /// </summary>
        protected virtual void SubViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The constant pattern compares the property name as a string. Only HasChanges
            // notifications from either analysis view model trigger the recomputation.
            if (e.PropertyName is nameof(AbstractAnalysisViewModel.HasChanges))
            {
                var hasSubviewModelChanges = _analysisViewModel1.HasChanges || _analysisViewModel2.HasChanges;
                HasChanges = hasSubviewModelChanges || _changeDetector.HasChanges;
            }
        }

        /// <summary>
        /// Changes to the channel 1 AC range or sensor alter the upper limit of MeasuringRange, so
        /// the validator bound is refreshed.
        /// </summary>
        protected virtual void Feeder1_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the listed names matter. Other feeder 1 changes are ignored.
            switch (e.PropertyName)
            {
                case nameof(ISensorInputExt.ValidACRangeMin):
                case nameof(ISensorInputExt.ValidACRangeMax):
                case nameof(SensorInputViewModel.SelectedSensor):
                    // 6. The range of the measurement range field has to be dependent on the select short circuit values of the CC, the crossover range and the max. range
                    RaisePropertyChanged(nameof(MRangeMax));
                    _analysisViewModel2.UpdateBandAnalysisMeasuringRangeMax();
                    break;
            }
        }

        #endregion

        #region General

            #region Properties

        /// <summary>
        /// Rebuilt on each WriteToContainer from the current bypass settings, so it reflects the
        /// last write and not the live state.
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
        /// This measurement provides no additional ok source, so callers always get null.
        /// </summary>
        public BlockAddress AdditionalMeasurementOkSource
        {
            get
            {
                return null;
            }
        }

        public IChannelOk Channel1Ok
        {
            get { return _channel1Ok; }
        }

        public IChannelOk Channel2Ok
        {
            get { return _channel2Ok; }
        }

        /// <summary>
        /// Fixed English name. The localized text goes to DisplayName through the i18n registration
        /// in Init.
        /// </summary>
        public string Name
        {
            get { return "Absolute Shaft Vibration"; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                RaisePropertyChanged(nameof(DisplayName));
            }
        }

        public string MetaDataGuiPath
        {
            get { return "GUI.Channels.Combined"; }
        }

        /// <summary>
        /// This path is the prefix for the combined value, range, channel-ok and speed entries that
        /// WriteMetadataToContainer writes.
        /// </summary>
        public string MetaDataDataPath
        {
            get { return "Data.ChannelCombined"; }
        }

        #endregion Properties

        #region Key methods

        /// <summary>
        /// Order matters: the first entry, Key 1, is the default selection.
        /// </summary>
        protected void InitKeySources()
        {
            // Each key source pairs a label with the block address that marks it. Key 1 and Key 2
            // use the tacho addresses and time mode uses the all-zero NoTach address.
            // ReadFromContainer matches entries by that address's Index and Component.
            _keySources = new List<KeySource>
            {
                new KeySource("lblKey1", _ba_Tach1 ),
                new KeySource("lblKey2", _ba_Tach2 ),
                new KeySource("lblTime", _ba_NoTach ),
            };

            SelectedKeySource = _keySources.FirstOrDefault();
        }

        /// <summary>
        /// This is the full not-ok mask for one channel: card-level errors plus the sensor, AC and
        /// DC bits of that channel's index. Channel numbers other than 1 or 2 get only the
        /// card-level bits.
        /// </summary>
        public virtual uint GetChannelNOkDelayedMask(byte channelNo)
        {
            // A new constants object is created per call. The mask is built by OR-ing its bit
            // constants, so duplicate bits do no harm.
            var systemStateConst = new SystemStateConst();
            uint retVal = 0;

            // SW_ERR, HW_ERR, STATUS_NOT_OPERATIONAL, TEMP_SHUTDOWN
            retVal |= systemStateConst.SW_ERR;
            retVal |= systemStateConst.HW_ERR;
            retVal |= systemStateConst.STATUS_NOT_OPERATIONAL;
            retVal |= systemStateConst.TEMP_SHUTDOWN;

            // The bypass and delayed-error bits join the mask only when bypass is set to affect
            // channel ok for that channel.
            if ((channelNo == 1 && _feeder1.BypassAffectsCokViewModel.BypassAffectsCok) ||
                (channelNo == 2 && _feeder2.BypassAffectsCokViewModel.BypassAffectsCok))
            {
                retVal |= systemStateConst.BYPASS;
                retVal |= systemStateConst.ERR_DELAYED;
            }

            // Example: channel 1 with bypass affecting channel ok gives the four card bits,
            // BYPASS, ERR_DELAYED and the six index-1 sensor and signal bits.
            if (channelNo == 1)
            {
                // SENSOR_NOK,SENSOR_NOK_DELAYED,SIGNAL_AC_NOK,
                // SIGNAL_AC_NOK_DELAYED,SIGNAL_DC_NOK,SIGNAL_DC_NOK_DELAYED,
                retVal |= systemStateConst.SENSOR_IDX1_NOK;
                retVal |= systemStateConst.SENSOR_IDX1_NOK_DELAYED;
                retVal |= systemStateConst.SIGNAL_AC_IDX1_NOK;
                retVal |= systemStateConst.SIGNAL_AC_IDX1_NOK_DELAYED;
                retVal |= systemStateConst.SIGNAL_DC_IDX1_NOK;
                retVal |= systemStateConst.SIGNAL_DC_IDX1_NOK_DELAYED;
            }

            if (channelNo == 2)
            {
                retVal |= systemStateConst.SENSOR_IDX2_NOK;
                retVal |= systemStateConst.SENSOR_IDX2_NOK_DELAYED;
                retVal |= systemStateConst.SIGNAL_AC_IDX2_NOK;
                retVal |= systemStateConst.SIGNAL_AC_IDX2_NOK_DELAYED;
                retVal |= systemStateConst.SIGNAL_DC_IDX2_NOK;
                retVal |= systemStateConst.SIGNAL_DC_IDX2_NOK_DELAYED;
            }

            return retVal;
        }

        /// <summary>
        /// Only the delayed variants are included, so this mask is a subset of
        /// GetChannelNOkDelayedMask for the same channel.
        /// </summary>
        public virtual uint GetChannelNOkDelayedOnlyMask(int channelNo)
        {
            // ERR_DELAYED is added for every channel number, so any value other than 1 or 2
            // returns just that bit. The parameter is an int here, while the full mask takes a
            // byte.
            var systemStateConst = new SystemStateConst();
            uint retVal = 0;

            // ERR_DELAYED
            retVal |= systemStateConst.ERR_DELAYED;

            if (channelNo == 1)
            {
                // SENSOR_NOK_DELAYED, SIGNAL_AC_NOK_DELAYED, SIGNAL_DC_NOK_DELAYED

                retVal |= systemStateConst.SENSOR_IDX1_NOK_DELAYED;
                retVal |= systemStateConst.SIGNAL_AC_IDX1_NOK_DELAYED;
                retVal |= systemStateConst.SIGNAL_DC_IDX1_NOK_DELAYED;
            }

            if (channelNo == 2)
            {
                retVal |= systemStateConst.SENSOR_IDX2_NOK_DELAYED;
                retVal |= systemStateConst.SIGNAL_AC_IDX2_NOK_DELAYED;
                retVal |= systemStateConst.SIGNAL_DC_IDX2_NOK_DELAYED;
            }

            return retVal;
        }

        #endregion Key methods

        #region Metadata methods

        /// <summary>
        /// These BasisInfo keys are shared by WriteToContainer and ReadFromContainer. Renaming one
        /// changes where values are stored, so containers written earlier would no longer be read
        /// back under it.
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

        protected string TimeWindowMetaPath
        {
            get { return "Measurement.TimeWindow"; }
        }

        #endregion Metadata methods

        #region Write/Read methods

        /// <summary>
        /// The data source reads the ME_SYSTEM_STATE field of the system state block and tests it
        /// against the mask. It goes through GetExtendedChannelNOkDelayedMask, so a derived card's
        /// extended mask is used here.
        /// </summary>
        protected void UpdateMeasurementNotOkBlockDataSource()
        {
            // The measurement fails if either channel fails: the two channel masks are OR-ed.
            var channelMask = GetExtendedChannelNOkDelayedMask(1) | GetExtendedChannelNOkDelayedMask(2);
            _measurementNotOkBlockDataSource = _ba_SystemState.CreateBlockDataSource<SystemStatus, uint>(blk => blk._SystemStatus, (ushort)SystemStateOffsets.ME_SYSTEM_STATE, channelMask);
        }

        /// <summary>
        /// Writes in a fixed order: BasisInfo values, the per-channel measurement and acquisition
        /// settings, speed settings, the combined block, simulation routing, status manager masks,
        /// data log requests, the analysis subparts and finally metadata.
        /// </summary>
        public virtual void WriteToContainer(AtgContainer configContainer)
        {
            // The not-ok data source depends on the current bypass settings, so it is rebuilt on
            // every write.
            UpdateMeasurementNotOkBlockDataSource();

            // Every block is fetched by its address and then changed field by field. None of them
            // is stored back explicitly, so the changes are made on the objects that GetBlock
            // returns.
            var settings = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            var measVibDyn1 = configContainer.GetBlock<MeasureVibDynExt>(_ba_MeasureVibDyn1);
            var measVibDyn2 = configContainer.GetBlock<MeasureVibDynExt>(_ba_MeasureVibDyn2);
            var measVibDynCombined = configContainer.GetBlock<MeasureCombVib>(_ba_MeasureVibDynComb);
            var statusManager = configContainer.GetBlock<StatusManager>(_ba_statusManager);
            var dataLogReq1 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq1);
            var dataLogReq2 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq2);

            // The range, custom flag, point id and time window are stored in BasisInfo because the
            // device blocks cannot hold them. ReadFromContainer reads the same paths back.
            settings.SetValue(MeasurementRangeMetaPath, MeasuringRange);
            // The custom flag is saved as a bool taken from the "^Measurement$" group.
            // ReadFromContainer feeds it back through SetCustomSettings.
            settings.SetValue(MeasurementCustomSettingsMetaPath, GetCustomSettings("^Measurement$"));

            // AISubVib needs this timeWindow setting
            settings.SetValue("PointIdCombined", PointId);
            settings.SetValue(TimeWindowMetaPath, SelectedTimeWindow.TimeInMs);

            // Each channel's volts-to-SI factor is narrowed to float for the device block, one per
            // feeder.
            float volt2SIFactor = (float)_feeder1.Volt2SIFactor;
            float volt2SIFactorCh2 = (float)_feeder2.Volt2SIFactor;

            acqSetting.SetMeasurementCh1(measVibDyn1.Measvibdyn, volt2SIFactor);
            // Damping and cutoff are written only for channel 2. Channel 1 gets just its scaling
            // factor.
            acqSetting.SetMeasurementCh2(measVibDyn2.Measvibdyn, Sensor1Damping, (float)Sensor1CutoffFrequency, volt2SIFactorCh2);
            // Each channel's acquisition block gets its own feeder's source and valid AC and DC
            // ranges, converted to float.
            acqSetting.SetAcquisition(measVibDyn1.Acqvibdyn, _feeder1.Source,
                (float)_feeder1.ValidACRangeMin, (float)_feeder1.ValidACRangeMax,
                (float)_feeder1.ValidDCRangeMin, (float)_feeder1.ValidDCRangeMax);
            acqSetting.SetAcquisition(measVibDyn2.Acqvibdyn, _feeder2.Source,
                (float)_feeder2.ValidACRangeMin, (float)_feeder2.ValidACRangeMax,
                (float)_feeder2.ValidDCRangeMin, (float)_feeder2.ValidDCRangeMax);

            // Speedsettings
            if (SelectedKeySource.Value.Index == (int)BlockAddress.INDEX_INACTIVE)
            {
                // Set Speed without Tacho
                int adjustedDataWindowLength = SpeedSettingsExtHelper.GetAdjustedTimeBlockLen(acqSetting.DecimationrateAC, SelectedTimeWindow);
                // In time mode both channels get the same window length, derived from the AC
                // decimation rate and the selected time window. No speed values are passed.
                SpeedsettingsHelper.SetSpeedsettingWithoutTach(measVibDyn1.Measvibdyn.Speedsetting, adjustedDataWindowLength);
                SpeedsettingsHelper.SetSpeedsettingWithoutTach(measVibDyn2.Measvibdyn.Speedsetting, adjustedDataWindowLength);
            }
            else
            {
                // In standard mode only the nominal speed is passed, and the helper derives the
                // remaining limits. The custom values are used only when the custom flag is set.
                if (!GetCustomSettings("^Measurement$"))
                {
                    // Set Speed with Tacho (standard)
                    SpeedsettingsHelper.SetSpeedsettingWithTach(measVibDyn1.Measvibdyn.Speedsetting, SelectedKeySource.Value,
                        NominalSpeed, (int)acqSetting.BlockLen);
                    SpeedsettingsHelper.SetSpeedsettingWithTach(measVibDyn2.Measvibdyn.Speedsetting, SelectedKeySource.Value,
                        NominalSpeed, (int)acqSetting.BlockLen);
                }
                else
                {
                    // Set Speed with Tacho (custom settings)
                    SpeedsettingsHelper.SetSpeedsettingWithTach(measVibDyn1.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed,
                        SubSpeed, SpeedTolerance, OverSpeed, RotationsPerCycleInstationary, RotationsPerCycleStationary, (int)acqSetting.BlockLen);
                    SpeedsettingsHelper.SetSpeedsettingWithTach(measVibDyn2.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed,
                        SubSpeed, SpeedTolerance, OverSpeed, RotationsPerCycleInstationary, RotationsPerCycleStationary, (int)acqSetting.BlockLen);
                }
            }

            // Some adjustment to prevente an answer of COM_NOK when everything is default
            measVibDynCombined.Datasource1 = _ba_MeasureVibDyn1_Value;
            // The combined block reads the value addresses of both channel blocks with factors 1
            // and -1 and uses the ABS_PLUS calculation. These assignments do not depend on any
            // property.
            measVibDynCombined.Datasource2 = _ba_MeasureVibDyn2_Value;
            measVibDynCombined.Factor1 = 1;
            measVibDynCombined.Factor2 = -1;
            measVibDynCombined.Calculation = (short)Calculation.ABS_PLUS;

            // simulation mode channel combined
            foreach (SimulationModeItem x in simManager.getEnumeratorOfSelectedSources(SimChannelType.Me_Ch_C) )
                x.setDataSource(configContainer, _ba_MeasureVibDynComb);

            // Each simulation item selected for a channel type is pointed at that type's block:
            // the combined type at the combined block, channel 1 and channel 2 types at their own
            // measurement blocks.
            foreach (SimulationModeItem x in simManager.getEnumeratorOfSelectedSources(SimChannelType.Me_Ch_1))
                x.setDataSource(configContainer, _ba_MeasureVibDyn1);

            foreach (SimulationModeItem x in simManager.getEnumeratorOfSelectedSources(SimChannelType.Me_Ch_2))
                x.setDataSource(configContainer, _ba_MeasureVibDyn2);

            // #### StatusManager ####
            statusManager.Internalstate[0].Expectationvalue = 0;
            // Internal states 0 to 2 hold the full not-ok masks for channel 1, channel 2 and their
            // union. States 3 to 5 hold the delayed-only masks in the same layout. Every
            // expectation value is 0. The uint masks are cast to int for the block fields.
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

            // #### DataLogReq ####
            DataLogReqHelper.SetDataLogReq(dataLogReq1, new BlockAddress(3, 1, 3));
            // The check in ReadFromContainer compares against these same two addresses, so both
            // places have to change together.
            DataLogReqHelper.SetDataLogReq(dataLogReq2, new BlockAddress(3, 2, 3));

            // #### Write Subparts ####
            _analysisViewModel1.WriteToContainer(configContainer, _channel1Parts);
            // Each analysis view model writes its own blocks, using its channel's subpart.
            _analysisViewModel2.WriteToContainer(configContainer, _channel2Parts);

            // Metadata comes last and receives the acquisition blocks just filled, so the
            // published sample frequencies match this write.
            WriteMetadataToContainer(configContainer, measVibDyn1.Acqvibdyn, measVibDyn2.Acqvibdyn);
        }

        /// <summary>
        /// The reading order matters: the custom flag must be set before the speed branch reads it,
        /// the sensor values before the channel 2 check uses them, and every property before the
        /// final SetOriginals.
        /// </summary>
        public virtual void ReadFromContainer(AtgContainer configContainer)
        {
            var settings = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            var measVibDyn1 = configContainer.GetBlock<MeasureVibDynExt>(_ba_MeasureVibDyn1);
            var measVibDyn2 = configContainer.GetBlock<MeasureVibDynExt>(_ba_MeasureVibDyn2);
            var dataLogReq1 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq1);
            var dataLogReq2 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq2);

            // This assignment goes through the setter, which also pushes the range to every scalar
            // source.
            MeasuringRange = settings.GetValue<double>(MeasurementRangeMetaPath);

            if (settings.PathExist("PointIdCombined"))
            {
                PointId = settings.GetValue<string>("PointIdCombined");
            }

            // Restoring the custom flag raises a change for all properties, so Active and Visible
            // conditions are re-evaluated right away.
            SetCustomSettings("^Measurement$",
                settings.GetValue<bool>(MeasurementCustomSettingsMetaPath));

            // Older containers without a time window entry fall back to the default. An entry that
            // is present but not in AvailableTimeWindows throws, so the read fails.
            int timeWindowValue = settings.GetValueOrFallback(TimeWindowMetaPath, DefaultTimeWindow.TimeInMs);
            // Lookup is by TimeInMs, so only the five entries of AvailableTimeWindows can match.
            TimeWindow selectedTimeWindow = AvailableTimeWindows.FirstOrDefault(x => x.TimeInMs == timeWindowValue);

            if (selectedTimeWindow == null)
            {
                throw new ProfileConstandException($"Unknown Time window with value {timeWindowValue} ms was written");
            }

            SelectedTimeWindow = selectedTimeWindow;

            float volt2SIFactor = (float)_feeder1.Volt2SIFactor;
            float volt2SIFactorCh2 = (float)_feeder2.Volt2SIFactor;

            // These calls check the stored acquisition blocks against values computed from the
            // current feeders. Unlike the write path, they change nothing in the blocks.
            acqSetting.CheckAcquisition(measVibDyn1.Acqvibdyn, _feeder1.Source,
                (float)_feeder1.ValidACRangeMin, (float)_feeder1.ValidACRangeMax,
                (float)_feeder1.ValidDCRangeMin, (float)_feeder1.ValidDCRangeMax);
            acqSetting.CheckAcquisition(measVibDyn2.Acqvibdyn, _feeder2.Source,
                (float)_feeder2.ValidACRangeMin, (float)_feeder2.ValidACRangeMax,
                (float)_feeder2.ValidDCRangeMin, (float)_feeder2.ValidDCRangeMax);

            // The damping is stored in thousandths, so a stored 560 reads back as 0.56. Both
            // sensor settings come from the channel 2 block.
            Sensor1Damping = measVibDyn2.Measvibdyn.Bandwidthsettings.Damping / 1000d;
            Sensor1CutoffFrequency = measVibDyn2.Measvibdyn.Bandwidthsettings.Cutofffrequencylow;

            // The channel 2 check runs after both sensor values are read, so it compares the block
            // against the values just taken from it.
            acqSetting.CheckMeasurementCh1(measVibDyn1.Measvibdyn, volt2SIFactor);
            acqSetting.CheckMeasurementCh2(measVibDyn2.Measvibdyn, Sensor1Damping, (float)Sensor1CutoffFrequency, volt2SIFactorCh2);

            // Speedsettings
            SelectedKeySource = _keySources.FirstOrDefault(x =>
                 x.Value.Index == measVibDyn1.Measvibdyn.Speedsetting.Tachselect.Index &&
                 x.Value.Component == measVibDyn1.Measvibdyn.Speedsetting.Tachselect.Component);

            // Same branch test as in WriteToContainer. Time mode checks only the window length,
            // and tacho mode first rebuilds the speed properties from channel 1's trigger table.
            if (SelectedKeySource.Value.Index == (int)BlockAddress.INDEX_INACTIVE)
            {
                // Set Speed without Tacho
                int adjustedDataWindowLength = SpeedSettingsExtHelper.GetAdjustedTimeBlockLen(acqSetting.DecimationrateAC, SelectedTimeWindow);
                SpeedsettingsHelper.CheckSpeedsettingWithoutTach(measVibDyn1.Measvibdyn.Speedsetting, adjustedDataWindowLength);
                SpeedsettingsHelper.CheckSpeedsettingWithoutTach(measVibDyn2.Measvibdyn.Speedsetting, adjustedDataWindowLength);
            }
            else
            {
                // Trigger modes are read only from channel 1. Channel 2 is checked against the
                // same values below.
                SubSpeed =
                    measVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[0].Speedvalue;
                // Entries 0 and 3 of the trigger table hold the sub speed and the over speed.
                OverSpeed =
                    measVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[3].Speedvalue;
                // NominalSpeed and SpeedTolerance are rebuilt from the middle and upper trigger
                // speeds. Example: entries 1 and 2 of 2951 and 3049 give nominal 3000 and
                // tolerance 49.
                NominalSpeed = (measVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue +
                                measVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) /
                                2;
                SpeedTolerance = (measVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue -
                                  measVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue)
                                / 2;
                // Rotations per cycle come from the trigger source values of the same entries 1
                // and 2 that hold the nominal speed band.
                RotationsPerCycleStationary =
                    (short)measVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Triggersourcevalue;
                RotationsPerCycleInstationary =
                    (short)measVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Triggersourcevalue;

                // The standard check needs only the nominal speed. The custom check compares the
                // block against every value read above.
                if (!GetCustomSettings("^Measurement$"))
                {
                    // Set Speed with Tacho (standard)
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(measVibDyn1.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed,
                                                                  (int)acqSetting.BlockLen);
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(measVibDyn2.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed,
                                                                  (int)acqSetting.BlockLen);
                    // In standard mode the custom speed fields are overwritten with defaults
                    // derived from the nominal speed just read. This discards the values taken
                    // from the trigger table above.
                    ResetSpeedCustomSetting();
                }
                else
                {
                    // Set Speed with Tacho (custom settings)
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(measVibDyn1.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed,
                                                                  SubSpeed, SpeedTolerance,
                                                                  OverSpeed,
                                                                  RotationsPerCycleInstationary, RotationsPerCycleStationary, (int)acqSetting.BlockLen);
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(measVibDyn2.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed,
                                                                  SubSpeed, SpeedTolerance,
                                                                  OverSpeed,
                                                                  RotationsPerCycleInstationary, RotationsPerCycleStationary, (int)acqSetting.BlockLen);
                }
            }

            // Data log requests are checked against the fixed addresses used by WriteToContainer.
            DataLogReqHelper.CheckDataLogReq(dataLogReq1, new BlockAddress(3, 1, 3));
            DataLogReqHelper.CheckDataLogReq(dataLogReq2, new BlockAddress(3, 2, 3));

            #region Read Subparts

            // Each analysis view model reads its own blocks with its channel's subpart. It runs
            // before SetOriginals, so its values are also loaded when this view model's originals
            // are taken.
            _analysisViewModel1.ReadFromContainer(configContainer, _channel1Parts);
            _analysisViewModel2.ReadFromContainer(configContainer, _channel2Parts);

            #endregion


            // Originals are taken only after every property has been assigned, so loading a
            // container leaves HasChanges false.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Adds to the existing status metadata: combined and per-channel card info, the channel-ok
        /// widgets, current values, trend and FFT widgets, data paths for values, speed and channel
        /// ok, simulation and capture info, then writes the document back.
        /// </summary>
        protected virtual void WriteMetadataToContainer(AtgContainer container,
            AcquisitionVibDyn acqVibDyn1, AcquisitionVibDyn acqVibDyn2)
        {
            // Metadata is gathered into the existing status document and written back only at the
            // end.
            BsonDocument meta = container.GetStatusMetaData();
            // One variable is reused for the combined, channel 1 and channel 2 widget prefixes.
            string prefix = "";

            // 1+2 Combined:
            meta["GUI.Channels.Combined.Name.TT"] = "lblChannelCombined";
            meta["GUI.Channels.Combined.PointId.C"] = PointId;
            // The combined point id is written both under the GUI channel path and as card info
            // field CHC.
            meta[UIMetaDataPaths.CARD_INFO_FIELD_NAME("CC", "CHC") + ".TT"] = "lblPointIdCombined";
            meta[UIMetaDataPaths.CARD_INFO_FIELD_VALUE("CC", "CHC") + ".C"] = PointId;

            // The value card info is written only when a numeric scalar exists. The first such
            // source in the list is the combined displacement.
            if (ScalarSources.FirstOrDefault(x => x is NumericScalarSource) is NumericScalarSource numericSource)
            {
                meta[UIMetaDataPaths.CARD_INFO_FIELD_NAME("CC", "CHV") + ".TT"] = "lblValue";
                meta[UIMetaDataPaths.CARD_INFO_FIELD_UNIT("CC", "CHV") + ".C"] = numericSource.UnitId;
                meta[UIMetaDataPaths.CARD_INFO_FIELD_VALUE("CC", "CHV") + ".DS"] = numericSource.ValueSource;
            }

            // Ch1+Ch2 Info:
            meta[UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "CH1") + ".TT"] = "lblPointId1";
            // Channel card info shows each feeder's own point id.
            meta[UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "CH1") + ".C"] = _feeder1.PointId;

            meta[UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "CH2") + ".TT"] = "lblPointId2";
            meta[UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "CH2") + ".C"] = _feeder2.PointId;


            // Later extended with ".Trend" for the combined trend widget.
            prefix = "GUI.Channels.Combined.TimeDataWidgets";

            // One constants object supplies every mask bit for the data sources below.
            var sysState = new SystemStateConst();
            //Data Source for the common mask
            BlockDataSource channelCommon = _ba_SystemState.CreateBlockDataSource<SystemStatus, uint>(blk => blk._SystemStatus, (ushort)SystemStateOffsets.ME_SYSTEM_STATE, sysState.SW_ERR | sysState.HW_ERR | sysState.TEMP_SHUTDOWN | sysState.STATUS_NOT_OPERATIONAL);
            // Mask combined 
            var ch1NotOkDelayedMask = GetExtendedChannelNOkDelayedMask(1);
            // These go through the extended mask hook, so derived cards change the channel-ok
            // flags here too.
            var ch2NotOkDelayedMask = GetExtendedChannelNOkDelayedMask(2);

            // channelsCommon carries the channel 1 mask and is the channel 1 head flag, ch2Common
            // is the channel 2 head flag, and channelsAll uses the union and feeds the combined
            // ChannelOK path.
            BlockDataSource channelsCommon = _ba_SystemState.CreateBlockDataSource<SystemStatus, uint>(blk => blk._SystemStatus, (ushort)SystemStateOffsets.ME_SYSTEM_STATE, ch1NotOkDelayedMask);
            BlockDataSource ch2Common = _ba_SystemState.CreateBlockDataSource<SystemStatus, uint>(blk => blk._SystemStatus, (ushort)SystemStateOffsets.ME_SYSTEM_STATE, ch2NotOkDelayedMask);
            BlockDataSource channelsAll = _ba_SystemState.CreateBlockDataSource<SystemStatus, uint>(blk => blk._SystemStatus, (ushort)SystemStateOffsets.ME_SYSTEM_STATE, ch1NotOkDelayedMask | ch2NotOkDelayedMask);

            // Data source for the single cards in the combined wigets
            BlockDataSource ch1_SensorNok = _ba_SystemState.CreateBlockDataSource<SystemStatus, uint>(blk => blk._SystemStatus, (ushort)SystemStateOffsets.ME_SYSTEM_STATE, sysState.SENSOR_IDX1_NOK | sysState.SENSOR_IDX1_NOK_DELAYED);
            // Sensor and signal sources hold only that channel's own bits, so each widget row
            // reacts to its channel only.
            BlockDataSource cha_SignalNok = _ba_SystemState.CreateBlockDataSource<SystemStatus, uint>(blk => blk._SystemStatus, (ushort)SystemStateOffsets.ME_SYSTEM_STATE, sysState.SIGNAL_AC_IDX1_NOK | sysState.SIGNAL_DC_IDX1_NOK | sysState.SIGNAL_DC_IDX1_NOK_DELAYED);
            BlockDataSource ch2_SensorNok = _ba_SystemState.CreateBlockDataSource<SystemStatus, uint>(blk => blk._SystemStatus, (ushort)SystemStateOffsets.ME_SYSTEM_STATE, sysState.SENSOR_IDX2_NOK | sysState.SENSOR_IDX2_NOK_DELAYED);
            BlockDataSource ch2_SignalNok = _ba_SystemState.CreateBlockDataSource<SystemStatus, uint>(blk => blk._SystemStatus, (ushort)SystemStateOffsets.ME_SYSTEM_STATE, sysState.SIGNAL_AC_IDX2_NOK | sysState.SIGNAL_DC_IDX2_NOK | sysState.SIGNAL_DC_IDX2_NOK_DELAYED);
            BlockDataSource channelBypass = _ba_SystemState.CreateBlockDataSource<SystemStatus, uint>(blk => blk._SystemStatus, (ushort)SystemStateOffsets.ME_SYSTEM_STATE, sysState.BYPASS);
            string uiPrefix;
            // The row counter starts at 1. If bypass affects channel ok, row 1 is Protection and
            // the sensor, signal and card health rows are 2, 3 and 4. Without bypass, row 1 is
            // left out and those rows still use 2, 3 and 4.
            int sensorId = 1;

            // Channel 1 uses Sensor 1
            uiPrefix = "GUI.Channels.1.Widgets.COK1";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(meta, uiPrefix, 1, GuiWidgetOrder.CHANNELOK, "lblChannelOk");
            // Head Flag
            meta[uiPrefix + ".HeadFlag.TrueColor.C"] = "ChNotOk";
            // The head flag shows ChNotOk when its source is true and Ok when it is false.
            meta[uiPrefix + ".HeadFlag.FalseColor.C"] = "Ok";
            meta[uiPrefix + ".HeadFlag.State.DS"] = channelsCommon;

            if (_feeder1.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                var currentIdx = sensorId.ToString();
                meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME(currentIdx) + ".TT"] = "lblProtection";
                meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(currentIdx, 1) + ".DS"] = channelBypass;
                meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(currentIdx, 1) + ".C"] = "ChNotOk";
                // Each row pairs its live source as state 1, coloured ChNotOk, with a constant
                // true as state 2, coloured Ok.
                meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(currentIdx, 2) + ".C"] = true;
                meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(currentIdx, 2) + ".C"] = "Ok";
            }

            var currentId = (++sensorId).ToString();
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME(currentId) + ".TT"] = "lblSensor";
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(currentId, 1) + ".DS"] = ch1_SensorNok;
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(currentId, 1) + ".C"] = "ChNotOk";
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(currentId, 2) + ".C"] = true;
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(currentId, 2) + ".C"] = "Ok";

            currentId = (++sensorId).ToString();
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME(currentId) + ".TT"] = "lblSignal";
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(currentId, 1) + ".DS"] = cha_SignalNok;
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(currentId, 1) + ".C"] = "ChNotOk";
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(currentId, 2) + ".C"] = true;
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(currentId, 2) + ".C"] = "Ok";

            currentId = (++sensorId).ToString();
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME(currentId) + ".TT"] = "lblCardHealth";
            // Card health shows the card-level bits only, through the same channelCommon source on
            // both channel widgets.
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(currentId, 1) + ".DS"] = channelCommon;
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(currentId, 1) + ".C"] = "ChNotOk";
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(currentId, 2) + ".C"] = true;
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(currentId, 2) + ".C"] = "Ok";


            // Channel 2 uses Sensor 2
            uiPrefix = "GUI.Channels.2.Widgets.COK2";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(meta, uiPrefix, 1, GuiWidgetOrder.CHANNELOK, "lblChannelOk");
            meta[uiPrefix + ".HeadFlag.TrueColor.C"] = "ChNotOk";
            meta[uiPrefix + ".HeadFlag.FalseColor.C"] = "Ok";
            meta[uiPrefix + ".HeadFlag.State.DS"] = ch2Common;

            // The counter is reset here. Otherwise channel 2's rows would continue at 5 after
            // channel 1's four.
            sensorId = 1;
            if (_feeder2.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                var currentIdx = sensorId.ToString();
                meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME(currentIdx) + ".TT"] = "lblProtection";
                meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(currentIdx, 1) + ".DS"] = channelBypass;
                meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(currentIdx, 1) + ".C"] = "ChNotOk";
                meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(currentIdx, 2) + ".C"] = true;
                meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(currentIdx, 2) + ".C"] = "Ok";
            }
            currentId = (++sensorId).ToString();
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME(currentId) + ".TT"] = "lblSensor";
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(currentId, 1) + ".DS"] = ch2_SensorNok;
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(currentId, 1) + ".C"] = "ChNotOk";
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(currentId, 2) + ".C"] = true;
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(currentId, 2) + ".C"] = "Ok";

            currentId = (++sensorId).ToString();
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME(currentId) + ".TT"] = "lblSignal";
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(currentId, 1) + ".DS"] = ch2_SignalNok;
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(currentId, 1) + ".C"] = "ChNotOk";
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(currentId, 2) + ".C"] = true;
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(currentId, 2) + ".C"] = "Ok";

            currentId = (++sensorId).ToString();
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME(currentId) + ".TT"] = "lblCardHealth";
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(currentId, 1) + ".DS"] = channelCommon;
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(currentId, 1) + ".C"] = "ChNotOk";
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(currentId, 2) + ".C"] = true;
            meta[uiPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(currentId, 2) + ".C"] = "Ok";

            //Status widget (Current Values Widget)
            string statusPrefix = "GUI.Channels.Combined.Widgets.CurrentValues";

            // The current values widget has six fields: speed and rotational frequency from the
            // channel 1 tacho, then DC and peak-to-peak AC voltage for sensor 1 and sensor 2.
            UIMetaDataFieldsWidgetPaths.SetUiWidget(meta, statusPrefix, 2, GuiWidgetOrder.SCALAR, "lblValues");

            // Current Value 1 - Speed
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME("1") + ".TT"] = "lblSpeed";

            // Speed is read only from the channel 1 status data block. The same source feeds
            // fields 1 and 2 and the rotation data paths further down.
            var tachoFrequencySensor1Source = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                new BlockAddress(24, 1, 0), s => s._TachoFrequency);

            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DS"] = tachoFrequencySensor1Source;
            // Speed shows the tacho frequency times 60, so 50 Hz is displayed as 3000 rpm.
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".S"] = 60f;
            // The speed field has no offset and no decimals.
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".O"] = 0f;
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DP"] = 0;
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("1") + ".C"] = "unit_rotations_per_minute";

            //Current Value 2 - Rot Freq
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME("2") + ".TT"] = "lblRotationalFrequency";
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DS"] = tachoFrequencySensor1Source;
            // The rotational frequency field shows the same tacho value unscaled, with one
            // decimal.
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DP"] = 1;
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("2") + ".C"] = "unit_hertz";

            // Current Value 3 - Sensor 1 DC
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME("3") + ".TT"] = "lblSensor1Dc";

            // The DC voltage of channel 1 is read from the status data block of channel 1 and
            // reused in the Data.Channel1 path.
            var ch1VoltageDC = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                new BlockAddress(24, 1, 0), s => s._VoltageDC);

            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DS"] = ch1VoltageDC;
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DP"] = 2;
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("3") + ".C"] = "unit_volt";

            // Current Value 4 - Sensor 1 AC (PeakPeak)
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME("4") + ".TT"] = "lblSensor1Ac";

            var ch1VoltagePeakPeakAC = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                 new BlockAddress(24, 1, 0), s => s._VoltagePeakPeakAC);

            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4") + ".DS"] = ch1VoltagePeakPeakAC;
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4") + ".DP"] = 2;
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("4") + ".C"] = "unit_volt";

            // Current Value 5 - Sensor 2 DC
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME("5") + ".TT"] = "lblSensor2Dc";

            // Channel 2 voltages read the same fields from the channel 2 status data block, which
            // differs only in the second part of the address.
            var ch2VoltageDC = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                new BlockAddress(24, 2, 0), s => s._VoltageDC);

            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("5") + ".DS"] = ch2VoltageDC;
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("5") + ".DP"] = 2;
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("5") + ".C"] = "unit_volt";

            // Current Value 6 - Sensor 2 AC
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME("6") + ".TT"] = "lblSensor2Ac";

            var ch2VoltagePeakPeakAC = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                new BlockAddress(24, 2, 0), s => s._VoltagePeakPeakAC);

            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("6") + ".DS"] = ch2VoltagePeakPeakAC;
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("6") + ".DP"] = 2;
            meta[statusPrefix + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("6") + ".C"] = "unit_volt";


            // Trend widget - GUI overview - Ch1 + Ch2 Combined
            string trendPrefix = $"{ prefix }.Trend";
            UIMetaDataTrendWidgetPaths.SetUiWidget(meta, trendPrefix, 2, GuiWidgetOrder.TREND, "");
            // With the list order set in InitScalarSources, the first scalar is the combined
            // displacement. The trend range runs from 0 to MeasuringRange.
            NumericScalarSource SingleScalar = ScalarSources.FirstOrDefault() as NumericScalarSource;
            meta[trendPrefix + ".UnitId.C"] = SingleScalar.UnitId;
            meta[trendPrefix + ".ValueRangeMin.C"] = 0d;
            meta[trendPrefix + ".ValueRangeMax.C"] = MeasuringRange;
            meta[trendPrefix + ".Value.DS"] = SingleScalar.ValueSource;
            meta[trendPrefix + ".Value.TD"] = 100;


            // Per-channel GUI sections repeat the name and point id, then add one FFT widget each.
            prefix = "GUI.Channels.1";
            meta[prefix + ".Name.TT"] = "lblChannel1";
            meta[prefix + ".PointId.C"] = _feeder1.PointId;
            prefix = $"{prefix}.TimeDataWidgets";

            string widgetPrefix = $"{ prefix }.FFT1";
            // Each FFT widget reads channel time data of length 2068 from block 71 of its channel.
            // The same sources are reused below as TimeData.
            BlockDataSource ds = BlockDataSourceHelper.CreateTimeDataBlockDataSource(new BlockAddress(71, 1, 0), 2068);

            meta[widgetPrefix + ".UIType.Name.C"] = "FFT";
            meta[widgetPrefix + ".UIType.Version.C"] = 1;

            meta[widgetPrefix + ".UIPriority.C"] = 1;

            meta[widgetPrefix + ".UIOrder.C"] = (int)GuiWidgetOrder.ANALYSIS;

            meta[widgetPrefix + ".UnitId.C"] = MeasuringRangeUnit;
            meta[widgetPrefix + ".SpectrumRange.C"] = MeasuringRange;
            // The FFT value range is symmetric around zero. A MeasuringRange of 64 gives -64 to
            // 64, and the same 64 is the spectrum range.
            meta[widgetPrefix + ".ValueRangeMin.C"] = MeasuringRange * -1;
            meta[widgetPrefix + ".ValueRangeMax.C"] = MeasuringRange;

            meta[widgetPrefix + ".Data.DS"] = ds;
            meta[widgetPrefix + ".Data.OA"] = true;

            prefix = "GUI.Channels.2";
            meta[prefix + ".Name.TT"] = "lblChannel2";
            meta[prefix + ".PointId.C"] = _feeder2.PointId;
            prefix = $"{prefix}.TimeDataWidgets";

            widgetPrefix = $"{ prefix }.FFT2";
            // Channel 2 reads block 71 of its own channel with the same length as channel 1.
            BlockDataSource ds2 = BlockDataSourceHelper.CreateTimeDataBlockDataSource(new BlockAddress(71, 2, 0), 2068);

            meta[widgetPrefix + ".UIType.Name.C"] = "FFT";
            meta[widgetPrefix + ".UIType.Version.C"] = 1;

            meta[widgetPrefix + ".UIPriority.C"] = 1;

            meta[widgetPrefix + ".UIOrder.C"] = (int)GuiWidgetOrder.ANALYSIS;
            meta[widgetPrefix + ".UnitId.C"] = MeasuringRangeUnit;
            meta[widgetPrefix + ".SpectrumRange.C"] = MeasuringRange;
            meta[widgetPrefix + ".ValueRangeMin.C"] = MeasuringRange * -1;
            meta[widgetPrefix + ".ValueRangeMax.C"] = MeasuringRange;

            meta[widgetPrefix + ".Data.DS"] = ds2;
            meta[widgetPrefix + ".Data.OA"] = true;

            // Resolved again here for unit ids, independent of the instance used in Init.
            var i18NManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();

            // used for AlarmMonitoring
            string outputUnitForFrequencySource = string.Format("Data.IO.SampleFrequencyCH{0}", 1);
            // The AC decimation rate is published as the channel sample frequency in Hz.
            meta[outputUnitForFrequencySource + ".C"] = Convert.ToSingle((int)acqVibDyn1.Decimationrateac);
            meta[outputUnitForFrequencySource + ".U"] = i18NManager.GetUnitId("unit_hertz");

            // Each channel publishes its own acquisition block's AC decimation rate.
            outputUnitForFrequencySource = string.Format("Data.IO.SampleFrequencyCH{0}", 2);
            meta[outputUnitForFrequencySource + ".C"] = Convert.ToSingle((int)acqVibDyn2.Decimationrateac);
            meta[outputUnitForFrequencySource + ".U"] = i18NManager.GetUnitId("unit_hertz");

            // One external bypass source is built and assigned to both channels' bypass paths.
            var externalBypassDataSource = _ba_SystemState.CreateBlockDataSource<SystemStatus, uint>(blk => blk._SystemStatus, (ushort)SystemStateOffsets.ME_SYSTEM_STATE, sysState.BYPASS | 16777216u | 33554432u);
            meta["Data.IO.BypassCH1.DS"] = externalBypassDataSource;
            meta["Data.IO.BypassCH2.DS"] = externalBypassDataSource;

            var firstSource = ScalarSources.FirstOrDefault() as NumericScalarSource;
            // The data paths are written only when the first scalar is numeric. The capture info
            // further down points to the Data.Channel1 and Data.Channel2 ChannelOK paths written
            // in this block.
            if (firstSource != null)
            {
                meta[MetaDataDataPath + ".Value.DS"] = firstSource.ValueSource;
                meta[MetaDataDataPath + ".Value.U"] = i18NManager.GetUnitId(firstSource.UnitId);
                meta[MetaDataDataPath + ".Value.IV"] = true;
                // Scale is written only when it is not 1 and offset only when it is not 0, so
                // default values leave no entry.
                if (firstSource.Scale != 1)
                {
                    meta[MetaDataDataPath + ".Value.S"] = firstSource.Scale;
                }
                if (firstSource.Offset != 0)
                {
                    meta[MetaDataDataPath + ".Value.O"] = firstSource.Offset;
                }

                meta[MetaDataDataPath + ".ValueRangeMin.C"] = firstSource.RangeMin;
                meta[MetaDataDataPath + ".ValueRangeMin.U"] = i18NManager.GetUnitId(firstSource.UnitId);
                meta[MetaDataDataPath + ".ValueRangeMax.C"] = firstSource.RangeMax;
                meta[MetaDataDataPath + ".ValueRangeMax.U"] = i18NManager.GetUnitId(firstSource.UnitId);

                meta[MetaDataDataPath + ".ChannelOK.DS"] = channelsAll;
                meta[MetaDataDataPath + ".ChannelOK.I"] = true;
                meta[MetaDataDataPath + ".ChannelOK.IV"] = true;

                meta[MetaDataDataPath + ".RotationFrequency.DS"] = tachoFrequencySensor1Source;
                meta[MetaDataDataPath + ".RotationFrequency.U"] = i18NManager.GetUnitId("unit_hertz");

                meta[MetaDataDataPath + ".RotationSpeed.DS"] = tachoFrequencySensor1Source;
                // Rotation speed reuses the tacho frequency with scale 60, as the current values
                // widget does.
                meta[MetaDataDataPath + ".RotationSpeed.S"] = 60f;
                meta[MetaDataDataPath + ".RotationSpeed.U"] = i18NManager.GetUnitId("unit_rotations_per_minute");

                meta[MetaDataDataPath + ".PointId.C"] = PointId;

                // Channel 1
                BlockDataSource channel1OK = _ba_SystemState.CreateBlockDataSource<SystemStatus, uint>(blk => blk._SystemStatus, (ushort)SystemStateOffsets.ME_SYSTEM_STATE, GetExtendedChannelNOkDelayedMask(1));
                // Channel 2 
                BlockDataSource channel2OK = _ba_SystemState.CreateBlockDataSource<SystemStatus, uint>(blk => blk._SystemStatus, (ushort)SystemStateOffsets.ME_SYSTEM_STATE, GetExtendedChannelNOkDelayedMask(2));

                // Per-channel entries sit under "Data" and not under MetaDataDataPath.
                string channelDataPath = "Data";
                meta[channelDataPath + ".Channel1.ChannelOK.DS"] = channel1OK;
                meta[channelDataPath + ".Channel1.ChannelOK.I"] = true;
                meta[channelDataPath + ".Channel2.ChannelOK.DS"] = channel2OK;
                meta[channelDataPath + ".Channel2.ChannelOK.I"] = true;

                // Channel 1 
                meta[channelDataPath + ".Channel1.VoltageDC.DS"] = ch1VoltageDC;
                meta[channelDataPath + ".Channel1.VoltageDC.U"] = i18NManager.GetUnitId("unit_volt");
                // Channel 2 
                meta[channelDataPath + ".Channel2.VoltageDC.DS"] = ch2VoltageDC;
                meta[channelDataPath + ".Channel2.VoltageDC.U"] = i18NManager.GetUnitId("unit_volt");

                // Channel1
                meta[channelDataPath + ".Channel1.VoltageAC.DS"] = ch1VoltagePeakPeakAC;
                meta[channelDataPath + ".Channel1.VoltageAC.U"] = i18NManager.GetUnitId("unit_volt");
                // Channel2
                meta[channelDataPath + ".Channel2.VoltageAC.DS"] = ch2VoltagePeakPeakAC;
                meta[channelDataPath + ".Channel2.VoltageAC.U"] = i18NManager.GetUnitId("unit_volt");

                meta[channelDataPath + ".Channel1.PointId.C"] = _feeder1.PointId;
                meta[channelDataPath + ".Channel2.PointId.C"] = _feeder2.PointId;

                // Zero-to-peak values per channel come from each channel's status data block and
                // are labelled with the combined scalar's unit.
                var Ch1Value0P = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                    new BlockAddress(24, 1, 0), s => s._Zero2Peak);
                var Ch2Value0P = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                   new BlockAddress(24, 2, 0), s => s._Zero2Peak);

                meta[channelDataPath + ".Channel1.Value0P.DS"] = Ch1Value0P;
                meta[channelDataPath + ".Channel1.Value0P.U"] = i18NManager.GetUnitId(firstSource.UnitId);

                meta[channelDataPath + ".Channel2.Value0P.DS"] = Ch2Value0P;
                meta[channelDataPath + ".Channel2.Value0P.U"] = i18NManager.GetUnitId(firstSource.UnitId);

                meta[channelDataPath + ".Channel1.ValueRangeMin.C"] = 0f;
                meta[channelDataPath + ".Channel1.ValueRangeMin.U"] = i18NManager.GetUnitId(firstSource.UnitId);

                meta[channelDataPath + ".Channel2.ValueRangeMin.C"] = 0f;
                meta[channelDataPath + ".Channel2.ValueRangeMin.U"] = i18NManager.GetUnitId(firstSource.UnitId);

                // Each channel's value range is 0 to MeasuringRange, cast to float.
                meta[channelDataPath + ".Channel1.ValueRangeMax.C"] = (float)MeasuringRange;
                meta[channelDataPath + ".Channel1.ValueRangeMax.U"] = i18NManager.GetUnitId(firstSource.UnitId);

                meta[channelDataPath + ".Channel2.ValueRangeMax.C"] = (float)MeasuringRange;
                meta[channelDataPath + ".Channel2.ValueRangeMax.U"] = i18NManager.GetUnitId(firstSource.UnitId);

                meta[channelDataPath + ".Channel1.TimeData.DS"] = ds;
                meta[channelDataPath + ".Channel1.TimeData.OA"] = true;
                meta[channelDataPath + ".Channel2.TimeData.DS"] = ds2;
                meta[channelDataPath + ".Channel2.TimeData.OA"] = true;

                meta[MetaDataDataPath + ".Evaluation.C"] = SelectedEvaluation.EvaluationId;
                // The physical quantity id is derived from the combined scalar's unit and stored
                // as a byte.
                meta[MetaDataDataPath + ".Measurement.PhysicalQuantity.C"] = (byte)CommonUIInterface.I18n.Units.GetPhysicalQuantity(firstSource.UnitId).Id;
            }

            // Order analysis phase metadata is written per channel, only for a channel whose
            // analysis view model has order analysis active.
            if (_analysisViewModel1.OrderAnalysisActiv)
            {
                global::DixonProfileModule.Common.OrderAnalysisHelper.WriteMetaDataPhasesToContainer(meta, (int)1);
            }

            if (_analysisViewModel2.OrderAnalysisActiv)
            {
                global::DixonProfileModule.Common.OrderAnalysisHelper.WriteMetaDataPhasesToContainer(meta, (int)2);
            }

            // Profile must be set before this runs, because its ConfigGroups is read here. When no
            // basic view model is found, card name and machine become "-".
            var basicViewModel = BasicViewModelHelper.GetBasicViewModel<DixonMonitorBasicViewModel>(Profile.ConfigGroups);

            string cardName = basicViewModel != null ? basicViewModel.CardName : "-";
            string machine = basicViewModel != null ? basicViewModel.Machine : "-";
            // Capture info per channel uses that feeder's point id, scaling factor, unit and
            // physical quantity name, plus the channel-ok path written above.
            GenericUIModule.WidgetDescription.CapturableChannelsMetaDataPaths.SetChannelInfo(meta, 1, _feeder1.PointId, cardName, machine, MeasurementDisplayName, (float)_feeder1.Volt2SIFactor, _feeder1.UnitId, CommonUIInterface.I18n.Units.GetPhysicalQuantity(_feeder1.UnitId).Name, "Data.Channel1.ChannelOK");
            GenericUIModule.WidgetDescription.CapturableChannelsMetaDataPaths.SetChannelInfo(meta, 2, _feeder2.PointId, cardName, machine, MeasurementDisplayName, (float)_feeder2.Volt2SIFactor, _feeder2.UnitId, CommonUIInterface.I18n.Units.GetPhysicalQuantity(_feeder2.UnitId).Name, "Data.Channel2.ChannelOK");

            // firstSource is dereferenced here outside the null check above, so ScalarSources must start
            // with a numeric source.
            simManager.WriteMetaDataToContainer(meta, MeasurementKey, firstSource.RangeMin, firstSource.RangeMax, GetActiveMaskSimModeByIndex);

            // A bypass notification is written only for a channel whose bypass flag affects
            // channel ok, matching the extra mask bits in GetChannelNOkDelayedMask.
            if (_feeder1.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                StatusHelper.WriteCardBypassAffectsCokNotification(meta, _ba_SystemState, 1);
            }

            if (_feeder2.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                StatusHelper.WriteCardBypassAffectsCokNotification(meta, _ba_SystemState, 2);
            }

            // The whole document is written back in one call, so nothing above reaches the
            // container before this line.
            container.SetStatusMetaData(meta);

        }

        /// <summary>
        /// Passed as a callback to the simulation manager's metadata writer. It only delegates to
        /// StatusHelper.
        /// </summary>
        protected virtual BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return StatusHelper.GetActiveMaskSimModeByIndex(index);
        }

        /// <summary>
        /// Virtual and called from InitScalarSources during construction, so a derived override
        /// must not rely on its own constructor having run.
        /// </summary>
        public virtual BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
        {
            return StatusHelper.GetSimulationModeValueSource(simItem);
        }

        /// <summary>
        /// This is an override point for derived cards. Here it equals the plain mask.
        /// </summary>
        protected virtual uint GetExtendedChannelNOkDelayedMask(byte channelNo)
        {
            // Base behaviour: no extra bits beyond GetChannelNOkDelayedMask.
            return GetChannelNOkDelayedMask(channelNo);
        }

            #endregion Read/Write methods

        #endregion General

        #region IChangeable

        /// <summary>
        /// Every persisted user setting must be registered here, or HasChanges ignores it.
        /// SetHasChanges also merges in both analysis view models.
        /// </summary>
        protected virtual void InitChangeDetector()
        {
            // The detector watches this instance through the property selectors below.
            _changeDetector = new ChangeDetector<AbsoluteShaftVibrationMeasurementViewModel>(this);
            // The callback merges both analysis view models into HasChanges, like
            // SubViewModel_PropertyChanged.
            _changeDetector.SetHasChanges = x => HasChanges = x || _analysisViewModel1.HasChanges || _analysisViewModel2.HasChanges;
            _changeDetector.Add(x=> x.SelectedKeySource);
            _changeDetector.Add(x => x.MeasuringRange);
            _changeDetector.Add(x => x.NominalSpeed);
            _changeDetector.Add(x => x.SubSpeed);
            _changeDetector.Add(x => x.OverSpeed);
            _changeDetector.Add(x => x.SpeedTolerance);
            _changeDetector.Add(x => x.Sensor1Damping);
            _changeDetector.Add(x => x.Sensor1CutoffFrequency);
            _changeDetector.Add(x => x.RotationsPerCycleInstationary);
            _changeDetector.Add(x => x.RotationsPerCycleStationary);
            _changeDetector.Add(x => x.PointId);
            _changeDetector.Add(x => x.SelectedTimeWindow);
            // Originals are taken from the values set earlier in Init. ReadFromContainer takes
            // them again after loading.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Public read, private write. Each assignment raises HasChanges even when the value is
        /// unchanged.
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

        #region Level 0 - Communication

        /// <summary>
        /// The Tach1 and Tach2 addresses double as key source values. NoTach (all zero) marks time
        /// mode in IsTimeModeSelected.
        /// </summary>
        protected void InitBlockAddress()
        {
            // Pairs that differ only in the second part serve channel 1 and channel 2: tacho, data
            // log request and measurement blocks.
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

            // These differ from the measurement block addresses only in the third part. They are
            // the value inputs of the combined block in WriteToContainer.
            _ba_MeasureVibDyn1_Value = new BlockAddress(3, 1, 2);
            _ba_MeasureVibDyn2_Value = new BlockAddress(3, 2, 2);
        }

        #endregion

        #region ResetCustomSettings

        /// <summary>
        /// Only the "^Measurement$" group has a reset. Any other group name does nothing.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
            if (groupName == "^Measurement$")
                ResetSpeedCustomSetting();
        }

        /// <summary>
        /// Also called from Init and from ReadFromContainer in standard mode, so the custom speed
        /// fields always follow the current NominalSpeed there.
        /// </summary>
        private void ResetSpeedCustomSetting()
        {
            // Defaults are fractions of NominalSpeed. Example: nominal 3000 rpm gives sub speed
            // 249 (never below 1), tolerance 49 and over speed 3499 (capped at 65535). The casts
            // truncate, so 3000 * 0.08333333334 becomes 249, not 250.
            PropertyHelper.ForcePropertyChange<int>(x => SubSpeed = x, Math.Max((int)(NominalSpeed * 0.08333333334), 1));
            PropertyHelper.ForcePropertyChange<int>(x => SpeedTolerance = x, (int)(NominalSpeed * 0.01666666667));
            PropertyHelper.ForcePropertyChange<int>(x => OverSpeed = x, Math.Min((int)(NominalSpeed * 1.16666666667), 65535));
            // When the over speed hits the 65535 cap, the tolerance is recomputed as half the gap
            // to the capped over speed. Example: nominal 60000 gives over speed 65535 and
            // tolerance 2767 instead of 999.
            if (OverSpeed >= 65535)
            {
                PropertyHelper.ForcePropertyChange<int>(x => SpeedTolerance = x, (int)((OverSpeed - NominalSpeed) * 0.5));
            }
            // The rotations per cycle go back to the same values as the field initializers.
            PropertyHelper.ForcePropertyChange<short>(x => RotationsPerCycleInstationary = x, 2);
            PropertyHelper.ForcePropertyChange<short>(x => RotationsPerCycleStationary = x, 4);

            // Reset TimeWindow
            SelectedTimeWindow = DefaultTimeWindow;
        }

        /// <summary>
        /// Checks for custom settings of a group
        /// </summary>
        /// <param name="groupName">name of the config group</param>
        /// <returns>group supports custom settings</returns>
        public bool HasCustomSettings(string groupName)
        {
            // Any group name is reported as supporting custom settings.
            return true;
        }

        /// <summary>
        /// Checks for custom settings for a group
        /// </summary>
        /// <param name="groupName">name of the config group</param>
        /// <returns>CustomSetting set?</returns>
        public bool GetCustomSettings(string groupName)
        {
            // A missing group counts as not customised.
            return _customSettings.ContainsKey(groupName) && _customSettings[groupName];
        }

        /// <summary>
        /// Sets the custom setting of for a group
        /// </summary>
        /// <param name="groupName">name of the config group</param>
        /// <param name="value">true or false</param>
        public void SetCustomSettings(string groupName, bool value)
        {
            // An empty property name tells bindings that every property changed, so Active and
            // Visible conditions that depend on asMeasurement are re-evaluated.
            _customSettings[groupName] = value;
            RaisePropertyChanged("");
        }

        #endregion ResetCustomSettings

        #region GenericPropertys

        #region PointId

        /// <summary>
        /// A point id of up to 64 ASCII characters. It is stored in BasisInfo as "PointIdCombined"
        /// and published in the combined card info and the data path.
        /// </summary>
        [Important(true)]
        [DisplayName("lblPointId")]
        [Description("ttPointId")]
        [Cardinality(64, "ascii")]
        [Group("Measurement")]
        [Order(11)]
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

        #region Keys

        /// <summary>
        /// Source list for the SelectedKeySource selection attribute. The entries are shown by
        /// their DisplayName.
        /// </summary>
        public IEnumerable<KeySource> KeySources
        {
            get { return _keySources; }
        }

        /// <summary>
        /// Registered with the change detector. Profile's digital input handlers also re-raise this
        /// property so that CheckKeySetting runs again.
        /// </summary>
        [DisplayName("lblTacho")]
        [Description("ttTacho")]
        [Group("Measurement")]
        [Order(40)]
        [Selection(nameof(KeySources), nameof(KeySource.DisplayName))]
        public KeySource SelectedKeySource
        {
            // Each assignment also updates UseSpeed, so a null value throws here.
            get { return _selectedKeySource; }
            set
            {
                _selectedKeySource = value;

                RaisePropertyChanged(nameof(SelectedKeySource));
                // Time mode is detected here by the index of the selected address, the same test
                // WriteToContainer uses.
                if (SelectedKeySource.Value.Index ==
                    (int)BlockAddress.INDEX_INACTIVE)
                {
                    UseSpeed = false;
                }
                else
                {
                    UseSpeed = true;
                }
            }
        }

        #endregion Keys

        #region SpeedSupportProperties
        /// <summary>
        /// Derived, not persisted. Only this class and derived classes can set it.
        /// </summary>
        public bool UseSpeed
        {
            get { return _useSpeed; }
            protected set
            {
                _useSpeed = value;
                RaisePropertyChanged(nameof(UseSpeed));
            }
        }

        /// <summary>
        /// Allowed range is 1 to 65000 rpm with no decimals. The default speed fields are derived
        /// from this value.
        /// </summary>
        [Important(true)]
        [DisplayName("lblNominalSpeed")]
        [Description("ttNominalSpeed")]
        [Group("Measurement")]
        [Order(50)]
        [RangeValidator(Min = "1", Max = "65000")]
        [Visible("!UseSpeed")]
        [Unit("unit_rotations_per_minute", "false")]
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

        #region Customized

        /// <summary>
        /// The upper limit of 32.767 with three decimals matches the stored thousandths: the read
        /// path's division by 1000 maps a stored 32767 to 32.767.
        /// </summary>
        [DisplayName("lblSensor1Damping")]
        [Description("ttSensor1Damping")]
        [Group("Measurement")]
        [Order(55)]
        [RangeValidator(Min = "0", Max = "32.767")]
        [DecimalPlaces("3")]
        public double Sensor1Damping
        {
            get { return _sensor1Damping; }
            set
            {
                _sensor1Damping = value;

                RaisePropertyChanged(nameof(Sensor1Damping));
            }
        }

        /// <summary>
        /// Limited to 0 to 65.535 Hz with three decimals. CheckTimeWindowSetting also uses it to
        /// judge the time window.
        /// </summary>
        [DisplayName("lblSensor1CutoffFrequency")]
        [Description("ttSensor1CutoffFrequency")]
        [Group("Measurement")]
        [Order(56)]
        [RangeValidator(Min = "0", Max = "65.535")]
        [Unit("unit_hertz", "false")]
        [DecimalPlaces("3")]
        public double Sensor1CutoffFrequency
        {
            get { return _sensor1CutoffFrequency; }
            set
            {
                _sensor1CutoffFrequency = value;

                RaisePropertyChanged(nameof(Sensor1CutoffFrequency));
            }
        }

        /// <summary>
        /// Returns the custom flag as the strings "true" and "false" for the Active attributes of
        /// the Measurement_O fields.
        /// </summary>
        public string asMeasurement()
        {
            if (!GetCustomSettings("^Measurement$"))
            {
                return "false";
            }
            return "true";
        }

        /// <summary>
        /// Unit for MeasuringRange and the FFT widgets.
        /// </summary>
        public string MeasuringRangeUnit { get { return "unit_micrometer"; } }

        public virtual double MRangeMin { get { return 0; } }

        /// <summary>
        /// Shortcut without integration. Both arguments are ignored by the implementation below
        /// anyway.
        /// </summary>
        protected double GetValuePeakPeak()
        {
            return GetValuePeakPeak(false, 1);
        }

        /// <summary>
        /// Example: a peak-to-peak span of 64 µm allows a measuring range of at most 32.
        /// </summary>
        public virtual double MRangeMax
        {
            get
            {
                // The only evaluation is 0-P, which spans half the peak-to-peak range.
                return GetValuePeakPeak() / 2;
            }
        }

        /// <summary>
        /// The channel argument and integration parameters are ignored. The result is always
        /// channel 1's AC span times Volt2SIFactor, rounded to 3 decimals. Example: AC range
        /// -10..-2 V at 8 µm/V gives 64.
        /// </summary>
        public virtual double GetValuePeakPeak(bool integrate, double integrationUnitFactor,
            CommonDeviceInterface.Profile.ChannelEnum channel = CommonDeviceInterface.Profile.ChannelEnum.Channel1)
        {
            // Math.Abs makes the order of the two range limits irrelevant.
            var maxPeakPeak = Math.Round((double)Math.Abs(_feeder1.ValidACRangeMax - _feeder1.ValidACRangeMin) * _feeder1.Volt2SIFactor, 3);
            return maxPeakPeak;
        }

        /// <summary>
        /// The validator bounds come from MRangeMin and MRangeMax. Feeder 1 changes raise
        /// MRangeMax, so the upper bound follows the sensor's AC range.
        /// </summary>
        [DisplayName("lblMeasuringRange")]
        [Description("ttMeasuringRange")]
        [Group("Measurement")]
        [Order(30)]
        [Unit("!MeasuringRangeUnit", "false")]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        public double MeasuringRange
        {
            get { return _measuringRange; }
            // Every assignment pushes the new maximum, with minimum 0, to all scalar sources. The
            // scalar sources must exist before this setter runs.
            set
            {
                _measuringRange = value;

                RaisePropertyChanged(nameof(MeasuringRange));
                // The minimum is fixed at 0 for every scalar source.
                UpdateMeasuringRange(0, value);
            }
        }

        /// <summary>
        /// Used only in custom tacho mode. Its upper bound comes from GetRangeMax_SubSpeed, and
        /// CheckSubspeedSetting checks the same limit across fields.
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

        /// <summary>
        /// The sub speed must stay below nominal minus tolerance, clamped to 1..65535. Example:
        /// 3000 and 49 give 2951.
        /// </summary>
        private double GetRangeMax_SubSpeed
        {
            get
            {
                // Edge case: nominal 40 with tolerance 50 gives -10, which is raised to 1.
                return Math.Min(65535, ((_nominalSpeed - speedTolerance) < 1) ? 1 : (_nominalSpeed - speedTolerance));
            }
        }

        /// <summary>
        /// Must be at least nominal plus tolerance, checked by CheckOverSpeedSetting. The field
        /// validator itself allows 1 to 65535.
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
        /// Bounded above by GetRangeMax_DeltaSpeed, which depends on the current sub, nominal and
        /// over speeds.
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
        /// The tolerance may not exceed the smaller gap to sub speed or over speed, clamped to
        /// 1..65535. Example: 3000, sub speed 249 and over speed 3499 give 499.
        /// </summary>
        private string GetRangeMax_DeltaSpeed()
        {
            // Whichever gap to nominal is smaller becomes the bound. The result is returned as a
            // string for the validator.
            if ((_overSpeed - _nominalSpeed) < (_nominalSpeed - _subspeed))
            {
                return Math.Min(65535, Math.Max(1, (_overSpeed - _nominalSpeed))).ToString();
            }
            else
            {
                return Math.Min(65535, Math.Max(1, (_nominalSpeed - _subspeed))).ToString();
            }
        }

        /// <summary>
        /// Both rotations-per-cycle fields allow 1 to 128. ReadFromContainer takes them from
        /// trigger table entries 1 and 2.
        /// </summary>
        [DisplayName("lblRotationsPerCycleStationary")]
        [Description("ttRotationsPerCycleStationary")]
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

        [DisplayName("lblRotationsPerCycleInstationar")]
        [Description("ttRotationsPerCycleInstationar")]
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
        /// Five windows in ascending order. The last one is DefaultTimeWindow, so reads and resets
        /// can always find it.
        /// </summary>
        public IEnumerable<TimeWindow> AvailableTimeWindows
        {
            get
            {
                if (_availableTimeWindows == null)
                {
                    _availableTimeWindows = new List<TimeWindow>
                    {
                        TimeWindowImplHelper.OneHundredMs,
                        TimeWindowImplHelper.TwoHundredMs,
                        TimeWindowImplHelper.FiveHundredMs,
                        TimeWindowImplHelper.OneThousandMs,
                        TimeWindowImplHelper.OneThousandSixHundredTwentyFiveMs
                    };
                }

                return _availableTimeWindows;
            }
        }

        /// <summary>
        /// Stored as TimeInMs in BasisInfo. In time mode it sets the window length written to both
        /// speed settings.
        /// </summary>
        [DisplayName("lblTimeWindow")]
        [Description("lblTimeWindow")]
        [Group("Measurement_O")]
        [Order(145)]
        [Active("!asMeasurement")]
        [Visible("!IsTimeModeSelected")]
        [Selection(nameof(AvailableTimeWindows), nameof(TimeWindow.DisplayName))]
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
        /// Compares the selected key's address with _ba_NoTach. The UseSpeed setter and the write
        /// path test Index against INDEX_INACTIVE instead.
        /// </summary>
        public bool IsTimeModeSelected
        {
            get
            {
                if (SelectedKeySource.Value == _ba_NoTach)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Warns when the window is shorter than one period of the effective cutoff, meaning the
        /// larger of the DC removal cutoff and the sensor cutoff. Example: 100 ms at 4.5 Hz gives
        /// 450, below 1000, so a warning. 1625 ms gives 7312.5 and no result. It applies only in
        /// custom time mode with a positive cutoff and returns null otherwise.
        /// </summary>
        [CrossCheckMethod]
        public CommonDAVFramework.Helper.CheckResult CheckTimeWindowSetting()
        {
            CommonDAVFramework.Helper.CheckResult checkResult = null;

            // Check TimeWindow to be too short for selected Settings
            if (GetCustomSettings("^Measurement$") && IsTimeModeSelected && Sensor1CutoffFrequency > 0)
            {
                var effectiveCutOffFrequency = Math.Max(acqSetting.GetCutoffFrequencyDcRemoval(), Sensor1CutoffFrequency);
                if (SelectedTimeWindow.TimeInMs * effectiveCutOffFrequency < 1000)
                {
                    var selectedTimeWindowFieldName = PropertyHelper.GetDisplayName(() => SelectedTimeWindow, "DixonProfileModule");
                    checkResult = new CommonDAVFramework.Helper.CheckResult
                    {
                        Level = CommonDAVFramework.Helper.CheckLevel.Warn,
                        Message = string.Format(CommonDAVFramework.Helper.PropertyHelper.GetLocalizedString("lblNotRecommendedTimeWindow", "DixonProfileModule"), selectedTimeWindowFieldName),
                        PropertyInfos =
                        {
                            CommonDAVFramework.Helper.PropertyHelper.GetProperty(() => SelectedTimeWindow),
                        }
                    };
                }

            }

            return checkResult;
        }

        /// <summary>
        /// Example: nominal 3000 and tolerance 49 allow a sub speed of up to 2951, so 2960 produces
        /// a result. Unlike the time window check, no level is set here.
        /// </summary>
        [CrossCheckMethod]
        public CommonDAVFramework.Helper.CheckResult CheckSubspeedSetting()
        {
            CommonDAVFramework.Helper.CheckResult checkResult = null;

            // These checks apply only in custom tacho mode, and they skip the check when nominal
            // minus tolerance is at most 0.
            if (GetCustomSettings("^Measurement$") && SelectedKeySource.Value.Index != (int)BlockAddress.INDEX_INACTIVE)
            {
                var subspeedMax = (_nominalSpeed - speedTolerance);
                if (subspeedMax > 0 && _subspeed > subspeedMax)
                {
                    var subSpeedFieldName = PropertyHelper.GetDisplayName(() => SubSpeed, "DixonProfileModule");
                    var nominalSpeedFieldName = PropertyHelper.GetDisplayName(() => NominalSpeed, "DixonProfileModule");
                    var speedToleranceFieldName = PropertyHelper.GetDisplayName(() => SpeedTolerance, "DixonProfileModule");
                    checkResult = new CommonDAVFramework.Helper.CheckResult
                    {
                        Message = string.Format(CommonDAVFramework.Helper.PropertyHelper.GetLocalizedString("lbl0MustBeLessThan1Including2", "DixonProfileModule"), subSpeedFieldName, nominalSpeedFieldName, speedToleranceFieldName),
                        PropertyInfos =
                        {
                            CommonDAVFramework.Helper.PropertyHelper.GetProperty(() => SubSpeed),
                            CommonDAVFramework.Helper.PropertyHelper.GetProperty(() => NominalSpeed),
                            CommonDAVFramework.Helper.PropertyHelper.GetProperty(() => SpeedTolerance)
                        }
                    };
                }
            }

            return checkResult;
        }

        /// <summary>
        /// Example: nominal 3000 and tolerance 49 require an over speed of at least 3049, so 3040
        /// produces a result. The check is skipped when nominal minus tolerance is 0 or less.
        /// </summary>
        [CrossCheckMethod]
        public CommonDAVFramework.Helper.CheckResult CheckOverSpeedSetting()
        {
            CommonDAVFramework.Helper.CheckResult checkResult = null;

            if (GetCustomSettings("^Measurement$") && SelectedKeySource.Value.Index != (int)BlockAddress.INDEX_INACTIVE)
            {
                var nominalSpeedMin = (_nominalSpeed - speedTolerance);
                var nominalSpeedMax = (_nominalSpeed + speedTolerance);
                if (nominalSpeedMin > 0 && _overSpeed < nominalSpeedMax)
                {
                    var overSpeedFieldName = PropertyHelper.GetDisplayName(() => OverSpeed, "DixonProfileModule");
                    var nominalSpeedFieldName = PropertyHelper.GetDisplayName(() => NominalSpeed, "DixonProfileModule");
                    var speedToleranceFieldName = PropertyHelper.GetDisplayName(() => SpeedTolerance, "DixonProfileModule");
                    checkResult = new CommonDAVFramework.Helper.CheckResult
                    {
                        Message = string.Format(CommonDAVFramework.Helper.PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1Including2", "DixonProfileModule"), overSpeedFieldName, nominalSpeedFieldName, speedToleranceFieldName),
                        PropertyInfos =
                        {
                            CommonDAVFramework.Helper.PropertyHelper.GetProperty(() => OverSpeed),
                            CommonDAVFramework.Helper.PropertyHelper.GetProperty(() => NominalSpeed),
                            CommonDAVFramework.Helper.PropertyHelper.GetProperty(() => SpeedTolerance)
                        }
                    };
                }
            }

            return checkResult;
        }

        /// <summary>
        /// Without an AbsoluteShaftVibrationProfile both digital inputs count as used, so no result
        /// is returned. Time mode never produces a result.
        /// </summary>
        [CrossCheckMethod]
        public CommonDAVFramework.Helper.CheckResult CheckKeySetting()
        {
            CommonDAVFramework.Helper.CheckResult checkResult = null;

            var useDin1 = true;
            var useDin2 = true;
            if (Profile is AbsoluteShaftVibrationProfile profile)
            {
                useDin1 = profile.DigitalInPins.Key1Fct.UseDin1;
                useDin2 = profile.DigitalInPins.Key2Fct.UseDin2;
            }

            // When both conditions match, the key 2 result replaces key 1, so only one result is
            // returned.
            if (SelectedKeySource.Value == _ba_Tach1 && !useDin1)
            {
                checkResult = new CommonDAVFramework.Helper.CheckResult
                {
                    Message = string.Format(CommonDAVFramework.Helper.PropertyHelper.GetLocalizedString("lblNoDigitalInForKey1Selected", "DixonProfileModule")),
                    PropertyInfos =
                        {
                            CommonDAVFramework.Helper.PropertyHelper.GetProperty(() => SelectedKeySource),
                        }
                };
            }

            if (SelectedKeySource.Value == _ba_Tach2 && !useDin2)
            {
                checkResult = new CommonDAVFramework.Helper.CheckResult
                {
                    Message = string.Format(CommonDAVFramework.Helper.PropertyHelper.GetLocalizedString("lblNoDigitalInForKey2Selected", "DixonProfileModule")),
                    PropertyInfos =
                        {
                            CommonDAVFramework.Helper.PropertyHelper.GetProperty(() => SelectedKeySource),
                        }
                };
            }

            return checkResult;
        }

            #endregion Customized
        #endregion SpeedSupportProperties

        #endregion GenericPropertys

        #region Alarm Support

        /// <summary>
        /// Every address is in block 4, component 1. In each group of four kinds (ok, delayed ok,
        /// not ok, delayed not ok), channel 1, channel 2 and the measurement take consecutive
        /// values: 1 to 3, 4 to 6, 17 to 19 and 20 to 22.
        /// </summary>
        protected virtual void InitMeasurementSources()
        {
            _measurementOkSource = new BlockAddress(4, 1, 3);
            _measurementDelayedOkSource = new BlockAddress(4, 1, 6);
            _measurementNotOkSource = new BlockAddress(4, 1, 19);
            _measurementDelayedNotOkSource = new BlockAddress(4, 1, 22);

            _channel1Ok.ChannelOkSource = new BlockAddress(4, 1, 1);
            _channel1Ok.ChannelDelayedOkSource = new BlockAddress(4, 1, 4);
            _channel1Ok.ChannelNotOkSource = new BlockAddress(4, 1, 17);
            _channel1Ok.ChannelDelayedNotOkSource = new BlockAddress(4, 1, 20);

            _channel2Ok.ChannelOkSource = new BlockAddress(4, 1, 2);
            _channel2Ok.ChannelDelayedOkSource = new BlockAddress(4, 1, 5);
            _channel2Ok.ChannelNotOkSource = new BlockAddress(4, 1, 18);
            _channel2Ok.ChannelDelayedNotOkSource = new BlockAddress(4, 1, 21);
        }

        #endregion Alarm Support

        #region IMeasurementMetaData

        /// <summary>
        /// Always ChannelComb, set in the constructor.
        /// </summary>
        public CommonDeviceInterface.Profile.ChannelEnum MeasureChannel { get { return _measureChannel; } }

        /// <summary>
        /// Filled through the i18n registration in Init. It is passed to the capture channel info
        /// in WriteMetadataToContainer.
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
        /// Used as the i18n key in Init and as the measurement key for the simulation metadata.
        /// </summary>
        public string MeasurementKey
        {
            get { return "lblAbsoluteShaftVibration"; }
        }

        #endregion IMeasurementMetaData

        #region IScalarMeasurement

        /// <summary>
        /// The combined scalar comes first in the list. The metadata writer takes the first numeric
        /// source as the combined value, so this order must be kept.
        /// </summary>
        protected virtual void InitScalarSources()
        {
            // Each scalar reads through the simulation manager, so simulated values can replace
            // the device address.
            var displacement0PScalarSimSource = simManager.createNewItem(SimChannelType.Me_Ch_C, "lblDisplacement0P", "unit_micrometer", new BlockAddress(19, 1, 4));
            // The ids run 1 to 3 for combined, channel 1 and channel 2, and 0 for Off. The
            // combined value reads block 19, and each channel value reads its own measurement
            // block, all at third part 4.
            _scalarDisplacement0P = new NumericScalarSource("Displacement 0-P", "DixonProfileModule", "lblDisplacement0P")
            {
                ValueSource = GetSimulationModeValueSource(displacement0PScalarSimSource),
                UnitId = "unit_micrometer",
                RangeMin = 0,
                Source = (BlockAddress)displacement0PScalarSimSource.getBlock(),
                Id = 1
            };

            // Default selection
            simManager.SetSelectedSources(new List<AbstractScalarSource>() { _scalarDisplacement0P});

            // Each channel scalar also carries the GUI path of its channel section.
            var displacement0PChannel1ScalarSimSource = simManager.createNewItem(SimChannelType.Me_Ch_1, "lblDisplacement0PCh1", "unit_micrometer", new BlockAddress(3, 1, 4));
            _scalarValueChannel1 = new NumericScalarSourceExtended("Displacement 0-P Channel 1", "DixonProfileModule", "lblDisplacement0PCh1")
            {
                MetaDataGuiPath = "GUI.Channels.1",
                ValueSource = GetSimulationModeValueSource(displacement0PChannel1ScalarSimSource),
                UnitId = "unit_micrometer",
                RangeMin = 0,
                Source = (BlockAddress)displacement0PChannel1ScalarSimSource.getBlock(),
                Id = 2
            };

            var displacement0PChannel2ScalarSimSource = simManager.createNewItem(SimChannelType.Me_Ch_2, "lblDisplacement0PCh2", "unit_micrometer", new BlockAddress(3, 2, 4));
            _scalarValueChannel2 = new NumericScalarSourceExtended("Displacement 0-P Channel 2", "DixonProfileModule", "lblDisplacement0PCh2")
            {
                MetaDataGuiPath = "GUI.Channels.2",
                ValueSource = GetSimulationModeValueSource(displacement0PChannel2ScalarSimSource),
                UnitId = "unit_micrometer",
                RangeMin = 0,
                Source = (BlockAddress)displacement0PChannel2ScalarSimSource.getBlock(),
                Id = 3
            };

            // The "Off" source uses the all-zero address and Id 0.
            _scalarOff = new OffScalarSource("Off", "DixonProfileModule", "lblOff")
            {
                Source = new BlockAddress(0, 0, 0),
                Id = 0
            };

            // The setter replaces the list, which was initialized empty, and raises ScalarSources.
            ScalarSources = new List<AbstractScalarSource>
            {
                _scalarDisplacement0P, _scalarValueChannel1, _scalarValueChannel2, _scalarOff
            };
        }

        /// <summary>
        /// UpdateMeasuringRange works on the four fields, not on this list, so sources in a list
        /// assigned from outside receive no range updates.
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
        /// Virtual so derived cards with more scalar sources can update them too. The
        /// MeasuringRange setter calls it on every assignment.
        /// </summary>
        protected virtual void UpdateMeasuringRange(double rangeMin, double rangeMax)
        {
            _scalarDisplacement0P.RangeMax = rangeMax;
            _scalarDisplacement0P.RangeMin = rangeMin;
            _scalarValueChannel1.RangeMax = rangeMax;
            _scalarValueChannel1.RangeMin = rangeMin;
            _scalarValueChannel2.RangeMax = rangeMax;
            _scalarValueChannel2.RangeMin = rangeMin;
            _scalarOff.RangeMax = rangeMax;
            _scalarOff.RangeMin = rangeMin;
        }

        #endregion IScalarMeasurement

        /// <summary>
        /// The measurement group takes this view model's "Measurement" and "Measurement_O"
        /// properties through anchored patterns. The groups of both analysis view models follow,
        /// channel 1 first.
        /// </summary>
        private IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var groups = new List<ProfileConfigGroup>
            {
                new WendyDavConfigGroup(this, "^Measurement$", "^Measurement_O$", "DixonProfileModule", "lblMeasurement",
                                        OverviewColumn.Processing, MeasureChannel, GroupType.Measuring)
            };
            groups.AddRange(_analysisViewModel1.ConfigGroups);
            groups.AddRange(_analysisViewModel2.ConfigGroups);
            return groups;
        }

        /// <summary>
        /// The groups are built once and cached, so later changes to the analysis view models'
        /// groups are not picked up.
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
        /// Set from outside after construction. The digital input subscriptions are made on each
        /// assignment of such a profile.
        /// </summary>
        public AbstractConfigProfile Profile
        {
            get { return _profile; }
            set
            {
                _profile = value;

                // Digital input function changes re-raise SelectedKeySource so that
                // CheckKeySetting runs again. The handlers are never removed.
                if (value is AbsoluteShaftVibrationProfile profile)
                {
                    profile.DigitalInPins.Key1Fct.PropertyChanged += (s, e) =>
                    {
                        RaisePropertyChanged(nameof(SelectedKeySource));
                    };
                    profile.DigitalInPins.Key2Fct.PropertyChanged += (s, e) =>
                    {
                        RaisePropertyChanged(nameof(SelectedKeySource));
                    };
                }
            }
        }

        /// <summary>
        /// These setters replace the fields without subscribing to the new instances or raising a
        /// notification.
        /// </summary>
        public DixonAnalysisViewModel AnalysisViewModel1 { get => _analysisViewModel1; set => _analysisViewModel1 = value; }
        public DixonAnalysisViewModel AnalysisViewModel2 { get => _analysisViewModel2; set => _analysisViewModel2 = value; }

        /// <summary>
        /// The setter raises no property change. Metadata reads the value only when it is written.
        /// </summary>
        public virtual Evaluation SelectedEvaluation
        {
            get { return _selectedEvaluation; }
            set
            {
                _selectedEvaluation = value;
            }
        }

        /// <summary>
        /// Raises Channel1Parts so bound views refresh. WriteToContainer and ReadFromContainer pass
        /// this value to analysis view model 1.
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

        /// <summary>
        /// Same as Channel1Parts, passed to analysis view model 2.
        /// </summary>
        public IMeasurementChannelSpecificSubpart Channel2Parts
        {
            get { return _channel2Parts; }
            set
            {
                _channel2Parts = value;
                RaisePropertyChanged(nameof(Channel2Parts));
            }
        }
    }
}
