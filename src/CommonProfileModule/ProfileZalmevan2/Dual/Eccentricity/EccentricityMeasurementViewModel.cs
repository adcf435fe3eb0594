/*
 * Configures one eccentricity channel of a dual monitor: the user picks peak-to-peak, minimum or
 * maximum, a key source, and speed and filter settings, and the class writes them into the
 * configuration container's blocks and status metadata and reads and checks them back.
 * Construction runs in a fixed order: block addresses, evaluations, key sources and scalar sources
 * first, then the sensor ranges choose the evaluation, then speed defaults are applied and the
 * change detector records the originals. The selected evaluation drives the rest: the exposed
 * scalar source, the acquisition setting, the linearization points, the allowed ranges and the
 * status codes in metadata. WriteToContainer and ReadFromContainer mirror each other, and reading
 * can throw ProfileConstandException when fixed speed values were changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.AcquisitionSetting;
using CommonProfileModule.Profile.Dual;
using CommonProfileModule.Profile.Linearization;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using GenericUIModule.WidgetDescription;
using Prism.Commands;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WidgetPaths;
using WendyMonitorModule;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using WendyProfilModule.Groups;

namespace CommonProfileModule.ProfileZalmevan2.Dual.Eccentricity
{
    /// <summary>
    /// Besides the measurement, the class supplies the channel's ok and not-ok status addresses for
    /// IChannelOk and the mask that decides which system status bits make this channel not ok,
    /// including bypass when BypassAffectsCok is set.
    /// </summary>
    [I18N("CommonProfileModule")]
    public class EccentricityMeasurementViewModel : BindableBase, IResetCustomSetting, IScalarMeasurement, IMeasurement, IProfilePart, IChannelOk, IBypassCok
    {
        #region MemberVariables
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Filled by a MEF import when composed, and by the service locator in the constructor. A
        /// failed lookup leaves it null, and error messages from ReadCurrDisplacement are then not
        /// shown.
        /// </summary>
        [Import]
        protected IMsgProvider _msgProvider = null;
        private int _channelNumber;
        private string _measurementKey;
        protected Ii18nManager _i18nManager;

        private BlockAddress _ba_statusManager;
        private BlockAddress _ba_SystemState;
        /// <summary>
        /// _ba_DataLogReq and _ba_MeasureDistStat are set per channel in InitBlockAddress, while
        /// the other addresses are the same for both channels.
        /// </summary>
        private BlockAddress _ba_DataLogReq;
        private BlockAddress _ba_BasisInfo;
        private BlockAddress _ba_NoTach;
        private BlockAddress _ba_Tach1;
        private BlockAddress _ba_Tach2;
        private BlockAddress _ba_MeasureDistStat;
        private WendyAnalysisViewModel _analysisViewModel;
        private ISensorInput _feeder;
        private List<KeySource> _keySources;
        private LinearizationViewModel _linViewModel;
        /// <summary>
        /// Default start and end speeds in rpm. ResetSpeedCustomSetting applies them,
        /// WriteToContainer uses them when custom settings are off, and ReadFromContainer rejects a
        /// version "0.0" container whose stored speeds differ from them.
        /// </summary>
        private static double DEFAULT_SUBSPEED = 250;
        private static double DEFAULT_ENDSPEED = 3500;
        /// <summary>
        /// Watches the properties registered in InitChangeDetector and reports through HasChanges.
        /// </summary>
        private ChangeDetector<EccentricityMeasurementViewModel> _changeDetector;
        private bool _hasChanges = false;
        private DelegateCommand<ActionHookEvent> _configParaSelectCmd;
        private IConfigurableDevice _editorDeviceContext;
        /// <summary>
        /// Tag of the logic and monitoring blocks this channel allocates: 129 for channel 1, 130
        /// for channel 2. ReadFromContainer finds its logic block again by this value. Any other
        /// channel number leaves it at 0.
        /// </summary>
        private ushort tag;
        #endregion

        /// <summary>
        /// Uses channel 1 with no parent, so no measurement display name is bound, and with no
        /// linearization view model.
        /// </summary>
        public EccentricityMeasurementViewModel()
        : this((AbstractSingleChannelPart)null, (ISensorInput)null, 1, (LinearizationViewModel)null)
        {
        }

        /// <summary>
        /// parent supplies the measurement key, feeder the sensor ranges, source and scale factor,
        /// and linViewModel the two linearization points that this class moves whenever the
        /// evaluation or the DC range changes.
        /// </summary>
        public EccentricityMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInput feeder, int channelNumber, LinearizationViewModel linViewModel)
        {
            // A failing lookup of the message provider is swallowed. The i18n manager below is
            // looked up without such a guard.
            try
            {
                _msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            }
            catch { }
            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            _feeder = feeder;
            _linViewModel = linViewModel;
            _channelNumber = channelNumber;

            _measureChannel = (ChannelEnum)(ushort)channelNumber;

            // The measurement display name is bound only when the parent has a non-empty
            // MeasurementKey. Otherwise it stays null and is passed as null to the capturable
            // channel info.
            if (parent != null && parent.MeasurementKey.Length > 0)
            {
                _measurementKey = parent.MeasurementKey;
                _i18nManager.RegisterPropertyUpdate(this, "CommonProfileModule", _measurementKey, x => x.MeasurementDisplayName);
            }

            // The parameterless constructor passes no feeder: nothing is subscribed and no
            // evaluation is offered.
            if (_feeder != null)
            {
                _feeder.RangesAndCoChanged += new Action(SensorInputViewModel_RangesAndCoChanged);
            }
            // Offers no analyses, but it must exist before ResetSpeedCustomSetting and any
            // evaluation change, because the cutoff-frequency setters write its band range.
            _analysisViewModel = new WendyAnalysisViewModel(channelNumber, _feeder, new AnalysisEnum[] { });
            // Init builds the scalar sources, so they exist before the sensor-range handler below
            // selects the first evaluation and sets their ranges.
            Init();
            if (_feeder != null)
            {
                SensorInputViewModel_RangesAndCoChanged();
            }
            // Applies the speed and filter defaults before the change detector starts, so they
            // count as originals and not as user changes.
            ResetSpeedCustomSetting();

            InitChangeDetector();
            // Replaces the command created in Init with one that also has a CanExecute check, so
            // the action hook is enabled only for minimum and maximum.
            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect, CanExecuteconfigParaSelect);
        }

        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<EccentricityMeasurementViewModel>(this);

            // A change on any watched property sets HasChanges through this callback.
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

            // Records the current values as the unchanged state. ReadFromContainer calls
            // SetOriginals again after loading.
            _changeDetector.SetOriginals();
        }

        #region IReadetChanges Members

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
        #region Command Property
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

        public void ExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {
            // Only the "GetCurrDisplacement" hook has an action, and any other key is ignored.
            switch (actionHookEvent.ActionKey)
            {
                case "GetCurrDisplacement":
                    GetCurrDisplacement();
                    break;
                default:
                    break;
            }
        }

        public bool CanExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {
            // Offered only while minimum or maximum is selected, the same condition as
            // IsMinMaxActive.
            if (actionHookEvent.ActionKey == "GetCurrDisplacement" && (this.SelectedEvaluation == _eccentricityMin || this.SelectedEvaluation == _eccentricityMax))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Device shown in the editor. ReadCurrDisplacement reads live values from it only when it
        /// is a WendyMonitorDevice.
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
        #region MeatDataPaths
        public string MetaDataGuiPath
        {
            get
            {
                // Channels 1 to 4 have their own GUI path, and any other number falls back to
                // channel 1.
                switch (_channelNumber)
                {
                    case 1:
                        return "GUI.Channels.1";
                    case 2:
                        return "GUI.Channels.2";
                    case 3:
                        return "GUI.Channels.3";
                    case 4:
                        return "GUI.Channels.4";
                    default:
                        return "GUI.Channels.1";
                }
            }
        }

        public string MetaDataDataPath
        {
            get
            {

                // Same fallback as MetaDataGuiPath: a number outside 1 to 4 maps to Data.Channel1.
                switch (_channelNumber)
                {
                    case 1:
                        return "Data.Channel1";
                    case 2:
                        return "Data.Channel2";
                    case 3:
                        return "Data.Channel3";
                    case 4:
                        return "Data.Channel4";
                    default:
                        return "Data.Channel1";
                }
            }
        }
        #endregion
        #region Init

        private void Init()
        {
            // Block addresses come first, because the key sources wrap the tach addresses and the
            // measurement sources read the system state address.
            InitBlockAddress();
            InitEvaluations();
            InitKeySources();
            InitMeasurementSources();

            // The display name key is per channel, for example "lblEccentricityCh2" for channel 2,
            // and is bound to DisplayName through the i18n manager.
            ServiceLocator.Current.GetInstance<Ii18nManager>().RegisterPropertyUpdate(
            this,
            "CommonProfileModule",
            "lblEccentricityCh" + ChannelNumber.ToString(),
            x => x.DisplayName);

            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect);
        }

        public string Name
        {
            get { return "Eccentricity channel " + ChannelNumber.ToString(); }
        }

        private void InitBlockAddress()
        {
            _ba_BasisInfo = new BlockAddress(10, 1, 0);
            _ba_NoTach = new BlockAddress(0, 0, 0);
            _ba_Tach1 = new BlockAddress(16, 1, 0);
            _ba_Tach2 = new BlockAddress(16, 2, 0);
            _ba_SystemState = new BlockAddress(25, 1, 0);
            _ba_statusManager = new BlockAddress(4, 1, 0); // Status Service Table
            // Only channels 1 and 2 get a data-log request block, a measurement block and a tag.
            // For other numbers these stay null and 0, and both WriteToContainer and
            // ReadFromContainer use them.
            switch (ChannelNumber)
            {
                case 1:
                    _ba_DataLogReq = new BlockAddress(70, 1, 0);
                    _ba_MeasureDistStat = new BlockAddress(3, 1, 0);
                    tag = 129;
                    break;
                case 2:
                    _ba_DataLogReq = new BlockAddress(70, 2, 0);
                    _ba_MeasureDistStat = new BlockAddress(3, 2, 0);
                    tag = 130;
                    break;
                default:
                    break;
            }
        }

        private void InitKeySources()
        {
            // The order fixes the list shown to the user. The first entry, Key 1, becomes the
            // default key source, and its setter derives UseSpeed from it.
            _keySources = new List<KeySource>();
            _keySources.Add(new KeySource("lblKey1", _ba_Tach1));
            _keySources.Add(new KeySource("lblKey2", _ba_Tach2));
            _keySources.Add(new KeySource("lblTime", _ba_NoTach));
            SelectedKeySource = KeySources.FirstOrDefault();
        }
        #endregion

        #region IProfilePart Members
        /// <summary>
        /// Virtual so that a derived class can return other groups. ConfigGroups caches the result.
        /// </summary>
        protected virtual IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var groups = new List<ProfileConfigGroup>();
            // The two regular expressions select the properties grouped as "Measurement" and
            // "Measurement_O". The first pattern is also the group key used by ResetCustomSetting
            // and the custom-settings flag.
            groups.Add(new WendyDavConfigGroup(this, @"^Measurement$", @"^Measurement_O$", "CommonProfileModule", ResKeyMeasurementName, OverviewColumn.Processing, this.MeasureChannel, GroupType.Measuring, this.ConfigParaSelectCmd));
            return groups;
        }

        private IEnumerable<ProfileConfigGroup> _configGroups;
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Built on first access and then cached, so later changes to MeasureChannel or the
                // command do not reach the group.
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }

                return _configGroups;
            }
        }

        public void ResetCustomSetting(string groupName)
        {
            // Only the main measurement group has settings to reset, and other group names are
            // ignored.
            if(groupName == @"^Measurement$")
            {
                ResetSpeedCustomSetting();
            }
        }

        private void ResetSpeedCustomSetting()
        {
            // Each value goes through PropertyHelper.ForcePropertyChange. The cutoff values 80 and
            // 0 also update the analysis band range through their setters.
            PropertyHelper.ForcePropertyChange(x => SubSpeed = x, DEFAULT_SUBSPEED);
            PropertyHelper.ForcePropertyChange(x => OverSpeed = x, DEFAULT_ENDSPEED);
            PropertyHelper.ForcePropertyChange(x => RotationsPerCycleInstationary = x, 2);
            PropertyHelper.ForcePropertyChange(x => RotationsPerCycleStationary = x, 4);
            PropertyHelper.ForcePropertyChange(x => UpperCutoffFrequency = x, 80);
            PropertyHelper.ForcePropertyChange(x => LowerCutoffFrequency = x, 0);
        }
        private Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();
        public bool HasCustomSettings(string groupName)
        {
            // Every group reports custom settings as possible. Whether they are on is kept per
            // group name in _customSettings.
            return true;
        }

        public bool GetCustomSettings(string groupName)
        {
            // A group that was never set reads as false.
            return _customSettings.ContainsKey(groupName) && _customSettings[groupName];
        }

        public void SetCustomSettings(string groupName, bool value)
        {
            _customSettings[groupName] = value;
            // The flag feeds asMeasurement, which the Active attributes of the speed and filter
            // properties read.
            this.RaisePropertyChanged("");
        }

        public int ChannelNumber
        {
            get
            {
                return _channelNumber;
            }
        }
        #endregion

        #region Event Handlers

        private void SensorInputViewModel_RangesAndCoChanged()
        {
            // Runs on the feeder's range change and once in the constructor. It rebuilds the
            // evaluation list, moves the linearization points to the new DC range, refreshes the
            // range limits and gives the scalar sources the current begin and end.
            UpdateAvailableEvaluations();
            UpdateLinearization();
            RaisePropertyChanged("MinMeasureRange");
            RaisePropertyChanged("MaxMeasureRange");

            _linViewModel.UpdateMinMaxRange();

            SetMeasuringRangeAndUnit(_usedUnit);
        }

        #endregion

        #region Bypass

        /// <summary>
        /// When true, bypass bits count as channel not ok and the metadata shows bypass inside the
        /// channel-ok widget. When false, bypass gets a separate widget.
        /// </summary>
        bool _bypassAffectsCok = true;
        public bool BypassAffectsCok
        {
            get { return _bypassAffectsCok; }
            set
            {
                _bypassAffectsCok = value;
                RaisePropertyChanged("BypassAffectsCok");
            }
        }

        /// <summary>
        /// The mask holds the card-wide error bits, the optional bypass bits, and the sensor and
        /// DC-signal bits of channel 1 or 2. Any other channel number gets only the card-wide part.
        /// It is written to the status manager and used for the channel-ok data sources, so both
        /// see the same bits.
        /// </summary>
        public uint GetChannelNOkDelayedMask(int channelNo)
        {
            var state = new SystemStateConst();

            uint prot = 0;
            prot |= state.SW_ERR;
            prot |= state.HW_ERR;
            prot |= state.STATUS_NOT_OPERATIONAL;
            prot |= state.TEMP_SHUTDOWN;
            prot |= state.ERR_DELAYED;

            if (BypassAffectsCok)
            {
                prot |= state.BYPASS;
            }

            if (channelNo == 1)
            {
                prot |= state.SENSOR_IDX1_NOK;
                prot |= state.SENSOR_IDX1_NOK_DELAYED;
                prot |= state.SIGNAL_DC_IDX1_NOK;
                prot |= state.SIGNAL_DC_IDX1_NOK_DELAYED;
                if (BypassAffectsCok)
                {
                    prot |= state.BYPASS_CH1;
                }
            }

            if (channelNo == 2)
            {
                prot |= state.SENSOR_IDX2_NOK;
                prot |= state.SENSOR_IDX2_NOK_DELAYED;
                prot |= state.SIGNAL_DC_IDX2_NOK;
                prot |= state.SIGNAL_DC_IDX2_NOK_DELAYED;
                if (BypassAffectsCok)
                {
                    prot |= state.BYPASS_CH2;
                }
            }

            return prot;
        }

        /// <summary>
        /// Holds only the delayed bits: ERR_DELAYED and, for channel 1 or 2, that channel's delayed
        /// sensor and DC-signal bits. Bypass never enters this mask.
        /// </summary>
        public uint GetChannelNOkDelayedOnlyMask(int channelNo)
        {
            var state = new SystemStateConst();

            uint prot = 0;
            prot |= state.ERR_DELAYED;

            if (channelNo == 1)
            {
                prot |= state.SENSOR_IDX1_NOK_DELAYED;
                prot |= state.SIGNAL_DC_IDX1_NOK_DELAYED;
            }

            if (channelNo == 2)
            {
                prot |= state.SENSOR_IDX2_NOK_DELAYED;
                prot |= state.SIGNAL_DC_IDX2_NOK_DELAYED;
            }

            return prot;
        }

        #endregion

        private short GetStatusManagerIndexDelayed(int chNo)
        {
            // Slot of the delayed-only state. Channel 1 gives 4 and channel 2 gives 5, so after
            // the -1 in WriteToContainer they sit at indices 3 and 4, after the per-channel slots
            // 0 and 1.
            return (short)(chNo + 3);
        }
        #region Write And Read

        protected string EvaluationMetaPath
        {
            get
            {
                // For channel 2 this gives "Measurement2.Evaluation". The key holds the evaluation
                // id 1, 2 or 3 from InitEvaluations.
                return "Measurement" + ChannelNumber.ToString() + ".Evaluation";
            }
        }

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
        /// Writes in a fixed order: ranges, BasisInfo values, the measurement block, the status
        /// manager slots, the logic and monitoring blocks, the data-log request and analysis, and
        /// then metadata. The metadata needs the additional ok source built along the way. Only
        /// channels 1 and 2 have the block addresses this uses.
        /// </summary>
        public void WriteToContainer(AtgContainer configContainer)
        {


            // Brings the scalar sources' ranges in line with MeasuringBegin and MeasuringEnd
            // before any of them is copied into metadata.
            SetMeasuringRangeAndUnit(_usedUnit);

            var basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            // Stores the id from InitEvaluations, and ReadFromContainer finds the evaluation again
            // by this id.
            basisInfo.SetValue(EvaluationMetaPath, SelectedEvaluation.EvaluationId);
            basisInfo.SetValue(MeasurementBeginMetaPath, MeasuringBegin);
            basisInfo.SetValue(MeasurementEndMetaPath, MeasuringEnd);

            var measureStatic = configContainer.GetBlock<MeasureStatic>(_ba_MeasureDistStat);

            // The shift is stored negated, and ReadFromContainer negates it back. Example: 250 µm
            // entered gives MeasuringShift 0.25 and a stored Shift of -0.25.
            measureStatic.Measstatic.Shift = (float)MeasuringShift * -1f;

            // Peak-to-peak and the min/max evaluations use different acquisition settings. The
            // measurement part gets the cutoffs and the feeder's scale factor, and the acquisition
            // part gets the feeder source and its DC range.
            var acqSetting = GetAcquisitionSetting(SelectedEvaluation);
            acqSetting.SetMeasurement(measureStatic.Measstatic, LowerCutoffFrequency, UpperCutoffFrequency, _feeder.Volt2SIFactor);

            acqSetting.SetAcquisition(measureStatic.Acqstatic, _feeder.Source, (float)_feeder.ValidDCRangeMin, (float)_feeder.ValidDCRangeMax);

            // The custom-settings flag is stored per channel, so ReadFromContainer knows whether
            // to take speeds and cutoffs from the blocks or to check them against the defaults.
            basisInfo.SetValue("MeasurementCS" + ChannelNumber.ToString(), GetCustomSettings(@"^Measurement$"));

            // There are three cases. A key source with Index 0, as _ba_NoTach has, writes a speed
            // setting without tach. A tach key with custom settings off uses the default start and
            // end speeds. With custom settings on it uses SubSpeed and OverSpeed. The last two
            // read the decimation rate from the acquisition block after SetAcquisition has run on
            // it.
            if (SelectedKeySource.Value.Index == 0)
            {
                WendyProfileModule.Common.SpeedsettingsHelper.SetSpeedsettingWithoutTach(measureStatic.Measstatic.Speedsetting, (int)acqSetting.BlockLen);
            }
            else if (!GetCustomSettings(@"^Measurement$"))
            {
                WendyProfileModule.Common.SpeedsettingsHelper.SetSpeedsettingWithTachAndTimeoutCalc(measureStatic.Measstatic.Speedsetting, SelectedKeySource.Value, DEFAULT_SUBSPEED, DEFAULT_ENDSPEED, (int)RotationsPerCycleInstationary, (int)acqSetting.BlockLen, measureStatic.Acqstatic.Decimationratedc);
            }
            else
            {
                WendyProfileModule.Common.SpeedsettingsHelper.SetSpeedsettingWithTachAndTimeoutCalc(measureStatic.Measstatic.Speedsetting, SelectedKeySource.Value, SubSpeed, OverSpeed, (int)RotationsPerCycleInstationary, (int)acqSetting.BlockLen,measureStatic.Acqstatic.Decimationratedc);
            }

            //writeBlockStatusManager
            var statusManager = configContainer.GetBlock<StatusManager>(_ba_statusManager);
            // Slot ChannelNumber - 1, that is 0 for channel 1, gets the full not-ok mask with
            // expectation value 0.
            statusManager.Internalstate[ChannelNumber - 1].Expectationvalue = 0;
            statusManager.Internalstate[ChannelNumber - 1].Internalstatusmask = (int)GetChannelNOkDelayedMask(ChannelNumber);

            statusManager.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber) - 1].Expectationvalue = 0;
            statusManager.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber) - 1].Internalstatusmask = (int)GetChannelNOkDelayedOnlyMask(ChannelNumber);

            //write blockLogic 13
            var logicBlocks1 = WendyProfileModule.ProfileHelper.AllocBlocks<LogicBlock>(configContainer, 13, 1, x => x.Tag = tag);
            // One logic block of type 13 is allocated with this channel's tag and set as an OR,
            // with input 1 inverted, on address (3, channel, 130). ReadFromContainer checks the
            // same OR for version "0.0".
            var speedRangeOr = logicBlocks1[0];
            BlockAddress lowRange2 = new BlockAddress(3, (byte)ChannelNumber, 130);
            LogicBlockHelper.SetOr(speedRangeOr, LogicBlockHelper.InversionEnum.Input1, lowRange2);

            BsonParser.BlockDataSource additionalMeasurementOkBDS = null;
            // Reset first, so that a non-tach key leaves no additional ok source from an earlier
            // write.
            AdditionalMeasurementOkSource = null;

            // Only a tach key gets an additional ok source: the OR block's value address, a data
            // source on the block's entry in the system status logic array, and a monitoring block
            // of type 6 fed from that address.
            if (IsSelectedKeyTacho)
            {
                AdditionalMeasurementOkSource = speedRangeOr.Address.GetValueAddr(1);
                // The array entry read is the block's Index minus 1, for example entry 0 for a
                // block with Index 1.
                additionalMeasurementOkBDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
                    _ba_SystemState,
                    x => x._LogicStatus[speedRangeOr.Index - 1],
                    (ushort)2,
                    32768u
                );

                //write blockLogic 6
                var speedRangeNok = WendyProfileModule.ProfileHelper.AllocBlocks<Monitoring>(configContainer, 6, 1, x => x.Tag = tag)[0];
                speedRangeNok.Statussource = AdditionalMeasurementOkSource;

            }

            // Logged data comes from address (3, channel, 3), and ReadFromContainer checks the
            // same address.
            DataLogReqHelper.SetDataLogReq(configContainer.GetBlock<DataLogReq>(_ba_DataLogReq), new BlockAddress(3, (byte)ChannelNumber, 3));
            _analysisViewModel.WriteToContainer(configContainer, (WendyAbstractVibrationMeasurementViewModel)null);

            // write Metadata
            WriteMetadataToContainer(configContainer, additionalMeasurementOkBDS, measureStatic);
        }

        /// <summary>
        /// Writes the status metadata entries: channel name and point id, the channel-ok and bypass
        /// flag widgets, current values, trend, displacement helpers, the out-of-speed
        /// notification, IO values and capturable channel info. additionalMeasurementOkBDS is null
        /// unless a tach key is selected, and that decides whether the notification is written.
        /// </summary>
        private void WriteMetadataToContainer(AtgContainer container, BsonParser.BlockDataSource additionalMeasurementOkBDS, MeasureStatic measureStatic)
        {
            var statusMetaData = WendyProfileModule.ProfileHelper.GetStatusMetaData(container);
            statusMetaData.SetElement(BypassCokHelper.GetBypassAffectsChannelOkBsonPath(ChannelNumber), BypassAffectsCok);

            var availableSpeedNotificationInfo = "";
            var availableSpeedNotificationText = "";

            // Only channels 1 and 2 get names, point ids and an out-of-speed notification key. For
            // other channels the notification strings stay empty.
            switch (ChannelNumber)
            {
                case 1:
                    statusMetaData.SetElement("GUI.Channels.1.Name.TT", "lblChannel1");
                    statusMetaData.SetElement("GUI.Channels.1.PointId.C", _feeder.PointId);
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "CH1") + ".TT", "lblPointId1");
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "CH1") + ".C", _feeder.PointId);
                    availableSpeedNotificationInfo = "OutOfSpeedRange1";
                    availableSpeedNotificationText = "lblOutOfSpeedRange1";
                    break;
                case 2:
                    statusMetaData.SetElement("GUI.Channels.2.Name.TT", "lblChannel2");
                    statusMetaData.SetElement("GUI.Channels.2.PointId.C", _feeder.PointId);
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "CH2") + ".TT", "lblPointId2");
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "CH2") + ".C", _feeder.PointId);
                    availableSpeedNotificationInfo = "OutOfSpeedRange2";
                    availableSpeedNotificationText = "lblOutOfSpeedRange2";
                    break;
                default:
                    break;
            }

            SystemStateConst systemState = new SystemStateConst();

            BsonParser.BlockDataSource systemStateStatusNotOk = null;
            BsonParser.BlockDataSource systemStateStatusCardNotOkBDS = null;
            BsonParser.BlockDataSource systemStateStatusChNotOkBDS = null;
            BsonParser.BlockDataSource bypassBDS = null;
            BsonParser.BlockDataSource chSensorNokBDS = null;
            BsonParser.BlockDataSource chSignalNokBDS = null;


            // Card-wide state: software or hardware error, temperature shutdown, or not
            // operational. The same data source serves as the card-health flag.
            systemStateStatusNotOk = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                        _ba_SystemState,
                        blk => blk._SystemStatus,
                        (ushort)4,
                        systemState.SW_ERR | systemState.HW_ERR | systemState.TEMP_SHUTDOWN | systemState.STATUS_NOT_OPERATIONAL
                    );

            systemStateStatusCardNotOkBDS = systemStateStatusNotOk;

            // Built from the same mask as the status manager slot, so the channel-ok head flag
            // shows the bits that make the channel not ok.
            systemStateStatusChNotOkBDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                    _ba_SystemState,
                    blk => blk._SystemStatus,
                    (ushort)4,
                    GetChannelNOkDelayedMask(_channelNumber)
                );


            // Per-channel bypass, sensor and DC-signal sources exist for channel 1 or 2 only. For
            // other channels they stay null.
            switch (_channelNumber)
            {
                case 1:
                    bypassBDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                        _ba_SystemState,
                        blk => blk._SystemStatus,
                        (ushort)4,
                        systemState.BYPASS_CH1
                    );

                    chSensorNokBDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                        _ba_SystemState,
                        blk => blk._SystemStatus,
                        (ushort)4,
                        systemState.SENSOR_IDX1_NOK | systemState.SENSOR_IDX1_NOK_DELAYED
                    );

                    chSignalNokBDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                        _ba_SystemState,
                        blk => blk._SystemStatus,
                        (ushort)4,
                        systemState.SIGNAL_DC_IDX1_NOK | systemState.SIGNAL_DC_IDX1_NOK_DELAYED
                    );
                    break;
                case 2:
                    bypassBDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                        _ba_SystemState,
                        blk => blk._SystemStatus,
                        (ushort)4,
                        systemState.BYPASS_CH2
                    );

                    chSensorNokBDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                        _ba_SystemState,
                        blk => blk._SystemStatus,
                        (ushort)4,
                        systemState.SENSOR_IDX2_NOK | systemState.SENSOR_IDX2_NOK_DELAYED
                    );

                    chSignalNokBDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                        _ba_SystemState,
                        blk => blk._SystemStatus,
                        (ushort)4,
                        systemState.SIGNAL_DC_IDX2_NOK | systemState.SIGNAL_DC_IDX2_NOK_DELAYED
                    );
                    break;
                default:
                    break;
            }

            // Head flag of the channel-ok widget: true means channel not ok and is shown with the
            // "ChNotOk" colour.
            var cokGroupKey = MetaDataGuiPath + ".Widgets.COK";
            UIMetaDataFlagsWidgetPaths.SetUiWidget(
                statusMetaData, cokGroupKey, 1,
                GuiWidgetOrder.CHANNELOK, "lblChannelOk");

            statusMetaData.SetElement(cokGroupKey + ".HeadFlag.TrueColor.C", "ChNotOk");
            statusMetaData.SetElement(cokGroupKey + ".HeadFlag.FalseColor.C", "Ok");
            statusMetaData.SetElement(cokGroupKey + ".HeadFlag.State.DS", systemStateStatusChNotOkBDS);

            // Flag items are numbered 1 to 4 in a fixed way. Protection is item 1 and is written
            // only when bypass affects channel ok, so sensor is always item 2, signal 3 and card
            // health 4.
            var cokGroupItemIndex = 1;

            var itemKey = cokGroupItemIndex.ToString();

            if (BypassAffectsCok)
            {
                statusMetaData.SetElement(cokGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_NAME(itemKey) + ".TT", "lblProtection");
                statusMetaData.SetElement(cokGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(itemKey) + ".C", "ChNotOk");
                statusMetaData.SetElement(cokGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(itemKey) + ".C", "Ok");
                statusMetaData.SetElement(cokGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_STATE(itemKey) + ".DS", bypassBDS);
            }

            itemKey = (++cokGroupItemIndex).ToString();
            statusMetaData.SetElement(cokGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_NAME(itemKey) + ".TT", "lblSensor");
            statusMetaData.SetElement(cokGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(itemKey) + ".C", "ChNotOk");
            statusMetaData.SetElement(cokGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(itemKey) + ".C", "Ok");
            statusMetaData.SetElement(cokGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_STATE(itemKey) + ".DS", chSensorNokBDS);

            itemKey = (++cokGroupItemIndex).ToString();
            statusMetaData.SetElement(cokGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_NAME(itemKey) + ".TT", "lblSignal");
            statusMetaData.SetElement(cokGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(itemKey) + ".C", "ChNotOk");
            statusMetaData.SetElement(cokGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(itemKey) + ".C", "Ok");
            statusMetaData.SetElement(cokGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_STATE(itemKey) + ".DS", chSignalNokBDS);

            itemKey = (++cokGroupItemIndex).ToString();

            statusMetaData.SetElement(cokGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_NAME(itemKey) + ".TT", "lblCardHealth");
            statusMetaData.SetElement(cokGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(itemKey) + ".C", "ChNotOk");
            statusMetaData.SetElement(cokGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(itemKey) + ".C", "Ok");
            statusMetaData.SetElement(cokGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_STATE(itemKey) + ".DS", systemStateStatusCardNotOkBDS);

            // When bypass does not affect channel ok, it gets its own widget among the global
            // flags. Its item is written with itemKey, which holds "4" at this point.
            if (BypassAffectsCok == false)
            {
                var bypassGroupKey = MetaDataGuiPath + ".Widgets.Bypass";
                UIMetaDataFlagsWidgetPaths.SetUiWidget(
                statusMetaData, bypassGroupKey, 1,
                GuiWidgetOrder.GLOBAL_FLAGS, "lblProtection");

                statusMetaData.SetElement(bypassGroupKey + ".HeadFlag.TrueColor.C", "ChNotOk");
                statusMetaData.SetElement(bypassGroupKey + ".HeadFlag.FalseColor.C", "Ok");
                statusMetaData.SetElement(bypassGroupKey + ".HeadFlag.State.DS", bypassBDS);

                statusMetaData.SetElement(bypassGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_NAME(itemKey) + ".TT", "lblProtection");
                statusMetaData.SetElement(bypassGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(itemKey) + ".C", "ChNotOk");
                statusMetaData.SetElement(bypassGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(itemKey) + ".C", "Ok");
                statusMetaData.SetElement(bypassGroupKey + UIMetaDataFlagsWidgetPaths.FLAG_STATE(itemKey) + ".DS", bypassBDS);
            }

            // Current-values widget with three fields: speed, rotational frequency and sensor DC
            // voltage.
            var currentValuesKey = MetaDataGuiPath + ".Widgets.CurrentValues";

            UIMetaDataFieldsWidgetPaths.SetUiWidget(
                statusMetaData, currentValuesKey, 2,
                GuiWidgetOrder.SCALAR, "lblValues");

            var itemIndex = "1";
            // Speed and rotational frequency both read the tacho frequency. Speed scales it by 60
            // with no decimals, so 50 Hz shows as 3000 rpm, and frequency shows it with one
            // decimal.
            statusMetaData.SetElement(currentValuesKey + UIMetaDataFieldsWidgetPaths.FIELD_NAME(itemIndex) + ".TT", "lblSpeed");
            var speedBDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataStatic, float>(
                        new BlockAddress(38, (byte)ChannelNumber, 0),
                        s => s._TachoFrequency);
            statusMetaData.SetElement(currentValuesKey + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(itemIndex) + ".DS", speedBDS);
            statusMetaData.SetElement(currentValuesKey + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(itemIndex) + ".S", (float)60.0);
            statusMetaData.SetElement(currentValuesKey + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(itemIndex) + ".O", (float)0.0);
            statusMetaData.SetElement(currentValuesKey + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(itemIndex) + ".DP", 0);
            statusMetaData.SetElement(currentValuesKey + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(itemIndex) + ".C", "unit_rotations_per_minute");

            itemIndex = "2";
            statusMetaData.SetElement(currentValuesKey + UIMetaDataFieldsWidgetPaths.FIELD_NAME(itemIndex) + ".TT", "lblRotationalFrequency");
            statusMetaData.SetElement(currentValuesKey + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(itemIndex) + ".DS", speedBDS);
            statusMetaData.SetElement(currentValuesKey + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(itemIndex) + ".DP", 1);
            statusMetaData.SetElement(currentValuesKey + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(itemIndex) + ".C", "unit_hertz");

            itemIndex = "3";
            // Sensor DC voltage comes from the same status block and is shown with two decimals.
            statusMetaData.SetElement(currentValuesKey + UIMetaDataFieldsWidgetPaths.FIELD_NAME(itemIndex) + ".TT", "lblSensorDc");
            var sensorDcBDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataStatic, float>(
                        new BlockAddress(38, (byte)ChannelNumber, 0),
                        s => s._VoltageDC);
            statusMetaData.SetElement(currentValuesKey + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(itemIndex) + ".DS", sensorDcBDS);
            statusMetaData.SetElement(currentValuesKey + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(itemIndex) + ".DP", 2);
            statusMetaData.SetElement(currentValuesKey + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(itemIndex) + ".C", "unit_volt");

            // write Metadata: Trend
            var trendKey = string.Format(MetaDataGuiPath + ".TimeDataWidgets", ChannelNumber) + ".Trend";

            // The trend follows the first exposed scalar source, which UpdateMeasurementValueID
            // sets to the selected evaluation's source, and spans MeasuringBegin to MeasuringEnd.
            var settingForScalarValue = ScalarSources.FirstOrDefault() as NumericScalarSource;
            UIMetaDataTrendWidgetPaths.SetUiWidget(
                statusMetaData, trendKey,
                2, GuiWidgetOrder.TREND, settingForScalarValue.DisplayNameStringId);

            statusMetaData.SetElement(trendKey + ".UnitId.C", settingForScalarValue.UnitId);
            statusMetaData.SetElement(trendKey + ".ValueRangeMin.C", MeasuringBegin);
            statusMetaData.SetElement(trendKey + ".ValueRangeMax.C", MeasuringEnd);
            statusMetaData.SetElement(trendKey + ".Value.DS", settingForScalarValue.ValueSource);
            statusMetaData.SetElement(trendKey + ".Value.TD", 100);

            //write Metadata: Score Datasource for WaveForm-generation
            var distBDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataStatic, float>(
                        new BlockAddress(38, (byte)ChannelNumber, 0),
                        s => s._Peak2Peak);

            // Each evaluation's value goes under its own helper path from DisplacementPath.
            // GetCurrDisplacement reads these paths back from the device's status tree.
            statusMetaData.SetElement(DisplacementPath(ChannelNumber, _eccentricityPeakPeak) + ".DS", distBDS);

            var distMinBDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataStatic, float>(
                       new BlockAddress(38, (byte)ChannelNumber, 0),
                       s => s._DispMin);
            statusMetaData.SetElement(DisplacementPath(ChannelNumber, _eccentricityMin) + ".DS", distMinBDS);

            var distMaxBDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataStatic, float>(
                       new BlockAddress(38, (byte)ChannelNumber, 0),
                       s => s._DispMax);
            statusMetaData.SetElement(DisplacementPath(ChannelNumber, _eccentricityMax) + ".DS", distMaxBDS);

            //write Metadata: DcVoltages
            DcVoltagesHelper.WriteMetaDataDcVoltagesToContainer(statusMetaData, (byte)49);


            // Written only with a tach key. The notification state combines the logic-block ok
            // source with the not-operational bit of the system status.
            if (additionalMeasurementOkBDS != null)
            {
                // write Tacho 1/2 Error 
                var outOfSpeedRangeBDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                        _ba_SystemState,
                        blk => blk._SystemStatus,
                        (ushort)4,
                        systemState.STATUS_NOT_OPERATIONAL
                    );


                statusMetaData.SetElement(string.Format("GUI.Notification.Info.{0}.State.{1}.State", availableSpeedNotificationInfo, 1) + ".DS", additionalMeasurementOkBDS);
                statusMetaData.SetElement(string.Format("GUI.Notification.Info.{0}.State.{1}.State", availableSpeedNotificationInfo, 1) + ".DS2", outOfSpeedRangeBDS);
                statusMetaData.SetElement(string.Format("GUI.Notification.Info.{0}.State.{1}.State", availableSpeedNotificationInfo, 1) + ".LF", (byte)2);
                statusMetaData.SetElement(string.Format("GUI.Notification.Info.{0}.State.{1}.State", availableSpeedNotificationInfo, 1) + ".I", true);
                statusMetaData.SetElement(string.Format("GUI.Notification.Info.{0}.Text", availableSpeedNotificationInfo) + ".TT", availableSpeedNotificationText);
            }

            #region IO
            var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            // The sample frequency is the acquisition block's DC decimation rate converted to
            // float, read after SetAcquisition in WriteToContainer has run on that block.
            string sampleFrequencyMetaDataKey = $"Data.IO.SampleFrequencyCH{ChannelNumber}";
            statusMetaData.SetElement(sampleFrequencyMetaDataKey + ".C", Convert.ToSingle((int)measureStatic.Acqstatic.Decimationratedc));
            statusMetaData.SetElement(sampleFrequencyMetaDataKey + ".U", i18nManager.GetUnitId("unit_hertz"));
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("{0}: set DecimationRateDC: {1}", MethodInfo.GetCurrentMethod().DeclaringType.Name, Convert.ToSingle((int)measureStatic.Acqstatic.Decimationratedc));
            }

            // Bit 24 for channel 1 and bit 25 for any other channel, combined with the card-wide
            // BYPASS bit.
            uint channelProtectionBit = (uint)(ChannelNumber == 1 ? 16777216 : 33554432);
            var bypassStateDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                _ba_SystemState,
                blk => blk._SystemStatus,
                (ushort)4,
                systemState.BYPASS | channelProtectionBit
            );
            var bypassChannelKey = $"Data.IO.BypassCH{ChannelNumber}";
            statusMetaData.SetElement(bypassChannelKey + ".DS", bypassStateDS);

            var settingForScalar = ScalarSources.FirstOrDefault() as NumericScalarSource;
            // The first scalar source describes the channel value. Scale and offset are written
            // only when they differ from 1 and 0.
            if (settingForScalar != null)
            {
                statusMetaData.SetElement(MetaDataDataPath + ".Value.DS", settingForScalar.ValueSource);
                statusMetaData.SetElement(MetaDataDataPath + ".Value.U", i18nManager.GetUnitId(settingForScalar.UnitId));
                statusMetaData.SetElement(MetaDataDataPath + ".Value.IV", true);
                if (settingForScalar.Scale != 1)
                {
                    statusMetaData.SetElement(MetaDataDataPath + ".Value.S", settingForScalar.Scale);
                }

                if (settingForScalar.Offset != 0)
                {
                    statusMetaData.SetElement(MetaDataDataPath + ".Value.O", settingForScalar.Offset);
                }

                statusMetaData.SetElement(MetaDataDataPath + ".ValueRangeMin.C", settingForScalar.RangeMin);
                statusMetaData.SetElement(MetaDataDataPath + ".ValueRangeMin.U", i18nManager.GetUnitId(settingForScalar.UnitId));
                statusMetaData.SetElement(MetaDataDataPath + ".ValueRangeMax.C", settingForScalar.RangeMax);
                statusMetaData.SetElement(MetaDataDataPath + ".ValueRangeMax.U", i18nManager.GetUnitId(settingForScalar.UnitId));
                statusMetaData.SetElement(MetaDataDataPath + ".PointId.C", _feeder.PointId);
                statusMetaData.SetElement(MetaDataDataPath + ".ChannelOK.DS", systemStateStatusChNotOkBDS);
                statusMetaData.SetElement(MetaDataDataPath + ".ChannelOK.I", true);
                statusMetaData.SetElement(MetaDataDataPath + ".ChannelOK.IV", true);

                // These status codes differ from the ids 1, 2 and 3 stored in BasisInfo:
                // peak-to-peak 0, minimum 19, maximum 20, and 0 when none matches.
                byte evalId = 0;
                if (this.SelectedEvaluation == _eccentricityPeakPeak)
                {
                    evalId = 0;
                }
                else if (this.SelectedEvaluation == _eccentricityMax)
                {
                    evalId = (byte)20;
                }
                else if (this.SelectedEvaluation == _eccentricityMin)
                {
                    evalId = (byte)19;
                }
                statusMetaData.SetElement(MetaDataDataPath + ".Evaluation.C", evalId);
                statusMetaData.SetElement(MetaDataDataPath + ".RotationFrequency.DS", speedBDS);
                statusMetaData.SetElement(MetaDataDataPath + ".RotationFrequency.U", i18nManager.GetUnitId("unit_hertz"));
                statusMetaData.SetElement(MetaDataDataPath + ".RotationSpeed.DS", speedBDS);
                statusMetaData.SetElement(MetaDataDataPath + ".RotationSpeed.S", 60.0f);
                statusMetaData.SetElement(MetaDataDataPath + ".RotationSpeed.U", i18nManager.GetUnitId("unit_rotations_per_minute"));
                statusMetaData.SetElement(MetaDataDataPath + ".VoltageDC.DS", sensorDcBDS);
                statusMetaData.SetElement(MetaDataDataPath + ".VoltageDC.U", i18nManager.GetUnitId("unit_volt"));
                statusMetaData.SetElement(MetaDataDataPath + ".Measurement.PhysicalQuantity.C", (byte)(Units.GetPhysicalQuantity(settingForScalar.UnitId).Id));
            }
            #endregion

            // Card and machine names come from the first config group whose model is a
            // WendyMonitorBasicViewModel, and both stay "-" without one. Profile must be set
            // before writing, because its ConfigGroups are read here.
            var wendyDavConfigGroups = this.Profile.ConfigGroups.OfType<WendyDavConfigGroup>();
            var wendyDavConfigGroup = wendyDavConfigGroups.FirstOrDefault(g => g.Model is WendyMonitorBasicViewModel);
            var cardName = "-";
            var machineName = "-";
            if (wendyDavConfigGroup != null)
            {
                var basicModel = wendyDavConfigGroup.Model as WendyMonitorBasicViewModel;

                if (basicModel != null)
                {
                    cardName = basicModel.CardName;
                    machineName = basicModel.Machine;
                }
            }

            // Publishes the channel as capturable, with the feeder's point id, scale factor, unit
            // and physical quantity, and the path of its ChannelOK entry.
            CapturableChannelsMetaDataPaths.SetChannelInfo(statusMetaData, ((byte)ChannelNumber), _feeder.PointId, cardName, machineName, MeasurementDisplayName, (float)_feeder.Volt2SIFactor, _feeder.UnitId, Units.GetPhysicalQuantity(_feeder.UnitId).Name, "Data.Channel" + ChannelNumber + ".ChannelOK");
            WendyProfileModule.ProfileHelper.SetStatusMetaData(container, statusMetaData);
        }
        /// <summary>
        /// Reads in the order WriteToContainer writes and checks the fixed blocks against what a
        /// write would produce. The check helpers and the speed comparisons can throw. SetOriginals
        /// at the end makes the loaded state the unchanged one.
        /// </summary>
        public void ReadFromContainer(AtgContainer configContainer)
        {
            var statusMetaData = WendyProfileModule.ProfileHelper.GetStatusMetaData(configContainer);
            // A missing flag means bypass affects channel ok, the same default as the field.
            BypassAffectsCok = statusMetaData.GetElementValueOrFallback<bool>(BypassCokHelper.GetBypassAffectsChannelOkBsonPath(ChannelNumber), true);

            //readBlock BasisInfo
            var basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            var evalId = basisInfo.GetValue<byte>(EvaluationMetaPath);
            // An id with no matching evaluation leaves SelectedEvaluation null.
            SelectedEvaluation = AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == evalId);
            // Begin and end are read only when the begin key exists. Otherwise the current values
            // stay.
            if (basisInfo.PathExist(MeasurementBeginMetaPath))
            {
                MeasuringBegin = basisInfo.GetValue<double>(MeasurementBeginMetaPath);
                MeasuringEnd = basisInfo.GetValue<double>(MeasurementEndMetaPath);
            }

            // A missing version gives "failed", which skips every version-dependent check and
            // speed read below.
            var profilePartVersion = basisInfo.GetValueOrFallback<string>("ProfilePart" + ChannelNumber.ToString() + "Version", "failed");

            //readBlockMeasureStatic
            var measureStatic = configContainer.GetBlock<MeasureStatic>(_ba_MeasureDistStat);
            // Negates the stored shift back. CurrentShift keeps the loaded value as the base for
            // ReadCurrDisplacement.
            MeasuringShift = measureStatic.Measstatic.Shift * -1f;
            CurrentShift = (float)MeasuringShift;

            var acqSetting = GetAcquisitionSetting(SelectedEvaluation);
            // Checks rather than sets: the blocks must match what the current evaluation, cutoffs
            // and feeder would write.
            acqSetting.CheckMeasurement(measureStatic.Measstatic, LowerCutoffFrequency, UpperCutoffFrequency, _feeder.Volt2SIFactor);

            acqSetting.CheckAcquisition(measureStatic.Acqstatic, _feeder.Source, (float)_feeder.ValidDCRangeMin, (float)_feeder.ValidDCRangeMax);

            SetCustomSettings(@"^Measurement$", basisInfo.GetValue<bool>("MeasurementCS" + ChannelNumber.ToString()));

            // Stored cutoffs are taken over only with custom settings on.
            if (GetCustomSettings(@"^Measurement$"))
            {
                UpperCutoffFrequency = measureStatic.Measstatic.Bandwidthsettings.Cutofffrequencyhigh;
                LowerCutoffFrequency = measureStatic.Measstatic.Bandwidthsettings.Cutofffrequencylow;
            }

            // The key source is matched on both Index and Component of the stored tach selection,
            // and no match leaves it null.
            SelectedKeySource = KeySources.FirstOrDefault(x => x.Value.Index == measureStatic.Measstatic.Speedsetting.Tachselect.Index
                                                                                && x.Value.Component == measureStatic.Measstatic.Speedsetting.Tachselect.Component);
            // For a tach key in a version "0.0" container: without custom settings, the stored
            // start and end speeds must equal 250 and 3500, or an exception names the field. With
            // custom settings they are taken over. Both paths then check the whole speed setting.
            if (SelectedKeySource.Value.Index != 0)
            {
                if(!GetCustomSettings(@"^Measurement$"))
                {
                    if (profilePartVersion == "0.0")
                    {
                        SubSpeed = measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[0].Speedvalue;
                        if (SubSpeed != DEFAULT_SUBSPEED)
                        {
                            throw new ProfileConstandException(@"SpeedSetting.StartSpeed");
                        }

                        OverSpeed = measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[1].Speedvalue;
                        if (OverSpeed != DEFAULT_ENDSPEED)
                        {
                            throw new ProfileConstandException(@"SpeedSetting.EndSpeed");
                        }
                        RotationsPerCycleInstationary = (short)measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[0].Triggersourcevalue;

                        WendyProfileModule.Common.SpeedsettingsHelper.CheckSpeedsettingWithTachAndTimeoutCalc(measureStatic.Measstatic.Speedsetting, SelectedKeySource.Value, SubSpeed, OverSpeed, (int)RotationsPerCycleInstationary, (int)acqSetting.BlockLen,measureStatic.Acqstatic.Decimationratedc);
                    }
                }
                else if (profilePartVersion == "0.0")
                {
                    SubSpeed = measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[0].Speedvalue;
                    OverSpeed = measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[1].Speedvalue;
                    RotationsPerCycleInstationary = (short)measureStatic.Measstatic.Speedsetting.Speedstarttriggermode[0].Triggersourcevalue;

                    WendyProfileModule.Common.SpeedsettingsHelper.CheckSpeedsettingWithTachAndTimeoutCalc(measureStatic.Measstatic.Speedsetting, SelectedKeySource.Value, SubSpeed, OverSpeed, (int)RotationsPerCycleInstationary, (int)acqSetting.BlockLen, measureStatic.Acqstatic.Decimationratedc);
                }
            }



            AdditionalMeasurementOkSource = null;
            // Logic blocks are looked up only when ProfileHelper.checkInactive returns false. The
            // first type-13 block carrying this channel's tag is used.
            if (WendyProfileModule.ProfileHelper.checkInactive() == false)
            {
                var speedRangeOr1 = WendyProfileModule.ProfileHelper.GetAllocBlocks<LogicBlock>(configContainer, 13, l => l.Tag == tag)[0];
                BlockAddress speedRangeLowMemoryRangeAddress = null;

                if (profilePartVersion == "0.0")
                {
                    speedRangeLowMemoryRangeAddress = new BlockAddress(3, (byte)ChannelNumber, 130);
                    LogicBlockHelper.CheckOr(speedRangeOr1, LogicBlockHelper.InversionEnum.Input1, speedRangeLowMemoryRangeAddress);
                }
                if (IsSelectedKeyTacho)
                {
                    AdditionalMeasurementOkSource = speedRangeOr1.Address.GetValueAddr(1);
                }
            }
            //readblockDataLogReq
            DataLogReqHelper.CheckDataLogReq(configContainer.GetBlock<DataLogReq>(_ba_DataLogReq), new BlockAddress(3, (byte)ChannelNumber, 3));
            // The data-log request and analysis settings are checked before SetOriginals makes the
            // loaded values the unchanged state.
            _analysisViewModel.ReadFromContainer(configContainer, (WendyAbstractVibrationMeasurementViewModel)null);

            _changeDetector.SetOriginals();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Every scalar source and every range property here uses micrometres.
        /// </summary>
        string _usedUnit = "unit_micrometer";

        private Evaluation _selectedEvaluation;
        [Important(true)]
        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [Group("Measurement")]
        [Order(10)]
        [Selection("AvailableEvaluations", "DisplayName")]
        public Evaluation SelectedEvaluation
        {
            get
            {
                return _selectedEvaluation;
            }
            set
            {

                // Taken before the field changes, since afterwards both sides are equal.
                var needsLinInit = _selectedEvaluation != value;
                _selectedEvaluation = value;
                RaisePropertyChanged("SelectedEvaluation");
                UpdateScalarSource();
                UpdateMeasurementValueID();
                if (needsLinInit)
                {
                    UpdateLinearization();
                }

                // Every evaluation sets the upper cutoff to 80 Hz, which also updates the analysis
                // band range. Peak-to-peak also raises a MeasuringEnd below 50 to 200.
                if (this.SelectedEvaluation == _eccentricityPeakPeak)
                {
                    this.UpperCutoffFrequency = 80;
                    if (this.MeasuringEnd < 50)
                    {
                        this.MeasuringEnd = 200;
                    }
                }
                else
                {
                    this.UpperCutoffFrequency = 80;
                }
            }
        }

        /// <summary>
        /// Default begin and end, also the initial ranges of the minimum and maximum sources.
        /// </summary>
        public const double DefRangeMinMaxBegin = -100;
        public const double DefRangeMinMaxEnd = 100;

        private double _measuringBegin = DefRangeMinMaxBegin;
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
                // Peak-to-peak always starts at 0, whatever is stored. The stored begin still
                // applies to minimum and maximum.
                if (SelectedEvaluation != null && SelectedEvaluation == _eccentricityPeakPeak)
                {
                    return 0;
                }

                return _measuringBegin;
            }
            set
            {
                _measuringBegin = value;
                RaisePropertyChanged("MeasuringBegin");
                // Reaches the scalar sources, so begin, end and shift must not be set before
                // InitScalarSources has run.
                UpdateMeasuringRange(_measuringBegin, _measuringEnd, _measuringShift);
            }
        }

        /// <summary>
        /// End has no Active condition, so it stays editable for every evaluation, unlike begin and
        /// shift.
        /// </summary>
        private double _measuringEnd = DefRangeMinMaxEnd;
        [DisplayName("lblMeasuringEnd")]
        [Description("ttMeasuringEnd")]
        [Group("Measurement")]
        [Order(14)]
        [Unit("unit_micrometer", "false")]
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
                RaisePropertyChanged("MeasuringEnd");
                UpdateMeasuringRange(_measuringBegin, _measuringEnd, _measuringShift);
            }
        }

        /// <summary>
        /// Peak-to-peak always keeps 0 as its lower limit, and minimum and maximum use begin and
        /// end.
        /// </summary>
        public void UpdateMeasuringRange(double rangeMin, double rangeMax, double shift)
        {
            _scalarValuePP.RangeMin = 0;
            _scalarValueMin.RangeMin = rangeMin;
            _scalarValueMax.RangeMin = rangeMin;

            _scalarValuePP.RangeMax = rangeMax;
            _scalarValueMin.RangeMax = rangeMax;
            _scalarValueMax.RangeMax = rangeMax;
        }

        /// <summary>
        /// Shift in millimetres: MeasuringShiftµm shows it multiplied by 1000, and
        /// ReadCurrDisplacement adds it after dividing micrometres by 1000.
        /// </summary>
        private double _measuringShift = 0.0;
        public double MeasuringShift
        {
            get
            {
                return _measuringShift;
            }
            set
            {
                _measuringShift = value;
                RaisePropertyChanged("MeasuringShift");
                // Raised as well because MeasuringShiftµm is derived from this value.
                RaisePropertyChanged("MeasuringShiftµm");
                UpdateMeasuringRange(_measuringBegin, _measuringEnd, _measuringShift);
            }
        }

        /// <summary>
        /// Shift as last read from the container, and the base that ReadCurrDisplacement adds to
        /// the measured value. Setting it raises no change.
        /// </summary>
        private float _currentShift;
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
            // Example: MeasuringShift 0.25 shows as 250, and entering 100 stores 0.1.
            get
            {
                return MeasuringShift * 1000.0;
            }
            set
            {
                MeasuringShift = value / 1000.0;
                RaisePropertyChanged("MeasuringShiftµm");
            }
        }

        /// <summary>
        /// Read by the Active attributes: begin and shift are inactive while minimum or maximum is
        /// selected.
        /// </summary>
        public bool IsMinMaxActive
        {
            get
            {
                if (this.SelectedEvaluation == _eccentricityMin || this.SelectedEvaluation == _eccentricityMax)
                    return true;
                return false;
            }
        }

        public bool IsPeakPeakActive
        {
            get
            {
                if (this.SelectedEvaluation == _eccentricityPeakPeak)
                    return true;
                return false;
            }
        }

        public bool IsMinimumActive
        {
            get
            {
                if (this.SelectedEvaluation == _eccentricityMin)
                    return true;
                return false;
            }
        }

        public double MRangeMin
        {
            get
            {
                // For peak-to-peak with a linearization, the allowed range is 50 to 1000 times
                // half MaxPositionValue, so MaxPositionValue 2 gives 50 to 1000. Without a
                // linearization it is 50 to 4000. Other evaluations use MinMeasureRange.
                if (this.SelectedEvaluation == _eccentricityPeakPeak && _linViewModel != null)
                {
                    return System.Convert.ToDouble((50.0 * _linViewModel.MaxPositionValue) / 2.0);
                }
                if (this.SelectedEvaluation == _eccentricityPeakPeak)
                {
                    return 50.0;
                }
                return this.MinMeasureRange;
            }
        }

        public double MRangeMax
        {
            get
            {
                // Same pattern: with MaxPositionValue 2, peak-to-peak allows up to 1000, and
                // minimum and maximum up to MaxMeasureRange, which is 2000.
                if (this.SelectedEvaluation == _eccentricityPeakPeak && _linViewModel != null)
                {
                    return System.Convert.ToDouble((1000.0 * _linViewModel.MaxPositionValue) / 2.0);
                }
                if (this.SelectedEvaluation == _eccentricityPeakPeak)
                {
                    return 4000.0;
                }
                return this.MaxMeasureRange;
            }
        }
        public IEnumerable<KeySource> KeySources
        {
            get
            {
                return _keySources;
            }
        }

        private KeySource _selectedKeySource;
        [DisplayName("lblTacho")]
        [Description("ttTacho")]
        [Group("Measurement")]
        [Order(20)]
        [Selection("KeySources", "DisplayName")]
        public KeySource SelectedKeySource
        {
            get
            {
                return _selectedKeySource;
            }
            set
            {
                _selectedKeySource = value;
                RaisePropertyChanged("SelectedKeySource");
                // No key, no value or an Index of 0 turns speed off. UseSpeed drives the Visible
                // attributes of the start and end speeds.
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

        private bool _useSpeed;
        public bool UseSpeed
        {
            get
            {
                return _useSpeed;
            }
            protected set
            {
                _useSpeed = value;
                RaisePropertyChanged("UseSpeed");
            }
        }

        /// <summary>
        /// Hidden and tracked for changes, but WriteToContainer does not write it.
        /// </summary>
        private double _nominalSpeed = 3000;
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
            get
            {
                return _nominalSpeed;
            }
            set
            {
                _nominalSpeed = value;
                RaisePropertyChanged("NominalSpeed");
            }
        }

        /// <summary>
        /// Returns the flag as the string "true" or "false", which the speed and filter properties
        /// use as their Active condition.
        /// </summary>
        public string asMeasurement()
        {
            if (GetCustomSettings(@"^Measurement$"))
            {
                return "true";
            }
            return "false";
        }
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
            get
            {
                return _subspeed;
            }
            set
            {
                _subspeed = value;
                RaisePropertyChanged("SubSpeed");
            }
        }
        /// <summary>
        /// Keeps the start speed below the end speed: with OverSpeed 3500 the start may go up to
        /// 3499, and at 1 or less the limit stays 1.
        /// </summary>
        public double StartSpeedRangeMax
        {
            get
            {
                if (OverSpeed > 1)
                {
                    return OverSpeed - 1;
                }
                else
                {
                    return 1;
                }
            }
        }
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
            get
            {
                return _overSpeed;
            }
            set
            {
                _overSpeed = value;
                RaisePropertyChanged("OverSpeed");
            }
        }
        /// <summary>
        /// Mirror of StartSpeedRangeMax: with SubSpeed 250 the end speed must be at least 251.
        /// </summary>
        public double EndSpeedRangeMin
        {
            get
            {
                return SubSpeed + 1;
            }
        }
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
            get
            {
                return speedTolerance;
            }
            set
            {
                speedTolerance = value;
                RaisePropertyChanged("SpeedTolerance");
            }
        }
        /// <summary>
        /// Reset to 4 but not written; only the instationary count goes into the speed setting.
        /// </summary>
        private short rotationsPerCycleStationary = 4;
        [DisplayName("lblRotationsPerCycleStationary")]
        [Description("ttRotationsPerCycleStationary")]
        [Group("Measurement_O")]
        [Order(80)]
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
                RaisePropertyChanged("RotationsPerCycleStationary");
            }
        }
        /// <summary>
        /// Written as rotations per cycle in the tach speed settings, and read back from the first
        /// start trigger's source value in a version "0.0" container.
        /// </summary>
        private short rotationsPerCycleInstationary = 2;
        [DisplayName("lblRotationsPerCycleInstationar")]
        [Description("ttRotationsPerCycleInstationar")]
        [Group("Measurement_O")]
        [Order(90)]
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
                RaisePropertyChanged("RotationsPerCycleInstationary");
            }
        }
        private double _upperCutoffFrequency = 10;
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
                // Keeps the analysis band's upper limit equal to this cutoff. LowerCutoffFrequency
                // does the same for the lower limit.
                _analysisViewModel.BandRangeRangeMax = value;
            }
        }
        private double _lowerCutoffFrequency;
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
                _analysisViewModel.BandRangeRangeMin = value;
            }
        }
        public bool IsSelectedKeyTacho
        {
            get
            {
                // Only Key 1 and Key 2 count as tacho; the time key does not.
                if (SelectedKeySource.Value == _ba_Tach1 || SelectedKeySource.Value == _ba_Tach2)
                {
                    return true;
                }
                return false;
            }
        }

        [CrossCheckMethod]
        public CheckResult CheckCutoffFrequencies()
        {
            CheckResult res = null;
            // Checked only with custom settings on. An upper cutoff below the lower one flags the
            // upper field, and equal values pass.
            if (GetCustomSettings(@"^Measurement$"))
            {
                if (UpperCutoffFrequency < LowerCutoffFrequency)
                {
                    const string resDll = "CommonProfileModule";
                    var highName = PropertyHelper.GetDisplayName(() =>UpperCutoffFrequency, resDll);
                    var lowName = PropertyHelper.GetDisplayName(() => LowerCutoffFrequency, resDll);
                    res = new CheckResult()
                    {
                        Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", resDll), highName, lowName)
                    };

                    res.PropertyInfos.Add(PropertyHelper.GetProperty(() =>UpperCutoffFrequency));
                }
            }

            return res;
        }


        [CrossCheckMethod]
        public CheckResult CheckKeySetting()
        {
            CheckResult res = null;
            var useDin1 = true;
            var useDin2 = true;
            // Without a dual monitor profile both digital inputs count as used, so no error is
            // raised. A key whose digital input is not used flags SelectedKeySource.
            var monProfile = this.Profile as WendyMonitorDualProfile;
            if (monProfile != null)
            {
                useDin1 = monProfile.DigitalIn.Key1Fct.UseDin1;
                useDin2 = monProfile.DigitalIn.Key2Fct.UseDin2;
            }
            if (SelectedKeySource.Value == _ba_Tach1 && useDin1 == false)
            {
                res = new CheckResult();
                res.Message = string.Format(
                        PropertyHelper.GetLocalizedString("lblNoDigitalInForKey1Selected",
                                                          "CommonProfileModule"));
                res.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedKeySource));

            }
            if (SelectedKeySource.Value == _ba_Tach2 && useDin2 == false)
            {
                res = new CheckResult();
                res.Message = string.Format(
                        PropertyHelper.GetLocalizedString("lblNoDigitalInForKey2Selected",
                                                          "CommonProfileModule"));
                res.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedKeySource));

            }

            return res;
        }
        #endregion

        #region BYPASS
        private void InitMeasurementSources()
        {
            // Status table entries: ok at the channel number and not ok 16 further on, with the
            // delayed pair placed through GetStatusManagerIndexDelayed. Channel 1 gets 1, 17, 4
            // and 20.
            _measurementOkSource = new BlockAddress(4, 1, (short)ChannelNumber);
            _measurementNotOkSource = new BlockAddress(4, 1, (short)(ChannelNumber + 16));

            _measurementDelayedOkSource = new BlockAddress(4, 1, GetStatusManagerIndexDelayed(ChannelNumber));
            _measurementDelayedNotOkSource = new BlockAddress(4, 1, (short)(GetStatusManagerIndexDelayed(ChannelNumber) + 16));

            // Built once with the BypassAffectsCok value at construction time, so later changes to
            // the flag do not rebuild it.
            _measurementNotOkBlockDataSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                    _ba_SystemState,
                    blk => blk._SystemStatus,
                    (ushort)4,
                    GetChannelNOkDelayedMask(_channelNumber)
                );

            InitScalarSources();
        }

        // Relay/Digital out
        private BsonParser.BlockDataSource _measurementNotOkBlockDataSource;
        public BsonParser.BlockDataSource MeasurementNotOkBlockDataSource
        {
            get { return _measurementNotOkBlockDataSource; }
        }

        // Digital out
        private BlockAddress _measurementOkSource;
        public BlockAddress MeasurementOkSource
        {
            get { return _measurementOkSource; }
        }

        private BlockAddress _measurementNotOkSource;
        public BlockAddress MeasurementNotOkSource
        {
            get { return _measurementNotOkSource; }
        }

        private BlockAddress _measurementDelayedOkSource;
        public BlockAddress MeasurementDelayedOkSource
        {
            get { return _measurementDelayedOkSource; }
        }

        private BlockAddress _measurementDelayedNotOkSource;
        public BlockAddress MeasurementDelayedNotOkSource
        {
            get { return _measurementDelayedNotOkSource; }
        }

        private BlockAddress _additionalMeasurementOkSource;

        public BlockAddress AdditionalMeasurementOkSource
        {
            get { return _additionalMeasurementOkSource; }
            private set { _additionalMeasurementOkSource = value; }
        }

        private string _displayName;
        public string DisplayName
        {
            get { return _displayName; }
            protected set
            {
                _displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }

        private string _measurementDisplayName;
        public string MeasurementDisplayName
        {
            get
            {
                return _measurementDisplayName;
            }
            set
            {
                _measurementDisplayName = value;
                RaisePropertyChanged("MeasurementDisplayName");
            }
        }

        public string MeasurementKey
        {
            get { return _measurementKey; }
        }

        private ChannelEnum _measureChannel;
        public ChannelEnum MeasureChannel
        {
            get { return _measureChannel; }
        }

        /// <summary>
        /// Created once in InitScalarSources. The setters of begin, end and shift reach them, so
        /// they must exist first.
        /// </summary>
        private NumericScalarSource _scalarValuePP = null;
        private NumericScalarSource _scalarValueMin = null;
        private NumericScalarSource _scalarValueMax = null;
        private void InitScalarSources()
        {

            // Each source reads status block 38 of the channel. The Source offsets 2, 13 and 14 in
            // block 3 must stay paired with their fields.
            _scalarValuePP = new NumericScalarSource("ValuePP", "CommonProfileModule", "lblPeakPeak");
            _scalarValuePP.ValueSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataStatic, float>(
                        new BlockAddress(38, (byte)ChannelNumber, 0),
                        s => s._Peak2Peak);
            _scalarValuePP.UnitId = "unit_micrometer";
            _scalarValuePP.RangeMin = 0;
            _scalarValuePP.RangeMax = 200;
            _scalarValuePP.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Dual;
            _scalarValuePP.Source = new BlockAddress(3, (byte)ChannelNumber, 2);//[3.2.0.2]

            _scalarValueMin = new NumericScalarSource("Minimum", "CommonProfileModule", "lblMinimum");
            _scalarValueMin.ValueSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataStatic, float>(
                       new BlockAddress(38, (byte)ChannelNumber, 0),
                       s => s._DispMin);
            _scalarValueMin.UnitId = "unit_micrometer";
            _scalarValueMin.RangeMin = DefRangeMinMaxBegin;
            _scalarValueMin.RangeMax = DefRangeMinMaxEnd;
            _scalarValueMin.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative;
            _scalarValueMin.Source = new BlockAddress(3, (byte)ChannelNumber, 13);


            _scalarValueMax = new NumericScalarSource("Maximum", "CommonProfileModule", "lblMaximum");
            _scalarValueMax.ValueSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataStatic, float>(
                       new BlockAddress(38, (byte)ChannelNumber, 0),
                       s => s._DispMax);
            _scalarValueMax.UnitId = "unit_micrometer";
            _scalarValueMax.RangeMin = DefRangeMinMaxBegin;
            _scalarValueMax.RangeMax = DefRangeMinMaxEnd;
            _scalarValueMax.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Dual;
            _scalarValueMax.Source = new BlockAddress(3, (byte)ChannelNumber, 14);

            // Ends by choosing the exposed source and setting the ranges, so a fresh instance
            // already exposes the peak-to-peak source.
            UpdateMeasurementValueID();
        }

        /// <summary>
        /// Same selection as UpdateMeasurementValueID, but with no match the previous list stays.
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

        /// <summary>
        /// Called from InitScalarSources and the evaluation setter. Besides exposing the source, it
        /// recomputes the linearization and the sources' ranges.
        /// </summary>
        private void UpdateMeasurementValueID()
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
            else
            {
                // No selection falls back to peak-to-peak.
                ScalarSources = new List<AbstractScalarSource>() { _scalarValuePP };
            }
            UpdateLinearization();
            SetMeasuringRangeAndUnit(_usedUnit);
        }

        private void UpdateLinearization()
        {
            // Without a linearization (parameterless constructor) there is nothing to adjust.
            if (_linViewModel == null)
            {
                return;
            }
            // for PP always two linPoints.

            double di = _feeder.Volt2SIFactor;
            // Maps the DC range onto position. For peak-to-peak the points run from fullRange down
            // to 0, and otherwise they sit symmetric around 0. Example: -18 V to -2 V at factor
            // 125 gives DiDelta 2000 and fullRange 2, so the points are 2 and 0, or 1 and -1.
            // First and Last are used, so the view model needs at least one point.
            double vMin = _feeder.ValidDCRangeMin;
            double vMax = _feeder.ValidDCRangeMax;
            double DiDelta = (vMax - vMin) * di;

            LinearizationPoint point1 = _linViewModel.Points.First();
            LinearizationPoint point2 = _linViewModel.Points.Last();

            float fullRange = (float)DiDelta / 1000;
            point1.Voltage = (float)vMin;
            point2.Voltage = (float)vMax;
            if (SelectedEvaluation == _eccentricityPeakPeak)
            {
                point1.PositionInMm = fullRange;
                point2.PositionInMm = 0;
            }
            else
            {
                point1.PositionInMm = fullRange / 2;
                point2.PositionInMm = -fullRange / 2;
            }

            // Raised so that the range validators of begin, end and shift read the limits again.
            RaisePropertyChanged("MRangeMin");
            RaisePropertyChanged("MRangeMax");
        }

        /// <summary>
        /// Peak-to-peak uses one gauge from 0 to MeasuringEnd. Minimum and maximum use dual gauges
        /// over begin to end, with minimum alarming in the negative direction. All show one
        /// decimal.
        /// </summary>
        private void SetMeasuringRangeAndUnit(string unitId)
        {
            _scalarValuePP.RangeMin = 0;
            _scalarValuePP.RangeMax = MeasuringEnd * 1;
            _scalarValuePP.UnitId = unitId;
            _scalarValuePP.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Dual;
            _scalarValuePP.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Single;
            _scalarValuePP.DecimalPlaces = 1;

            _scalarValueMin.RangeMin = MeasuringBegin;
            _scalarValueMin.RangeMax = MeasuringEnd;
            _scalarValueMin.UnitId = unitId;
            _scalarValueMin.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative;
            _scalarValueMin.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Dual;
            _scalarValueMin.DecimalPlaces = 1;

            _scalarValueMax.RangeMin = MeasuringBegin;
            _scalarValueMax.RangeMax = MeasuringEnd;
            _scalarValueMax.UnitId = unitId;
            _scalarValueMax.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Dual;
            _scalarValueMax.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Dual;
            _scalarValueMax.DecimalPlaces = 1;
        }

        public double MinMeasureRange
        {
            get
            {
                // Without a linearization the lower limit is -10. With one it is 0 for
                // peak-to-peak and otherwise minus MaxMeasureRange, for example -2000 when
                // MaxPositionValue is 2.
                var rangeUnit = -10.0;
                if (_linViewModel != null)
                {
                    if (SelectedEvaluation == _eccentricityPeakPeak)
                    {
                        rangeUnit = 0;
                    }
                    else
                    {
                        rangeUnit = -MaxMeasureRange;
                    }
                }
                return rangeUnit;
            }
        }

        private double MaxMeasureRange // In micrometers
        {
            get
            {
                // Defaults to 1000 µm. With at least two points, peak-to-peak gets 1000 times half
                // of MaxPositionValue and the others 1000 times the full value, so
                // MaxPositionValue 2 gives 1000 or 2000.
                double rangeUnit = 1000;
                if (_linViewModel != null && _linViewModel.Points.Count >= 2)
                {
                    if (SelectedEvaluation == _eccentricityPeakPeak)
                    {
                        rangeUnit = Convert.ToDouble((1000.0 * _linViewModel.MaxPositionValue) / 2.0);
                    }
                    else
                    {
                        rangeUnit = Convert.ToDouble((1000.0 * _linViewModel.MaxPositionValue) / 1.0);
                    }
                }
                return rangeUnit;
            }
        }
        private IEnumerable<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();
        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get
            {
                return _scalarSources;
            }
            set
            {
                _scalarSources = value;
                RaisePropertyChanged("ScalarSources");
            }
        }

        private IEnumerable<Evaluation> _availableEvaluations = new List<Evaluation>();
        public IEnumerable<Evaluation> AvailableEvaluations
        {
            get
            {
                return _availableEvaluations;
            }
            protected set
            {
                _availableEvaluations = value;
                RaisePropertyChanged("AvailableEvaluations");
            }
        }

        [CrossCheckMethod]
        public CheckResult CheckSelectedEvaluation()
        {
            // A null selection always fails, and so does any evaluation not in the current list.
            if (AvailableEvaluations.Contains(SelectedEvaluation) == false)
            {
                return new CheckResult
                {
                    Message = PropertyHelper.GetLocalizedString("lblSelectEvaluation", "CommonProfileModule"),
                    PropertyInfos =
                    {
                        PropertyHelper.GetProperty(() => SelectedEvaluation)
                    }
                };
            }
            return null;
        }

        protected Evaluation _eccentricityPeakPeak;
        protected Evaluation _eccentricityMin;
        protected Evaluation _eccentricityMax;
        protected virtual void InitEvaluations()
        {
            // The ids 1, 2 and 3 go into BasisInfo under EvaluationMetaPath and are matched on
            // read, so they must stay stable.
            _eccentricityPeakPeak = new Evaluation("CommonProfileModule", "lblPeakPeak", "unit_micrometer", (byte)1);
            _eccentricityMin = new Evaluation("CommonProfileModule", "lblMinimum", "unit_micrometer", (byte)2);
            _eccentricityMax = new Evaluation("CommonProfileModule", "lblMaximum", "unit_micrometer", (byte)3);
        }

        protected AbstractDistStatAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            // Minimum and maximum share one acquisition setting, and an unknown or null evaluation
            // returns null.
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

        protected virtual void UpdateAvailableEvaluations()
        {
            // The list does not depend on the sensor. On first use peak-to-peak is selected, and
            // afterwards only the change is raised again.
            AvailableEvaluations = new List<Evaluation>
            {
                _eccentricityPeakPeak,
                _eccentricityMin,
                _eccentricityMax
            };

            if (SelectedEvaluation == null)
            {
                SelectedEvaluation = AvailableEvaluations.FirstOrDefault();
            }
            else
            {
                RaisePropertyChanged("SelectedEvaluation");
            }
        }

        private AbstractConfigProfile _profile;
        public AbstractConfigProfile Profile
        {
            get { return _profile; }
            set
            {
                _profile = value;
                // Changes to either key function raise SelectedKeySource again, so bindings on the
                // key source refresh.
                var monProfile = value as WendyMonitorDualProfile;
                if (monProfile != null)
                {
                    monProfile.DigitalIn.Key1Fct.PropertyChanged += (s, e) =>
                    RaisePropertyChanged("SelectedKeySource");
                    monProfile.DigitalIn.Key2Fct.PropertyChanged += (s, e) =>
                     RaisePropertyChanged("SelectedKeySource");
                }
            }
        }

        /// <summary>
        /// Helper path per evaluation and channel, for example "Helper.EccentricityMinimum.2".
        /// WriteMetadataToContainer writes data sources there and ReadCurrDisplacement reads them.
        /// An unknown evaluation maps to the peak-to-peak path.
        /// </summary>
        public string DisplacementPath(int channelNr, Evaluation evaluation)
        {
            if (evaluation == _eccentricityPeakPeak)
            {
                return "Helper.EccentricityPeakPeak." + channelNr;
            }
            if (evaluation == _eccentricityMin)
            {
                return "Helper.EccentricityMinimum." + channelNr;
            }
            if (evaluation == _eccentricityMax)
            {
                return "Helper.EccentricityMaximum." + channelNr;
            }
            return "Helper.EccentricityPeakPeak." + channelNr;
        }

        // function get current displacement
        private void GetCurrDisplacement()
        {
            // The shift changes only when the read succeeds; otherwise it stays as it is.
            double currentDisplacement = 0;
            if (ReadCurrDisplacement(DisplacementPath(ChannelNumber, SelectedEvaluation), ref currentDisplacement))
            {
                this.MeasuringShift = (float)currentDisplacement;
            }
        }

        private bool ReadCurrDisplacement(string displacementPath, ref double currentDisplacement)
        {
            try
            {
                // Needs a WendyMonitorDevice with a StatusNodeElement root, and without them it
                // returns false with no message. A missing or non-numeric value, or any exception,
                // shows an error through the message provider when one exists.
                var monitorDevice = EditorDeviceContext as WendyMonitorDevice;
                if (monitorDevice != null)
                {
                    var statusRoot = monitorDevice.StatusRoot as GenericUIModule.ViewModels.StatusNodeElement;
                    if (statusRoot != null)
                    {
                        var valueStatus = statusRoot[displacementPath] as GenericUIModule.ViewModels.NumericStatusValueElement;
                        if (valueStatus != null)
                        {
                            double val = Convert.ToDouble(valueStatus.Value);
                            // Example: 120 µm with CurrentShift 0.05 gives 0.17.
                            currentDisplacement = val / 1000.0 + CurrentShift; // um to mm
                            return true;
                        }
                        else
                        {
                            if (_msgProvider != null)
                            {
                                var msg = PropertyHelper.GetLocalizedString("lblErrorReadingCurrentDisplacement", "CommonProfileModule");
                                _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", msg, ErrorLevelEnum.Error, 5);

                            }
                        }
                    }
                }
            }
            catch
            {
                if (_msgProvider != null)
                {
                    var msg = PropertyHelper.GetLocalizedString("lblErrorReadingCurrentDisplacement", "CommonProfileModule");
                    _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", msg, ErrorLevelEnum.Error, 5);

                }
            }
            return false;
        }

        private string _resKeyMeasurementName = null;
        public string ResKeyMeasurementName
        {
            get
            {
                // Resource key of the group title: channels 1 and 2 have their own, and others get
                // "lblMeasurementUnknown".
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
            }
        }

        /// <summary>
        /// IChannelOk view of the status table addresses set in InitMeasurementSources.
        /// </summary>
        public BlockAddress ChannelNotOkSource
        {
            get { return MeasurementNotOkSource; }
        }

        public BlockAddress ChannelDelayedNotOkSource
        {
            get { return MeasurementDelayedNotOkSource; }
        }

        public BlockAddress ChannelOkSource
        {
            get { return MeasurementOkSource; }
        }

        public BlockAddress ChannelDelayedOkSource
        {
            get { return MeasurementDelayedOkSource; }
        }

        public BlockAddress GlobalCardWarning
        {
            // The card-wide warning is the dual profile's temperature alarm address, the same for
            // every channel.
            get { return WendyMonitorDualProfile.BA_TemperaturAlarm; }
        }
        #endregion
    }
}
