/*
 * Keeps the settings of one static displacement channel and writes them into a device
 * configuration container or reads them back. The settings cover the evaluation (peak-to-peak,
 * minimum or maximum), the measuring range and shift, the tacho key, the speed window and the
 * filter cutoffs. The constructor runs Init first, then the sensor-range handler, which fills the
 * evaluations and the linearization. It then sets the speed defaults and last records the change
 * baseline. The selected evaluation is the central shared state: it picks the scalar source, the
 * linearization points, the range limits, the acquisition setting type and the metadata codes.
 * WriteToContainer fills device blocks and then the status metadata document, and
 * ReadFromContainer checks the same blocks and resets the change baseline.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.AcquisitionSetting;
using CommonProfileModule.Profile.Linearization;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using GenericUIModule.ViewModels;
using GenericUIModule.WidgetDescription;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WidgetPaths;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using WendyProfilModule.Groups;

namespace CommonProfileModule.Profile.Dual.Eccentricity
{
    /// <summary>
    /// Property attributes below are read by the generic editor. In Active, Visible and
    /// RangeValidator, a value that starts with "!" names a member of this class, such as
    /// MRangeMin, IsMinMaxActive or asMeasurement, while other values are literals.
    /// </summary>
    [I18NAttribute("CommonProfileModule")]
    public class EccentricityMeasurementViewModel : BindableBase, WendyBaseInterface.WendyProfile.IResetCustomSetting, IScalarMeasurement, IChannelOk, IBypassCok
    {
        #region fields
        /// <summary>
        /// The constructor also looks this up in the service locator. ReadCurrDisplacement checks
        /// it for null before showing an error, so a missing provider only silences those messages.
        /// </summary>
        [System.ComponentModel.Composition.Import]
        protected CommonUIInterfaces.UiMessages.IMsgProvider _msgProvider = null;
        /// <summary>
        /// Only channels 1 and 2 get addresses, tags, status bits and point-id metadata.
        /// MetaDataGuiPath and MetaDataDataPath also know 3 and 4.
        /// </summary>
        int _channelNumber;
        /// <summary>
        /// Set only when the parent has a non-empty key. Otherwise it stays null and
        /// MeasurementDisplayName is not registered for updates.
        /// </summary>
        string _measurementKey;
        protected CommonUIInterfaces.I18n.Ii18nManager _i18nManager;

        #region source bock addresses

        /// <summary>
        /// _ba_statusManager, _ba_SystemState, _ba_BasisInfo and the key addresses are the same for
        /// both channels. _ba_DataLogReq and _ba_MeasureDistStat are chosen per channel in
        /// InitBlockAddress.
        /// </summary>
        BlockAddress _ba_statusManager;
        BlockAddress _ba_SystemState;
        BlockAddress _ba_DataLogReq;
        BlockAddress _ba_BasisInfo;
        /// <summary>
        /// Used as the value of the time key source. Its index 0 is what SelectedKeySource,
        /// WriteToContainer and ReadFromContainer test to tell time from tacho.
        /// </summary>
        BlockAddress _ba_NoTach;
        BlockAddress _ba_Tach1;
        BlockAddress _ba_Tach2;
        BlockAddress _ba_MeasureDistStat;

        #endregion

        /// <summary>
        /// Its band limits are pushed from the LowerCutoffFrequency and UpperCutoffFrequency
        /// setters. It writes and reads its own blocks after the channel blocks.
        /// </summary>
        private WendyAnalysisViewModel _analysisViewModel;// Band pass filter
        /// <summary>
        /// Supplies the conversion factor, valid DC range, source, point id and unit used when
        /// writing, reading and linearizing. Only the parameterless constructor leaves it null.
        /// </summary>
        ISensorInput _feeder;
        /// <summary>
        /// The three key sources built in InitKeySources. IsSelectedKeyTacho and CheckKeySetting
        /// compare their values by instance against _ba_Tach1 and _ba_Tach2.
        /// </summary>
        List<KeySource> _keySources;
        /// <summary>
        /// UpdateLinearization overwrites the voltage and position of its first and last points.
        /// Its largest position sets the range limits in MRangeMin, MRangeMax and MaxMeasureRange.
        /// </summary>
        private LinearizationViewModel _linViewModel;
        /// <summary>
        /// Created at the end of the constructor. It compares watched properties against the
        /// baseline taken by SetOriginals.
        /// </summary>
        ChangeDetector<EccentricityMeasurementViewModel> _changeDetector;
        private bool _hasChanges;
        private DelegateCommand<ActionHookEvent> _configParaSelectCmd;
        /// <summary>
        /// ReadCurrDisplacement reads live values through this context. It works only when the
        /// context is a WendyMonitorDevice.
        /// </summary>
        IConfigurableDevice _editorDeviceContext = null;
        /// <summary>
        /// Channel 1 uses 129 and channel 2 uses 130. The tag marks the logic and monitoring blocks
        /// allocated in WriteToContainer, so ReadFromContainer can find the OR block again by tag.
        /// Other channels keep 0.
        /// </summary>
        ushort tag;
        /// <summary>
        /// Passed to every SetMeasuringRangeAndUnit call. Nothing in this class assigns it again,
        /// so the three scalar sources always get micrometres.
        /// </summary>
        private string _usedUnit = "unit_micrometer";

        /// <summary>
        /// Used only for the debug trace of the decimation rate in WriteMetadataToContainer.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The start and end speeds that ResetSpeedCustomSetting applies. Version "0.2" reading
        /// without custom settings accepts only these two values.
        /// </summary>
        private static double DEFAULT_SUBSPEED = 250;
        private static double DEFAULT_ENDSPEED = 3500;
        #endregion
        #region constructor
        /// <summary>
        /// Builds channel 1 without parent, feeder or linearization. The evaluation list therefore
        /// stays empty, no range handler is attached and UpdateLinearization returns at once.
        /// </summary>
        public EccentricityMeasurementViewModel()
            : this(null, null, 1, null)
        {
        }
        public EccentricityMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInput feeder, int channelNumber, LinearizationViewModel linViewModel)
        {
            // The lookup is wrapped so that a provider that cannot be resolved leaves _msgProvider
            // null instead of stopping construction.
            try
            {
                _msgProvider = ServiceLocator.Current.GetInstance<CommonUIInterfaces.UiMessages.IMsgProvider>();
            }

            catch
            {
            }

            // Unlike the message provider, this lookup is not guarded, so the i18n manager must be
            // registered before any model is built.
            _i18nManager = ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();
            _feeder = feeder;
            _linViewModel = linViewModel;
            _channelNumber = channelNumber;
            // The channel number is also used directly as the channel enum value.
            _measureChannel = (ChannelEnum)(ushort)channelNumber;
            // Only a parent with a non-empty key gets MeasurementDisplayName registered under that
            // key. Otherwise the display name passed to SetChannelInfo is whatever was set from
            // outside.
            if (parent != null && parent.MeasurementKey.Length > 0)
            {
                _measurementKey = parent.MeasurementKey;
                _i18nManager.RegisterPropertyUpdate<EccentricityMeasurementViewModel>(this, "CommonProfileModule", _measurementKey, x => x.MeasurementDisplayName);
            }

            // Subscribes before Init, so later changes in range or conversion factor also refresh
            // evaluations and linearization. The parameterless constructor passes no feeder.
            if (_feeder != null)
            {
                _feeder.RangesAndCoChanged += SensorInputViewModel_RangesAndCoChanged;
            }

            // Must be created before the first cutoff setter runs, because UpperCutoffFrequency
            // and LowerCutoffFrequency write into it. Those setters run from SelectedEvaluation
            // and ResetSpeedCustomSetting below.
            _analysisViewModel = new WendyAnalysisViewModel(channelNumber, _feeder);

            Init();
            // Called once by hand so the first evaluation, linearization and ranges exist before
            // the speed defaults and the change baseline are set. Without a feeder no evaluation
            // is offered.
            if (_feeder != null)
            {
                SensorInputViewModel_RangesAndCoChanged();
            }

            // Sets start 250, end 3500, rotations 2 and 4, and cutoffs 80 and 0. It runs after the
            // evaluation setter, so these cutoffs are the ones that remain.
            ResetSpeedCustomSetting();

            // The change detector is set up last, so the defaults applied above become the
            // originals and not changes.
            InitChangeDetector();
            // Replaces the command created in Init with one that has a CanExecute check.
            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect, CanExecuteconfigParaSelect);
        }

        /// <summary>
        /// Only the eleven properties listed are watched. A change to any other property, such as
        /// BypassAffectsCok, does not set HasChanges.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<EccentricityMeasurementViewModel>(this);

            // The detector reports through this callback, so HasChanges raises its change notice
            // whenever the compared state flips.
            _changeDetector.SetHasChanges = x => HasChanges = x;

            _changeDetector.Add(x => x.SelectedEvaluation);
            _changeDetector.Add(x => x.MeasuringBegin);
            _changeDetector.Add(x => x.MeasuringEnd);
            _changeDetector.Add(x => x.MeasuringShift);
            _changeDetector.Add(x => x.SelectedKeySource);
            _changeDetector.Add(x => x.NominalSpeed);
            _changeDetector.Add(x => x.SubSpeed);
            _changeDetector.Add(x => x.OverSpeed);
            _changeDetector.Add(x => x.SpeedTolerance);
            _changeDetector.Add(x => x.LowerCutoffFrequency);
            _changeDetector.Add(x => x.UpperCutoffFrequency);

            // Takes the current values as the unchanged state. ReadFromContainer calls
            // SetOriginals again after loading.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Only the change detector writes this, through the callback set in InitChangeDetector.
        /// </summary>
        public bool HasChanges
        {
            get { return _hasChanges; }
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }
        /// <summary>
        /// Handed to the configuration group in CreateConfigGroups. The setter raises a change, so
        /// the replacement made at the end of the constructor reaches bindings.
        /// </summary>
        public DelegateCommand<ActionHookEvent> ConfigParaSelectCmd
        {
            get
            {
                return _configParaSelectCmd;
            }
            protected set
            {
                _configParaSelectCmd = value;
                RaisePropertyChanged("ConfigParaSelectCmd");
            }
        }

        /// <summary>
        /// Linked to the ActionHook on MeasuringShiftµm. Any action key other than
        /// "GetCurrDisplacement" is ignored.
        /// </summary>
        public void ExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {
            if (actionHookEvent.ActionKey == "GetCurrDisplacement")
            {
                GetCurrDisplacement();
            }
        }

        public bool CanExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {
            // Taking the current displacement is only offered for min and max; in peak-to-peak
            // mode the shift input is inactive.
            return actionHookEvent.ActionKey == "GetCurrDisplacement" &&
                (SelectedEvaluation == _eccentricityMin || SelectedEvaluation == _eccentricityMax);
        }

        /// <summary>
        /// Set from outside. ReadCurrDisplacement needs it to reach the device status tree for the
        /// live displacement.
        /// </summary>
        public virtual IConfigurableDevice EditorDeviceContext
        {
            get
            {
                return _editorDeviceContext;
            }
            set
            {
                _editorDeviceContext = value;
                RaisePropertyChanged("EditorDeviceContext");
            }
        }
        #endregion

        /// <summary>
        /// Base of the COK, bypass, current-values and trend widget paths. Channels 1 to 4 map to
        /// their own node, and any other number falls back to channel 1.
        /// </summary>
        public string MetaDataGuiPath
        {
            get
            {
                switch (_channelNumber)
                {
                    case 1: return "GUI.Channels.1";
                    case 2: return "GUI.Channels.2";
                    case 3: return "GUI.Channels.3";
                    case 4: return "GUI.Channels.4";
                    default: return "GUI.Channels.1";
                }
            }
        }

        /// <summary>
        /// Base of the Data.ChannelN metadata written in WriteMetadataToContainer. It uses the same
        /// fallback to channel 1 for unknown numbers.
        /// </summary>
        public string MetaDataDataPath
        {
            get
            {
                switch (_channelNumber)
                {
                    case 1: return "Data.Channel1";
                    case 2: return "Data.Channel2";
                    case 3: return "Data.Channel3";
                    case 4: return "Data.Channel4";
                    default: return "Data.Channel1";
                }
            }
        }

        #region MeasurementViewModelBase implementation

        /// <summary>
        /// The order matters. InitKeySources needs the tach addresses, and InitMeasurementSources
        /// needs _ba_SystemState and the scalar sources it creates, so InitBlockAddress must run
        /// before both.
        /// </summary>
        private void Init()
        {
            InitBlockAddress();
            InitEvaluations();
            InitKeySources();
            InitMeasurementSources();

             // The key is built from the channel number, for example "lblEccentricityCh2", and
             // DisplayName is kept in step with that resource.
             ServiceLocator.Current.GetInstance<Ii18nManager>().RegisterPropertyUpdate<EccentricityMeasurementViewModel>(this, "CommonProfileModule", "lblEccentricityCh" + ChannelNumber.ToString(), x => x.DisplayName);

            // A first command without a CanExecute check. The constructor replaces it after Init
            // with one that has the check.
            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect);
        }
        /// <summary>
        /// Built from a literal, not from resources, for example "Eccentricity channel 2".
        /// DisplayName is the localized counterpart.
        /// </summary>
        public string Name
        {
            get
            {
                return "Eccentricity channel " + ChannelNumber.ToString();
            }
        }
        /// <summary>
        /// The same addresses are used for writing and reading. Both WriteToContainer and
        /// ReadFromContainer fetch blocks through these fields.
        /// </summary>
        private void InitBlockAddress()
        {
            _ba_BasisInfo = new BlockAddress(10, 1, 0);
            _ba_NoTach = new BlockAddress(0, 0, 0);
            _ba_Tach1 = new BlockAddress(16, 1, 0);
            _ba_Tach2 = new BlockAddress(16, 2, 0);
            _ba_SystemState = new BlockAddress(25, 1, 0);
            _ba_statusManager = new BlockAddress(4, 1, 0);
            // Only channels 1 and 2 are set up here. Any other number leaves the data log address,
            // the status address and the tag unset.
            switch (ChannelNumber)
            {
                case 1:
                    _ba_DataLogReq = new BlockAddress(70,1,0); 
                    _ba_MeasureDistStat = new BlockAddress(3, 1, 0);
                    tag = 129;
                    break;
                case 2:
                    _ba_DataLogReq = new BlockAddress(70, 2, 0);  
                    _ba_MeasureDistStat = new BlockAddress(3, 2, 0);
                    tag = 130;
                    break;
            }
        }
        /// <summary>
        /// The time source is last in the list, so the first entry, Key 1, is a tacho key. That
        /// makes UseSpeed true right after construction.
        /// </summary>
        private void InitKeySources()
        {
            _keySources = new List<KeySource>();
            _keySources.Add(new KeySource("lblKey1", _ba_Tach1));
            _keySources.Add(new KeySource("lblKey2", _ba_Tach2));
            _keySources.Add(new KeySource("lblTime", _ba_NoTach));
            // The first key source (Key 1) is the initial default.
            SelectedKeySource = KeySources.FirstOrDefault();
        }
        /// <summary>
        /// A single group holds both property groups. The patterns "^Measurement$" and
        /// "^Measurement_O$" match the Group attribute values "Measurement" and "Measurement_O".
        /// "^Measurement$" is also the key for the custom-setting flag and for resets.
        /// </summary>
        protected virtual IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> configGroups = new List<ProfileConfigGroup>();
           
            configGroups.Add(new WendyDavConfigGroup(this, "^Measurement$", "^Measurement_O$", "CommonProfileModule", ResKeyMeasurementName, OverviewColumn.Processing, MeasureChannel, GroupType.Measuring, ConfigParaSelectCmd));
            return configGroups;
        }



        /// <summary>
        /// Built once on first access of ConfigGroups and then reused, so later changes to
        /// ResKeyMeasurementName or the command are not picked up by the cached group.
        /// </summary>
        private IEnumerable<ProfileConfigGroup> _configGroups;

        /// <summary>
        /// Gets the configuration groups of the measurement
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
        /// Backing field. The evaluation instances are compared by reference everywhere in this
        /// class.
        /// </summary>
        private Evaluation _selectedEvaluation;

        /// <summary>
        /// Only the "^Measurement$" group resets. The reset values then differ from the baseline,
        /// so the change detector can report them as changes.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
            if (groupName == "^Measurement$")
            {
                ResetSpeedCustomSetting();
            }

        }
        /// <summary>
        /// Forces the change event even when a value is the same, so bound views and validators are
        /// refreshed.
        /// </summary>
        private void ResetSpeedCustomSetting()
        {
            // These defaults replace field initial values. For example, the upper cutoff starts as
            // 10 in its field but is 80 after any reset.
            PropertyHelper.ForcePropertyChange(x => { SubSpeed = x; }, DEFAULT_SUBSPEED);
            PropertyHelper.ForcePropertyChange(x => { OverSpeed = x; }, DEFAULT_ENDSPEED);
            PropertyHelper.ForcePropertyChange(x => { RotationsPerCycleInstationary = x; }, (short)2);
            PropertyHelper.ForcePropertyChange(x => { RotationsPerCycleStationary = x; }, (short)4);

            PropertyHelper.ForcePropertyChange(x => { UpperCutoffFrequency = x; }, (int)80);
            PropertyHelper.ForcePropertyChange(x => { LowerCutoffFrequency = x; }, (int)0);

        }




        /// <summary>
        /// Every group name reports that it has custom settings, so the editor can offer the custom
        /// switch on both groups.
        /// </summary>
        public bool HasCustomSettings(string groupName)
        {
            return true;
        }

        /// <summary>
        /// Keyed by group name. A name that was never set reads as false in GetCustomSettings.
        /// </summary>
        Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();

        /// <summary>
        /// ContainsKey is checked first, so an unknown group gives false instead of throwing.
        /// </summary>
        public bool GetCustomSettings(string groupName)
        {
            return _customSettings.ContainsKey(groupName) && _customSettings[groupName];
        }

        public void SetCustomSettings(string groupName, bool value)
        {
            _customSettings[groupName] = value;
            // An empty name tells listeners that every property changed, because the Active flags
            // that depend on asMeasurement are all affected.
            RaisePropertyChanged("");
        }
        /// <summary>
        /// The number given at construction. It is never changed later.
        /// </summary>
        public int ChannelNumber
        {
            get { return _channelNumber; }
        }
        /// <summary>
        /// The evaluations are updated first, so SelectedEvaluation exists before the linearization
        /// is adjusted. The ranges are set last from the updated linearization. This runs on every
        /// range or factor change of the sensor input.
        /// </summary>
        private void SensorInputViewModel_RangesAndCoChanged()
        {
            UpdateAvailableEvaluations();
            UpdateLinearization();

            RaisePropertyChanged("MinMeasureRange");
            RaisePropertyChanged("MaxMeasureRange");

            _linViewModel.UpdateMinMaxRange();
            SetMeasuringRangeAndUnit(_usedUnit);
        }
        /// <summary>
        /// The full set of conditions that make the channel not OK. BYPASS is included only while a
        /// bypass counts against channel OK. Any channel number other than 1 or 2 gets only the
        /// card-wide bits.
        /// </summary>
        public uint GetChannelNOkDelayedMask(int channelNo)
        {
            // Example: for channel 1 with BypassAffectsCok true, the mask holds the five card-wide
            // bits, BYPASS, and the four IDX1 sensor and signal bits, ten flags in all.
            SystemStateConst systemStateConst = new SystemStateConst();
            uint mask = 0;
            mask |= systemStateConst.SW_ERR;
            mask |= systemStateConst.HW_ERR;
            mask |= systemStateConst.STATUS_NOT_OPERATIONAL;
            mask |= systemStateConst.TEMP_SHUTDOWN;
            mask |= systemStateConst.ERR_DELAYED;
            // Must match the BypassAffectsCok value written to the metadata, or the status widget
            // and the device mask disagree.
            if (BypassAffectsCok)
                mask |= systemStateConst.BYPASS;
            if (channelNo == 1)
            {
                mask |= systemStateConst.SENSOR_IDX1_NOK;
                mask |= systemStateConst.SENSOR_IDX1_NOK_DELAYED;
                mask |= systemStateConst.SIGNAL_DC_IDX1_NOK;
                mask |= systemStateConst.SIGNAL_DC_IDX1_NOK_DELAYED;
            }
            if (channelNo == 2)
            {
                mask |= systemStateConst.SENSOR_IDX2_NOK;
                mask |= systemStateConst.SENSOR_IDX2_NOK_DELAYED;
                mask |= systemStateConst.SIGNAL_DC_IDX2_NOK;
                mask |= systemStateConst.SIGNAL_DC_IDX2_NOK_DELAYED;
            }
            return mask;
        }
        /// <summary>
        /// Only the delayed error bits, used for the delayed status slot.
        /// </summary>
        public uint GetChannelNOkDelayedOnlyMask(int channelNo)
        {
            // Example: channel 2 gives ERR_DELAYED together with SENSOR_IDX2_NOK_DELAYED and
            // SIGNAL_DC_IDX2_NOK_DELAYED.
            SystemStateConst systemStateConst = new SystemStateConst();
            uint mask = 0;
            mask |= systemStateConst.ERR_DELAYED;

            if (channelNo == 1)
            {
                mask |= systemStateConst.SENSOR_IDX1_NOK_DELAYED;
                mask |= systemStateConst.SIGNAL_DC_IDX1_NOK_DELAYED;
            }
            if (channelNo == 2)
            {
                mask |= systemStateConst.SENSOR_IDX2_NOK_DELAYED;
                mask |= systemStateConst.SIGNAL_DC_IDX2_NOK_DELAYED;
            }
            return mask;
        }
        private short GetStatusManagerIndexDelayed(int chNo)
        {
            // Channel 1 gives 4 and channel 2 gives 5. InitMeasurementSources uses the same
            // values, and the not-OK address adds 16 to them.
            return (short)(chNo + 3);   // 4 /5
        }

        /// <summary>
        /// The BasisInfo key for the evaluation id, for example "Measurement2.Evaluation".
        /// WriteToContainer stores the id 1, 2 or 3 under it, and ReadFromContainer uses it to find
        /// the evaluation.
        /// </summary>
        protected string EvaluationMetaPath
        {
            get
            {
                return "Measurement" + ChannelNumber.ToString() + ".Evaluation";
            }
        }
        /// <summary>
        /// ReadFromContainer tests only this begin path before reading both begin and end. The two
        /// are written together.
        /// </summary>
        protected string MeasurementBeginMetaPath
        {
            get
            {
                return "Measurement" + ChannelNumber.ToString() + ".Begin";
            }
        }
        protected string MeasurementEndMetaPath
        {
            get
            {
                return "Measurement" + ChannelNumber.ToString() + ".End";
            }
        }
        /// <summary>
        /// Writes BasisInfo values, the measurement and acquisition block, the speed settings, the
        /// status-manager slots, the OR and monitoring blocks, the data log request and the
        /// analysis blocks, then the metadata. SelectedEvaluation and the feeder must be set.
        /// </summary>
        public void WriteToContainer(AtgContainer configContainer)
        {
            // The scalar ranges are refreshed first, because the metadata written below reads
            // RangeMin and RangeMax from them.
            SetMeasuringRangeAndUnit(_usedUnit);
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            // The id comes from the Evaluation instance: 1 peak-to-peak, 2 minimum, 3 maximum.
            // ReadFromContainer matches it back against AvailableEvaluations.
            basisInfo.SetValue(EvaluationMetaPath, SelectedEvaluation.EvaluationId);
            // Goes through the getter, so in peak-to-peak mode 0 is stored even when the backing
            // field holds another begin value.
            basisInfo.SetValue(MeasurementBeginMetaPath, (double)MeasuringBegin);
            basisInfo.SetValue(MeasurementEndMetaPath, (double)MeasuringEnd);

            MeasureStatic measureStatic = configContainer.GetBlock<MeasureStatic>(_ba_MeasureDistStat);
            // The device stores the shift with the opposite sign to the editor value;
            // ReadFromContainer negates it again, so both sides must change together. Example: an
            // editor shift of 0.05 is written as -0.05.
            measureStatic.Measstatic.Shift = (float)MeasuringShift * -1;
            // Minimum and maximum get the same acquisition type, and peak-to-peak gets its own.
            var acquisitionSetting = GetAcquisitionSetting(SelectedEvaluation);
            // The cutoffs and the volt-to-unit factor go into the measurement block.
            // ReadFromContainer checks them with CheckMeasurement.
            acquisitionSetting.SetMeasurement(measureStatic.Measstatic, LowerCutoffFrequency, UpperCutoffFrequency, _feeder.Volt2SIFactor);
            acquisitionSetting.SetAcquisition(measureStatic.Acqstatic, _feeder.Source, (float)_feeder.ValidDCRangeMin, (float)_feeder.ValidDCRangeMax);
            // Stored as "MeasurementCS1" or "MeasurementCS2". ReadFromContainer reads it before
            // the cutoffs and speeds, because both depend on it.
            basisInfo.SetValue("MeasurementCS" + ChannelNumber.ToString(), GetCustomSettings("^Measurement$"));
            // Key index 0 is the time source (_ba_NoTach); no tacho speed window is written for
            // it.
            if (SelectedKeySource.Value.Index == 0)
            { // Time
                // Without a tacho, only the block length sets the timing.
                SpeedsettingsHelper.SetSpeedsettingWithoutTach(measureStatic.Measstatic.Speedsetting, (int)acquisitionSetting.BlockLen);
            }
            else if (!GetCustomSettings("^Measurement$"))
            {
                // Uses the start speed, end speed, rotations per cycle, block length and DC
                // decimation rate. ReadFromContainer takes start and end back from trigger slots 0
                // and 1 for the two-slot layouts.
                SpeedsettingsHelper.SetSpeedsettingWithTachAndTimeoutCalc(measureStatic.Measstatic.Speedsetting, SelectedKeySource.Value,
                        SubSpeed, OverSpeed,
                        (int)RotationsPerCycleInstationary, (int)acquisitionSetting.BlockLen,
                        measureStatic.Acqstatic.Decimationratedc);
            }
            else
            {
                // In custom mode the start and end speeds are the user's values. Without custom
                // settings, version "0.2" reading accepts only the defaults that
                // ResetSpeedCustomSetting sets, 250 and 3500.
                SpeedsettingsHelper.SetSpeedsettingWithTachAndTimeoutCalc(measureStatic.Measstatic.Speedsetting, SelectedKeySource.Value,
                        SubSpeed, OverSpeed,
                        (int)RotationsPerCycleInstationary, (int)acquisitionSetting.BlockLen,
                        measureStatic.Acqstatic.Decimationratedc);
            }

            StatusManager statusManager = configContainer.GetBlock<StatusManager>(this._ba_statusManager);
            // Index 0 and 1 hold the immediate OK state for channel 1 and channel 2. The delayed
            // state goes to index 3 and 4 (chNo + 3 - 1).
            statusManager.Internalstate[ChannelNumber - 1].Expectationvalue = 0;
            // The immediate slot gets the full not-OK mask, and the delayed slot below gets only
            // the delayed bits. Both use an expected value of 0.
            statusManager.Internalstate[ChannelNumber - 1].Internalstatusmask = (int)GetChannelNOkDelayedMask(ChannelNumber);
            statusManager.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber) - 1].Expectationvalue = 0;
            statusManager.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber) - 1].Internalstatusmask = (int)GetChannelNOkDelayedOnlyMask(ChannelNumber);

            // create speedrange OR block
            LogicBlock[] speedRangeOrs = ProfileHelper.AllocBlocks<LogicBlock>(configContainer, (byte)13, 1, x => x.Tag = tag);
            // One logic block of type 13 is allocated with this channel's tag. ReadFromContainer
            // later finds it by that tag and takes the first match.
            LogicBlock speedRangeOr = speedRangeOrs[0];
            var inputBlkAdr = new BlockAddress(3, (byte)ChannelNumber, 130);
            // The OR block has one input, value 130 of this channel's measurement block (3,
            // channel). ReadFromContainer checks the same address for version "0.2".
            BlockAddress[] orInputAdresses = new BlockAddress[] { inputBlkAdr };
            // A new profile uses only input 130. Older "0.0" and "0.1" profiles also checked 131;
            // ReadFromContainer still accepts both forms.
            LogicBlockHelper.SetOr(speedRangeOr, LogicBlockHelper.InversionEnum.None, orInputAdresses);

            // set notification
            BlockDataSource additionalMeasurementOkBDS = null;
            // This is reset first so that a time-based key does not keep an address from an
            // earlier tacho configuration.
            AdditionalMeasurementOkSource = null; // Assume default for measurement without tacho where no additional block is instantiated
            // Only a tacho key gets an extra OK source. That source is value 1 of the OR block,
            // and a monitoring block with the same tag watches it.
            if (IsSelectedKeyTacho)
            {   
                AdditionalMeasurementOkSource = speedRangeOr.Address.GetValueAddr(1);
                // The logic status array is read at Index - 1, so a block with index 1 maps to
                // element 0. The source is handed to the metadata as the out-of-speed-range
                // notification state.
                additionalMeasurementOkBDS =
                    BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(_ba_SystemState,
                                                                x => x._LogicStatus[speedRangeOr.Index - 1],
                                                                (ushort)2, 32768u);
                // A monitoring block of type 6 is allocated with the same tag as the OR block and
                // takes the OR output as its status source.
                var monitorings = ProfileHelper.AllocBlocks<Monitoring>(configContainer, (byte)6, 1, x => x.Tag = tag);
               
                Monitoring monitoring = monitorings[0];
                monitoring.Statussource = AdditionalMeasurementOkSource;
            }

            // set data log req
            BlockAddress DataLogIng = new BlockAddress(3, (byte)ChannelNumber, 3);
            // The channel's data log request points at value 3 of its measurement block.
            // ReadFromContainer checks the same address.
            DataLogReqHelper.SetDataLogReq(configContainer.GetBlock<DataLogReq>(_ba_DataLogReq), DataLogIng);

            // The band-pass settings are written after the channel blocks; its cutoffs follow the
            // Lower and Upper setters.
            _analysisViewModel.WriteToContainer(configContainer, null);

            // set meta
            WriteMetadataToContainer(configContainer, additionalMeasurementOkBDS, measureStatic);
        }



        /// <summary>
        /// Fills the status metadata document with the COK and bypass widgets, the current-values
        /// panel, the trend, the displacement helpers, the notification, the Data.ChannelN entries
        /// and the channel info. It hands the document back through SetStatusMetaData at the end.
        /// </summary>
        private void WriteMetadataToContainer(AtgContainer container, BlockDataSource additionalMeasurementOkBDS, MeasureStatic measureStatic)
        {
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(container);

            // The per-channel flag is saved so that ReadFromContainer can restore
            // BypassAffectsCok, with true as the fallback.
            statusMetaData.SetElement(BypassCokHelper.GetBypassAffectsChannelOkBsonPath(ChannelNumber), BypassAffectsCok);

            string additionalOkMetaBasePath = "";
            string additionalOkMetaNotOKBasePath = "";
            // Only channels 1 and 2 write names and point ids. For any other channel the
            // notification paths stay empty.
            switch (ChannelNumber)
            {
                case 1: // Channel 1
                    {
                        statusMetaData.SetElement(@"GUI.Channels.1.Name.TT", "lblChannel1");
						statusMetaData.SetElement(@"GUI.Channels.1.PointId.C", _feeder.PointId);
						statusMetaData.SetElement($"{UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "CH1")}.TT", "lblPointId1");
						statusMetaData.SetElement($"{UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "CH1")}.C", _feeder.PointId);
						additionalOkMetaBasePath = "OutOfSpeedRange1";
                        additionalOkMetaNotOKBasePath = "lblOutOfSpeedRange1";
                    }
                    break;
                case 2: // Channel 2
                    {
                        statusMetaData.SetElement(@"GUI.Channels.2.Name.TT", "lblChannel2");
						statusMetaData.SetElement(@"GUI.Channels.2.PointId.C", _feeder.PointId);
						statusMetaData.SetElement($"{UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "CH2")}.TT", "lblPointId2");
						statusMetaData.SetElement($"{UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "CH2")}.C", _feeder.PointId);
						additionalOkMetaBasePath = "OutOfSpeedRange2";
                        additionalOkMetaNotOKBasePath = "lblOutOfSpeedRange2";
                    }
                    break;
            }

            SystemStateConst SSConst = new SystemStateConst();
            BlockDataSource channelNOk, bypass, channelHeadOk;
            BlockDataSource channelSensorOk = null, channelSignalOK = null;

            // Holds only the four card-wide bits. It drives the card health flag, so sensor or
            // signal faults do not show there.
            channelHeadOk = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4,
                                SSConst.SW_ERR | SSConst.HW_ERR | SSConst.TEMP_SHUTDOWN | SSConst.STATUS_NOT_OPERATIONAL);
            // Uses the same mask as the status-manager slot written in WriteToContainer, so the
            // widget and the device agree on what counts as not OK.
            channelNOk = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, GetChannelNOkDelayedMask(_channelNumber));
            bypass = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, SSConst.BYPASS);
            BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, SSConst.SW_ERR);
            BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, SSConst.STATUS_NOT_OPERATIONAL);
            BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, SSConst.HW_ERR);
            BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, SSConst.TEMP_ALARM);
            BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, SSConst.TEMP_SHUTDOWN);
            // Each source joins the immediate and the delayed bit of one fault. Any channel other
            // than 1 or 2 leaves both sources null.
            switch (_channelNumber)
            {
                case 1:
                    {
                        channelSensorOk = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, SSConst.SENSOR_IDX1_NOK | SSConst.SENSOR_IDX1_NOK_DELAYED);
                        channelSignalOK = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, SSConst.SIGNAL_DC_IDX1_NOK | SSConst.SIGNAL_DC_IDX1_NOK_DELAYED);
                        break;
                    }
                case 2:
                    {
                        channelSensorOk = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, SSConst.SENSOR_IDX2_NOK | SSConst.SENSOR_IDX2_NOK_DELAYED);
                        channelSignalOK = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, SSConst.SIGNAL_DC_IDX2_NOK | SSConst.SIGNAL_DC_IDX2_NOK_DELAYED);
                        break;
                    }
            }
            // The path is, for example, "GUI.Channels.1.Widgets.COK". A true state means not OK,
            // which is why the true colour is "ChNotOk".
            string chNOkPath = MetaDataGuiPath + ".Widgets.COK";
			UIMetaDataFlagsWidgetPaths.SetUiWidget(statusMetaData, chNOkPath, 1, GuiWidgetOrder.CHANNELOK, "lblChannelOk");
			statusMetaData.SetElement(chNOkPath + ".HeadFlag.TrueColor.C", "ChNotOk");
            statusMetaData.SetElement(chNOkPath + ".HeadFlag.FalseColor.C", "Ok");
            statusMetaData.SetElement(chNOkPath + ".HeadFlag.State.DS", channelNOk);

            // The flag numbers keep their place: the bypass flag keeps slot 1 even when it is not
            // written, so sensor, signal and health are always 2, 3 and 4.
            int i = 1;
            string ichnOk = i.ToString();
            if (BypassAffectsCok)
            {
				statusMetaData.SetElement(chNOkPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(ichnOk) +".TT", "lblProtection");
				statusMetaData.SetElement(chNOkPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(ichnOk) + ".C", "ChNotOk");
				statusMetaData.SetElement(chNOkPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(ichnOk) + ".C", "Ok");
				statusMetaData.SetElement(chNOkPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(ichnOk) + ".DS", bypass);
			}
            // Moves to flag 2 whether or not flag 1 was written.
            ichnOk = (++i).ToString();
			statusMetaData.SetElement(chNOkPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(ichnOk) + ".TT", "lblSensor");
			statusMetaData.SetElement(chNOkPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(ichnOk) + ".C", "ChNotOk");
			statusMetaData.SetElement(chNOkPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(ichnOk) + ".C", "Ok");
			statusMetaData.SetElement(chNOkPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(ichnOk) + ".DS", channelSensorOk);
            ichnOk = (++i).ToString();
			statusMetaData.SetElement(chNOkPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(ichnOk) + ".TT", "lblSignal");
			statusMetaData.SetElement(chNOkPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(ichnOk) + ".C", "ChNotOk");
			statusMetaData.SetElement(chNOkPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(ichnOk) + ".C", "Ok");
			statusMetaData.SetElement(chNOkPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(ichnOk) + ".DS", channelSignalOK);
            ichnOk = (++i).ToString();
			// Flag 4 uses the card-wide source built above, not the channel's own sensor or signal
			// bits.
			statusMetaData.SetElement(chNOkPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(ichnOk) + ".TT", "lblCardHealth");
			statusMetaData.SetElement(chNOkPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(ichnOk) + ".C", "ChNotOk");
			statusMetaData.SetElement(chNOkPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(ichnOk) + ".C", "Ok");
			statusMetaData.SetElement(chNOkPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(ichnOk) + ".DS", channelHeadOk);

           

            // When bypass does not count against channel OK, it gets its own widget. It reuses the
            // last flag number (4).
            if (!BypassAffectsCok)
            {
                string chBypass = MetaDataGuiPath + ".Widgets.Bypass";
				UIMetaDataFlagsWidgetPaths.SetUiWidget(statusMetaData, chBypass, 1, GuiWidgetOrder.GLOBAL_FLAGS, "lblProtection");
                statusMetaData.SetElement(chBypass + ".HeadFlag.TrueColor.C", "ChNotOk");
                statusMetaData.SetElement(chBypass + ".HeadFlag.FalseColor.C", "Ok");
                statusMetaData.SetElement(chBypass + ".HeadFlag.State.DS", bypass);
				statusMetaData.SetElement(chBypass + UIMetaDataFlagsWidgetPaths.FLAG_NAME(ichnOk) + ".TT", "lblProtection");
				statusMetaData.SetElement(chBypass + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(ichnOk) + ".C", "ChNotOk");
				statusMetaData.SetElement(chBypass + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(ichnOk) + ".C", "Ok");
				statusMetaData.SetElement(chBypass + UIMetaDataFlagsWidgetPaths.FLAG_STATE(ichnOk) + ".DS", bypass);
			}

            // set meta data for values panel-------------------------------------------------------------------------------------------------------------
            string valuePanelMetaPath = MetaDataGuiPath + ".Widgets.CurrentValues";
			// The panel gets three fields: speed in rpm, rotational frequency in Hz and sensor DC
			// voltage in volts.
			UIMetaDataFieldsWidgetPaths.SetUiWidget(statusMetaData, valuePanelMetaPath, 2, GuiWidgetOrder.SCALAR, "lblValues");

            string n = "1";
			statusMetaData.SetElement(valuePanelMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(n) + ".TT", "lblSpeed");
            // Block 38 of the channel holds the live status. The same frequency source feeds
            // fields 1 and 2 and the Data rotation entries.
            var speedDS = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStatic, float>((new BlockAddress(38, (byte)ChannelNumber, 0)), m => m._TachoFrequency);
            statusMetaData.SetElement(valuePanelMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(n) + ".DS", speedDS);
			// The status holds the tacho frequency in Hz; a scale of 60 shows it in rpm. Field 2
			// shows the same source in Hz.
			statusMetaData.SetElement(valuePanelMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(n) + ".S", 60f);
			// Zero offset and zero decimals. For example, 49.97 Hz × 60 shows as 2998 rpm.
			statusMetaData.SetElement(valuePanelMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(n) + ".O", 0f);
			statusMetaData.SetElement(valuePanelMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(n) + ".DP", (int)0);
			statusMetaData.SetElement(valuePanelMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(n) + ".C", "unit_rotations_per_minute");

            n = "2";
			statusMetaData.SetElement(valuePanelMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(n) + ".TT", "lblRotationalFrequency");
			statusMetaData.SetElement(valuePanelMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(n) + ".DS", speedDS);
			// One decimal for the raw frequency, for example 49.97 Hz shows as 50.0.
			statusMetaData.SetElement(valuePanelMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(n) + ".DP", (int)1);
			statusMetaData.SetElement(valuePanelMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(n) + ".C", "unit_hertz");

            n = "3";
			statusMetaData.SetElement(valuePanelMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(n) + ".TT", "lblSensorDc");
            var sensorDcVoltDs = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStatic, float>((new BlockAddress(38, (byte)ChannelNumber, 0)), m => m._VoltageDC);
			statusMetaData.SetElement(valuePanelMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(n) + ".DS", sensorDcVoltDs);
			// Two decimals for the DC voltage, for example 10.25 V.
			statusMetaData.SetElement(valuePanelMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(n) + ".DP", (int)2);
			statusMetaData.SetElement(valuePanelMetaPath +UIMetaDataFieldsWidgetPaths.FIELD_UNIT(n) + ".C", "unit_volt");

            // =======================================================================================
            // Set meta data for trend
            string trendMetaPath = string.Format(this.MetaDataGuiPath +".TimeDataWidgets", this.ChannelNumber) + ".Trend";
            var scalarSource = ScalarSources.FirstOrDefault() as NumericScalarSource;
            // ScalarSources always holds one NumericScalarSource after construction, so this cast
            // is expected to succeed here.
            UIMetaDataTrendWidgetPaths.SetUiWidget(statusMetaData, trendMetaPath, 2, GuiWidgetOrder.TREND, scalarSource.DisplayNameStringId);
			// The trend range follows begin and end, so in peak-to-peak mode it runs from 0 to the
			// range end.
			statusMetaData.SetElement(trendMetaPath + ".UnitId.C", scalarSource.UnitId);
			statusMetaData.SetElement(trendMetaPath + ".ValueRangeMin.C", (double)MeasuringBegin);
			statusMetaData.SetElement(trendMetaPath + ".ValueRangeMax.C", (double)MeasuringEnd);
			statusMetaData.SetElement(trendMetaPath + ".Value.DS", scalarSource.ValueSource);
			statusMetaData.SetElement(trendMetaPath + ".Value.TD", 100);

            var peak2peak = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStatic, float>((new BlockAddress(38, (byte)ChannelNumber, 0)), m => m._Peak2Peak);
            // Each evaluation gets its own helper path, built by DisplacementPath.
            // GetCurrDisplacement later reads the live value from the same path in the device
            // status tree.
            statusMetaData.SetElement(DisplacementPath(ChannelNumber, _eccentricityPeakPeak) + ".DS", peak2peak);

            var dispMin = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStatic, float>((new BlockAddress(38, (byte)ChannelNumber, 0)), m => m._DispMin);
            statusMetaData.SetElement(DisplacementPath(ChannelNumber, _eccentricityMin) + ".DS", dispMin);

            var dispMax = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStatic, float>((new BlockAddress(38, (byte)ChannelNumber, 0)), m => m._DispMax);
            statusMetaData.SetElement(DisplacementPath(ChannelNumber, _eccentricityMax) + ".DS", dispMax);


            // Writes the DC voltage entries taken from block 38.
            DcVoltagesHelper.WriteMetaDataDcVoltagesToContainer(statusMetaData, (byte)38);
            // The source is non-null only for a tacho key, as set in WriteToContainer. A time key
            // writes no notification.
            if (additionalMeasurementOkBDS != null)
            {
                BlockDataSource DS2 =
                        BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, SSConst.STATUS_NOT_OPERATIONAL);

                // The notification is written only for a tacho key, because only then an OR block
                // source exists.
                statusMetaData.SetElement($"GUI.Notification.Info.{additionalOkMetaBasePath}.State.{1}.State.DS", additionalMeasurementOkBDS);
                // STATUS_NOT_OPERATIONAL is the second condition for this out-of-speed-range
                // notification.
                statusMetaData.SetElement($"GUI.Notification.Info.{additionalOkMetaBasePath}.State.{1}.State.DS2", DS2);
                statusMetaData.SetElement($"GUI.Notification.Info.{additionalOkMetaBasePath}.State.{1}.State.LF", UIMetaDataPaths.VALUE_LOGIC_FUNCTION_OR);
                statusMetaData.SetElement($"GUI.Notification.Info.{additionalOkMetaBasePath}.State.{1}.State.I", true);
                statusMetaData.SetElement($"GUI.Notification.Info.{additionalOkMetaBasePath}.Text.TT", additionalOkMetaNotOKBasePath);
            }
            
            var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // The path is, for example, "Data.IO.SampleFrequencyCH2". It holds the DC decimation
            // rate as a float with the unit hertz.
            string data_SampleFrequencyCH = $"Data.IO.SampleFrequencyCH{ChannelNumber}";
            statusMetaData.SetElement($"{data_SampleFrequencyCH}.C", Convert.ToSingle((int)measureStatic.Acqstatic.Decimationratedc));
            statusMetaData.SetElement($"{data_SampleFrequencyCH}.U", i18nManager.GetUnitId("unit_hertz"));

            // The check avoids the reflection call and the formatting when debug logging is off.
            if(Log.IsDebugEnabled)
                Log.DebugFormat("{0}: set DecimationRateDC: {1}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name,  Convert.ToSingle((int)measureStatic.Acqstatic.Decimationratedc));

            // === Status page states ===
            uint chMask = ChannelNumber == 1 ? 0x01000000u : 0x02000000u;
            // The channel bit is 0x01000000 for channel 1 and 0x02000000 for any other channel.
            // Each is combined with the BYPASS bit for the status page.
            BlockDataSource data_IO_BypassChX = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, SSConst.BYPASS | chMask);
            string meta_Data_IO_BypassChX = $"Data.IO.BypassCH{ChannelNumber}";
            statusMetaData.SetElement($"{meta_Data_IO_BypassChX}.DS", data_IO_BypassChX);

            // The entries under Data.ChannelN describe the active scalar source: its value, unit,
            // range, point id and channel OK.
            var scalarSrc = ScalarSources.FirstOrDefault() as NumericScalarSource;
            if (scalarSrc != null)
            {
                statusMetaData.SetElement($"{MetaDataDataPath}.Value.DS", (scalarSrc).ValueSource);
                statusMetaData.SetElement($"{MetaDataDataPath}.Value.U", i18nManager.GetUnitId(scalarSrc.UnitId));
                statusMetaData.SetElement($"{MetaDataDataPath}.Value.IV", true);

                // Scale and offset are written only when they differ from 1 and 0.
                if (scalarSrc.Scale != 1.0)
                {
                    statusMetaData.SetElement($"{MetaDataDataPath}.Value.S", scalarSrc.Scale);
                }
                if (scalarSrc.Offset != 0.0)
                {
                    statusMetaData.SetElement($"{MetaDataDataPath}.Value.O", scalarSrc.Offset);
                }
                statusMetaData.SetElement($"{MetaDataDataPath}.ValueRangeMin.C", scalarSrc.RangeMin);
                statusMetaData.SetElement($"{MetaDataDataPath}.ValueRangeMin.U", i18nManager.GetUnitId(scalarSrc.UnitId));
                statusMetaData.SetElement($"{MetaDataDataPath}.ValueRangeMax.C", scalarSrc.RangeMax);
                statusMetaData.SetElement($"{MetaDataDataPath}.ValueRangeMax.U", i18nManager.GetUnitId(scalarSrc.UnitId));
                statusMetaData.SetElement($"{MetaDataDataPath}.PointId.C", _feeder.PointId);

                // The same source as the COK head flag. SetChannelInfo below refers to this
                // ChannelOK path.
                statusMetaData.SetElement($"{MetaDataDataPath}.ChannelOK.DS", channelNOk);
                statusMetaData.SetElement($"{MetaDataDataPath}.ChannelOK.I", true);
                statusMetaData.SetElement($"{MetaDataDataPath}.ChannelOK.IV", true);


                // These codes are separate from the evaluation ids 1 to 3; the comment below lists
                // their meanings.
                byte evaluationandFilterType = 0;
                // Any evaluation other than the three known ones keeps code 0.
                if (SelectedEvaluation == _eccentricityPeakPeak)
                {
                    evaluationandFilterType = 0;
                }
                else if (SelectedEvaluation == _eccentricityMax)
                {
                    evaluationandFilterType = 20;
                }
                else if (SelectedEvaluation == _eccentricityMin)
                {
                    evaluationandFilterType = 19;
                }

                statusMetaData.SetElement($"{MetaDataDataPath}.Evaluation.C", evaluationandFilterType);
               // 0      Peak to peak evaluation at selected speed.
               //  19     Minimum displacement at selected speed
               //  20     Maximum displacement at selected speed

                
                statusMetaData.SetElement($"{MetaDataDataPath}.RotationFrequency.DS", speedDS);
                // The same frequency source is written twice: once as frequency in Hz and once as
                // speed with scale 60 in rpm.
                statusMetaData.SetElement($"{MetaDataDataPath}.RotationFrequency.U", i18nManager.GetUnitId("unit_hertz"));
                statusMetaData.SetElement($"{MetaDataDataPath}.RotationSpeed.DS", speedDS);
                statusMetaData.SetElement($"{MetaDataDataPath}.RotationSpeed.S", 60f);
                statusMetaData.SetElement($"{MetaDataDataPath}.RotationSpeed.U", i18nManager.GetUnitId("unit_rotations_per_minute"));
                statusMetaData.SetElement($"{MetaDataDataPath}.VoltageDC.DS", sensorDcVoltDs);
                statusMetaData.SetElement($"{MetaDataDataPath}.VoltageDC.U", i18nManager.GetUnitId("unit_volt"));
              
                // The physical quantity id comes from the active source's unit, so it follows the
                // selected evaluation.
                statusMetaData.SetElement($"{MetaDataDataPath}.Measurement.PhysicalQuantity.C", (byte)Units.GetPhysicalQuantity(scalarSrc.UnitId).Id);
            }

            // Card name and machine fall back to "-" when there is no basic monitor group.
            var group = Profile.ConfigGroups.OfType<WendyDavConfigGroup>().Where(g => g.Model is WendyMonitorBasicViewModel).FirstOrDefault();
            // These stay "-" when Profile has no basic monitor group or its model is of another
            // type.
            string cardName = "-";
            string machine = "-";
            if (group != null )
            {
                var basicViewModel = group.Model as WendyMonitorBasicViewModel;
                if(basicViewModel != null)
                {
                    cardName = basicViewModel.CardName;
                    machine = basicViewModel.Machine;
                }
            }
            // The volt factor and unit come from the feeder, not from the scalar source. The
            // channel OK path points at the entry written above.
            CapturableChannelsMetaDataPaths.SetChannelInfo(
                statusMetaData, (byte)ChannelNumber, _feeder.PointId, cardName, machine, this.MeasurementDisplayName,
                (float)_feeder.Volt2SIFactor, _feeder.UnitId,
                Units.GetPhysicalQuantity(_feeder.UnitId).Name, $"Data.Channel{ChannelNumber}.ChannelOK");



            // Until this call the edits exist only in the local document.
            ProfileHelper.SetStatusMetaData(container, statusMetaData);
        }

        /// <summary>
        /// The steps mirror WriteToContainer: BasisInfo values, the measurement block, the custom
        /// flag, cutoffs, key, speeds by version, the OR block, the data log request and the
        /// analysis. The baseline is then reset.
        /// </summary>
        public void ReadFromContainer(AtgContainer configContainer)
        {
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);
            // The fallback true equals the field's initial value, so containers without this entry
            // behave like new models.
            BypassAffectsCok = statusMetaData.GetElementValueOrFallback(BypassCokHelper.GetBypassAffectsChannelOkBsonPath(ChannelNumber), true);

            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            // An evaluation id with no match leaves SelectedEvaluation null.
            // CheckSelectedEvaluation then reports it, but the lines below that depend on the
            // evaluation run first.
            byte evalId = basisInfo.GetValue<byte>(EvaluationMetaPath);
            // Setting this runs the setter, which sets the upper cutoff to 80 and may raise a
            // small end to 200. Begin and End are read only afterwards, so stored values replace
            // that raise.
            SelectedEvaluation = AvailableEvaluations.FirstOrDefault<Evaluation>(x => x.EvaluationId == evalId);

            // Older containers may lack begin and end; in that case the current values are kept.
            if (basisInfo.PathExist(MeasurementBeginMetaPath))
            {
                // Goes through the setters, so both scalar source ranges are updated. In
                // peak-to-peak mode the stored begin is the 0 written by WriteToContainer.
                MeasuringBegin = basisInfo.GetValue<double>(MeasurementBeginMetaPath);
                MeasuringEnd = basisInfo.GetValue<double>(MeasurementEndMetaPath);
            }
            // The profile version selects how the speed trigger table below is read. An unknown
            // version skips the speed read-back.
            string profileVersion = basisInfo.GetValueOrFallback<string>("ProfilePart" + ChannelNumber.ToString() + "Version", "failed");

            // The same block that WriteToContainer filled at _ba_MeasureDistStat for this channel.
            MeasureStatic measureStatic = configContainer.GetBlock<MeasureStatic>(_ba_MeasureDistStat);
            // Undoes the sign flip applied in WriteToContainer, so a write followed by a read
            // returns the same MeasuringShift.
            MeasuringShift = measureStatic.Measstatic.Shift * -1;
            // CurrentShift keeps the shift that is stored on the device; GetCurrDisplacement adds
            // it back, because the live displacement already has this shift applied.
            CurrentShift = (float)MeasuringShift;
            var acquisitionSetting = GetAcquisitionSetting(SelectedEvaluation);
            // These are the checking counterparts of SetMeasurement and SetAcquisition in
            // WriteToContainer, with the same arguments.
            acquisitionSetting.CheckMeasurement(measureStatic.Measstatic, LowerCutoffFrequency, UpperCutoffFrequency, _feeder.Volt2SIFactor);
            acquisitionSetting.CheckAcquisition(measureStatic.Acqstatic, _feeder.Source, (float)_feeder.ValidDCRangeMin, (float)_feeder.ValidDCRangeMax);

            // Custom mode must be known before the cutoffs and speeds are read, because both
            // depend on it.
            SetCustomSettings("^Measurement$", basisInfo.GetValue<bool>("MeasurementCS" + ChannelNumber.ToString()));
            // Depends on the flag set just before, which raises a change for every property.
            if (GetCustomSettings("^Measurement$"))
            {
                // Stored cutoffs are taken only in custom mode; otherwise the defaults already set
                // are kept.
                UpperCutoffFrequency = measureStatic.Measstatic.Bandwidthsettings.Cutofffrequencyhigh;
                LowerCutoffFrequency = measureStatic.Measstatic.Bandwidthsettings.Cutofffrequencylow;
            }

            // The key source is found by matching both index and component of the stored tach
            // selection. No match leaves it null, and the next line then throws.
            SelectedKeySource = KeySources.FirstOrDefault(x => (x.Value.Index == measureStatic.Measstatic.Speedsetting.Tachselect.Index) && (x.Value.Component == measureStatic.Measstatic.Speedsetting.Tachselect.Component));

            // Key index 0 is the time source. No speed values are read for it, and the defaults
            // from construction stay.
            if (SelectedKeySource.Value.Index != 0)
            { // Not time
                if (!GetCustomSettings("^Measurement$"))
                {
                    switch (profileVersion)
                    {
                        // Versions "0.0" and "0.1" use four slots: slot 0 start speed, slots 1 and
                        // 2 the nominal band, slot 3 end speed. The rotation counts come from the
                        // trigger values of slots 1 and 2.
                        case "0.0":
                        case "0.1":
                            {
                                SubSpeed = measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[0].Speedvalue;
                                // Older layouts stored a band around the nominal speed in slots 1
                                // and 2: nominal is their midpoint and tolerance is half their
                                // width. Example: 2900 and 3100 give 3000 ± 100.
                                NominalSpeed = (measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[2].Speedvalue + measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                                SpeedTolerance = (measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[2].Speedvalue - measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                                OverSpeed = measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[3].Speedvalue;
                                RotationsPerCycleStationary = (short)measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[1].Triggersourcevalue;
                                RotationsPerCycleInstationary = (short)measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[2].Triggersourcevalue;
                                // Without custom settings only the nominal speed and the block
                                // length are checked against the stored speed block.
                                SpeedsettingsHelper.CheckSpeedsettingWithTach(measureStatic.Measstatic.Speedsetting, SelectedKeySource.Value,
                                    NominalSpeed, (int)acquisitionSetting.BlockLen);
                            }
                            break;
                        // Version "0.2" uses two slots: slot 0 start speed and rotations, slot 1
                        // end speed.
                        case "0.2":
                            {
                                SubSpeed = measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[0].Speedvalue;
                                // In version "0.2" without custom settings, the start and end
                                // speeds must equal the defaults; any other value throws and the
                                // read stops.
                                if (SubSpeed != DEFAULT_SUBSPEED)
                                {
                                    throw new ProfileConstandException("SpeedSetting.StartSpeed", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\Dual\\Eccentricity\\EccentricityMeasurementViewModel.cs", "ReadFromContainer", 973);
                                }

                                OverSpeed = measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[1].Speedvalue;
                                if (OverSpeed != DEFAULT_ENDSPEED)
                                {
                                    throw new ProfileConstandException("SpeedSetting.EndSpeed", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\Dual\\Eccentricity\\EccentricityMeasurementViewModel.cs", "ReadFromContainer", 976);
                                }
                                // The instationary rotation count comes from slot 0's trigger
                                // value. The stationary count keeps its current value.
                                RotationsPerCycleInstationary = (short)measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[0].Triggersourcevalue;
                                SpeedsettingsHelper.CheckSpeedsettingWithTachAndTimeoutCalc(measureStatic.Measstatic.Speedsetting, SelectedKeySource.Value,
                                    SubSpeed, OverSpeed,
                                    (int)RotationsPerCycleInstationary, (int)acquisitionSetting.BlockLen,
                                    measureStatic.Acqstatic.Decimationratedc);
                            }
                            break;
                    }
                }
                else
                {
                    switch (profileVersion)
                    {
                        // In custom mode "0.0" reads the same four-slot layout, but the check gets
                        // every speed value, both tolerances and both rotation counts.
                        case "0.0":
                            {
                                SubSpeed = measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[0].Speedvalue;
                                NominalSpeed = (measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[2].Speedvalue + measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                                SpeedTolerance = (measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[2].Speedvalue - measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                                OverSpeed = measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[3].Speedvalue;
                                RotationsPerCycleStationary = (short)measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[1].Triggersourcevalue;
                                RotationsPerCycleInstationary = (short)measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[2].Triggersourcevalue;
                                SpeedsettingsHelper.CheckSpeedsettingWithTach(measureStatic.Measstatic.Speedsetting, SelectedKeySource.Value,
                                    NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed, (int)RotationsPerCycleInstationary, (int)RotationsPerCycleStationary, (int)acquisitionSetting.BlockLen);
                            }
                            break;
                        // In custom mode both "0.1" and "0.2" use the two-slot layout, and their
                        // start and end speeds are not limited to the defaults.
                        case "0.1":
                        case "0.2":
                            {
                                SubSpeed = measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[0].Speedvalue;
                                OverSpeed = measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[1].Speedvalue;
                                RotationsPerCycleInstationary = (short)measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[0].Triggersourcevalue;

                                SpeedsettingsHelper.CheckSpeedsettingWithTachAndTimeoutCalc(measureStatic.Measstatic.Speedsetting, SelectedKeySource.Value,
                                    SubSpeed, OverSpeed, (int)RotationsPerCycleInstationary, (int)acquisitionSetting.BlockLen,
                                    measureStatic.Acqstatic.Decimationratedc);
                            }
                            break;

                    }
                }

            }


            // get addtioal
            AdditionalMeasurementOkSource = null; // Assume default for measurement without tacho where no additional block is instantiated
            // The OR block is checked only while the profile is active. In the inactive case no
            // lookup by tag is done, and the [0] here would throw when no block is found.
            if (!ProfileHelper.checkInactive())
            {

                // Looks up type 13 blocks carrying this channel's tag, 129 or 130, and takes the
                // first.
                LogicBlock speedrange = ProfileHelper.GetAllocBlocks<LogicBlock>(configContainer,
                                                                                     (byte)13,
                                                                                    (x) => x.Tag == tag)[0];
                // check OR block
                BlockAddress inputBlkAdr = null;
                BlockAddress inputBlkAdr2 = null;

                // The version decides the expected OR inputs. An unknown version skips the check.
                switch (profileVersion)
                {
                    case "0.0":
                    case "0.1":
                        inputBlkAdr = new BlockAddress(3, (byte)ChannelNumber, 130);
                        inputBlkAdr2 = new BlockAddress(3, (byte)ChannelNumber, 131);
                        BlockAddress[] orInputAdresses = new BlockAddress[] { inputBlkAdr, inputBlkAdr2 };
                        LogicBlockHelper.CheckOr(speedrange, LogicBlockHelper.InversionEnum.None, orInputAdresses);
                        break;
                    case "0.2":
                        inputBlkAdr = new BlockAddress(3, (byte)ChannelNumber, 130);
                        BlockAddress[] orInputAdresses1 = new BlockAddress[] { inputBlkAdr };
                        LogicBlockHelper.CheckOr(speedrange, LogicBlockHelper.InversionEnum.None, orInputAdresses1);
                        break;
                }
                // As in WriteToContainer, only a tacho key sets the extra OK source to value 1 of
                // the OR block.
                if (IsSelectedKeyTacho)
                {

                    AdditionalMeasurementOkSource =
                        speedrange.Address.GetValueAddr(1);
                }
            }

            // get data log req
            DataLogReqHelper.CheckDataLogReq(configContainer.GetBlock<DataLogReq>(_ba_DataLogReq),
                 new BlockAddress(3, (byte)ChannelNumber, 3));

            // The analysis reads after the channel, the same order as writing.
            _analysisViewModel.ReadFromContainer(configContainer, null);

            // The values just read become the baseline for HasChanges, so loading a container does
            // not mark the model dirty.
            _changeDetector.SetOriginals();
        }
        #endregion

        #region Evaluation


        /// <summary>
        /// Every set also rebuilds ScalarSources and the ranges. InitScalarSources must have run
        /// before the first set, because SetMeasuringRangeAndUnit writes to all three sources.
        /// </summary>
        [ImportantAttribute(true)]
        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [Group("Measurement")]
        [Order(10)]
        [Selection("AvailableEvaluations", "DisplayName")]
        public Evaluation SelectedEvaluation
        {
            get { return _selectedEvaluation; }
            set
            {
                // This is compared before the assignment so that the linearization is rebuilt only
                // on a real change. The scalar source is still refreshed on every set.
                var evaluationChanged = _selectedEvaluation != value;
                _selectedEvaluation = value;
                RaisePropertyChanged("SelectedEvaluation");
                UpdateScalarSource();
                // UpdateMeasurementValueID calls UpdateLinearization and SetMeasuringRangeAndUnit
                // itself, so both run on every set, changed or not.
                UpdateMeasurementValueID();

                if(evaluationChanged)
                {
                    UpdateLinearization();
                }


                // Every change of evaluation resets the upper cutoff to 80. A peak-to-peak range
                // end below 50 is raised to 200, so the end is not left under the smallest
                // peak-to-peak range.
                if (SelectedEvaluation == _eccentricityPeakPeak)
                {
                    // Example: a peak-to-peak end of 40 becomes 200, while 60 stays 60. Setting
                    // MeasuringEnd also updates the scalar ranges.
                    UpperCutoffFrequency = 80;
                    if (MeasuringEnd < 50)
                    {
                        MeasuringEnd = 200;
                    }
                }
                else
                {
                    UpperCutoffFrequency = 80;
                }
            }
        }

        #endregion

        #region measurement 

        /// <summary>
        /// Default range of ±100 µm for minimum and maximum, also used as the initial value of
        /// begin and end.
        /// </summary>
        public const double DefRangeMinMaxBegin = -100;
        public const double DefRangeMinMaxEnd = 100;
        double _measuringBegin = DefRangeMinMaxBegin;
        double _measuringEnd = DefRangeMinMaxEnd;

        /// <summary>
        /// Active and the range validator refer to members. Begin is editable only for minimum and
        /// maximum, and its limits come from MRangeMin and MRangeMax.
        /// </summary>
        [DisplayName("lblMeasuringBegin")]
        [Description("ttMeasuringBegin")]
        [Group("Measurement")]
        [Order(12)]
        [Unit("unit_micrometer", "false")]
        [Active("!IsMinMaxActive")]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        public double MeasuringBegin
        {
            get
            {
                // In peak-to-peak mode the begin value is always 0, whatever is stored, so a
                // stored begin value stays in place for a later switch back to min or max.
                if (SelectedEvaluation != null)
                {
                    if (SelectedEvaluation == _eccentricityPeakPeak)
                    {
                        return 0;
                    }
                    else
                    {
                        return _measuringBegin;
                    }
                }
                else
                {
                    return _measuringBegin;
                }

            }
            set
            {
                _measuringBegin = value;
                RaisePropertyChanged("MeasuringBegin");
                // Passes the backing fields, not the getter, so minimum and maximum get the raw
                // begin value even in peak-to-peak mode.
                UpdateMeasuringRange(_measuringBegin, _measuringEnd, _measuringShift);
            }
        }

        [DisplayName("lblMeasuringEnd")]
        [Description("ttMeasuringEnd")]
        [Group("Measurement")]
        [Order(14)]
        [Unit("unit_micrometer", "false")]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        public double MeasuringEnd
        {
            get { return _measuringEnd; }
            set
            {
                _measuringEnd = value;
                RaisePropertyChanged("MeasuringEnd");
                UpdateMeasuringRange(_measuringBegin, _measuringEnd, _measuringShift);

            }
        }
        /// <summary>
        /// Called from the begin, end and shift setters. SetMeasuringRangeAndUnit does a fuller
        /// update through the getters and also sets unit, alarm mode and gauge mode.
        /// </summary>
        public void UpdateMeasuringRange(double rangeMin, double rangeMax, double shift)
        {
            // The shift argument is not used here; peak-to-peak always starts at 0.
            _scalarValuePP.RangeMin = 0;
            _scalarValueMin.RangeMin = rangeMin;
            _scalarValueMax.RangeMin = rangeMin;

            _scalarValuePP.RangeMax = rangeMax;
            _scalarValueMin.RangeMax = rangeMax;
            _scalarValueMax.RangeMax = rangeMax;
        }

        double _measuringShift;
        /// <summary>
        /// Raises both names, so a view bound to the micrometre form refreshes when the millimetre
        /// value changes.
        /// </summary>
        public double MeasuringShift
        {
            get { return _measuringShift; }
            set
            {
                _measuringShift = value;
                RaisePropertyChanged("MeasuringShift");
                RaisePropertyChanged("MeasuringShiftµm");
                UpdateMeasuringRange(_measuringBegin, _measuringEnd, _measuringShift);
            }
        }

        /// <summary>
        /// The ActionHook names the same action key that ConfigParaSelectCmd handles, so the editor
        /// can fill the shift from the live displacement.
        /// </summary>
        [DisplayName("lblMeasuringShift")]
        [Description("ttMeasuringShift")]
        [Group("Measurement")]
        [Order(16)]
        [Unit("unit_micrometer", "false")]
        [Active("!IsMinMaxActive")]
        [ActionHook("GetCurrDisplacement", "M", "")]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        public double MeasuringShiftµm
        {
            get
            {
                // MeasuringShift is kept in millimetres and shown in micrometres. Example: 0.05 is
                // shown as 50.
                return MeasuringShift * 1000d;
            }
            set
            {
                // Converts back to millimetres, so 50 becomes 0.05. The change detector and the
                // container see only MeasuringShift.
                MeasuringShift = value / 1000d;
                RaisePropertyChanged("MeasuringShiftµm");
            }
        }

     

        /// <summary>
        /// Set in ReadFromContainer to the shift read from the device. GetCurrDisplacement adds it
        /// back. No change notice is raised.
        /// </summary>
        float _currentShift;
        public float CurrentShift
        {
            get
            {

                return _currentShift;
            }
            set
            {
                _currentShift = value;
            }
        }

        /// <summary>
        /// Referenced by the Active attributes of begin and shift, and by the command's CanExecute
        /// check.
        /// </summary>
        public bool IsMinMaxActive
        {
            get
            {
                return (SelectedEvaluation == _eccentricityMin || SelectedEvaluation == _eccentricityMax);
            }
        }
        public bool IsPeakPeakActive
        {
            get
            {
                return (SelectedEvaluation == _eccentricityPeakPeak);
            }
        }
        public bool IsMinimumActive
        {
            get
            {
                return (SelectedEvaluation == _eccentricityMin);
            }

        }
        /// <summary>
        /// The lower validation limit for begin, end and shift. For minimum and maximum it is
        /// MinMeasureRange, for example -3200 for a largest position of 3.2.
        /// </summary>
        public double MRangeMin
        {
            get
            {

                if (SelectedEvaluation == _eccentricityPeakPeak)
                {
                    if (_linViewModel != null)
                    {
                        // The peak-to-peak lower limit scales with the linearization: 50 times
                        // half the largest position. A largest position of 3.2 gives 80.
                        return Convert.ToDouble(50 * _linViewModel.MaxPositionValue / 2);
                    }
                    else
                    {
                        // Without a linearization, peak-to-peak limits are fixed at 50 to 4000.
                        return 50;
                    }
                }
                else
                {
                    return MinMeasureRange;
                }


            }
        }

        /// <summary>
        /// The upper validation limit. For minimum and maximum it is MaxMeasureRange, which is 1000
        /// without a linearization.
        /// </summary>
        public double MRangeMax
        {
            get
            {

                if (SelectedEvaluation == _eccentricityPeakPeak)
                {
                    if (_linViewModel != null)
                    {
                        // The peak-to-peak upper limit is 1000 times half the largest position. A
                        // largest position of 3.2 gives 1600.
                        return Convert.ToDouble(1000 * _linViewModel.MaxPositionValue / 2);
                    }
                    else
                    {
                        return 4000;
                    }
                }
                else
                {
                    return MaxMeasureRange;
                }


            }
        }

        #endregion

        #region different speed

        /// <summary>
        /// The list built in InitKeySources. It is the Selection source of SelectedKeySource.
        /// </summary>
        public IEnumerable<KeySource> KeySources
        {
            get
            {
                return _keySources;
            }
        }

        private KeySource _selectedKeySource;

        /// <summary>
        /// ReadFromContainer picks one of the three KeySources entries, so the instance comparison
        /// in IsSelectedKeyTacho still works after a read.
        /// </summary>
        [DisplayName("lblTacho")]
        [Description("ttTacho")]
        [Group("Measurement")]
        [Order(20)]
        [Selection("KeySources", "DisplayName")]
        public KeySource SelectedKeySource
        {
            get { return _selectedKeySource; }
            set
            {
                _selectedKeySource = value;
                RaisePropertyChanged("SelectedKeySource");

                // A null key or key index 0 (time) hides the speed fields.
                if (SelectedKeySource == null || SelectedKeySource.Value == null || SelectedKeySource.Value.Index == 0)
                {
                    UseSpeed = false;
                }
                else
                {
                    UseSpeed = true;
                }

            }
        }
        /// <summary>
        /// Referenced by Visible on the start and end speed, so those two are tied to the key type.
        /// </summary>
        private bool _useSpeed;
        public bool UseSpeed
        {
            get { return _useSpeed; }
            protected set
            {
                _useSpeed = value;
                RaisePropertyChanged("UseSpeed");
            }
        }
        /// <summary>
        /// Hidden, and not used by WriteToContainer. It is filled only when reading four-slot
        /// layouts: the midpoint of slots 1 and 2.
        /// </summary>
        double _nominalSpeed = 3000;
        [DisplayName("lblNominalSpeed")]
        [Description("ttNominalSpeed")]
        [Group("Measurement")]
        [Order(30)]
        [Unit("unit_rotations_per_minute", "false")]
        [Visible(false)]
        [RangeValidator(Min = "1", Max = "65000")]
        [DecimalPlaces("0")]
        public double NominalSpeed
        {
            get { return _nominalSpeed; }
            set
            {
                _nominalSpeed = value;
                RaisePropertyChanged("NominalSpeed");
            }
        }

        /// <summary>
        /// Referenced by Active on the speed, rotation and cutoff properties, so their Active state
        /// follows the custom flag of "^Measurement$".
        /// </summary>
        public string asMeasurement() {
            // Returns a string because the attribute expressions bind to it by name.
            if(!GetCustomSettings("^Measurement$")) {
                return "false";
            }
            return "true";
        }

        /// <summary>
        /// Range 1 to StartSpeedRangeMax. The default start speed is 250 after reset.
        /// </summary>
        private double _subspeed;

        [DisplayName("lblStartSpeed")]
        [Description("ttStartSpeed")]
        [Group("Measurement_O")]
        [Order(50)]
        [Active("!asMeasurement")]
        [Unit("unit_rotations_per_minute", "false")]
        [Visible("!UseSpeed")]
        [RangeValidator(Min = "1", Max = "!StartSpeedRangeMax")]
        [DecimalPlaces("0")]
        public double SubSpeed
        {
            get { return _subspeed; }
            set
            {
                _subspeed = value;
                RaisePropertyChanged("SubSpeed");
            }
        }
        /// <summary>
        /// Example: with the default end of 3500, the start may be at most 3499.
        /// </summary>
        public double StartSpeedRangeMax
        {
            get
            {
                // The start speed must stay at least 1 below the end speed. With an end speed of 1
                // or less, the upper limit stays at 1.
                return OverSpeed > 1 ? OverSpeed - 1 : 1;
            }
        }
        /// <summary>
        /// Range EndSpeedRangeMin to 65535. With a start of 250, the end must be at least 251.
        /// </summary>
        private double _overSpeed;

        [DisplayName("lblEndSpeed")]
        [Description("ttEndSpeed")]
        [Group("Measurement_O")]
        [Order(60)]
        [Active("!asMeasurement")]
        [Unit("unit_rotations_per_minute", "false")]
        [Visible("!UseSpeed")]
        [RangeValidator(Min = "!EndSpeedRangeMin", Max = "65535")]
        [DecimalPlaces("0")]
        public double OverSpeed
        {
            get { return _overSpeed; }
            set
            {
                _overSpeed = value;
                RaisePropertyChanged("OverSpeed");
            }
        }
        public double EndSpeedRangeMin
        {
            get
            {
                // This is the counterpart of StartSpeedRangeMax: the end speed must be at least 1
                // above the start speed.
                return SubSpeed + 1;
            }
        }

        /// <summary>
        /// Hidden. It is filled only from four-slot layouts as half the width of slots 1 and 2.
        /// </summary>
        private double speedTolerance;

        [DisplayName("lblSpeedTolerance")]
        [Description("ttSpeedTolerance")]
        [Group("Measurement_O")]
        [Order(70)]
        [Active("!asMeasurement")]
        [Unit("unit_rotations_per_minute", "false")]
        [Visible("false")]
        [RangeValidator(Min = "0", Max = "65000")]
        [DecimalPlaces("0")]
        public double SpeedTolerance
        {
            get { return speedTolerance; }
            set
            {
                speedTolerance = value;
                RaisePropertyChanged("SpeedTolerance");
            }
        }

        /// <summary>
        /// Hidden. It is filled only from four-slot layouts or by reset, where it is 4.
        /// </summary>
        short rotationsPerCycleStationary = 4;

        [DisplayName("lblRotationsPerCycleStationary")]
        [Description("ttRotationsPerCycleStationary")]
        [Group("Measurement_O")]
        [Order(80)]
        [Active("!asMeasurement")]
        [Visible("false")]
        [RangeValidator(Min = "1", Max = "128")]
        public short RotationsPerCycleStationary
        {
            get { return rotationsPerCycleStationary; }
            set
            {
                rotationsPerCycleStationary = value;
                RaisePropertyChanged("RotationsPerCycleStationary");
            }
        }

        /// <summary>
        /// Passed to the speed helper on write. Reset sets it to 2, and reading takes it from slot
        /// 0 or 2 depending on the layout.
        /// </summary>
        short rotationsPerCycleInstationary = 2;

        [DisplayName("lblRotationsPerCycleInstationar")]
        [Description("ttRotationsPerCycleInstationar")]
        [Group("Measurement_O")]
        [Order(90)]
        [Active("!asMeasurement")]
        [Visible("false")]
        [RangeValidator(Min = "1", Max = "128")]
        public short RotationsPerCycleInstationary
        {
            get { return rotationsPerCycleInstationary; }
            set
            {
                rotationsPerCycleInstationary = value;
                RaisePropertyChanged("RotationsPerCycleInstationary");
            }
        }

        /// <summary>
        /// The 10 here does not last: the constructor's ResetSpeedCustomSetting and every
        /// evaluation change set it to 80.
        /// </summary>
        double _upperCutoffFrequency = 10;

        [DisplayName("lblUpperCutoffFrequency")]
        [Description("ttUpperCutoffFrequency")]
        [Group("Measurement_O")]
        [Order(100)]
        [Unit("unit_hertz", "false")]
        [Active("!asMeasurement")]
        [RangeValidator(Min = "0", Max = "250")]
        public double UpperCutoffFrequency
        {
            get
            {
                return _upperCutoffFrequency;
            }
            set
            {
                _upperCutoffFrequency = value;
                RaisePropertyChanged("UpperCutoffFrequency");
                // The analysis band follows the filter cutoffs, so the two always stay the same.
                _analysisViewModel.BandRangeRangeMax = value;
            }
        }
        /// <summary>
        /// Starts at 0 and is reset to 0. In custom mode ReadFromContainer takes the stored low
        /// cutoff.
        /// </summary>
        double _lowerCutoffFrequency;

        [DisplayName("lblLowerCutoffFrequency")]
        [Description("ttLowerCutoffFrequency")]
        [Group("Measurement_O")]
        [Order(110)]
        [Unit("unit_hertz", "false")]
        [Active("!asMeasurement")]
        [RangeValidator(Min = "0", Max = "250")]
        public double LowerCutoffFrequency
        {
            get
            {
                return _lowerCutoffFrequency;
            }
            set
            {
                _lowerCutoffFrequency = value;
                RaisePropertyChanged("LowerCutoffFrequency");
                // Keeps the analysis band minimum equal to the low cutoff, as the upper setter
                // does for the maximum.
                _analysisViewModel.BandRangeRangeMin = value;
            }
        }

        public bool IsSelectedKeyTacho
        {
            get
            {
                // Compared by the BlockAddress instance itself, so only the two tach entries from
                // InitKeySources count.
                if ((SelectedKeySource.Value == _ba_Tach1) || (SelectedKeySource.Value == _ba_Tach2))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// A cross-check returns null when the values are valid. Example: in custom mode, an upper
        /// cutoff of 10 with a lower one of 20 marks UpperCutoffFrequency.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckCutoffFrequencies()
        {
            CheckResult result = null;
            if (GetCustomSettings("^Measurement$"))
            {
                // Checked only in custom mode; otherwise the cutoffs are fixed by the defaults.
                if (UpperCutoffFrequency < LowerCutoffFrequency)
                {
                    string resourceId = "CommonProfileModule";
                    string upperName = PropertyHelper.GetDisplayName(() => UpperCutoffFrequency, resourceId);
                    string lowerName = PropertyHelper.GetDisplayName(() => LowerCutoffFrequency, resourceId);

                    result = new CheckResult();
                    result.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", resourceId), upperName, lowerName);
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => UpperCutoffFrequency));
                }
            }
            return result;
        }

        /// <summary>
        /// Key 1 needs digital input 1 and key 2 needs digital input 2 in the dual profile. The
        /// time key always passes.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckKeySetting()
        {
            CheckResult result = null;
            // Test Config
            bool useTach1 = true;
            bool useTach2 = true;
            // Without a dual profile both tach inputs count as available, and the check passes.
            if (Profile is WendyMonitorDualProfile profile)
            {
                useTach1 = profile.DigitalIn.Key1Fct.UseDin1;
                useTach2 = profile.DigitalIn.Key2Fct.UseDin2;
            }

            if (SelectedKeySource.Value == _ba_Tach1 && !useTach1)
            {
                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey1Selected", "CommonProfileModule"));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedKeySource));
            }

            // When both keys fail, only this second result is returned.
            if (SelectedKeySource.Value == _ba_Tach2 && !useTach2)
            {
                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey2Selected", "CommonProfileModule"));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedKeySource));
            }


            return result;
        }
        #endregion

        #region sources
        /// <summary>
        /// Example for channel 1: OK bit 1, not-OK bit 17, delayed OK bit 4 and delayed not-OK bit
        /// 20, all at address (4, 1).
        /// </summary>
        private void InitMeasurementSources()
        {
            _measurementOkSource = new BlockAddress(4, 1, (short)ChannelNumber);
            // A not-OK bit is 16 above its OK bit. Example: channel 2 OK is 2 and not-OK is 18;
            // delayed OK is 5 and delayed not-OK is 21.
            _measurementNotOkSource = new BlockAddress(4, 1, (short)(ChannelNumber + 16));
            _measurementDelayedOkSource = new BlockAddress(4, 1, GetStatusManagerIndexDelayed(ChannelNumber));
            _measurementDelayedNotOkSource = new BlockAddress(4, 1, (short)(GetStatusManagerIndexDelayed(ChannelNumber) + 16));
            // The mask is computed once here with the BypassAffectsCok value at construction, true
            // by default. Later changes to that flag do not reach this source.
            _measurementNotOkBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, GetChannelNOkDelayedMask(_channelNumber));

            InitScalarSources();
        }
        BlockDataSource _measurementNotOkBlockDataSource;
        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            get { return _measurementNotOkBlockDataSource; }
        }

        BlockAddress _measurementOkSource;
        public BlockAddress MeasurementOkSource
        {
            get { return _measurementOkSource; }
        }

        BlockAddress _measurementNotOkSource;
        public BlockAddress MeasurementNotOkSource
        {
            get { return _measurementNotOkSource; }
        }

        BlockAddress _measurementDelayedOkSource;
        public BlockAddress MeasurementDelayedOkSource
        {
            get { return _measurementDelayedOkSource; }
        }

        BlockAddress _measurementDelayedNotOkSource;
        public BlockAddress MeasurementDelayedNotOkSource
        {
            get { return _measurementDelayedNotOkSource; }
        }

        /// <summary>
        /// Set only by WriteToContainer and ReadFromContainer. It is null for the time key.
        /// </summary>
        BlockAddress _additionalMeasurementOkSource;
        public BlockAddress AdditionalMeasurementOkSource
        {
            get { return _additionalMeasurementOkSource; }
            private set { _additionalMeasurementOkSource = value; }
        }

        /// <summary>
        /// Filled through the registration in Init from "lblEccentricityChN".
        /// </summary>
        string _displayName;
        public string DisplayName
        {
            get { return _displayName; }
            protected set
            {
                _displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }

        string _measurementDisplayName;
        public string MeasurementDisplayName
        {
            get { return _measurementDisplayName; }
            set
            {
                _measurementDisplayName = value;
                RaisePropertyChanged("MeasurementDisplayName");
            }
        }
        public string MeasurementKey { get { return _measurementKey; } }

        /// <summary>
        /// Set from the channel number in the constructor and passed to the configuration group.
        /// </summary>
        ChannelEnum _measureChannel;
        public ChannelEnum MeasureChannel { get { return _measureChannel; } }
        #endregion

        #region scalarSources
        /// <summary>
        /// Each source reads its own field of status block 38 for the channel: peak-to-peak,
        /// minimum or maximum. Its Source points at values 2, 13 or 14 of the measurement block.
        /// The ranges here are replaced by SetMeasuringRangeAndUnit.
        /// </summary>
        private void InitScalarSources()
        {
            _scalarValuePP = new NumericScalarSource("ValuePP", "CommonProfileModule", "lblPeakPeak");
            _scalarValuePP.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStatic, float>(new BlockAddress(38, (byte)ChannelNumber, 0), m => m._Peak2Peak);
            _scalarValuePP.UnitId = "unit_micrometer";
            _scalarValuePP.RangeMin = 0;
            _scalarValuePP.RangeMax = 200;
            _scalarValuePP.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive;
            _scalarValuePP.Source = new BlockAddress(3, (byte)ChannelNumber, 2);

            _scalarValueMin = new NumericScalarSource("Minimum", "CommonProfileModule", "lblMinimum");
            _scalarValueMin.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStatic, float>(new BlockAddress(38, (byte)ChannelNumber, 0), m => m._DispMin);
            _scalarValueMin.UnitId = "unit_micrometer";
            _scalarValueMin.RangeMin = DefRangeMinMaxBegin;
            _scalarValueMin.RangeMax = DefRangeMinMaxEnd;
            _scalarValueMin.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative;
            _scalarValueMin.Source = new BlockAddress(3, (byte)ChannelNumber, 13);

            _scalarValueMax = new NumericScalarSource("Maximum", "CommonProfileModule", "lblMaximum");
            _scalarValueMax.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStatic, float>(new BlockAddress(38, (byte)ChannelNumber, 0), m => m._DispMax);
            _scalarValueMax.UnitId = "unit_micrometer";
            _scalarValueMax.RangeMin = DefRangeMinMaxBegin;
            _scalarValueMax.RangeMax = DefRangeMinMaxEnd;
            _scalarValueMax.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive;
            _scalarValueMax.Source = new BlockAddress(3, (byte)ChannelNumber, 14);

            // SelectedEvaluation is still null here, so this selects the peak-to-peak source.
            UpdateMeasurementValueID();
        }

        /// <summary>
        /// An evaluation that matches none of the three leaves ScalarSources unchanged.
        /// </summary>
        protected void UpdateScalarSource()
        {
            if (SelectedEvaluation == _eccentricityPeakPeak)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarValuePP };
            }
            else if (SelectedEvaluation == _eccentricityMin)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarValueMin };
            }
            else if (SelectedEvaluation == _eccentricityMax)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarValueMax };
            }
        }

        private void UpdateMeasurementValueID()
        {
            // An evaluation that matches none falls back to peak-to-peak, unlike
            // UpdateScalarSource, which leaves the list as it is.
            if (SelectedEvaluation == _eccentricityPeakPeak)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarValuePP };
            }
            else if (SelectedEvaluation == _eccentricityMin)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarValueMin };
            }
            else if (SelectedEvaluation == _eccentricityMax)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarValueMax };
            }
            else
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarValuePP };
            }
            UpdateLinearization();
            SetMeasuringRangeAndUnit(_usedUnit);
        }
        /// <summary>
        /// Adjusts only the end points of the linearization to the sensor's valid DC span, so the
        /// range limits below follow the sensor.
        /// </summary>
        private void UpdateLinearization()
        {
            // Without a linearization (parameterless constructor) there is nothing to adjust.
            if (_linViewModel == null)
            {
                return;
            }
            // The feeder must be set whenever a linearization is given, because its factor and DC
            // range are read here.
            double volt2SIFactor = _feeder.Volt2SIFactor;
            double volMin = _feeder.ValidDCRangeMin;
            double volMax = _feeder.ValidDCRangeMax;

            // The valid DC span is converted into displacement. Example: 2 V to 18 V with a factor
            // of 200 gives 3200, and diffmm is 3.2.
            double diff = (volMax - volMin) * volt2SIFactor;

            // The linearization must contain at least one point. First and Last throw on an empty
            // list, and with only one point both ends fall on the same point.
            LinearizationPoint p1 = _linViewModel.Points.First();
            LinearizationPoint p2 = _linViewModel.Points.Last();

            float diffmm = (float)diff / 1000f;
            p1.Voltage = (float)volMin;
            p2.Voltage = (float)volMax;
            // Peak-to-peak maps the span from 0 to diffmm. Min and max centre it on zero, so for
            // example ±1.6 for a span of 3.2.
            if (SelectedEvaluation == _eccentricityPeakPeak)
            {
                // The lowest voltage maps to the full span and the highest to 0. Example: 2 V maps
                // to 3.2 mm and 18 V to 0. Minimum and maximum map 2 V to 1.6 and 18 V to -1.6.
                p1.PositionInMm = diffmm;
                p2.PositionInMm = 0;
            }
            else
            {
                p1.PositionInMm = diffmm / 2;
                p2.PositionInMm = -diffmm / 2;
            }

            
            // Validators that use MRangeMin and MRangeMax read the new limits after these notices.
            RaisePropertyChanged("MRangeMin");
            RaisePropertyChanged("MRangeMax");
        }

        /// <summary>
        /// Reads begin and end through the getters. Example: begin -50 and end 50 give -50 to 50
        /// for minimum and maximum, and 0 to 50 for peak-to-peak.
        /// </summary>
        private void SetMeasuringRangeAndUnit(string unitId)
        {
            _scalarValuePP.RangeMin = 0;
            // Peak-to-peak uses 0 up to the range end; min and max use the full begin-to-end
            // range.
            _scalarValuePP.RangeMax = MeasuringEnd * 1;
            _scalarValuePP.UnitId = unitId;
            _scalarValuePP.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive;
            // Peak-to-peak uses the dual gauge mode, and minimum and maximum use the single one.
            _scalarValuePP.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Dual;
            _scalarValuePP.DecimalPlaces = 1;

            _scalarValueMin.RangeMin = MeasuringBegin;
            _scalarValueMin.RangeMax = MeasuringEnd;
            _scalarValueMin.UnitId = unitId;
            _scalarValueMin.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative;
            _scalarValueMin.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Single;
            _scalarValueMin.DecimalPlaces = 1;

            _scalarValueMax.RangeMin = MeasuringBegin;
            _scalarValueMax.RangeMax = MeasuringEnd;
            _scalarValueMax.UnitId = unitId;
            _scalarValueMax.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive;
            _scalarValueMax.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Single;
            _scalarValueMax.DecimalPlaces = 1;
        }

        /// <summary>
        /// With a linearization of fewer than two points, the range is the mirror of 1000, so -1000
        /// for minimum and maximum.
        /// </summary>
        public double MinMeasureRange
        {
            get
            {
                // Without a linearization the range starts at -10 for every evaluation.
                double measureRange = -10;
                if (_linViewModel != null)
                {
                    if (SelectedEvaluation == _eccentricityPeakPeak)
                    {
                        measureRange = 0;
                    }
                    else
                    {
                        measureRange = -MaxMeasureRange;
                    }
                }

                return measureRange;
            }
        }
        /// <summary>
        /// Example for peak-to-peak: a largest position of 3.2 gives 1000 × 3.2 / 2 = 1600.
        /// </summary>
        double MaxMeasureRange
        {
            get
            {
                double measureRange = 1000;
                // With fewer than two points or no linearization, 1000 is used.
                if ((_linViewModel != null) && (_linViewModel.Points.Count >= 2))
                {
                    if (SelectedEvaluation == _eccentricityPeakPeak)
                    {
                        measureRange = Convert.ToDouble(1000 * _linViewModel.MaxPositionValue / 2);
                    }
                    else
                    {
                        // Min and max use the whole position, not half of it. A largest position
                        // of 3.2 gives 3200, and MinMeasureRange mirrors this to -3200.
                        measureRange = Convert.ToDouble(1000 * _linViewModel.MaxPositionValue / 1);
                    }
                }
                return measureRange;
            }
        }
       
        /// <summary>
        /// After construction it holds exactly one source. WriteMetadataToContainer takes the first
        /// entry as the active one.
        /// </summary>
        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get { return _scalarSources; }
            set
            {
                _scalarSources = value;
                RaisePropertyChanged("ScalarSources");
            }
        }
       
        IEnumerable<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();

        NumericScalarSource _scalarValuePP;
        NumericScalarSource _scalarValueMin;
        NumericScalarSource _scalarValueMax;
        #endregion
        #region available evaluations
        /// <summary>
        /// Empty until UpdateAvailableEvaluations runs, which happens only with a feeder.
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
        /// The list never contains null, so a missing selection also fails this check.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSelectedEvaluation()
        {
            if (!AvailableEvaluations.Contains(SelectedEvaluation))
            {
                return new CheckResult()
                {
                    Message = PropertyHelper.GetLocalizedString("lblSelectEvaluation", "CommonProfileModule"),
                    PropertyInfos = { PropertyHelper.GetProperty(() => SelectedEvaluation) }
                };
            }
            return null;
        }

        IEnumerable<Evaluation> _availableEvaluations = new List<Evaluation>();
        #endregion
        #region helper

        /// <summary>
        /// New instances are created in InitEvaluations. All comparisons are by reference, and the
        /// ids 1, 2 and 3 tie them to stored containers.
        /// </summary>
        protected Evaluation _eccentricityPeakPeak = null;
        protected Evaluation _eccentricityMin = null;
        protected Evaluation _eccentricityMax = null;

        protected virtual void InitEvaluations()
        {
            _eccentricityPeakPeak = new Evaluation("CommonProfileModule", "lblPeakPeak", "unit_micrometer", (byte)1);
            _eccentricityMin = new Evaluation("CommonProfileModule", "lblMinimum", "unit_micrometer", (byte)2);
            _eccentricityMax = new Evaluation("CommonProfileModule", "lblMaximum", "unit_micrometer", (byte)3);
        }

        /// <summary>
        /// Min and max share one acquisition type. Any other evaluation returns null, and callers
        /// would then fail when calling it.
        /// </summary>
        protected AbstractDistStatAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            // A new setting object is returned on every call. Minimum and maximum get separate
            // instances of the same type.
            if (evaluation == _eccentricityPeakPeak)
            {
                return new EccentricityPeakPeakAcq();
            }
            else if (evaluation == _eccentricityMin)
            {
                return new EccentricityMinMaxAcq();
            }
            else if (evaluation == _eccentricityMax)
            {
                return new EccentricityMinMaxAcq();
            }
            return null;
        }


        /// <summary>
        /// The list is rebuilt from the same three instances, so an existing selection stays valid
        /// across sensor range changes.
        /// </summary>
        protected virtual void UpdateAvailableEvaluations()
        {
            AvailableEvaluations = new List<Evaluation>()
            {
                _eccentricityPeakPeak,
                _eccentricityMin,
                _eccentricityMax,
            };
            // Peak-to-peak becomes the default only on first use; a selection that is already made
            // is kept and only re-announced.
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
        /// CheckKeySetting and WriteMetadataToContainer read through this profile. Writing metadata
        /// needs it set, because ConfigGroups is read from it.
        /// </summary>
        AbstractConfigProfile _profile;
        public AbstractConfigProfile Profile
        {
            get { return _profile; }
            set
            {
                _profile = value;

                if (value is WendyMonitorDualProfile dualProfile)
                {
                    // These handlers are never removed, so assigning the profile again adds more
                    // handlers.
                    dualProfile.DigitalIn.Key1Fct.PropertyChanged += (s, e) =>
                    {
                        // A change of a digital input function re-announces the key selection, so
                        // the key cross-check sees a change.
                        RaisePropertyChanged("SelectedKeySource");
                    };
                    dualProfile.DigitalIn.Key2Fct.PropertyChanged += (s, e) =>
                    {
                        RaisePropertyChanged("SelectedKeySource");
                    };
                }
            }
        }


        /// <summary>
        /// Example: channel 2 with the minimum evaluation gives "Helper.EccentricityMinimum.2". The
        /// same path is written to the metadata and read back from the device status.
        /// </summary>
        public string DisplacementPath(int channelNr, Evaluation evaluation)
        {
            if (evaluation == _eccentricityPeakPeak)
            {
                return $"Helper.EccentricityPeakPeak.{channelNr}";
            }
            else if (evaluation == _eccentricityMin)
            {
                return $"Helper.EccentricityMinimum.{channelNr}";
            }
            else if (evaluation == _eccentricityMax)
            {
                return $"Helper.EccentricityMaximum.{channelNr}";
            }
            // Any unknown evaluation falls back to the peak-to-peak status path.
            return $"Helper.EccentricityPeakPeak.{channelNr}";
        }

        private void GetCurrDisplacement()
        {
            double currDisp = 0;
            if (ReadCurrDisplacement(DisplacementPath(ChannelNumber, SelectedEvaluation), ref currDisp))
            {
                // The shift is only replaced when the read succeeds; on failure the previous value
                // stays and the user is shown a message.
                MeasuringShift = (float)currDisp;
            }
        }

        /// <summary>
        /// It returns false without a message when the context is not a WendyMonitorDevice or the
        /// root is not a StatusNodeElement. A message is shown only when the element is missing or
        /// an exception is thrown.
        /// </summary>
        private bool ReadCurrDisplacement(string displacementPath, ref double currentDisplacement)
        {
            try
            {
                var wendyMonitorDevice = EditorDeviceContext as WendyMonitorModule.WendyMonitorDevice;
                if (wendyMonitorDevice != null)
                {
                    var statusRoot = wendyMonitorDevice.StatusRoot as StatusNodeElement;
                    if (statusRoot != null)
                    {
                        var dispElement = statusRoot[displacementPath] as NumericStatusValueElement;
                        if (dispElement != null)
                        {
                            double currValueInµm = Convert.ToDouble(dispElement.Value);
                            // The status value is in micrometres and the shift is in millimetres.
                            // Adding CurrentShift gives the displacement before the stored shift.
                            // Example: 30 µm read with a stored shift of 0.02 gives 0.03 + 0.02 =
                            // 0.05.
                            currentDisplacement = currValueInµm / 1000 + CurrentShift;
                            return true;
                        }
                        else
                        {
                            if (_msgProvider != null)
                            {
                                string message = PropertyHelper.GetLocalizedString("lblErrorReadingCurrentDisplacement", "CommonProfileModule");
                                _msgProvider.ShowMsg(EditorDeviceContext != null?EditorDeviceContext.DisplayName: "", message, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error, 5);
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception in the lookup shows the same localized error as a missing element
                // and leaves currentDisplacement unchanged.
                if (_msgProvider != null)
                {
                    string message = PropertyHelper.GetLocalizedString("lblErrorReadingCurrentDisplacement", "CommonProfileModule");
                    _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName: "", message, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error, 5);
                }
            }
            return false;
        }
        #endregion

        #region IChannelOk impl

        /// <summary>
        /// Each call stores the key in the field and returns it. CreateConfigGroups uses it as the
        /// group caption.
        /// </summary>
        public string ResKeyMeasurementName { get
            {
                switch (ChannelNumber)
                {
                    case 1:
                        _resKeyMeasurementName = "lblMeasurement1";
                        break;
                    case 2:
                        _resKeyMeasurementName = "lblMeasurement2";
                        break;
                    default:
                        _resKeyMeasurementName = "lblMeasurementUnknown";
                        break;
                }

                return _resKeyMeasurementName;
            } }

        /// <summary>
        /// The channel-OK interface maps directly onto the status addresses built in
        /// InitMeasurementSources.
        /// </summary>
        public BlockAddress ChannelNotOkSource { get { return MeasurementNotOkSource; } }
        public BlockAddress ChannelDelayedNotOkSource { get { return MeasurementDelayedNotOkSource; } }
        public BlockAddress ChannelOkSource { get { return MeasurementOkSource; } }
        public BlockAddress ChannelDelayedOkSource { get { return MeasurementDelayedOkSource; } }

        string _resKeyMeasurementName;

        /// <summary>
        /// A single card-wide temperature alarm address, shared by both channels through the dual
        /// profile.
        /// </summary>
        public BlockAddress GlobalCardWarning { get { return WendyMonitorDualProfile.BA_TemperaturAlarm; } }
        #endregion

        #region bypass impl

        /// <summary>
        /// Default true: the bypass counts against channel OK, the BYPASS bit is in the mask, and
        /// the bypass flag sits inside the COK widget.
        /// </summary>
        bool _bypassAffectsCok = true;
        public bool BypassAffectsCok
        {
            get => _bypassAffectsCok;
            set
            {
                _bypassAffectsCok = value;
                RaisePropertyChanged(nameof(BypassAffectsCok));
            }
        }

        #endregion
    }
}
