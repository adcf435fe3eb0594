using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile.AcquisitionSetting;
using CommonProfileModule.Profile.Linearization;
using CommonProfileModule.Profile.RunUpDown;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using GenericUIModule.ViewModels;
using GenericUIModule.WidgetDescription;
using log4net;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Windows;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfilModule.Groups;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.Dual.DistStat
{
    [I18N("CommonProfileModule")]
    public class DistStatMeasurementViewModel : BindableBase, IResetCustomSetting, IScalarMeasurement, IBypassCok
    {
        #region Protected and private fields

        [Import]
        protected IMsgProvider _msgProvider;

		protected int _channelNumber;
		const int CHANNEL_NUMBER_DEFAULT = 1;
        
        private string _measurementKey;
        public const int FIX_BLOCKLEN_STATIC = 10;
        protected Ii18nManager _i18nManager;
        private bool _bypassAffectsCok = true;
        
        protected BlockAddress _ba_statusManager;

        protected BlockAddress _ba_SystemState;

        protected BlockAddress _ba_DataLogReq;

        protected BlockAddress _ba_BasisInfo;

        protected BlockAddress _ba_NoTach;

        protected BlockAddress _ba_Tach1;

        protected BlockAddress _ba_Tach2;

        protected BlockAddress _ba_MeasureDistStat;

        protected BlockAddress _ba_MeasureDistStat_Speed;

        protected WendyAnalysisViewModel _analysisViewModel;

        private RunUpDownViewModel _runUpDownViewModel;

        public RunUpDownViewModel RunUpDown
        {
            get { return _runUpDownViewModel; }
        }

        protected IEnumerable<Evaluation> _availableEvaluations = new List<Evaluation>();

        protected ISensorInput _feeder;

        protected List<KeySource> _keySources;

        protected Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();

        private LinearizationViewModel _linViewModel;

        protected Evaluation _displacementDistance;
        protected Evaluation _displacementRodDrop;
        protected Evaluation _displacementRodGap;
        #endregion

        #region IChangeDetection Allgemein
        private ChangeDetector<DistStatMeasurementViewModel> _changeDetector = null;
		private bool _hasChanges = false;

        // ChannelNumber
        public int ChannelNumber
        {
            get { return _channelNumber; }
        }

        public DistStatMeasurementViewModel() : this(null, null, CHANNEL_NUMBER_DEFAULT, null)
        {
            
        }

        /// <summary>
        /// Order matters here. Init builds the block addresses and scalar sources, and the sensor
        /// range update and speed defaults that follow write into them. The change detector comes
        /// last.
        /// </summary>
        public DistStatMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInput feeder, int channelNumber, LinearizationViewModel linViewModel)
        {
            try
            {
                _msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            }
            catch
            {
            }

			// Unlike the message provider above, a failure here is not caught, because the i18n
			// manager is needed right away for property registration.
			_i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            _feeder = feeder;

            _linViewModel = linViewModel;
            // A change of the linearization limits changes the measuring range.
            if (_linViewModel != null)
            {
                PropertyChangedEventManager.AddHandler(_linViewModel, _linViewModel_PropertyChanged, "");
            }

            _channelNumber = channelNumber;
			_measureChannel = (ChannelEnum)channelNumber;

            // measurement key should be filled at construction time
            if (parent != null
                && parent.MeasurementKey.Length > 0)
            {
                _measurementKey = parent.MeasurementKey;
                _i18nManager.RegisterPropertyUpdate(this, @"CommonProfileModule", _measurementKey, (x) => x.MeasurementDisplayName);
            }

            if (_feeder != null)
            {
                _feeder.RangesAndCoChanged += SensorInputViewModel_RangesAndCoChanged;
            }
            _analysisViewModel = new WendyAnalysisViewModel(channelNumber, _feeder);
            _runUpDownViewModel = new RunUpDownViewModel((byte)channelNumber, MeasureChannel);
            _runUpDownViewModel.PropertyChanged += _runUpDownViewModel_PropertyChanged;

			Init();

            // Without a feeder no evaluation is offered, so none is selected.
            if (_feeder != null)
            {
                SensorInputViewModel_RangesAndCoChanged();
            }
            ResetSpeedCustomSetting();

            InitChangeDetector();

            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect, CanExecuteconfigParaSelect);
        }

        private void _linViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "MaxPositionValue" || e.PropertyName == "MinPositionValue")
            {
                SetMeasuringRangeAndUnit(_feeder.UnitId);
            }
        }

        private void _runUpDownViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                // Changes can come from several child view models, so the flag is the OR of all of
                // them and not only this model's own detector.
                this.HasChanges = _runUpDownViewModel.HasChanges || _analysisViewModel.HasChanges || _linViewModel.HasChanges || _changeDetector.HasChanges;
            }
        }

        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<DistStatMeasurementViewModel>(this);
			// Every change-detector update also folds in the linearization, analysis and
			// run-up/down states.
			_changeDetector.SetHasChanges = (x) =>
			{
				this.HasChanges = x || this._linViewModel.HasChanges || this._analysisViewModel.HasChanges || this._runUpDownViewModel.HasChanges;
			};

			_changeDetector.Add(x => x.SelectedEvaluation);

			_changeDetector.Add(x => x.GeometricFactor);
			_changeDetector.Add(x => x.Shift);
			_changeDetector.Add(x => x.ShiftAffectsMeasuringRange);
			_changeDetector.Add(x => x.Invert);
			_changeDetector.Add(x => x.SelectedKeySource);
			_changeDetector.Add(x => x.NominalSpeed);
			_changeDetector.Add(x => x.SubSpeed);
			_changeDetector.Add(x => x.OverSpeed);
			_changeDetector.Add(x => x.SpeedTolerance);
			_changeDetector.Add(x => x.LowerCutoffFrequency);
			_changeDetector.Add(x => x.UpperCutoffFrequency);
			_changeDetector.Add(x => x.RotationsPerCycleInstationary);
			_changeDetector.Add(x => x.RotationsPerCycleStationary);

            // Originals are taken after the constructor has applied its defaults, so a freshly
            // created channel starts without changes.
            _changeDetector.SetOriginals();
		}

		public bool HasChanges
		{
			get { return this._hasChanges; }
			private set
			{
				this._hasChanges = value;
				RaisePropertyChanged("HasChanges");
			}
		}
		#endregion


        #region Config Command

        public DelegateCommand<ActionHookEvent> ConfigParaSelectCmd
        {
            get { return _configParaSelectCmd; }

            protected set
            {
                _configParaSelectCmd = value;
                RaisePropertyChanged("ConfigParaSelectCmd");
            }
        }


        private DelegateCommand<ActionHookEvent> _configParaSelectCmd;

        public void ExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {
            if (actionHookEvent.ActionKey == "GetCurrDisplacement")
                GetCurrDisplacement();
        }

        public bool CanExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {
            return true;
        }

        // Device Context and Bypass definitions
        private CommonDeviceInterfaces.Device.IConfigurableDevice _editorDeviceContext;
        public virtual CommonDeviceInterfaces.Device.IConfigurableDevice EditorDeviceContext
        {
            get { return _editorDeviceContext; }
            set
            {
                _editorDeviceContext = value;
                RaisePropertyChanged("EditorDeviceContext");
            }
        }

        public bool BypassAffectsCok
        {
            get { return _bypassAffectsCok; }
            set
            {
                _bypassAffectsCok = value;
                RaisePropertyChanged("BypassAffectsCok");
            }
        }

        public string MetaDataGuiPath
        {
            get
            {
                switch (_channelNumber)
                {
                    // Any channel number outside 2 to 4 maps to channel 1.
                    default:
                    case 1:
                        return @"GUI.Channels.1";
                    case 2:
                        return @"GUI.Channels.2";
                    case 3:
                        return @"GUI.Channels.3";
                    case 4:
                        return @"GUI.Channels.4";
                }
            }
        }

        public string MetaDataDataPath
        {
            get
            {
                switch (_channelNumber)
                {
                    default:
                    case 1:
                        return @"Data.Channel1";
                    case 2:
                        return @"Data.Channel2";
                    case 3:
                        return @"Data.Channel3";
                    case 4:
                        return @"Data.Channel4";
                }
            }
        }

        #endregion

        private void Init()
        {
            InitBlockAddress();
            InitEvaluations();
            InitKeySources();
            InitMeasurementSources();
            ServiceLocator.Current.GetInstance<Ii18nManager>().RegisterPropertyUpdate(this, @"CommonProfileModule", ResKeyGroupName, (x) => x.DisplayName);

            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect);
        }

        protected virtual void InitEvaluations()
        {
            _displacementDistance = new Evaluation(@"CommonProfileModule", @"lblDistance", @"unit_millimeter", 1);
            _displacementRodDrop = new Evaluation(@"CommonProfileModule", @"lblRoddrop", @"unit_millimeter", 2);
            _displacementRodGap = new Evaluation(@"CommonProfileModule", @"lblRodgap", @"unit_millimeter", 3);
        }

        /// <summary>
        /// Only eddy current sensors offer rod drop and rod gap. When a selection already exists,
        /// it is re-raised rather than replaced, so CheckSelectedEvaluation can flag it if it is no
        /// longer offered.
        /// </summary>
        protected virtual void UpdateAvailableEvaluations(string sensorUnit)
        {
            if (typeof(AbstractEddyCurrentSensor).IsAssignableFrom(_feeder.SelectedSensorType))
            {
                AvailableEvaluations = new List<Evaluation> { _displacementDistance, _displacementRodDrop, _displacementRodGap };
            }
            else
            {
                AvailableEvaluations = new List<Evaluation> { _displacementDistance };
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

        #region Name

        public string Name
        {
            get
            {
                return "Distance static channel " + ChannelNumber;
            }
        }
        #endregion

        /// <summary>
        /// Only channels 1 and 2 get data log and measurement block addresses; other channel
        /// numbers leave them unset.
        /// </summary>
        private void InitBlockAddress()
        {
            _ba_BasisInfo = new BlockAddress(FIX_BLOCKLEN_STATIC, 1, 0);
            _ba_NoTach = new BlockAddress(0, 0, 0);
            _ba_Tach1 = new BlockAddress(16, 1, 0);
            _ba_Tach2 = new BlockAddress(16, 2, 0);
            _ba_SystemState = new BlockAddress(25, 1, 0);
            _ba_statusManager = new BlockAddress(4,1,0);
            switch (ChannelNumber)
            {
                case 1:
                    _ba_DataLogReq = new BlockAddress(70, 1, 0);
                    _ba_MeasureDistStat = new BlockAddress(3, 1, 0);
                    _ba_MeasureDistStat_Speed = new BlockAddress(3, 1, 1);
                    break;
                case 2:
                    _ba_DataLogReq = new BlockAddress(70, 2, 0);
                    _ba_MeasureDistStat = new BlockAddress(3, 2, 0);
                    _ba_MeasureDistStat_Speed = new BlockAddress(3, 2, 1);
                    break;
            }
        }

        /// <summary>
        /// The list order sets the default: Key 1 is selected first. The time source uses the empty
        /// address with index 0, and index 0 means "no speed measurement" everywhere in this class.
        /// </summary>
        private void InitKeySources()
        {
            _keySources = new List<KeySource>();
            _keySources.Add(new KeySource(@"lblKey1", _ba_Tach1));
            _keySources.Add(new KeySource(@"lblKey2", _ba_Tach2));
            _keySources.Add(new KeySource(@"lblTime", _ba_NoTach));

            SelectedKeySource = KeySources.FirstOrDefault();
        }

        #region ConfigGroups
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> groups = new List<ProfileConfigGroup>();
            groups.Add(
                new WendyDavConfigGroup(this, @"^Measurement$", @"^Measurement_O$", @"CommonProfileModule", ResKeyMeasurementName, OverviewColumn.Processing, MeasureChannel, GroupType.Measuring, ConfigParaSelectCmd)
                );
            groups.AddRange(_runUpDownViewModel.ConfigGroups);

            return groups;
        }

        protected IEnumerable<ProfileConfigGroup> _configGroups;
        /// <summary>
        /// Groups are built once on first access and cached.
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
        #endregion

        #region AvailableEvaluations
        public IEnumerable<Evaluation> AvailableEvaluations
        {
            get{ return _availableEvaluations;}

            protected set
            {
                _availableEvaluations = value;
                RaisePropertyChanged("AvailableEvaluations");
            }
        }

        [CrossCheckMethod]
        public CheckResult CheckSelectedEvaluation()
        {
            // This fails when the selected evaluation is null, or no longer in the list after a
            // sensor change.
            if (!AvailableEvaluations.Contains(SelectedEvaluation))
            {
                return new CheckResult
                {
                    Message = PropertyHelper.GetLocalizedString("lblSelectEvaluation",@"CommonProfileModule"),
                    PropertyInfos = {PropertyHelper.GetProperty(() => SelectedEvaluation)}
                };
            }

            return null;
        }
        #endregion

        #region IResetCustomSetting
        /// <summary>
        /// Only the measurement group has resettable defaults.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
            if (groupName == @"^Measurement$")
            {
                ResetSpeedCustomSetting();
            }
        }

        /// <summary>
        /// Rebuilds the speed and filter defaults from NominalSpeed for the selected evaluation.
        /// ForcePropertyChange raises a change even when a value stays the same. If no evaluation
        /// is selected, nothing is set.
        /// </summary>
        private void ResetSpeedCustomSetting()
        {
            if (SelectedEvaluation == _displacementDistance)
            {
                // Distance
                PropertyHelper.ForcePropertyChange((x) => SubSpeed = x, Math.Max((int)((NominalSpeed * 250) / 3000), 1));
                PropertyHelper.ForcePropertyChange((x) => SpeedTolerance = x, (int)((NominalSpeed * 50) / 3000));
                // OverSpeed is capped at the 16-bit maximum 65535. When the cap is hit, the
                // tolerance is recalculated as half the remaining gap, so nominal + tolerance
                // stays below OverSpeed. For example, nominal 60000 gives OverSpeed 65535 and
                // tolerance 2767.
                PropertyHelper.ForcePropertyChange((x) => OverSpeed = x, Math.Min((int)(NominalSpeed * 1.1666666666666667), 65535));
                if (OverSpeed >= 65535)
                {
                    PropertyHelper.ForcePropertyChange((x) => SpeedTolerance = x, (int)((OverSpeed - NominalSpeed)*0.5));
                }
                PropertyHelper.ForcePropertyChange((x) => RotationsPerCycleInstationary = x, (short)2);
                PropertyHelper.ForcePropertyChange((x) => RotationsPerCycleStationary = x, (short)4);
                // The upper cutoff default reuses FIX_BLOCKLEN_STATIC, so it equals 10 Hz. That is
                // also the RangeValidator maximum for both cutoff frequencies.
                PropertyHelper.ForcePropertyChange((x) => UpperCutoffFrequency = x, FIX_BLOCKLEN_STATIC);
                PropertyHelper.ForcePropertyChange((x) => LowerCutoffFrequency = x, 0);
            }
            if (SelectedEvaluation == _displacementRodDrop
                || SelectedEvaluation == _displacementRodGap)
            {
                // Roddrop/Rodgap
                PropertyHelper.ForcePropertyChange((x) => SubSpeed = x, Math.Max((int)((NominalSpeed * 60) / 300), 1));
                PropertyHelper.ForcePropertyChange((x) => SpeedTolerance = x, (int)((NominalSpeed * 50) / 300));
                PropertyHelper.ForcePropertyChange((x) => OverSpeed = x, Math.Min((int)(NominalSpeed * 2.666666666666667), 65535));
                // This cap rule is the same as for distance: at 65535 the tolerance becomes half
                // of OverSpeed minus nominal.
                if (OverSpeed >= 65535)
                {
                    PropertyHelper.ForcePropertyChange((x) => SpeedTolerance = x, (int)((OverSpeed - NominalSpeed) * 0.5));
                }
                PropertyHelper.ForcePropertyChange((x) => RotationsPerCycleInstationary = x, (short)2);
                PropertyHelper.ForcePropertyChange((x) => RotationsPerCycleStationary = x, (short)4);
                PropertyHelper.ForcePropertyChange((x) => UpperCutoffFrequency = x, FIX_BLOCKLEN_STATIC);
                PropertyHelper.ForcePropertyChange((x) => LowerCutoffFrequency = x, 0);
            }
        }

        public bool HasCustomSettings(string groupName)
        {
            return true;
        }

        public bool GetCustomSettings(string groupName)
        {
            return _customSettings.ContainsKey(groupName) && _customSettings[groupName];
        }

        public void SetCustomSettings(string groupName, bool value)
        {
            _customSettings[groupName] = value;
            // An empty name raises a change for all properties, refreshing the Active and Visible
            // bindings that depend on asMeasurement.
            RaisePropertyChanged("");
        }
        #endregion

        private void SensorInputViewModel_RangesAndCoChanged()
		{
			UpdateAvailableEvaluations(_feeder.UnitId);
            _linViewModel.AdjustToFeeder();
            SetMeasuringRangeAndUnit(_feeder.UnitId);
        }

        #region Get notOk Mask

        #region General Channel Dependent
        public uint GetChannelNotOkMask(int channelNo)
        {
            SystemStateConst systemState = new SystemStateConst();
            uint mask = 0;

            mask |= systemState.SW_ERR;
            mask |= systemState.HW_ERR;
            mask |= systemState.STATUS_NOT_OPERATIONAL;
            mask |= systemState.TEMP_SHUTDOWN;
            mask |= systemState.ERR_DELAYED;

            // ByPass Einstellung check
            if (BypassAffectsCok)
                mask |= systemState.BYPASS;

            if (channelNo == (int) ChannelEnum.Channel1)
            {
                mask |= systemState.SENSOR_IDX1_NOK;
                mask |= systemState.SENSOR_IDX1_NOK_DELAYED;
                mask |= systemState.SIGNAL_DC_IDX1_NOK;
                mask |= systemState.SIGNAL_DC_IDX1_NOK_DELAYED;
            }

            if (channelNo == (int) ChannelEnum.Channel2)
            {
                mask |= systemState.SENSOR_IDX2_NOK;
                mask |= systemState.SENSOR_IDX2_NOK_DELAYED;
                mask |= systemState.SIGNAL_DC_IDX2_NOK;
                mask |= systemState.SIGNAL_DC_IDX2_NOK_DELAYED;
            }

            return mask;
        }

        public uint GetChannelNOkDelayedOnlyMask(int channelNo)
        {
            SystemStateConst systemState = new SystemStateConst();
            uint mask = 0;

            mask |= systemState.ERR_DELAYED;

            if (channelNo == (int)ChannelEnum.Channel1)
            {
                mask |= systemState.SENSOR_IDX1_NOK_DELAYED;
                mask |= systemState.SIGNAL_DC_IDX1_NOK_DELAYED;
            }

            if (channelNo == (int)ChannelEnum.Channel2)
            {
                mask |= systemState.SENSOR_IDX2_NOK_DELAYED;
                mask |= systemState.SIGNAL_DC_IDX2_NOK_DELAYED;
            }

            return mask;
        }
        // fixed Index 3 & 4 treatment
        private short GetStatusManagerIndexDelayed(int chNo)
        {
            return (short) (chNo + 3);
        }
        #endregion

        #endregion

        #region Properties

        protected string MeasurementEvaluationMetaPath
        {
            get { return @"Measurement.Evaluation"; }
        }

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public void WriteToContainer(AtgContainer configContainer)
        {
            SetMeasuringRangeAndUnit(_feeder.UnitId);

            BasisInfo blkBaseInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            MeasureStatic measureDistStatic = configContainer.GetBlock<MeasureStatic>(_ba_MeasureDistStat);
            
            StatusManager blkStatusManager = configContainer.GetBlock<StatusManager>(_ba_statusManager);
            DataLogReq blkDataLogReq = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq);

            AbstractDistStatAcquisitionSetting distStaticAcquisitionSetting = new DistStatAcq();

            distStaticAcquisitionSetting.SetMeasurement(measureDistStatic.Measstatic, LowerCutoffFrequency, UpperCutoffFrequency, _feeder.Volt2SIFactor);

            // The factor is forced to 1 here as well, so a value left over from an earlier rod
            // drop selection is never written for distance or rod gap.
            if (SelectedEvaluation != _displacementRodDrop)
            {
                GeometricFactor = 1.0f;
            }

            measureDistStatic.Outputscale = GeometricFactor;
            measureDistStatic.Measstatic.Shift = Shift*-1;
            measureDistStatic.Measstatic.Invert = Invert ? (byte)1 : (byte)0;
 
            // Keys are suffixed with the channel number, so both channels share one basis info
            // block.
            blkBaseInfo.SetValue(@"ShiftAffectsMeasuringRange" + ChannelNumber.ToString(), ShiftAffectsMeasuringRange);

            //Acquisition

            distStaticAcquisitionSetting.SetAcquisition(measureDistStatic.Acqstatic, _feeder.Source, (float)_feeder.ValidDCRangeMin, (float)_feeder.ValidDCRangeMax);

            blkBaseInfo.SetValue(MeasurementEvaluationMetaPath + ChannelNumber, SelectedEvaluation.EvaluationId);   

            // CS vs PS

            blkBaseInfo.SetValue(@"MeasurementCS" + ChannelNumber, GetCustomSettings(@"^Measurement$"));

            // Speedssetting input
            if (this.SelectedKeySource.Value.Index == 0) // no measurement
            {
                SpeedsettingsHelper.SetSpeedsettingWithoutTach(measureDistStatic.Measstatic.Speedsetting, FIX_BLOCKLEN_STATIC);
            }
            else
            {
                // Without custom settings the helper derives the limits from the nominal speed
                // itself; only custom settings pass the entered limits.
                if (!GetCustomSettings(@"^Measurement$"))
                {
                    // Mit Ueberdrehzahlschutz
                    SpeedsettingsHelper.SetSpeedsettingWithTach(measureDistStatic.Measstatic.Speedsetting, this.SelectedKeySource.Value, NominalSpeed, FIX_BLOCKLEN_STATIC);
                }
                else
                {
                    // Benutzerdefinierte Einstellungen
                    SpeedsettingsHelper.SetSpeedsettingWithTach(measureDistStatic.Measstatic.Speedsetting, this.SelectedKeySource.Value, NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed, RotationsPerCycleInstationary, RotationsPerCycleStationary, FIX_BLOCKLEN_STATIC);
                }
            }

            // Internal state slot ChannelNumber-1 holds the full not-ok mask for the channel. An
            // expectation value of 0 means any masked bit set marks the channel not ok.
            blkStatusManager.Internalstate[ChannelNumber -1].Expectationvalue = 0;
            blkStatusManager.Internalstate[ChannelNumber -1].Internalstatusmask = (int)GetChannelNotOkMask(ChannelNumber);

            //bei indirekter Auswertung koennen Fehler "zurueckgesetzt" werden, deshalb jetzt auch _Okdelayed
            blkStatusManager.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber)-1].Expectationvalue = 0;
            blkStatusManager.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber)-1].Internalstatusmask = (int)GetChannelNOkDelayedOnlyMask(ChannelNumber);

            // DataLodgReq
            DataLogReqHelper.SetDataLogReq(blkDataLogReq, new BlockAddress(3, (byte)ChannelNumber, 3));


            _analysisViewModel.WriteToContainer(configContainer, null);

            _runUpDownViewModel.WriteToContainer(configContainer, this, _ba_MeasureDistStat_Speed);

            WriteMetadataToContainer(configContainer, measureDistStatic);
 
        }

        #region Write MetaData



        void WriteMetadataToContainer(AtgContainer container, MeasureStatic measureStatic)
        {
            // get metadata
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(container);

            // channel bypass affectsChannelOk
            statusMetaData.SetElement(WendyBaseInterface.WidgetPaths.BypassCokHelper.GetBypassAffectsChannelOkBsonPath(ChannelNumber), BypassAffectsCok);

            switch (ChannelNumber)
            {
                case 1:
                    statusMetaData.SetElement(@"GUI.Channels.1.Name.TT", @"lblChannel1");
                    statusMetaData.SetElement(@"GUI.Channels.1.PointId.C", _feeder.PointId);
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME(@"C1", @"CH1") + @".TT", @"lblPointId1");
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE(@"C1", @"CH1") + @".C", _feeder.PointId);
                    break;
                case 2:
                    statusMetaData.SetElement(@"GUI.Channels.2.Name.TT", @"lblChannel2");
                    statusMetaData.SetElement(@"GUI.Channels.2.PointId.C", _feeder.PointId);
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME(@"C2", @"CH2") + @".TT", @"lblPointId2");
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE(@"C2", @"CH2") + @".C", _feeder.PointId);
                    break;
                case 3:
                    statusMetaData.SetElement(@"GUI.Channels.3.Name.TT", @"lblChannel3");
                    statusMetaData.SetElement(@"GUI.Channels.3.PointId.C", _feeder.PointId);
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME(@"C3", @"CH3") + @".TT", @"lblPointId3");
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE(@"C3", @"CH3") + @".C", _feeder.PointId);
                    break;
                case 4:
                    statusMetaData.SetElement(@"GUI.Channels.4.Name.TT", @"lblChannel4");
                    statusMetaData.SetElement(@"GUI.Channels.4.PointId.C", _feeder.PointId);
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME(@"C4", @"CH4") + @".TT", @"lblPointId4");
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE(@"C4", @"CH4") + @".C", _feeder.PointId);
                    break;
            }


            //Overview
            SystemStateConst systemState = new SystemStateConst();


            BlockDataSource systemStatus = null;
            BlockDataSource notOkChannel = null;
            BlockDataSource notOkSignal = null;
            BlockDataSource bypass = null;
            BlockDataSource cnnState = null;


            // fuer den Widget
            systemStatus = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                blk => blk._SystemStatus, 4, bitMask: systemState.SW_ERR | systemState.HW_ERR | systemState.TEMP_SHUTDOWN | systemState.STATUS_NOT_OPERATIONAL);

            bypass = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                blk => blk._SystemStatus, 4, bitMask: systemState.BYPASS);


            // The channel ok widget uses the same mask that is written into the status manager, so
            // the display and the device agree on what "not ok" means.
            cnnState = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                blk => blk._SystemStatus, 4, bitMask: GetChannelNotOkMask(_channelNumber));
            switch(_channelNumber)
            {
                case 1:
                    notOkChannel =
                        PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus,
                            uint>(_ba_SystemState,
                                blk => blk._SystemStatus, 4,
                                bitMask: systemState.SENSOR_IDX1_NOK | systemState.SENSOR_IDX1_NOK_DELAYED);
                    notOkSignal =
                        PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus,
                            uint>(_ba_SystemState,
                                blk => blk._SystemStatus, 4,
                                bitMask: systemState.SIGNAL_DC_IDX1_NOK | systemState.SIGNAL_DC_IDX1_NOK_DELAYED);
                    break;
                    case 2:
                    notOkChannel =
                        PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus,
                            uint>(_ba_SystemState,
                                blk => blk._SystemStatus, 4,
                                bitMask: systemState.SENSOR_IDX2_NOK | systemState.SENSOR_IDX2_NOK_DELAYED);
                    notOkSignal =
                        PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus,
                            uint>(_ba_SystemState,
                                blk => blk._SystemStatus, 4,
                                bitMask: systemState.SIGNAL_DC_IDX2_NOK | systemState.SIGNAL_DC_IDX2_NOK_DELAYED);
                    break;
            }
            string path = MetaDataGuiPath + @".Widgets.COK";


            // COK
            UIMetaDataFlagsWidgetPaths.SetUiWidget(statusMetaData, path, 1, GuiWidgetOrder.CHANNELOK, @"lblChannelOk");
            statusMetaData.SetElement(path + @".HeadFlag.TrueColor.C", @"ChNotOk");
            statusMetaData.SetElement(path + @".HeadFlag.FalseColor.C", @"Ok");
            statusMetaData.SetElement(path + @".HeadFlag.State.DS", cnnState);

            // Flag numbers follow the order of the widgets. Flag 1, bypass, is filled only when
            // bypass counts into channel ok. Flags 2 to 4 are always sensor, signal and card
            // health, so the numbers stay fixed whether or not flag 1 exists.
            int i = 1;
            var s = i.ToString();
            
            if (BypassAffectsCok)
            {
                statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(s) + @".TT", @"lblProtection");
                statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(s) + @".C", @"ChNotOk");
                statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(s) + @".C", @"Ok");
                statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE(s) + @".DS", bypass);
            }

            s = (++i).ToString();
            statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(s) + @".TT", @"lblSensor");
            statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(s) + @".C", @"ChNotOk");
            statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(s) + @".C", @"Ok");
            statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE(s) + @".DS", notOkChannel);

            s = (++i).ToString();
            statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(s) + @".TT", @"lblSignal");
            statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(s) + @".C", @"ChNotOk");
            statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(s) + @".C", @"Ok");
            statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE(s) + @".DS", notOkSignal);

            s = (++i).ToString();
            statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(s) + @".TT", @"lblCardHealth");
            statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(s) + @".C", @"ChNotOk");
            statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(s) + @".C", @"Ok");
            statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE(s) + @".DS", systemStatus);

            // When bypass does not affect channel ok, it gets its own widget instead, with the
            // counter going on to flag 5.
            if (!BypassAffectsCok)
            {
                path = MetaDataGuiPath + @".Widgets.Bypass";

                UIMetaDataFlagsWidgetPaths.SetUiWidget(statusMetaData, path, 1, GuiWidgetOrder.GLOBAL_FLAGS, @"lblProtection");
                statusMetaData.SetElement(path + @".HeadFlag.TrueColor.C", @"ChNotOk");
                statusMetaData.SetElement(path + @".HeadFlag.FalseColor.C", @"Ok");
                statusMetaData.SetElement(path + @".HeadFlag.State.DS", bypass);

                s = (++i).ToString();
                statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(s) + @".TT", @"lblProtection");
                statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(s) + @".C", @"ChNotOk");
                statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(s) + @".C", @"Ok");
                statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE(s) + @".DS", bypass);
            }


            path = MetaDataGuiPath + @".Widgets.CurrentValues";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(statusMetaData, path, 2, GuiWidgetOrder.SCALAR, @"lblValues");
            statusMetaData.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_NAME("1") + @".TT", @"lblSpeed");

            BlockDataSource tachoFrequency = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(38, (byte)ChannelNumber, 0),
                    (StatusDataStatic blk) => blk._TachoFrequency);

            statusMetaData.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + @".DS", tachoFrequency);
            // The tacho value is a frequency. A scale of 60 shows it in rpm, and the second field
            // shows the raw value in Hz.
            statusMetaData.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + @".S", 60.0f);
            statusMetaData.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + @".O", 0.0f);
            statusMetaData.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + @".DP", 0);
            statusMetaData.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("1") + @".C", @"unit_rotations_per_minute");

            statusMetaData.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_NAME("2") + @".TT", @"lblRotationalFrequency");
            statusMetaData.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + @".DS", tachoFrequency);
            statusMetaData.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + @".DP", 1);
            statusMetaData.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("2") + @".C", @"unit_hertz");

            statusMetaData.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_NAME("3") + @".TT", @"lblSensorDc");
            BlockDataSource dc = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(38, (byte)ChannelNumber, 0),
                    (StatusDataStatic blk) => blk._VoltageDC);

            statusMetaData.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + @".DS", dc);
            statusMetaData.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + @".DP", 2);
            statusMetaData.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("3") + @".C", @"unit_volt");

            path = $@"GUI.Channels.{ChannelNumber}" + @".TimeDataWidgets.Trend";
            NumericScalarSource distScalarSource = ScalarSources.FirstOrDefault() as NumericScalarSource;

            UIMetaDataTrendWidgetPaths.SetUiWidget(statusMetaData, path, 2, GuiWidgetOrder.TREND, @"lblDistanceStatic");
            statusMetaData.SetElement(path + @".UnitId.C", distScalarSource.UnitId);
            statusMetaData.SetElement(path + @".ValueRangeMin.C", MinMeasureRange());
            statusMetaData.SetElement(path + @".ValueRangeMax.C", MaxMeasureRange());
            statusMetaData.SetElement(path + @".Value.DS", distScalarSource.ValueSource);
            statusMetaData.SetElement(path + @".Value.TD", 100);

            var unitsMgr = ServiceLocator.Current.GetInstance<Ii18nManager>();

            string elemPath = $@"Data.IO.SampleFrequencyCH{ChannelNumber}";
            statusMetaData.SetElement(elemPath + @".C", Convert.ToSingle((int)measureStatic.Acqstatic.Decimationratedc));
            statusMetaData.SetElement(elemPath + @".U", unitsMgr.GetUnitId(@"unit_hertz"));
            if (Log.IsDebugEnabled)
                Log.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.Name}: set DecimationRateDC: {Convert.ToSingle((int)measureStatic.Acqstatic.Decimationratedc)}");

            // Channel 1 uses one channel bypass bit and every other channel the other one. Both
            // are combined with the general BYPASS bit.
            uint channelBypassMask = ((ChannelNumber == 1) ? 0x01000000u : 0x02000000u);
            BlockDataSource bypassChannel =
            PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                blk => blk._SystemStatus, 4, bitMask: systemState.BYPASS | channelBypassMask);
            elemPath = $@"Data.IO.BypassCH{ChannelNumber}";
            statusMetaData.SetElement(elemPath + @".DS", bypassChannel);

            // The logging entries are written only when the current scalar source is numeric.
            NumericScalarSource scalarChangesEntireTable = ScalarSources.FirstOrDefault() as NumericScalarSource;
            if (scalarChangesEntireTable != null)
            {
                // fuer VR logging
                statusMetaData.SetElement(MetaDataDataPath + @".Value.DS", scalarChangesEntireTable.ValueSource);
                statusMetaData.SetElement(MetaDataDataPath + @".Value.U", unitsMgr.GetUnitId(scalarChangesEntireTable.UnitId));
                statusMetaData.SetElement(MetaDataDataPath + @".Value.IV", true);

                // Scale and offset are written only when they differ from the identity values 1
                // and 0.
                if (scalarChangesEntireTable.Scale != 1)
                {
                    statusMetaData.SetElement(MetaDataDataPath + @".Value.S", scalarChangesEntireTable.Scale);
                }
                if (scalarChangesEntireTable.Offset != 0)
                {
                    statusMetaData.SetElement(MetaDataDataPath + @".Value.O", scalarChangesEntireTable.Offset);
                }
                statusMetaData.SetElement(MetaDataDataPath + @".PointId.C", _feeder.PointId);
                statusMetaData.SetElement(MetaDataDataPath + @".ChannelOK.DS", cnnState);
                statusMetaData.SetElement(MetaDataDataPath + @".ChannelOK.I", true);
                statusMetaData.SetElement(MetaDataDataPath + @".ChannelOK.IV", true);
                statusMetaData.SetElement(MetaDataDataPath + @".RotationFrequency.DS", tachoFrequency);
                statusMetaData.SetElement(MetaDataDataPath + @".RotationFrequency.U", unitsMgr.GetUnitId(@"unit_hertz"));

                statusMetaData.SetElement(MetaDataDataPath + @".RotationSpeed.DS", tachoFrequency);
                statusMetaData.SetElement(MetaDataDataPath + @".RotationSpeed.S", 60.0f);
                statusMetaData.SetElement(MetaDataDataPath + @".RotationSpeed.U", unitsMgr.GetUnitId(@"unit_rotations_per_minute"));

                statusMetaData.SetElement(MetaDataDataPath + @".VoltageDC.DS", dc);
                statusMetaData.SetElement(MetaDataDataPath + @".VoltageDC.U", unitsMgr.GetUnitId(@"unit_volt"));

                // ranges & units
                statusMetaData.SetElement(MetaDataDataPath + @".ValueRangeMin.C", scalarChangesEntireTable.RangeMin);
                statusMetaData.SetElement(MetaDataDataPath + @".ValueRangeMin.U", unitsMgr.GetUnitId(scalarChangesEntireTable.UnitId));
                statusMetaData.SetElement(MetaDataDataPath + @".ValueRangeMax.C", scalarChangesEntireTable.RangeMax);
                statusMetaData.SetElement(MetaDataDataPath + @".ValueRangeMax.U", unitsMgr.GetUnitId(scalarChangesEntireTable.UnitId));

                // If no evaluation matches, 0 is written.
                byte eval = 0;
                if (SelectedEvaluation == _displacementDistance)
                {
                    eval = (byte)1;
                }
                else if (SelectedEvaluation == _displacementRodDrop)
                {
                    eval = (byte)2;
                }
                else if (SelectedEvaluation == _displacementRodGap)
                {
                    eval = (byte)3;
                }
                statusMetaData.SetElement(MetaDataDataPath + @".Evaluation.C", eval);
                statusMetaData.SetElement(MetaDataDataPath + @".Measurement.PhysicalQuantity.C", (byte)CommonUIInterface.I18n.Units.GetPhysicalQuantity(scalarChangesEntireTable.UnitId).Id);

            }

			BlockDataSource blkMeasurementValue = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(38, (byte)ChannelNumber, 0),
				(StatusDataStatic blk) => blk._Displacement);
            statusMetaData.SetElement(DisplacementPath(ChannelNumber) + @".DS", blkMeasurementValue);

            WendyProfileModule.Common.DcVoltagesHelper.WriteMetaDataDcVoltagesToContainer(statusMetaData, (byte)38);

            // Card and machine names fall back to "-" when the profile has no monitor group.
            var monitor = Profile.ConfigGroups.OfType<WendyDavConfigGroup>().FirstOrDefault(g => g.Model is WendyMonitorBasicViewModel);
            string cardName = "-";
            string machine = "-";
            if (monitor != null)
            {
                var viewModel = monitor.Model as WendyMonitorBasicViewModel;
                if (viewModel != null)
                {
                    cardName = viewModel.CardName;
                    machine = viewModel.Machine;
                }
            }
            CapturableChannelsMetaDataPaths.SetChannelInfo(statusMetaData, (byte)ChannelNumber, _feeder.PointId, cardName, machine, MeasurementDisplayName, (float)_feeder.Volt2SIFactor, _feeder.UnitId,
                CommonUIInterface.I18n.Units.GetPhysicalQuantity(_feeder.UnitId).Name,
			    @"Data.Channel" + ChannelNumber + @".ChannelOK");

            ProfileHelper.SetStatusMetaData(container, statusMetaData);
        }

        #endregion

        public void ReadFromContainer(AtgContainer configContainer)
        {
            BsonDocument io = ProfileHelper.GetStatusMetaData(configContainer);

			BypassAffectsCok = io.GetElementValueOrFallback(WendyBaseInterface.WidgetPaths.BypassCokHelper.GetBypassAffectsChannelOkBsonPath(ChannelNumber), true);

            BasisInfo blkBaseInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            MeasureStatic blkMeasureStatic = configContainer.GetBlock<MeasureStatic>(_ba_MeasureDistStat);

            StatusManager blkStatusManager = configContainer.GetBlock<StatusManager>(_ba_statusManager);
            DataLogReq blkDataLogReq = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq);

            AbstractDistStatAcquisitionSetting distStaticAcquisitionSetting = new DistStatAcq();

            int evalId = blkBaseInfo.GetValue<byte>(MeasurementEvaluationMetaPath + ChannelNumber);
            // An unknown evaluation id leaves SelectedEvaluation null, which
            // CheckSelectedEvaluation then reports.
            SelectedEvaluation = AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == evalId);
            GeometricFactor = blkMeasureStatic.Outputscale;
            Shift = blkMeasureStatic.Measstatic.Shift * -1f;
            Invert = blkMeasureStatic.Measstatic.Invert == 0 ? false : true;
            // These are recorded as the active device values for later live-displacement reads.
            CurrentShift = Shift;
            CurrentGeometricFactor = GeometricFactor;
            ShiftAffectsMeasuringRange = blkBaseInfo.GetValueOrFallback<bool>(@"ShiftAffectsMeasuringRange" + ChannelNumber.ToString(), false);

            
            SetCustomSettings(@"^Measurement$", blkBaseInfo.GetValue<bool>(@"MeasurementCS" + ChannelNumber));

            // The cutoff frequencies are loaded only under custom settings; otherwise the current
            // defaults are checked against the block.
            if (GetCustomSettings(@"^Measurement$"))
            {
                UpperCutoffFrequency = blkMeasureStatic.Measstatic.Bandwidthsettings.Cutofffrequencyhigh;
                LowerCutoffFrequency = blkMeasureStatic.Measstatic.Bandwidthsettings.Cutofffrequencylow;
            }

            //Measurement
            distStaticAcquisitionSetting.CheckMeasurement(blkMeasureStatic.Measstatic, LowerCutoffFrequency, UpperCutoffFrequency, _feeder.Volt2SIFactor);

            //Acquisition
            distStaticAcquisitionSetting.CheckAcquisition(blkMeasureStatic.Acqstatic, _feeder.Source, (float)_feeder.ValidDCRangeMin, (float)_feeder.ValidDCRangeMax);

            // Speedssetting input
            SelectedKeySource = KeySources.FirstOrDefault(x => x.Value.Index == blkMeasureStatic.Measstatic.Speedsetting.Tachselect.Index && x.Value.Component == blkMeasureStatic.Measstatic.Speedsetting.Tachselect.Component);

            if (this.SelectedKeySource.Value.Index == 0) // no measurement
            {
                SpeedsettingsHelper.CheckSpeedsettingWithoutTach(blkMeasureStatic.Measstatic.Speedsetting, FIX_BLOCKLEN_STATIC);
            }
            else
            {
                SubSpeed = blkMeasureStatic.Measstatic.Speedsetting.Speedstarttriggermode[0].Speedvalue;
				OverSpeed = blkMeasureStatic.Measstatic.Speedsetting.Speedstarttriggermode[3].Speedvalue;
                // The block stores a speed band, not a nominal speed. Nominal is the band's
                // midpoint and the tolerance is half its width. For example, trigger modes
                // [1]=2950 and [2]=3050 read back as NominalSpeed 3000 and SpeedTolerance 50.
                // Integer fields give integer division, so an odd width loses half a unit.
                NominalSpeed = (blkMeasureStatic.Measstatic.Speedsetting.Speedstarttriggermode[2].Speedvalue + blkMeasureStatic.Measstatic.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                SpeedTolerance = (blkMeasureStatic.Measstatic.Speedsetting.Speedstarttriggermode[2].Speedvalue - blkMeasureStatic.Measstatic.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                // Trigger mode [1] holds the stationary rotations per cycle and [2] holds the
                // instationary ones. These are the same two entries that bound the nominal band
                // above.
                RotationsPerCycleStationary = (short)blkMeasureStatic.Measstatic.Speedsetting.Speedstarttriggermode[1].Triggersourcevalue;
                RotationsPerCycleInstationary = (short)blkMeasureStatic.Measstatic.Speedsetting.Speedstarttriggermode[2].Triggersourcevalue;

                // Without custom settings, the check uses only the nominal speed, the same form as
                // the write.
                if (!GetCustomSettings(@"^Measurement$"))
                {
                    // im PS wird immer auf Ueberdrehzahl gepr√ľft
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(blkMeasureStatic.Measstatic.Speedsetting, this.SelectedKeySource.Value, NominalSpeed, FIX_BLOCKLEN_STATIC);
                }
                else
                {
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(blkMeasureStatic.Measstatic.Speedsetting, this.SelectedKeySource.Value, NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed, RotationsPerCycleInstationary, RotationsPerCycleStationary,FIX_BLOCKLEN_STATIC);
                }
            }

            // DataLodgReq
            DataLogReqHelper.CheckDataLogReq(blkDataLogReq, new BlockAddress(3, (byte)ChannelNumber, 3));

            _analysisViewModel.ReadFromContainer(configContainer, null);

            _runUpDownViewModel.ReadFromContainer(configContainer, this, _ba_MeasureDistStat_Speed);

            // Taking originals again after loading makes the loaded state the new baseline.
            _changeDetector.SetOriginals();
        }


        public IEnumerable<KeySource> KeySources
        {
            get { return _keySources; }
        }

        [Important(true)]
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
                _selectedEvaluation = value;
                RaisePropertyChanged("SelectedEvaluation");
                UpdateScalarSource();
                UpdateFrequencyRanges(SelectedEvaluation);
                ConfigParaSelectCmd.RaiseCanExecuteChanged();
            }
        }

        private Evaluation _selectedEvaluation;

        /// <summary>
        /// Switches the nominal speed between the two defaults, 3000 for distance and 300 for rod
        /// drop or rod gap, only while it still holds the other default. A value the user has typed
        /// is kept. Each switch recalculates the dependent speed defaults.
        /// </summary>
        private void UpdateFrequencyRanges(Evaluation newEvaluation)
        {
            // default for Distance vs RodDrop
            if (newEvaluation == _displacementRodDrop || newEvaluation == _displacementRodGap)
            {
                if (NominalSpeed == 3000)
                {
                    NominalSpeed = 300;

                    // to calculate new speed tolerance values
                    ResetSpeedCustomSetting();
                }
            }

            // default for RodDrop vs Distance
            if (newEvaluation == _displacementDistance
                && NominalSpeed == 300)
            {
                NominalSpeed = 3000;

                // to calculate new speed tolerance values
                ResetSpeedCustomSetting();
            }

            // Only rod drop uses a geometric factor. Every other evaluation resets it to 1,
            // matching GeometricFactorActive and WriteToContainer.
            if (newEvaluation != _displacementRodDrop)
            {
                GeometricFactor = 1.0f;
            }
        }

        #region measurement settings differ
        [Group("Measurement")]
        [Order(15)]
        [DisplayName("lblGeometrischerfaktor")]
        [Description("ttGeometrischerfaktor")]
        [RangeValidator(Min = "1", Max = "10")]
        [Active("!GeometricFactorActive")]
        public float GeometricFactor
        {
            get { return _geometricFactor; }
            set
            {
                _geometricFactor = value;
                RaisePropertyChanged("GeometricFactor");
            }
        }

        private float _geometricFactor = 1.0f;


        [Group("Measurement")]
        [Order(16)]
        [DisplayName("lblShift")]
        [Description("ttShift")]
        [Unit("unit_millimeter", "false")]
        [RangeValidator(Min = "-1000", Max = "1000")]
        [ActionHook("GetCurrDisplacement", "M")]
        public float Shift
        {
            // The device stores the shift with the opposite sign. WriteToContainer negates it and
            // ReadFromContainer negates it back, so this property always holds the value as the
            // user enters it.
            get { return _shift; }
            set
            {
                _shift = value;
                RaisePropertyChanged("Shift");
                // The shift changes the measuring range, which is updated right away.
                SetMeasuringRangeAndUnit(_feeder.UnitId);
            }
        }

        [Group("Measurement")]
        [Order(16)]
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
                RaisePropertyChanged("ShiftAffectsMeasuringRange");
                SetMeasuringRangeAndUnit(_feeder.UnitId);
            }
        }

        private float _shift;
        private bool _shiftAffectMeasuringRange;

        public float CurrentShift
        {
            get { return _currentShift; }
            set { _currentShift = value; }
        }

        public float CurrentGeometricFactor
        {
            get { return _currentGeometricFactor; }
            set { _currentGeometricFactor = value; }
        }

        private float _currentShift = 0.0f;
        private float _currentGeometricFactor = 1.0f;

        [Group("Measurement")]
        [Order(17)]
        [DisplayName("lblInvert")]
        [Description("ttSignalinvertieren")]
        public bool Invert
        {
            get { return _invert; }
            set
            {
                _invert = value;
                RaisePropertyChanged("Invert");
            }
        }
        private bool _invert;

        public string GeometricFactorActive()
        {
            if (SelectedEvaluation == _displacementRodDrop)
                return "true";

            return "false";
        }

        public bool UseSpeed
        {
            get
            { return _useSpeed;}

            protected set
            {
                _useSpeed = value;
                RaisePropertyChanged("UseSpeed");
            }
        }

        private bool _useSpeed = false;

        private double _nominalSpeed = 3000.0;
        private double _subspeed;
        private double _overSpeed;
        private double speedTolerance;
        private short rotationsPerCycleStationary = 4;
        private short rotationsPerCycleInstationary = 2;
        private double _upperCutoffFrequency = 10.0;
        private double _lowerCutoffFrequency;


        /// <summary>
        /// This is the minimum for OverSpeed: nominal plus tolerance, at least 1.
        /// </summary>
        private string GetRangeMin_MaxSpeed()
        {
            return (System.Math.Max(1, _nominalSpeed + speedTolerance)).ToString();
        }

        /// <summary>
        /// The tolerance maximum is the smaller of the gaps above and below nominal, clamped to the
        /// range 1 to 65535.
        /// </summary>
        private string GetRangeMax_DeltaSpeed()
        {
            if ((_overSpeed - _nominalSpeed) < (_nominalSpeed - _subspeed))
                return (System.Math.Min((double)65535, System.Math.Max(1,_overSpeed - _nominalSpeed))).ToString();

            return (System.Math.Min((double)65535, System.Math.Max(1, _nominalSpeed - _subspeed))).ToString();
        }
    
        /// <summary>
        /// This is the maximum for SubSpeed: nominal minus tolerance.
        /// </summary>
        private string GetRangeMax_SlowSpeed()
        {
            return System.Math.Min((double)65535, _nominalSpeed - speedTolerance).ToString();
        }
        #endregion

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

                // runUpDown freischalten, wenn eine Speedsource ausgewaehlt ist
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

                this.RunUpDown.KeyAvailable = UseSpeed;
            }
        }

        private KeySource _selectedKeySource = null;


        [Important(true)]
        [DisplayName("lblNominalSpeed")]
        [Description("ttNominalSpeed")]
        [Unit("unit_rotations_per_minute", "false")]
        [Group("Measurement")]
        [Order(30)]
        [Visible("!UseSpeed")]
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
        /// Returns a string because the Active attribute binds to it by name.
        /// </summary>
        public string asMeasurement()
        {
            if (GetCustomSettings(@"^Measurement$") == false)
                return "false";

            return "true";
        }


        [DisplayName("lblUnterdrehzahl")]
        [Description("ttSubSpeed")]
        [Group("Measurement_O")]
        [Order(50)]
        [Active("!asMeasurement")]
        [Unit("unit_rotations_per_minute", "false")]
        [Visible("!UseSpeed")]
        [RangeValidator(Min = "1", Max = "!GetRangeMax_SlowSpeed")]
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

        [DisplayName("lblUeberdrehzahl")]
        [Description("ttOverSpeed")]
        [Group("Measurement_O")]
        [Order(60)]
        [Active("!asMeasurement")]
        [Unit("unit_rotations_per_minute", "false")]
        [Visible("!UseSpeed")]
        [RangeValidator(Min = "!GetRangeMin_MaxSpeed", Max = "65000")]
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

        [DisplayName("lblSpeedTolerance")]
        [Description("ttSpeedTolerance")]
        [Group("Measurement_O")]
        [Order(70)]
        [Active("!asMeasurement")]
        [Unit("unit_rotations_per_minute", "false")]
        [Visible("!UseSpeed")]
        [RangeValidator(Min = "0", Max = "!GetRangeMax_DeltaSpeed")]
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



        [DisplayName("lblUpperCutoffFrequency")]
        [Description("ttUpperCutoffFrequency")]
        [Group("Measurement_O")]
        [Order(100)]
        [Unit("unit_hertz", "false")]
        [Active("!asMeasurement")]
        [RangeValidator(Min = "0", Max = "10")]
        public double UpperCutoffFrequency
        {
            get { return _upperCutoffFrequency; }
            set
            {
                _upperCutoffFrequency = value;
                RaisePropertyChanged("UpperCutoffFrequency");

                // The cutoff frequencies also bound the analysis band.
                _analysisViewModel.BandRangeRangeMax = value;
            }
        }

        [DisplayName("lblLowerCutoffFrequency")]
        [Description("ttLowerCutoffFrequency")]
        [Group("Measurement_O")]
        [Order(110)]
        [Unit("unit_hertz", "false")]
        [Active("!asMeasurement")]
        [RangeValidator(Min = "0", Max = "10")]
        public double LowerCutoffFrequency
        {
            get { return _lowerCutoffFrequency; }
            set
            {
                _lowerCutoffFrequency = value;
                RaisePropertyChanged("LowerCutoffFrequency");

                _analysisViewModel.BandRangeRangeMin = value;
            }
        }

        #region Prozessdaten Cross Check
        [CrossCheckMethod]
        public CheckResult CheckSubspeedSetting()
        {
            CheckResult result = null;

            // These speed checks apply only under custom settings with a tacho selected. For
            // example, nominal 3000 and tolerance 50 need SubSpeed of at most 2950 and OverSpeed
            // of at least 3050.
            if (GetCustomSettings(@"^Measurement$") && this.SelectedKeySource.Value.Index != 0)
            {
                if (SubSpeed > NominalSpeed - SpeedTolerance)
                {
                    string subspeed = PropertyHelper.GetDisplayName(() => SubSpeed, @"CommonProfileModule");
                    string nominalSpeed = PropertyHelper.GetDisplayName(() => NominalSpeed, @"CommonProfileModule");
                    string tolerance = PropertyHelper.GetDisplayName(() => SpeedTolerance, @"CommonProfileModule");
                    result = new CheckResult
                    {
                        Message = String.Format(PropertyHelper.GetLocalizedString("lbl0MustBeLessThan1Including2", @"CommonProfileModule"), subspeed, nominalSpeed, tolerance),
                    };
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SubSpeed));
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => NominalSpeed));
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SpeedTolerance));
                }
            }

            return result;
        }

        [CrossCheckMethod]
        public CheckResult CheckOverSpeedSetting()
        {
            CheckResult result = null;

            if (GetCustomSettings(@"^Measurement$") && this.SelectedKeySource.Value.Index != 0)
            {
                if (OverSpeed < NominalSpeed + SpeedTolerance)
                {
                    string overspeed = PropertyHelper.GetDisplayName(() => OverSpeed, @"CommonProfileModule");
                    string nominalSpeed = PropertyHelper.GetDisplayName(() => NominalSpeed, @"CommonProfileModule");
                    string tolerance = PropertyHelper.GetDisplayName(() => SpeedTolerance, @"CommonProfileModule");
                    result = new CheckResult
                    {
                        Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThanIncluding", @"CommonProfileModule"), overspeed, nominalSpeed, tolerance),
                    };
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => OverSpeed));
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => NominalSpeed));
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SpeedTolerance));
                }
            }

            return result;
        }

        [CrossCheckMethod]
        public CheckResult CheckCutoffFrequencies()
        {
            CheckResult result = null;

            // Equal upper and lower cutoff frequencies pass; only upper below lower fails.
            if (GetCustomSettings(@"^Measurement$") && UpperCutoffFrequency < LowerCutoffFrequency)
            {
                string domain = "CommonProfileModule";
                string upper = PropertyHelper.GetDisplayName(() => UpperCutoffFrequency, domain);
                string lower = PropertyHelper.GetDisplayName(() => LowerCutoffFrequency, domain);
                result = new CheckResult
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", domain), upper, lower),
                };
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => UpperCutoffFrequency));
            }

            return result;
        }

        [CrossCheckMethod]
        public CheckResult CheckKeySetting()
        {
            CheckResult result = null;

            // falls ein Dual-Mon ist, wird der DigitalINDefinition geprueft
            bool key1IsValid = true;
            bool key2IsValid = true;
            WendyMonitorDualProfile dualProfile = this.Profile as WendyMonitorDualProfile;
            if (dualProfile != null)
            {
                key1IsValid = dualProfile.DigitalIn.Key1Fct.UseDin1;
                key2IsValid = dualProfile.DigitalIn.Key2Fct.UseDin2;
            }

            if (this.SelectedKeySource.Value == _ba_Tach1 && !key1IsValid)
            {
                result = new CheckResult
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey1Selected", @"CommonProfileModule"), new object[] { }),
                };
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.SelectedKeySource));
            }

            // If both keys were invalid, only the second result would be returned, but a source
            // matches only one of them.
            if (this.SelectedKeySource.Value == _ba_Tach2 && !key2IsValid)
            {
                result = new CheckResult
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey2Selected", @"CommonProfileModule"), new object[] { }),
                };
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.SelectedKeySource));
            }

            return result;
        }
        #endregion

        #endregion

        #region MeasurementSources
        private void InitMeasurementSources()
        {
            // Status manager bit layout: the ok bit sits at the slot index and the matching not-ok
            // bit 16 higher. For channel 1 the bits are 1 and 17, and the delayed bits are 4 and
            // 20.
            _measurementOkSource = new BlockAddress(4, 1, (short)ChannelNumber);
            _measurementNotOkSource = new BlockAddress(4, 1, (short)(ChannelNumber + 16));

            _measurementDelayedOkSource = new BlockAddress(4, 1, (short)GetStatusManagerIndexDelayed(ChannelNumber));
            _measurementDelayedNotOkSource = new BlockAddress(4, 1, (short)(GetStatusManagerIndexDelayed(ChannelNumber) + 16));



            _measurementNotOkBlockDataSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                blk => blk._SystemStatus, 4, bitMask: GetChannelNotOkMask(_channelNumber));

            InitScalarSources();
        }

            public BlockDataSource MeasurementNotOkBlockDataSource
            {
                get
                {
                    return _measurementNotOkBlockDataSource;
                }
            }

			private BlockDataSource _measurementNotOkBlockDataSource;


            public BlockAddress MeasurementOkSource
            {
                get
                {
                    return _measurementOkSource;
                }
            }
            public BlockAddress MeasurementNotOkSource
            {
                get
                {
                    return _measurementNotOkSource;
                }
            }

            public BlockAddress MeasurementDelayedOkSource
            {
                get
                {
                    return _measurementDelayedOkSource;
                }
            }
            public BlockAddress MeasurementDelayedNotOkSource
            {
                get
                {
                    return _measurementDelayedNotOkSource;
                }
            }
            public BlockAddress AdditionalMeasurementOkSource
            {
                get
                {
                    return null;
                }
            }

            private BlockAddress _measurementOkSource;
            private BlockAddress _measurementNotOkSource;

            private BlockAddress _measurementDelayedOkSource;
            private BlockAddress _measurementDelayedNotOkSource;

            #region friendlyName
            
            public string DisplayName
            {
                get { return _displayName; }
                protected set
                {
                    _displayName = value;
                    RaisePropertyChanged("DisplayName");
                }
            }

            private string _displayName;
            #endregion

            #region MeasurementDisplayName

            public string MeasurementDisplayName
            {
                get { return _measurementDisplayName; }
                set
                {
                    _measurementDisplayName = value;
                    RaisePropertyChanged("MeasurementDisplayName");
                }
            }

            private string _measurementDisplayName;

            public string MeasurementKey
            {
                get { return _measurementKey; }
            }

            #endregion

            #region MeasureChannel
            public ChannelEnum MeasureChannel 
            {
                get { return _measureChannel; }
            }

            private ChannelEnum _measureChannel;
            #endregion
            #endregion

        #region IScalarMeasurement

        #region Sources

        private void InitScalarSources()
        {
            _scalarValueDistance = new NumericScalarSource(@"ValueStatic", @"CommonProfileModule", @"lblDistance");
            _scalarValueDistance.ValueSource =
                PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource(
                    new BlockAddress(38, (byte)ChannelNumber, 0),
                    (StatusDataStatic blk) => blk._Displacement);
            _scalarValueDistance.UnitId = "unit_millimeter";
            _scalarValueDistance.RangeMin = -500;
            _scalarValueDistance.Source = new BlockAddress(3, (byte)ChannelNumber, 12);

            _scalarValueRodDrop = new NumericScalarSource(@"ValueStatic", @"CommonProfileModule", @"lblRoddrop");
            _scalarValueRodDrop.ValueSource =
                PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource(
                    new BlockAddress(38, (byte)ChannelNumber, 0),
                    (StatusDataStatic blk) => blk._Displacement);
            _scalarValueRodDrop.UnitId = "unit_millimeter";
            _scalarValueRodDrop.RangeMin = -500;
            _scalarValueRodDrop.Source = new BlockAddress(3, (byte)ChannelNumber, 12);

            _scalarValueRodGap = new NumericScalarSource(@"ValueStatic", @"CommonProfileModule", @"lblRodgap");
            _scalarValueRodGap.ValueSource =
                PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource(
                    new BlockAddress(38, (byte)ChannelNumber, 0),
                    (StatusDataStatic blk) => blk._Displacement);
            _scalarValueRodGap.UnitId = "unit_millimeter";
            _scalarValueRodGap.RangeMin = -500;
            _scalarValueRodGap.Source = new BlockAddress(3, (byte)ChannelNumber, 12);
            UpdateScalarSource();
        }

        /// <summary>
        /// All three scalar sources are kept in step, so switching the evaluation never shows a
        /// stale range or unit.
        /// </summary>
        private void SetMeasuringRangeAndUnit(string unitId)
		{
            _scalarValueDistance.UnitId = unitId;
            _scalarValueDistance.RangeMin = MinMeasureRange();
            _scalarValueDistance.RangeMax = MaxMeasureRange();

            _scalarValueRodDrop.UnitId = unitId;
            _scalarValueRodDrop.RangeMin = MinMeasureRange();
            _scalarValueRodDrop.RangeMax = MaxMeasureRange();

            _scalarValueRodGap.UnitId = unitId;
            _scalarValueRodGap.RangeMin = MinMeasureRange();
            _scalarValueRodGap.RangeMax = MaxMeasureRange();
        }

        /// <summary>
        /// The measuring range comes from the linearization limits, scaled by the geometric factor
        /// and optionally moved by the shift. For example, min -2, factor 2 and an active shift of
        /// 1 give -5. Without a linearization the min defaults to -10.
        /// </summary>
        private double MinMeasureRange()
        {
            double minVal = -10;

            if (_linViewModel != null)
            {
                minVal = Convert.ToDouble(_linViewModel.MinPositionValue);
            }

            return minVal * GeometricFactor - (ShiftAffectsMeasuringRange ? Shift : 0);
        }

        private double MaxMeasureRange()
        {
            double maxVal = 10;

            // The linearization maximum is used only when it has at least two points; otherwise it
            // defaults to 10. The minimum has no such point check.
            if (_linViewModel != null && _linViewModel.Points.Count >= 2)
            {
                maxVal = Convert.ToDouble(_linViewModel.MaxPositionValue);
            }

            return maxVal * GeometricFactor - (ShiftAffectsMeasuringRange ? Shift : 0);
        }

        /// <summary>
        /// Exactly one scalar source is exposed at a time. If no evaluation matches, the distance
        /// source is used.
        /// </summary>
        private void UpdateScalarSource()
        {
            if (SelectedEvaluation == _displacementDistance)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarValueDistance };
            }
            else if (SelectedEvaluation == _displacementRodDrop)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarValueRodDrop };
            }
            else if (SelectedEvaluation == _displacementRodGap)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarValueRodGap };
            }
            else
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarValueDistance };
            }
        }

        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get { return _scalarSources; }
            set
            {
                _scalarSources = value;
                RaisePropertyChanged("ScalarSources");
            }
        }

        protected IEnumerable<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();

        private NumericScalarSource _scalarValueDistance;
        private NumericScalarSource _scalarValueRodDrop;
        private NumericScalarSource _scalarValueRodGap;

        #endregion
        #endregion

        public AbstractConfigProfile Profile
        {
            get
            {
                return _profile;
            }
            set
            {
                _profile = value;
                WendyMonitorDualProfile d = value as WendyMonitorDualProfile;
                if (d != null)
                {
                    // Key function changes re-raise the tacho selection so CheckKeySetting runs
                    // again.
                    d.DigitalIn.Key1Fct.PropertyChanged += (s, e) => { RaisePropertyChanged("SelectedKeySource"); };
                    d.DigitalIn.Key2Fct.PropertyChanged += (s, e) => { RaisePropertyChanged("SelectedKeySource"); };
                }
            }
        }

        private AbstractConfigProfile _profile;

        #region Displacement

        public string DisplacementPath(int channelNr)
        {
            return "Helper.Displacement."+ channelNr.ToString(); 
        }
   
        /// <summary>
        /// Reads the live displacement and turns it into a shift. ReadCurrDisplacement first strips
        /// the shift and factor that are currently active, then the result is scaled by the factor
        /// now being edited.
        /// </summary>
        private void GetCurrDisplacement()
        {
            double rslt = 0.0;
            if(ReadCurrDisplacement(DisplacementPath(ChannelNumber), ref rslt))
                Shift = (float) rslt * GeometricFactor;
        }

        bool ReadCurrDisplacement(string displacementPath, ref double currentDisplacement)
        {
            try
            {
                // EditorDevice casten auf einen BaseDevice
                var bd = EditorDeviceContext as WendyBaseInterface.WendyBaseDevice;
                if (bd != null)
                {
                    // wenn offline, dann auch keine werte auslesen und msg ausgeben
                    if (bd.OnlineState != CommonDeviceInterface.Device.OnlineStateEnum.Online)
                    {
                        if (_msgProvider != null)
                        {
                            string msgText = PropertyHelper.GetLocalizedString("lblDeviceIsOfflineNoValuesAvailable", @"CommonProfileModule");
                            _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName: "", msgText, ErrorLevelEnum.Error, 5);
                        }
                        return false;
                    }
                    
                    // StatusRootElement auslesen
                    var srl = bd.StatusRoot as StatusNodeElement;
                    if (srl != null)
                    {
                        // Kanalintern von dem Pfad auslesen
                        NumericStatusValueElement sm = srl[displacementPath] as NumericStatusValueElement;
                        if (sm != null)
                        {
                            double cd = Convert.ToDouble(sm.Value);
                            // CurrentShift and CurrentGeometricFactor are the values last read
                            // from the container, so they describe what the device is really
                            // applying. For example, device value 2.0, CurrentShift 0.5 and factor
                            // 1 give 2.5.
                            currentDisplacement = (cd + CurrentShift) / CurrentGeometricFactor;
                            return true;
                        }
                        if (_msgProvider != null)
                        {
                            string msgText = PropertyHelper.GetLocalizedString("lblErrorReadingCurrentDisplacement", @"CommonProfileModule");
                            _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", msgText, ErrorLevelEnum.Error, 5);
                        }
                    }
                }

            }
            catch
            {
                if (_msgProvider != null)
                {
                    string msgText = PropertyHelper.GetLocalizedString("lblErrorReadingCurrentDisplacement", @"CommonProfileModule");
                    _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", msgText, ErrorLevelEnum.Error, 5);
                }
            }
            return false;
        }

        #endregion

        #region ResKeys
        public string ResKeyGroupName
        {
            get
            {
                switch (ChannelNumber)
                {
                    case 1:
                        _resKeyGroupName = @"lblDistStatCh1";
                        break;
                    case 2:
                        _resKeyGroupName = @"lblDistStatCh2";
                        break;
                    default:
                        _resKeyGroupName = @"lblDistStatChannels";
                        break;
                }
                return _resKeyGroupName;
            }
        }
        private string _resKeyGroupName;

        public string ResKeyMeasurementName
        {
            get
            {
                switch (ChannelNumber)
                {
                    case 1:
                        _resKeyMeasurementName = @"lblMeasurement1";
                        break;
                    case 2:
                        _resKeyMeasurementName = @"lblMeasurement2";
                        break;
                    default:
                        _resKeyMeasurementName = @"lblMeasurementUnknown";
                        break;
                }
                return _resKeyMeasurementName;
            }
        }
        private string _resKeyMeasurementName;
        #endregion
    }
}
