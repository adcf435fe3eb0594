using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Mvvm;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using CommonDeviceInterface.ComponentsDatabase;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProfil;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using Prism.Commands;
using System.ComponentModel;
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using WendyProfilModule.Groups;
using WendyProfileModule.Interfaces;
using System.Windows.Input;
using CommonDAVFramework.Helper;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using BsonParser;
using CommonUIInterface.I18n;
using GenericUIModule.WidgetDescription;
using WendyProfileModule;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using DixonProfileModule.ProfileDixon.Linearization;
using CommonServiceLocator;
using System.Reflection;
using System.Windows.Markup.Primitives;
using PelraVia.DefaultDataDescriptions;
using GenericUIModule.ViewModels;
using CommonDeviceInterfaces.Device;
using WendyMonitorModule;
using DixonProfileModule.Properties;

namespace DixonProfileModule.ProfileDixon.Dual.Eccentricity
{                
    /// <summary>
    /// View model for one eccentricity channel. It keeps the evaluation, range, shift, key source,
    /// speed window and cut-offs, writes and checks them in the device configuration blocks, and
    /// builds the status metadata used by displays, trends and simulation.
    /// </summary>
    [I18N("DixonProfileModule")]
    public class EccentricityMeasurementViewModel : BindableBase, IResetCustomSetting, IScalarMeasurement, IGapVoltageSource, IAnalysisGap, ISubOverSpeedMeasurement, IChannelOk
    {
        #region Fields

        [Import]
        protected IMsgProvider _msgProvider;

        /// <summary>
        /// Number of Channel on which this configuration is applied
        /// </summary>
        protected int _channelNumber;

        /// <summary>
        /// This is only set if the GUI stuff is defined in the wcm file.
        /// In this case some additional GUI element attributes will be set automatically (as default). 
        /// </summary>
        private string _measurementKey;

        /// <summary>
        /// Storage for all resource stuff in the xamls
        /// </summary>
        protected Ii18nManager _i18nManager;

        private SimulationModeManager simManager;

        #region Block Addresses

        /// <summary>
        /// BlockAdress for the Status Manager
        /// </summary>
        protected BlockAddress _ba_statusManager;

        /// <summary>
        /// BlockAdress for the Global System State
        /// </summary>
        protected BlockAddress _ba_SystemState;

        /// <summary>
        /// BlockAdress for Datalogging
        /// </summary>
        private BlockAddress _ba_DataLogReq;

        /// <summary>
        /// BlockAdress for the BasisInfo (needed for Special Properties for each implementation of this class)
        /// </summary>
        private BlockAddress _ba_BasisInfo;

        /// <summary>
        /// blockaddress of no_Tach block
        /// </summary>
        private BlockAddress _ba_NoTach;

        /// <summary>
        /// blockaddress of tach block
        /// </summary>
        private BlockAddress _ba_Tach1;

        /// <summary>
        /// blockaddress of second tach block
        /// </summary>
        private BlockAddress _ba_Tach2;

        /// <summary>
        /// BlockAdress for Distance Measurement Static Block
        /// </summary>
        protected BlockAddress _ba_MeasureDistStat;

        #endregion Block Addresses

        /// <summary>
        /// The acquisition viewmodel (created in init)
        /// </summary>
        private DixonAnalysisViewModel _analysisViewModel;

        /// <summary>
        /// The source of the eccentricity data (eddy sensor input or simulation)
        /// </summary>
        protected ISensorInputExt _feeder;

        /// <summary>
        /// Collection of available key sources
        /// </summary>
        private List<WendyBaseInterface.WendyProfile.KeySource> _keySources;

        /// <summary>
        /// The linearization view model
        /// </summary>
        private LinearizationViewModel _linViewModel;

        #region Change Detection

        /// <summary>
        /// ChangeDetector providing HasChanges Property.
        /// </summary>
        protected ChangeDetector<EccentricityMeasurementViewModel> _changeDetector;

        /// <summary>
        /// Flag if there are changes which need to be written to the container. 
        /// </summary>
        private Boolean _hasChanges;

        #endregion Change Detection

        private DelegateCommand<ActionHookEvent> _configParaSelectCmd;
        private IConfigurableDevice _editorDeviceContext;
        private ushort tag;

        private WendyBaseInterface.WendyProfile.Evaluation _selectedEvaluation;

        /// <summary>
        /// Default begin of the displayable range for minimum and maximum
        /// </summary>
        public const double DefRangeMinMaxBegin = -100d;

        /// <summary>
        /// Default end of the displayable range for minimum and maximum
        /// </summary>
        public const double DefRangeMinMaxEnd = 100d;

        private double _measuringBegin = -100d;
        private double _measuringEnd = 100d;
        private double _measuringShift;
        private float _currentShift;
        private WendyBaseInterface.WendyProfile.KeySource _selectedKeySource;
        private bool _useSpeed;
        private double _nominalSpeed = 3000d;
        private double _subspeed;
        private double _overSpeed;
        private double speedTolerance;
        private Int16 rotationsPerCycleStationary = 4;
        private Int16 rotationsPerCycleInstationary = 2;
        private double _upperCutoffFrequency = 10d;
        private double _lowerCutoffFrequency;

        private NumericScalarSource _scalarValuePP;
        private NumericScalarSource _scalarValueMin;
        private NumericScalarSource _scalarValueMax;
        private IEnumerable<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();

        protected WendyBaseInterface.WendyProfile.Evaluation _eccentricityPeakPeak;
        protected WendyBaseInterface.WendyProfile.Evaluation _eccentricityMin;
        protected WendyBaseInterface.WendyProfile.Evaluation _eccentricityMax;
        private IEnumerable<WendyBaseInterface.WendyProfile.Evaluation> _availableEvaluations = new List<WendyBaseInterface.WendyProfile.Evaluation>();

        protected static double DEFAULT_SUBSPEED = 250d;
        protected static double DEFAULT_ENDSPEED = 3500d;

        #endregion Fields

        /// <summary>
        /// The simulation mode manager of this measurement
        /// </summary>
        public SimulationModeManager SimManager {
            get {
                return simManager;
            }
        }
        
        #region Initialisation

        /// <summary>
        /// Necessary empty default constructor.
        /// </summary>
        public EccentricityMeasurementViewModel() : this(null, null, 1, null) { }

        public EccentricityMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInputExt feeder, int channelNumber, LinearizationViewModel linViewModel)
        {
            try
            {
                // The message provider is optional. Every later use checks it for null, so a
                // failed lookup only suppresses error messages.
                _msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            }
            catch
            {
                _msgProvider = null;
            }
            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            simManager = new SimulationModeManager(true);

            _feeder = feeder;
            // This must follow the assignment of _feeder, because it reads the selected sensor
            // type. The parameterless constructor passes no feeder.
            if (_feeder != null)
            {
                UpdateGapVoltageActive();
                _feeder.RangesAndCoChanged += UpdateGapVoltageActive;
            }
            _linViewModel = linViewModel;

            _channelNumber = channelNumber;

            _measureChannel = (ChannelEnum)(ushort)channelNumber;

            if (parent != null && parent.MeasurementKey.Length > 0)
            {
                _measurementKey = parent.MeasurementKey;

                // register update of resources
                _i18nManager.RegisterPropertyUpdate<EccentricityMeasurementViewModel>(this, Resources.ResourceKeys.Dll.Name, _measurementKey, vm => vm.MeasurementDisplayName);
            }

            if (_feeder != null)
            {
                _feeder.RangesAndCoChanged += SensorInputViewModel_RangesAndCoChanged;
                _feeder.PropertyChanged += Feeder_PropertyChanged;
            }

            #region Acquisition ViewModel

            _analysisViewModel = new DixonAnalysisViewModel(channelNumber, _feeder, false, this);

            #endregion Acquisition ViewModel

            // Init must run before the range update below, because that update uses the
            // evaluations and scalar sources created here.
            Init();

            // The first run fills the available evaluations, selects the default one and sets the
            // linearization and ranges from the feeder. Without a feeder no evaluation is offered.
            if (_feeder != null)
            {
                SensorInputViewModel_RangesAndCoChanged();
            }

            // Necessary initialization, so speed fields can be entered.
            ResetSpeedCustomSetting();

            // This must come last, after all defaults are set. Otherwise the initial values would
            // count as changes.
            InitChangeDetector();

            // This replaces the command built in Init with one that has a CanExecute predicate.
            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect, CanExecuteconfigParaSelect);
        }

        /// <summary>
        /// Initializes the change detector, Subclasses may override this method and add there specific properties, 
        /// after the properties from this class are added.
        /// </summary>
        protected virtual void InitChangeDetector()
        {
            //Initialization Change Detection:
            // 1. Add Dependency Property .Add(x => x.[DependencyProperty])
            _changeDetector = new ChangeDetector<EccentricityMeasurementViewModel>(this);

            // Each tracked property change is reported to HasChanges through this callback.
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

            // The current values become the baseline for HasChanges.
            _changeDetector.SetOriginals();
        }

      

      
        #endregion Initialisation

        #region Change Detection

        /// <summary>
        /// Returns true when there are changes since the last set of the value in the ChangeDetector.
        /// False: all ok.
        /// This method is needed in the MainViewModel. So sometimes it may be necessary to overwrite this method.
        /// </summary>
        public bool HasChanges   {
            get {
                return _hasChanges;
            }
            protected set {
                _hasChanges = value;
                base.RaisePropertyChanged("HasChanges");
            }
        }



        #endregion Change Detection

        /// <summary>
        /// DelegateCommand forwarding the related DataSource Entry to where it should be shown
        /// </summary>
        public DelegateCommand<ActionHookEvent> ConfigParaSelectCmd {
            get {
                return _configParaSelectCmd;
            }
            protected set {
                _configParaSelectCmd = value;
                base.RaisePropertyChanged("ConfigParaSelectCmd");
            }
        }

        public virtual IConfigurableDevice EditorDeviceContext {
            get {
                return _editorDeviceContext;
            }
            set {
                _editorDeviceContext = value;
                base.RaisePropertyChanged("EditorDeviceContext");
            }
        }

        #region Meta Data Methods

        /// <summary>
        /// Generates the gui path depending on the channel number for the meta data
        /// </summary>
        public string MetaDataGuiPath {
            get {
                // Unknown channel numbers fall back to the channel 1 path.
                switch (_channelNumber) {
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

        /// <summary>
        /// Generates the data path depending on the channel number for the meta data
        /// </summary>
        public string MetaDataDataPath {
            get {
                switch (_channelNumber) {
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

        #endregion Meta Data Methods
        
        public void ExecuteconfigParaSelect(ActionHookEvent actionHookEvent){
            if (actionHookEvent.ActionKey == "GetCurrDisplacement")
            {
                GetCurrDisplacement();
            
            }
        }

        public bool CanExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {
            // Taking the current displacement as shift is only offered for minimum and maximum,
            // since peak-to-peak has no shift field to fill.
            return (actionHookEvent.ActionKey == "GetCurrDisplacement" && (SelectedEvaluation == _eccentricityMin || SelectedEvaluation ==  _eccentricityMax));
        }

        #region Initialisation

        private void Init()
        {
            InitBlockAddress();

            InitEvaluations();

            InitKeySources();

            InitMeasurementSources();

            InitScalarSources();

            // register update of resources
            ServiceLocator.Current.GetInstance<Ii18nManager>().RegisterPropertyUpdate<EccentricityMeasurementViewModel>(this, Resources.ResourceKeys.Dll.Name, "lblEccentricityCh" + ChannelNumber.ToString(), vm => vm.DisplayName);

            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect);
        }

        /// <summary>
        /// Returns the name of the measuring input
        /// </summary>
        public string Name
        {
            get
            {
                return "Eccentricity channel " + ChannelNumber.ToString();
            }
        }

        /// <summary>
        /// Initializes the block addresses.
        /// </summary>
        private void InitBlockAddress()
        {
            _ba_BasisInfo = new BlockAddress(10, 1, 0);
            _ba_NoTach = new BlockAddress(0, 0, 0);
            _ba_Tach1 = new BlockAddress(16, 1, 0);
            _ba_Tach2 = new BlockAddress(16, 2, 0);
            _ba_SystemState = new BlockAddress(25, 1, 0);
            _ba_statusManager = new BlockAddress(4, 1, 0);

            // Only channels 1 and 2 get a data-log address and a tag. Other numbers leave
            // _ba_DataLogReq null and tag 0.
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
            }
        }

        /// <summary>
        /// Initialisation all Keysource Properties
        /// </summary>
        private void InitKeySources()
        {
            _keySources = new List<WendyBaseInterface.WendyProfile.KeySource>();
            _keySources.Add(new WendyBaseInterface.WendyProfile.KeySource("lblKey1", _ba_Tach1));
            _keySources.Add(new WendyBaseInterface.WendyProfile.KeySource("lblKey2", _ba_Tach2));
            _keySources.Add(new WendyBaseInterface.WendyProfile.KeySource("lblTime", _ba_NoTach));

            // initializing property SelectedKeySource in viewmodel
            SelectedKeySource = KeySources.FirstOrDefault();
        }

        /// <summary>
        /// Creates the config groups for DAV dynamically 
        /// </summary>
        /// <returns></returns>
        protected virtual IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> configGroups = new List<ProfileConfigGroup>();

            configGroups.Add(new WendyDavConfigGroup(this, "^Measurement$", "^Measurement_O$", Resources.ResourceKeys.Dll.Name, ResKeyMeasurementName, OverviewColumn.Processing, MeasureChannel, GroupType.Overview, ConfigParaSelectCmd));
            return configGroups;
        }

        /// <summary>
        /// Returns the resource key of the measurement name
        /// </summary>
        public string ResKeyMeasurementName {
            get {
                switch (ChannelNumber) {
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
        string _resKeyMeasurementName;

        /// <summary>
        /// Returns all the config groups for DAV
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // The groups are built once and then cached, so later changes to the command or
                // the channel are not picked up.
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }
        private IEnumerable<ProfileConfigGroup> _configGroups;

        /// <summary>
        /// Set the values in _customSettings to default. Needed to initialize these values 
        /// Overwrite this Method in subViewmodel if we have add properties with custom setting changes
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
            if (groupName == "^Measurement$")
            {
                ResetSpeedCustomSetting(); 
            }
        }

        /// <summary>
        /// Set the values in _customSettings whiich are related to speed to default. Part of ResetCustomSetting
        /// If we have in SubViewModels a ResetCustomSetting we must may call this method. 
        /// <see cref="ResetCustomSetting"/>
        /// </summary>
        protected virtual void ResetSpeedCustomSetting()
        {
            // The setters are forced to raise notifications even when the value is unchanged, so
            // that bound fields refresh.
            PropertyHelper.ForcePropertyChange(x => SubSpeed = x, DEFAULT_SUBSPEED);
            PropertyHelper.ForcePropertyChange(x => OverSpeed = x, DEFAULT_ENDSPEED);
            PropertyHelper.ForcePropertyChange(x => RotationsPerCycleInstationary = x, (Int16)2);
            PropertyHelper.ForcePropertyChange(x => RotationsPerCycleStationary = x, (Int16)4);
            // The upper cut-off default here is 80, while the field starts at 10. It is only 10
            // before this reset runs.
            PropertyHelper.ForcePropertyChange(x => UpperCutoffFrequency = x, 80);
            PropertyHelper.ForcePropertyChange(x => LowerCutoffFrequency = x, 0);
        }


        /// <summary>
        /// Indicates that the speed parameters have custom setting ("asMeasurement" == "true").
        /// On Import, the speed properties are read from the device-configuration 
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public bool HasCustomSettings(string groupName)
        {
            // This is always true, so every group is treated as having custom settings.
            return true;
        }

        private Dictionary<String, Boolean> _customSettings = new Dictionary<String, Boolean>();
        /// <summary>
        /// Saves whether speed has changes in the config group "^Measurement$" (over all channels) or not
        /// On ProfileSave, the device-configuration will be used to write the parameter to device
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public bool GetCustomSettings(string groupName)
        {
            // A group with no entry counts as not customised.
            return _customSettings.ContainsKey(groupName) && _customSettings[groupName];
        }

        /// <summary>
        /// Prepare Property SubSpeed/OverSpeed for HasCustomSettings with value true or false. 
        /// In the case of true, device parameter DEFAULT_SUBSPEED / DEFAULT_ENDSPEED will be used to pushed on device.
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public void SetCustomSettings(string groupName, bool value)
        {
            _customSettings[groupName] = value;
            // An empty property name refreshes all bindings. This re-evaluates the Active state of
            // the speed fields bound to asMeasurement.
            RaisePropertyChanged("");
        }


        /// <summary>
        /// Returns the internal channel number.
        /// </summary>
        public int ChannelNumber {
            get {
                return _channelNumber;
            }
        }

        #endregion Initialisation

        #region Validation

       void Feeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
       {
           switch (e.PropertyName)
           {
               case "ValidDCRangeMin":
               case "ValidDCRangeMax":
                     // relevant to Display Canvas update 
                     SensorInputViewModel_RangesAndCoChanged();
                     break;
           };          
       }

       private void SensorInputViewModel_RangesAndCoChanged()
       {
           // Evaluations come first, so that a default is selected before the linearization and
           // ranges use it.
           UpdateAvailableEvaluations();
           UpdateLinearization();
           RaisePropertyChanged("MinMeasureRange");
           RaisePropertyChanged("MaxMeasureRange");
           // The linearization view model recomputes its limits after its points were moved by
           // UpdateLinearization.
           _linViewModel.UpdateMinMaxRange();
           SetMeasuringRangeAndUnit();
       }
       

        #endregion Validation

        #region Simulation Settings

        /// <summary>
        /// Returns bitmask which defines if channel is in operation mode or if its delayed
        /// </summary>
        /// <param name="channelNo"></param>
        /// <returns></returns>
        public UInt32 GetChannelNOkDelayedMask(int channelNo)
        {
            SystemStateConst ssconst = new SystemStateConst();
            UInt32 mask = 0;
            mask |= ssconst.SW_ERR;
            mask |= ssconst.HW_ERR;
            mask |= ssconst.STATUS_NOT_OPERATIONAL;
            mask |= ssconst.TEMP_SHUTDOWN;
            mask |= ssconst.ERR_DELAYED;

            // The bypass bits are only included when the feeder says that bypass affects the
            // channel OK state.
            if (_feeder != null && _feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCok)
            {
                mask |= ssconst.BYPASS_CH1;
            }
            if (_feeder != null && _feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCok)
            {
                mask |= ssconst.BYPASS_CH2;
            }
            if (channelNo == 1)
            {
                mask |= ssconst.SENSOR_IDX1_NOK;
                mask |= ssconst.SENSOR_IDX1_NOK_DELAYED;
                mask |= ssconst.SIGNAL_DC_IDX1_NOK;
                mask |= ssconst.SIGNAL_DC_IDX1_NOK_DELAYED;
            }
            if (channelNo == 2)
            {
                mask |= ssconst.SENSOR_IDX2_NOK;
                mask |= ssconst.SENSOR_IDX2_NOK_DELAYED;
                mask |= ssconst.SIGNAL_DC_IDX2_NOK;
                mask |= ssconst.SIGNAL_DC_IDX2_NOK_DELAYED;
            }
            return mask;
        }
            

        /// <summary>
        /// returns the bitmask which only defines the channel not operational subclasses can override this method if they have
        /// additional masks
        /// </summary>
        /// <param name="channelNo"></param>
        /// <returns></returns>
        public UInt32 GetChannelNOkDelayedOnlyMask(int channelNo)
        {
            SystemStateConst ssconst = new SystemStateConst();
            UInt32 mask = 0;
            mask |= ssconst.ERR_DELAYED;
            if (channelNo == 1)
            {
                mask |= ssconst.SENSOR_IDX1_NOK_DELAYED;
                mask |= ssconst.SIGNAL_DC_IDX1_NOK_DELAYED;
            }
            if (channelNo == 2)
            {
                mask |= ssconst.SENSOR_IDX2_NOK_DELAYED;
                mask |= ssconst.SIGNAL_DC_IDX2_NOK_DELAYED;
            }
            return mask;
        }

        protected Int16 GetStatusManagerIndexDelayed(int chNo){
            // Channel 1 maps to 4 and channel 2 to 5. The same number is used for the delayed
            // status-manager slot and the delayed status sources.
            return (short)(chNo + 3);
        }
#endregion Simulation Settings        

        #region Configuration IO

        /// <summary>
        /// XPath eqvivalent for data path in unmanaged data model
        /// </summary>
        protected string EvaluationMetaPath { 
            get { 
                return "Measurement" + ChannelNumber.ToString() + ".Evaluation"; 
            } 
        }

        /// <summary>
        /// XPath eqvivalent for data path in unmanaged data model
        /// </summary>
        protected string MeasurementBeginMetaPath { 
            get { 
                return "Measurement" + ChannelNumber.ToString() + ".Begin"; 
            } 
        }

        /// <summary>
        /// XPath eqvivalent for data path in unmanaged data model
        /// </summary>
        protected string MeasurementEndMetaPath { 
            get { 
                return "Measurement" + ChannelNumber.ToString() + ".End"; 
            } 
        }

        /// <summary>
        /// Writes the IO settings to the passed containers.
        /// </summary>
        /// <param name="configContainer">Container to write to</param>
        public virtual void WriteToContainer(AtgContainer configContainer)
        {
            // The not-ok data source and the scalar ranges are refreshed first, so the blocks and
            // metadata below reflect the current settings.
            UpdateMeasurementNotOkBlockDataSource();
            SetMeasuringRangeAndUnit();

            BasisInfo bifo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            // The evaluation id, begin and end are kept in the basis info because the measurement
            // blocks alone do not hold them. ReadFromContainer restores them from here.
            bifo.SetValue(this.EvaluationMetaPath, this.SelectedEvaluation.EvaluationId);
            bifo.SetValue(this.MeasurementBeginMetaPath, this.MeasuringBegin);
            bifo.SetValue(this.MeasurementEndMetaPath, this.MeasuringEnd);

            MeasureStaticExt measStat = configContainer.GetBlock<MeasureStaticExt>(_ba_MeasureDistStat);

            // Set Shift
            measStat.Measstatic.Shift = (float)(MeasuringShift * (-1.0));

            // Set Measurement Parameter
            AbstractDistStatAcquisitionSetting eccentricityAcquisitionSetting = GetAcquisitionSetting(SelectedEvaluation);
            eccentricityAcquisitionSetting.SetMeasurement(measStat.Measstatic, LowerCutoffFrequency, UpperCutoffFrequency, _feeder.Volt2SIFactor);            
            eccentricityAcquisitionSetting.SetAcquisition(measStat.Acqstatic, _feeder.Source, (float)_feeder.ValidDCRangeMin, (float)_feeder.ValidDCRangeMax);


            // Set Custom Setting
            bifo.SetValue("MeasurementCS" + ChannelNumber.ToString(), GetCustomSettings("^Measurement$"));

            // Speed
            if ( SelectedKeySource.Value.Index == 0) // No Tach
            {
                WendyProfileModule.Common.SpeedsettingsHelper.SetSpeedsettingWithoutTach(measStat.Measstatic.Speedsetting, (int)eccentricityAcquisitionSetting.BlockLen);
            }
            else 
            {
                // Without custom settings, the fixed default speeds are written instead of the
                // values shown in the GUI.
                if (!GetCustomSettings("^Measurement$"))
                {
                // predefined standard settings
                    WendyProfileModule.Common.SpeedsettingsHelper.SetSpeedsettingWithTachAndTimeoutCalc(measStat.Measstatic.Speedsetting, SelectedKeySource.Value, DEFAULT_SUBSPEED, DEFAULT_ENDSPEED, RotationsPerCycleInstationary, (int)eccentricityAcquisitionSetting.BlockLen, measStat.Acqstatic.Decimationratedc);
                }
                else
                {
                    // custom setttings per channel from GUI
                    WendyProfileModule.Common.SpeedsettingsHelper.SetSpeedsettingWithTachAndTimeoutCalc(measStat.Measstatic.Speedsetting, SelectedKeySource.Value, SubSpeed, OverSpeed, RotationsPerCycleInstationary, (int)eccentricityAcquisitionSetting.BlockLen, measStat.Acqstatic.Decimationratedc);
                }
            }

            // Set NOK Mask For Status Manager
            StatusManager statusManager = configContainer.GetBlock<StatusManager>(_ba_statusManager);
            
            // Status-manager slot ChannelNumber-1 holds the immediate mask. Channel 1 uses slot 0
            // and channel 2 uses slot 1.
            statusManager.Internalstate[ChannelNumber - 1].Expectationvalue = 0;
            statusManager.Internalstate[ChannelNumber - 1].Internalstatusmask = (int)GetChannelNOkDelayedMask(ChannelNumber);
            
            // The delayed mask goes into slot chNo+3-1. Channel 1 uses slot 3 and channel 2 uses
            // slot 4.
            statusManager.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber) - 1].Expectationvalue = 0;
            statusManager.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber) - 1].Internalstatusmask = (int)GetChannelNOkDelayedOnlyMask(ChannelNumber);

            // Set OK Calculation
            LogicBlock lb = ProfileHelper.AllocBlocks<LogicBlock>(configContainer, (byte)(BlockAddress.COMPONENT_LOGIC), 1, x=>x.Tag = tag)[0];

            BlockAddress holdDamageSource = new BlockAddress(3, (byte)ChannelNumber, 130);
            WendyProfileModule.Common.LogicBlockHelper.SetOr(lb, WendyProfileModule.Common.LogicBlockHelper.InversionEnum.None, holdDamageSource);
            BsonParser.BlockDataSource tachoErrorSource = null;
            
            AdditionalMeasurementOkSource = null;

            // Only a tach key source creates the additional OK source and the monitoring block.
            // This also decides whether the out-of-speed-range notification is written.
            if (IsSelectedKeyTacho)
            {
                BlockAddress was = lb.Address.GetValueAddr((short)1);
                AdditionalMeasurementOkSource = was;
                tachoErrorSource = LogicBlockDataSourceHelper.CreateLogicResultBDS(lb.Index);

                // Set Tacho Input
                ProfileHelper.AllocBlocks<Monitoring>(configContainer, (byte)BlockAddress.COMPONENT_MONITORING, 1, x => x.Tag = tag)[0].Statussource = was;
            }

            // Write additional Meta Data info for derived classes 
            this.WriteAdditionalMetaData(bifo);
            //Write Datalogger settings
            WendyProfileModule.Common.DataLogReqHelper.SetDataLogReq(configContainer.GetBlock<DataLogReq>(_ba_DataLogReq), new BlockAddress(3, (byte)ChannelNumber, 3));

            // Write Acquisition Setting
            _analysisViewModel.WriteToContainer(configContainer, null);

            SimChannelType channelSim = SimulationModeManager.channelToChannelType(ChannelNumber);

            // Write Simulation Setting of selected simulation
            simManager.getEnumeratorOfSelectedSources(channelSim).ForEach(simModeItem =>
                                                                                  SetSimulationDataSource(
                                                                                      configContainer, simModeItem));

            // Write Meta Data
            WriteMetadataToContainer(configContainer, tachoErrorSource, measStat);            
        }

        protected virtual void SetSimulationDataSource(AtgContainer configContainer, SimulationModeItem simModeItem){
            simModeItem.setDataSource(configContainer, _ba_MeasureDistStat);
        }

        /// <summary>
        /// Writes Additional Meta Data from derived classes
        /// </summary>
        /// <param name="basisInfo">Basis info</param>
        protected virtual void WriteAdditionalMetaData(BasisInfo basisInfo)
        {
        }

        protected virtual void WriteMetadataToContainer(AtgContainer container, BlockDataSource additionalMeasurementOkBDS, MeasureStaticExt measureStatic)
        {
            // declare and initialize our wrapper for the configurations stuff
            BsonParser.BsonDocument bson = ProfileHelper.GetStatusMetaData(container);

            // register pages as necessary
            string channelOutOfSpeedRangeNotificationPath = "";
            string channelOutOfSpeedRangeNotificationTextId = "";
            switch (ChannelNumber)
            {
                case 1:
                    bson.SetElement("GUI.Channels.1.Name.TT", "lblChannel1");
                    bson.SetElement("GUI.Channels.1.PointId.C", _feeder.PointId);
                    bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "CH1") + ".TT", "lblPointId1");
                    bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "CH1") + ".C", _feeder.PointId);
                    channelOutOfSpeedRangeNotificationPath = "OutOfSpeedRange1";
                    channelOutOfSpeedRangeNotificationTextId = "lblOutOfSpeedRange1";
                    break;
                case 2:
                    bson.SetElement("GUI.Channels.2.Name.TT", "lblChannel2");
                    bson.SetElement("GUI.Channels.2.PointId.C", _feeder.PointId);
                    bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "CH2") + ".TT", "lblPointId2");
                    bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "CH2") + ".C", _feeder.PointId);
                    channelOutOfSpeedRangeNotificationPath = "OutOfSpeedRange2";
                    channelOutOfSpeedRangeNotificationTextId = "lblOutOfSpeedRange2";
                    break;
            }
            
            SystemStateConst outOfSpeedRangeMaskHolder = new SystemStateConst();
            BlockDataSource senserErrorBDS = null;
            BlockDataSource signalErrorBDS = null;
            BlockDataSource notOperationalBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, outOfSpeedRangeMaskHolder.SW_ERR | outOfSpeedRangeMaskHolder.HW_ERR | outOfSpeedRangeMaskHolder.TEMP_SHUTDOWN | outOfSpeedRangeMaskHolder.STATUS_NOT_OPERATIONAL);
            BlockDataSource channelNotOkBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, GetExtendedChannelNOkDelayedMask((byte)_channelNumber));
         
            switch (_channelNumber)
            {
                case 1:
                    senserErrorBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, outOfSpeedRangeMaskHolder.SENSOR_IDX1_NOK | outOfSpeedRangeMaskHolder.SENSOR_IDX1_NOK_DELAYED);
                    signalErrorBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, outOfSpeedRangeMaskHolder.SIGNAL_DC_IDX1_NOK | outOfSpeedRangeMaskHolder.SIGNAL_DC_IDX1_NOK_DELAYED);
                break;
                case 2:
                    senserErrorBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, outOfSpeedRangeMaskHolder.SENSOR_IDX2_NOK | outOfSpeedRangeMaskHolder.SENSOR_IDX2_NOK_DELAYED);
                    signalErrorBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, outOfSpeedRangeMaskHolder.SIGNAL_DC_IDX2_NOK | outOfSpeedRangeMaskHolder.SIGNAL_DC_IDX2_NOK_DELAYED);
                break;
            }

            // general widget..
            var gwcoPath = MetaDataGuiPath + ".Widgets.COK";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(bson, gwcoPath, 1, GuiWidgetOrder.CHANNELOK, "lblChannelOk");
            // general widget Head Flag C OK (red if not OK), fields from Generator Bypass/No Gap/Sensor/Signal
            bson.SetElement(gwcoPath + ".HeadFlag.TrueColor.C", "ChNotOk");
            bson.SetElement(gwcoPath + ".HeadFlag.FalseColor.C", "Ok");
            bson.SetElement(gwcoPath + ".HeadFlag.State.DS", channelNotOkBDS);
            // Fields are numbered in order: bypass 1/2, bypass 4/5, sensor, signal and card
            // health. With no bypass field, sensor starts at 2. With both bypass fields, sensor is
            // 3 and card health is 5.
            int field = 1;
            //fields for bypass, Sensor, Signal, CardHealth --> always written in this order
            string frameWidgetMetaPath;
            if (_feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCok)
            {
                //Generator
                BlockDataSource bypassBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, outOfSpeedRangeMaskHolder.BYPASS_CH1);
                //set state
                frameWidgetMetaPath = gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("" + field);
                bson.SetElement(frameWidgetMetaPath + ".TT", "lblNoBypass1To2");
                bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("" + field, 1) + ".DS", bypassBDS);
                bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("" + field, 1) + ".C", "ChNotOk");
                bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("" + field, 2) + ".C", true);
                bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("" + field, 2) + ".C", "Ok");
                StatusHelper.WriteBypass1and2AffectsCokNotification(bson, _ba_SystemState, _channelNumber);
            }
            if (_feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCok)
            {
                //GeneratorBz
                frameWidgetMetaPath = gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("" + ++field);
                BlockDataSource bypassBzBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, outOfSpeedRangeMaskHolder.BYPASS_CH2);
                //set state
                bson.SetElement(frameWidgetMetaPath + ".TT", "lblNoBypass4To5");
                bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("" + field, 1) + ".DS", bypassBzBDS);
                bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("" + field, 1) + ".C", "ChNotOk");
                bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("" + field, 2) + ".C", true);
                bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("" + field, 2) + ".C", "Ok");
                StatusHelper.WriteBypass4and5AffectsCokNotification(bson, _ba_SystemState, _channelNumber);
            }
            //Sensor
            //set state
            frameWidgetMetaPath = gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("" + ++field);
           
            bson.SetElement(frameWidgetMetaPath + ".TT", "lblSensor");            
            bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("" + field, 1) + ".DS", senserErrorBDS);
            bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("" + field, 1) + ".C", "ChNotOk");
            bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("" + field, 2) + ".C", true);
            bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("" + field, 2) + ".C", "Ok");
          
            //Signal
            //set state
            frameWidgetMetaPath = gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("" + ++field);            
            bson.SetElement(frameWidgetMetaPath + ".TT", "lblSignal");            
            bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("" + field, 1) + ".DS", signalErrorBDS);
            bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("" + field, 1) + ".C", "ChNotOk");
            bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("" + field, 2) + ".C", true);
            bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("" + field, 2) + ".C", "Ok");
            
            //CardHealth
            //set state
            frameWidgetMetaPath = gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("" + ++field);
            bson.SetElement(frameWidgetMetaPath + ".TT", "lblCardHealth");
            bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("" + field, 1) + ".DS", notOperationalBDS);
            bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("" + field, 1) + ".C", "ChNotOk");
            bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC("" + field, 2) + ".C", true);
            bson.SetElement(gwcoPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR("" + field, 2) + ".C", "Ok");
            

            // general widget
            string widgetMetaPath = MetaDataGuiPath + ".Widgets.CurrentValues";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(bson, widgetMetaPath, 2, GuiWidgetOrder.SCALAR, "lblValues");
      
            // Current Values, fields for Speed, Rotational Frequency, DcVoltage 
            string fieldNumber;
            //SpeedCh
            //Set value
            fieldNumber = "1";
            bson.SetElement(widgetMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldNumber) + ".TT", "lblSpeed");
            BlockDataSource tachoFrequencyBDS = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(new BlockAddress(49, (byte)ChannelNumber, 0), s => s._TachoFrequency);
            bson.SetElement(widgetMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(fieldNumber) + ".DS", tachoFrequencyBDS);
            // The speed is the tach frequency times 60. For example, 50 Hz is shown as 3000 rpm.
            bson.SetElement(widgetMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(fieldNumber) + ".S", 60F);
            bson.SetElement(widgetMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(fieldNumber) + ".O", 0F);
            bson.SetElement(widgetMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(fieldNumber) + ".DP", 0);
            bson.SetElement(widgetMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(fieldNumber) + ".C", "unit_rotations_per_minute");
            //Set value
            fieldNumber = "2";
            bson.SetElement(widgetMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldNumber) + ".TT", "lblRotationalFrequency");
            bson.SetElement(widgetMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(fieldNumber) + ".DS", tachoFrequencyBDS);
            bson.SetElement(widgetMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(fieldNumber) + ".DP", 1);
            bson.SetElement(widgetMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(fieldNumber) + ".C", "unit_hertz");
            //DcVoltageCh
            //Set value
            fieldNumber = "3";
            bson.SetElement(widgetMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldNumber) + ".TT", "lblSensorDc");
            BlockDataSource voltageDCBDS = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(new BlockAddress(49, (byte)ChannelNumber, 0), s => s._VoltageDC);
            bson.SetElement(widgetMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(fieldNumber) + ".DS", voltageDCBDS);
            bson.SetElement(widgetMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(fieldNumber) + ".DP", 2);
            bson.SetElement(widgetMetaPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(fieldNumber) + ".C", "unit_volt");
             
            // general time plot for this channel
            var trendPath = string.Format(MetaDataGuiPath + ".TimeDataWidgets", _channelNumber) + ".Trend";
            // The trend shows the single source of the current evaluation.
            NumericScalarSource primaryScalarSource = this.ScalarSources.FirstOrDefault() as NumericScalarSource;
            UIMetaDataTrendWidgetPaths.SetUiWidget(bson, trendPath, 2, GuiWidgetOrder.TREND, primaryScalarSource.DisplayNameStringId);
            bson.SetElement(trendPath + ".UnitId.C", primaryScalarSource.UnitId);
            bson.SetElement(trendPath + ".ValueRangeMin.C", MeasuringBegin);
            bson.SetElement(trendPath + ".ValueRangeMax.C", MeasuringEnd);
            bson.SetElement(trendPath + ".Value.DS", primaryScalarSource.ValueSource);
            // TD is 100 for this trend.
            bson.SetElement(trendPath + ".Value.TD", 100);

            // Card Values
            // here we set the path for displayed value in GUI which is "as larger as possible" on top right corner
            // in the system we use the helper value only (wich is only the latest updated value of this measurment (Eval: PP/Min/Max)
            var common_peak2peak = new BlockAddress(49, (byte)ChannelNumber, 0);
            // Set E1/E2 PP value
            BlockDataSource peak2PeakSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(common_peak2peak, s => s._Peak2Peak);
            // All three helper values read the same status block. Only the field read differs by
            // evaluation.
            bson.SetElement(DisplacementPath(ChannelNumber, _eccentricityPeakPeak) + ".DS", peak2PeakSource);

            // Set E1/E2 Minimum value
            BlockDataSource minSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(common_peak2peak, s => s._DispMin);
            bson.SetElement(DisplacementPath(ChannelNumber, _eccentricityMin) + ".DS", minSource);
            // Set E1/E2 Maximum value
            BlockDataSource maxSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(common_peak2peak, s => s._DispMax);
            bson.SetElement(DisplacementPath(ChannelNumber, _eccentricityMax) + ".DS", maxSource);

            WendyProfileModule.Common.DcVoltagesHelper.WriteMetaDataDcVoltagesToContainer(bson, 49);

            //we have tacho so there are fields for min max values
            if (additionalMeasurementOkBDS != null)
            {
                BlockDataSource notOperationalBDSExt = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, outOfSpeedRangeMaskHolder.STATUS_NOT_OPERATIONAL);
                WriteOutOfSpeedRangeMetaData(container, bson, additionalMeasurementOkBDS, notOperationalBDSExt, channelOutOfSpeedRangeNotificationPath, channelOutOfSpeedRangeNotificationTextId, outOfSpeedRangeMaskHolder);
            }           
            
            Ii18nManager manager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            //Meassurerange output fields
            var stringsamplefrequencypath = String.Format("Data.IO.SampleFrequencyCH{0}", _channelNumber);
            // The decimation rate is published as the sample frequency in hertz.
            bson.SetElement(stringsamplefrequencypath + ".C", Convert.ToSingle((int)measureStatic.Acqstatic.Decimationratedc));
            bson.SetElement(stringsamplefrequencypath + ".U", manager.GetUnitId("unit_hertz"));
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("{0}: set DecimationRateDC: {1}", MethodBase.GetCurrentMethod().DeclaringType.Name, Convert.ToSingle((int)measureStatic.Acqstatic.Decimationratedc));
            }

            // Bypass
            var bypassMask = _channelNumber == 1 ? outOfSpeedRangeMaskHolder.BYPASS_CH1 : outOfSpeedRangeMaskHolder.BYPASS_CH2;
            // The overlay combines the general bypass bit with this channel's bypass bit. Channel
            // 1 uses BYPASS_CH1, and any other channel uses BYPASS_CH2.
            BlockDataSource ccOverlayBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus,uint>(_ba_SystemState, blk=>blk._SystemStatus , 4, outOfSpeedRangeMaskHolder.BYPASS | bypassMask);
            var stringbypassPath = String.Format("Data.IO.BypassCH{0}", _channelNumber);
            bson.SetElement(stringbypassPath + ".DS", ccOverlayBDS);

            // Output
            NumericScalarSource nss = this.ScalarSources.FirstOrDefault() as NumericScalarSource;
            if (nss != null)
            {
                bson.SetElement(MetaDataDataPath + ".Value.DS", nss.ValueSource);
                bson.SetElement(MetaDataDataPath + ".Value.U", manager.GetUnitId(nss.UnitId));
                bson.SetElement(MetaDataDataPath + ".Value.IV", true);
                // Scale and offset are only written when they differ from 1 and 0.
                if (nss.Scale != 1d)
                {
                    bson.SetElement(MetaDataDataPath + ".Value.S", nss.Scale);
                }
                if (nss.Offset != 0d)
                {
                    bson.SetElement(MetaDataDataPath + ".Value.O", nss.Offset);
                }
                bson.SetElement(MetaDataDataPath + ".ValueRangeMin.C", nss.RangeMin);
                bson.SetElement(MetaDataDataPath + ".ValueRangeMin.U", manager.GetUnitId(nss.UnitId));
                bson.SetElement(MetaDataDataPath + ".ValueRangeMax.C", nss.RangeMax);
                bson.SetElement(MetaDataDataPath + ".ValueRangeMax.U", manager.GetUnitId(nss.UnitId));
                bson.SetElement(MetaDataDataPath + ".PointId.C", _feeder.PointId);
                bson.SetElement(MetaDataDataPath + ".ChannelOK.DS", channelNotOkBDS);
                bson.SetElement(MetaDataDataPath + ".ChannelOK.I", true);
                bson.SetElement(MetaDataDataPath + ".ChannelOK.IV", true);

                // Id of the selected evaluation
                byte evalPhysicalQuantity = 0;
                // Peak-to-peak writes 0, maximum 20 and minimum 19. Any other evaluation also
                // keeps 0.
                if (SelectedEvaluation == _eccentricityPeakPeak)
                {
                    evalPhysicalQuantity = 0;
                }
                else if (SelectedEvaluation == _eccentricityMax)
                {
                    evalPhysicalQuantity = 20;
                }
                else if (SelectedEvaluation == _eccentricityMin)
                {
                    evalPhysicalQuantity = 19;
                }
                bson.SetElement(MetaDataDataPath + ".Evaluation.C", evalPhysicalQuantity);

                // Tacho Freuquency, Eccentricity Speed, VoltageDC,
                bson.SetElement(MetaDataDataPath + ".RotationFrequency.DS", tachoFrequencyBDS);
                bson.SetElement(MetaDataDataPath + ".RotationFrequency.U", manager.GetUnitId("unit_hertz"));
                bson.SetElement(MetaDataDataPath + ".RotationSpeed.DS", tachoFrequencyBDS);
                bson.SetElement(MetaDataDataPath + ".RotationSpeed.S", 60F);
                bson.SetElement(MetaDataDataPath + ".RotationSpeed.U", manager.GetUnitId("unit_rotations_per_minute"));
                bson.SetElement(MetaDataDataPath + ".VoltageDC.DS", voltageDCBDS);
                bson.SetElement(MetaDataDataPath + ".VoltageDC.U", manager.GetUnitId("unit_volt"));
                bson.SetElement(MetaDataDataPath + ".Measurement.PhysicalQuantity.C", (byte)CommonUIInterface.I18n.Units.GetPhysicalQuantity(nss.UnitId).Id);
            }

            // Card Info
            var basicViewModel = BasicViewModelHelper.GetBasicViewModel<DixonMonitorBasicViewModel>(this.Profile.ConfigGroups);
            // Without a basic view model, card and machine are shown as "-".
            var cardInfoCard = (basicViewModel != null) ? basicViewModel.CardName : "-";
            var cardInfoMachine = (basicViewModel != null) ? basicViewModel.Machine : "-";
            CapturableChannelsMetaDataPaths.SetChannelInfo(bson, (Byte)_channelNumber, _feeder.PointId, cardInfoCard, cardInfoMachine, MeasurementDisplayName, (float)_feeder.Volt2SIFactor, USED_UNIT, CommonUIInterface.I18n.Units.GetPhysicalQuantity(USED_UNIT).Name, "Data.Channel" + _channelNumber + ".ChannelOK");

            #region Simulation

            simManager.WriteMetaDataToContainer(bson, MeasurementKey, nss.RangeMin, nss.RangeMax, GetActiveMaskSimModeByIndex);

            #endregion

            ProfileHelper.SetStatusMetaData(container, bson);
        }

        /// <summary>
        /// returns SimulationModeBlockSource(aka Mask)
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected virtual BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return StatusHelper.GetActiveMaskSimModeByIndex(index);
        }        

        protected virtual void WriteOutOfSpeedRangeMetaData(AtgContainer container, BsonParser.BsonDocument bson,  BlockDataSource outOfSpeedRangeSource, BlockDataSource notOperationalBDS, string notificationPath, string notificationTextId, SystemStateConst ssc)
        {
            bson.SetElement(String.Format("GUI.Notification.Info.{0}.State.{1}.State", notificationPath, 1) + ".DS", outOfSpeedRangeSource);
            bson.SetElement(String.Format("GUI.Notification.Info.{0}.State.{1}.State", notificationPath, 1) + ".DS2", notOperationalBDS);
            // LF is 2 for this notification and the order is 600.
            bson.SetElement(String.Format("GUI.Notification.Info.{0}.State.{1}.State", notificationPath, 1) + ".LF", (Byte)2);
            bson.SetElement(String.Format("GUI.Notification.Info.{0}.State.{1}.State", notificationPath, 1) + ".I", true);
            bson.SetElement(String.Format("GUI.Notification.Info.{0}.Text", notificationPath) + ".TT", notificationTextId);
            bson.SetElement(String.Format("GUI.Notification.Info.{0}.Order", notificationPath) + ".C", 600);
        }

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Returns the linearization table in the config container.
        /// The returned object is a reference. Any modifications to this reference will influence the config block itself.
        /// </summary>
        /// <param name="configContainer">Config container, which contains the configuration to read.</param>
        /// <returns>Linearization table in the config container.</returns>
        public virtual LinTable GetLinTable(AtgContainer configContainer)
        {
            return configContainer.GetBlock<MeasureStaticExt>(_ba_MeasureDistStat).Lintable;
        }

        /// <summary>
        /// Reads the io settings from the passed containers.
        /// </summary>
        /// <param name="configContainer">Container to read from</param>
        public virtual void ReadFromContainer(AtgContainer configContainer)
        {
            BasisInfo bifo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            Byte evalId = bifo.GetValue<Byte>(EvaluationMetaPath);
            // An evaluation id that is not in the available list leaves SelectedEvaluation null.
            this.SelectedEvaluation = AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == evalId);

            // Needed for compatiblity to older configs
            if (bifo.PathExist(MeasurementBeginMetaPath))
            {
                this.MeasuringBegin = bifo.GetValue<Double>(MeasurementBeginMetaPath);
                this.MeasuringEnd = bifo.GetValue<Double>(MeasurementEndMetaPath);
            }

            MeasureStaticExt measStat = configContainer.GetBlock<MeasureStaticExt>(_ba_MeasureDistStat);
            // This undoes the negation applied in WriteToContainer. A stored -0.05 becomes a
            // MeasuringShift of 0.05.
            this.MeasuringShift = measStat.Measstatic.Shift * (-1.0);
            // CurrentShift is seeded with the shift already on the device. ReadCurrDisplacement
            // adds it back to the live reading, so a newly taken shift is absolute and not
            // relative to the old one.
            CurrentShift = (float)MeasuringShift;

            // Set Custom Settings and speed and frequency fields
            SetCustomSettings("^Measurement$", bifo.GetValue<Boolean>("MeasurementCS" + ChannelNumber.ToString()));

            // Cut-offs are only taken from the device when custom settings are on. Otherwise the
            // current values are used by the checks below.
            if (GetCustomSettings("^Measurement$"))
            {
                this.UpperCutoffFrequency = measStat.Measstatic.Bandwidthsettings.Cutofffrequencyhigh;
                this.LowerCutoffFrequency = measStat.Measstatic.Bandwidthsettings.Cutofffrequencylow;

                ReadAdditionalSpecialProperties(bifo);
            }

            // Set Measurement Parameter
            AbstractDistStatAcquisitionSetting eccentricityAcquisitionSetting = GetAcquisitionSetting(SelectedEvaluation);

            // These calls compare the device blocks with what WriteToContainer would write for the
            // current settings. They do not copy values into this view model.
            eccentricityAcquisitionSetting.CheckMeasurement(measStat.Measstatic, LowerCutoffFrequency, UpperCutoffFrequency, _feeder.Volt2SIFactor);
            eccentricityAcquisitionSetting.CheckAcquisition(measStat.Acqstatic, _feeder.Source, (float)_feeder.ValidDCRangeMin, (float)_feeder.ValidDCRangeMax);

            // Set Key Source
            SelectedKeySource = this.KeySources.FirstOrDefault(x => x.Value.Index == measStat.Measstatic.Speedsetting.Tachselect.Index && x.Value.Component == measStat.Measstatic.Speedsetting.Tachselect.Component);
            // Index 0 is the no-tach key source, which has no speed settings to read. Subspeed and
            // end speed then keep their current values.
            if (SelectedKeySource.Value.Index != 0) // Index 0 is non Tacho
            {
                if (!GetCustomSettings("^Measurement$"))
                {
                    // predefined standard settings
                    SubSpeed = measStat.Measstatic.Speedsetting.Speedstarttriggermode[0].Speedvalue;
                    // When custom settings are off, the device must hold exactly the default start
                    // speed and end speed. Any other value raises ProfileConstandException instead
                    // of being taken over.
                    if (SubSpeed != DEFAULT_SUBSPEED)
                        throw new ProfileConstandException("SpeedSetting.StartSpeed");
                    OverSpeed = measStat.Measstatic.Speedsetting.Speedstarttriggermode[1].Speedvalue;
                    if (OverSpeed != DEFAULT_ENDSPEED)
                        throw new ProfileConstandException("SpeedSetting.EndSpeed");
                    RotationsPerCycleInstationary = (Int16)measStat.Measstatic.Speedsetting.Speedstarttriggermode[0].Triggersourcevalue;
                    WendyProfileModule.Common.SpeedsettingsHelper.CheckSpeedsettingWithTachAndTimeoutCalc(measStat.Measstatic.Speedsetting, SelectedKeySource.Value, SubSpeed, OverSpeed, RotationsPerCycleInstationary, (int)eccentricityAcquisitionSetting.BlockLen, measStat.Acqstatic.Decimationratedc);
                }
                else
                {
                    // custom setttings per channel from GUI
                    SubSpeed = measStat.Measstatic.Speedsetting.Speedstarttriggermode[0].Speedvalue;
                    OverSpeed = measStat.Measstatic.Speedsetting.Speedstarttriggermode[1].Speedvalue;
                    RotationsPerCycleInstationary = (Int16)measStat.Measstatic.Speedsetting.Speedstarttriggermode[0].Triggersourcevalue;
                    WendyProfileModule.Common.SpeedsettingsHelper.CheckSpeedsettingWithTachAndTimeoutCalc(measStat.Measstatic.Speedsetting, SelectedKeySource.Value, SubSpeed, OverSpeed, RotationsPerCycleInstationary, (int)eccentricityAcquisitionSetting.BlockLen, measStat.Acqstatic.Decimationratedc);
                }
            }
            AdditionalMeasurementOkSource = null;
            // The logic block is only checked when ProfileHelper reports the profile as active.
            // AdditionalMeasurementOkSource stays null otherwise.
            if (!ProfileHelper.checkInactive())
            {
                // The block is found by the tag that WriteToContainer assigned. Indexing [0]
                // expects at least one match.
                LogicBlock lb = ProfileHelper.GetAllocBlocks<LogicBlock>(configContainer, (byte)(BlockAddress.COMPONENT_LOGIC), x => x.Tag == tag)[0];

                BlockAddress holdDamageSource = new BlockAddress(3, (byte)ChannelNumber, 130);
                WendyProfileModule.Common.LogicBlockHelper.CheckOr(lb, WendyProfileModule.Common.LogicBlockHelper.InversionEnum.None, holdDamageSource);

                if (IsSelectedKeyTacho)
                {
                    AdditionalMeasurementOkSource = lb.Address.GetValueAddr((short)1);
                }
            }
            //Read Datalogger settings
            WendyProfileModule.Common.DataLogReqHelper.CheckDataLogReq(configContainer.GetBlock<DataLogReq>(_ba_DataLogReq), new BlockAddress(3, (byte)ChannelNumber, 3));

            // Read meausurment Setting
            _analysisViewModel.ReadFromContainer(configContainer, null);
            // The loaded state becomes the change-detection baseline, so HasChanges reports only
            // edits made after reading.
            _changeDetector.SetOriginals();
        }

        protected virtual void ReadAdditionalSpecialProperties(BasisInfo basisInfo)
        {
        }

        #endregion Configuration IO

        #region Evaluation

        /// <summary>
        /// The selected evaluation of the measurement
        /// </summary>
        [Important(true), DisplayName("lblEvaluation"), Description("ttEvaluation")]
        [Group("Measurement")]
        [Order(10)]
        [Selection("AvailableEvaluations", "DisplayName")]
        public WendyBaseInterface.WendyProfile.Evaluation SelectedEvaluation
        {
            get
            {
                return _selectedEvaluation;
            }
            set
            {
                // The comparison is taken before the field is overwritten. Reference inequality
                // decides whether the linearization and the suppression modes are recomputed.
                var changed = _selectedEvaluation != value; // _selectedEvaluation == null <=> no available evaluation yet

                _selectedEvaluation = value;
                base.RaisePropertyChanged("SelectedEvaluation");
                // Both calls rebuild ScalarSources from the new evaluation. UpdateScalarSource
                // also moves the simulation selection to the new source.
                UpdateScalarSource();
                UpdateMeasurementValueID();

                if (changed)
                {
                    UpdateLinearization();
                    UpdateAvailableOutOfSpeedRangeSuppressionModes();                   
                }

                // in peak-to-peak mode, minimum and maximum can be measured
                if (SelectedEvaluation == _eccentricityPeakPeak)
                {                    
                    // Both branches force the upper cut-off to 80. Changing the evaluation
                    // therefore always overwrites a custom upper cut-off.
                    UpperCutoffFrequency = 80;
                    // Peak-to-peak always starts at 0, so an end below 50 would leave a very
                    // narrow range. The end is raised to 200 in that case. Minimum and maximum
                    // keep the end unchanged.
                    if (MeasuringEnd < 50)
                    {
                        MeasuringEnd = 200;
                    }
                }
                else //if the measure method is minimum or maximum, the shift value is just a fake
                {
                    UpperCutoffFrequency = 80;
                }
            }
        }

        /// <summary>
        /// Only implemented in axial
        /// nothing needs to be done here
        /// </summary>        
        protected virtual void UpdateAvailableOutOfSpeedRangeSuppressionModes()
        {
        }

        public string MeasuringRangeUnit
        {
            get
            {
                if (SelectedEvaluation == null) return "";
                return SelectedEvaluation.Unit_id;
            }
        }

        /// <summary>
        /// Specifies the lower end of the displayable measurement range
        /// </summary>
        [DisplayName("lblMeasuringBegin"), Description("ttMeasuringBegin")]
        [Group("Measurement")]
        [Order(12)]
        [Unit("!MeasuringRangeUnit", "false")]
        [Active("!IsMinMaxActive")]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        public Double MeasuringBegin
        {
            get
            {
                // Peak-to-peak always reports 0 here, whatever is stored in _measuringBegin. The
                // stored begin returns when minimum or maximum is selected again.
                if (SelectedEvaluation == _eccentricityPeakPeak)
                    return 0; //PeakToPeak is only above zero

                return _measuringBegin;
            }
            set
            {
                _measuringBegin = value ;
                RaisePropertyChanged("MeasuringBegin");
                UpdateMeasuringRange(_measuringBegin, _measuringEnd, _measuringShift);
            }
        }

        /// <summary>
        /// Specifies the upper end of the displayable measurement range
        /// </summary>
        [DisplayName("lblMeasuringEnd"), Description("ttMeasuringEnd")]
        [Group("Measurement")]
        [Order(14)]
        [Unit("!MeasuringRangeUnit", "false")]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        public Double MeasuringEnd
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

        public void UpdateMeasuringRange(Double rangeMin, Double rangeMax, Double shift)
        {
            // Update NumericScalarSource "Peak2Peak"
            _scalarValuePP.RangeMin = 0;
            // Peak-to-peak always starts at 0, while minimum and maximum share the configured
            // begin and end.
            _scalarValueMin.RangeMin = rangeMin;
            _scalarValueMax.RangeMin = rangeMin;

            _scalarValuePP.RangeMax = rangeMax;
            _scalarValueMin.RangeMax = rangeMax;
            _scalarValueMax.RangeMax = rangeMax;
        }

        /// <summary>
        /// Specifies the eccentricity-setoff's shift
        /// </summary>
        public Double MeasuringShift
        {
            get
            {
                return _measuringShift;
            }
            set
            {
                _measuringShift = value;
                RaisePropertyChanged("MeasuringShift");
                RaisePropertyChanged("MeasuringShiftµm");
                UpdateMeasuringRange(_measuringBegin, _measuringEnd, _measuringShift);            
            }
        }

        /// <summary>
        /// Specifies the eccentricity-setoff's shift with display unit in µm
        /// </summary>
        [DisplayName("lblMeasuringShift"), Description("ttMeasuringShift")]
        [Group("Measurement")]
        [Order(16)]
        [Unit("!MeasuringRangeUnit", "false")]
        [Active("!IsMinMaxActive")]
        [ActionHook("GetCurrDisplacement","M", "")]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        public Double MeasuringShiftµm
        {
            get
            {
                return MeasuringShift * 1000;
            }
            set
            {
                // The GUI enters micrometres and the stored shift is in millimetres, so 50 µm
                // becomes 0.05.
                MeasuringShift = value/1000;
                RaisePropertyChanged("MeasuringShiftµm");
            }
        }

        /// <summary>
        /// The current displacement of the sensor in SI, not used for configuration after measuremnt start
        /// </summary>
        public float CurrentShift {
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
        /// Indicator if a measuring shift should be allowed or not
        /// </summary>
        public bool IsMinMaxActive
        {
            get
            {
                return (SelectedEvaluation == _eccentricityMin || SelectedEvaluation == _eccentricityMax);
            }
        }

        /// <summary>
        /// Indicator if the peak-to-peak evaluation is selected
        /// </summary>
        public bool IsPeakPeakActive
        {
            get
            {
                return (SelectedEvaluation == _eccentricityPeakPeak);
            }
        }

        public bool IsMinimumActive {
            get {
                return (SelectedEvaluation == _eccentricityMin);
            }
        }

        /// <summary>
        /// Using for clamp the value of Measurement Rang (minMax value)
        /// </summary>
        public double MRangeMin {
            get {
                if (SelectedEvaluation == _eccentricityPeakPeak)
                {
                    if (_linViewModel != null)
                        return Convert.ToDouble(25 * _linViewModel.MaxPositionValue/1);
                    else
                        return 50;
                }

                return MinMeasureRange;
            }
        }

        /// <summary>
        /// Upper limit used to clamp the values of the measurement range
        /// </summary>
        public double MRangeMax {
            get {
                if (SelectedEvaluation == _eccentricityPeakPeak)
                {
                    if (_linViewModel != null)
                        return Convert.ToDouble(500 * _linViewModel.MaxPositionValue/1);
                    else
                        return 4000;
                }

                return MaxMeasureRange;
            }
        }

        #endregion Evaluation

        #region Key

        public IEnumerable<WendyBaseInterface.WendyProfile.KeySource> KeySources
        {
            get
            {
                return _keySources;
            }
        }

        /// <summary>
        /// Specifies the key source for this measurement. Only relevant if, keys are equipped at the external inputs.
        /// </summary>
        [DisplayName("lblTacho"), Description("ttTacho")]
        [Group("Measurement")]
        [Order(20)]
        [Selection("KeySources", "DisplayName")]
        public WendyBaseInterface.WendyProfile.KeySource SelectedKeySource
        {
            get
            {
                return _selectedKeySource;
            }
            set
            {
                this._selectedKeySource = value;
                RaisePropertyChanged("SelectedKeySource");

                // A null key source, a null value or index 0 all mean no speed input.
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

        #endregion Key

        #region Acquisition Settings

        /// <summary>
        /// Specifies if the key source is used to measure absolut speed (currently unused)
        /// </summary>
        public bool UseSpeed {
            get {
                return _useSpeed;
            }
            protected set {
                _useSpeed = value;
                RaisePropertyChanged("UseSpeed");
            }
        }

        /// <summary>
        /// Specifies the nominal speed (used for start speed calculations)
        /// </summary>
        [DisplayName("lblNominalSpeed"), Description("ttNominalSpeed")]
        [Group("Measurement")]
        [Order(30)]
        [Unit("unit_rotations_per_minute", "false")]
        [Visible(false)]
        [RangeValidator(Min = "1", Max = "65000")]
        [DecimalPlaces("0")]
        public double NominalSpeed {
            get {
                return _nominalSpeed;
            }
            set {
                _nominalSpeed = value;
                RaisePropertyChanged("NominalSpeed");
            }
        }

        /// <summary>
        /// returns the string version of the flag that user have changed the measurements speed
        /// </summary>
        /// <returns>true or false as string for dav</returns>
        public String asMeasurement()
        {
            if (!GetCustomSettings("^Measurement$"))
            {
                return "false";
            }
            else
            {
                return "true";
            }
        }

       /// <summary>
        /// Specifies the speed at which, the measurement begins (if using tach/key source).
        /// </summary>
        [DisplayName("lblStartSpeed"), Description("ttStartSpeed")]
        [Group("Measurement_O")]
        [Order(50)]
        [Active("!asMeasurement")]
        [Unit("unit_rotations_per_minute", "false")]
        [Visible("!UseSpeed")]
        [RangeValidator(Min = "1", Max = "!StartSpeedRangeMax")]
        [DecimalPlaces("0")]
        public double SubSpeed {
            get {
                return _subspeed;
            }
            set {
                _subspeed = value;
                RaisePropertyChanged("SubSpeed");
            }
        }
        public double StartSpeedRangeMax
        {
            get {
                // This is the upper bound for the start speed, which stays one below the end speed
                // within 1..65534. An end speed of 3500 gives 3499, an end speed of 1 or less
                // gives 1, and anything above 65534 gives 65534.
                return  (OverSpeed <= 1) ? 1 : (OverSpeed <= 65534) ? (OverSpeed - 1) : 65534;
            }
        }

        /// <summary>
        /// Specifies the speed at which, the measurement ends (if using tach/key source).
        /// </summary>
    
        [DisplayName("lblEndSpeed"), Description("ttEndSpeed")]
        [Group("Measurement_O")]
        [Order(60)]
        [Active("!asMeasurement")]
        [Unit("unit_rotations_per_minute", "false")]
        [Visible("!UseSpeed")]
        [RangeValidator(Min = "!EndSpeedRangeMin", Max = "65535")]
        [DecimalPlaces("0")]
        public double OverSpeed {
            get {
                return _overSpeed;
            }
            set {
                _overSpeed = value;
                RaisePropertyChanged("OverSpeed");
            }
        }
        public double EndSpeedRangeMin
        {
            get
            {
                // This is the lower bound for the end speed, which stays one above the start speed
                // within 2..65535. A start speed of 250 gives 251, 1 or less gives 2, and 65534 or
                // more gives 65535.
                return (SubSpeed >= 65534) ? 65535 : (SubSpeed <= 1) ? 2 : (SubSpeed + 1);
            }
        }

        /// <summary>
        /// This parameter is used for the grid extraction of the evaluated source for status and display, if neccessary.
        /// </summary>
        [DisplayName("lblSpeedTolerance"), Description("ttSpeedTolerance")]
        [Group("Measurement_O")]
        [Order(70)]
        [Active("!asMeasurement")]
        [Unit("unit_rotations_per_minute", "false")]
        [Visible("false")]
        [RangeValidator(Min = "0", Max = "65000")]
        [DecimalPlaces("0")]
        public double SpeedTolerance {
            get {
                return speedTolerance;
            }
            set {
                speedTolerance = value;
                RaisePropertyChanged("SpeedTolerance");
            }
        }
      
        /// <summary>
        /// Defines the fixed rotational speed cycle count for working condition 1
        /// </summary>
        [DisplayName("lblRotationsPerCycleStationary"), Description("ttRotationsPerCycleStationary")]
        [Group("Measurement_O")]
        [Order(80)]
        [Active("!asMeasurement")]
        [Visible("false")]
        [RangeValidator(Min = "1", Max = "128")]
        public Int16 RotationsPerCycleStationary {
            get {
                return rotationsPerCycleStationary;
            }
            set {
                rotationsPerCycleStationary = value;
                RaisePropertyChanged("RotationsPerCycleStationary");
            }
        }
      
        /// <summary>
        /// Defines the fixed rotational speed cycle count for working condition 4
        /// </summary>
        [DisplayName("lblRotationsPerCycleInstationar"), Description("ttRotationsPerCycleInstationar")]
        [Group("Measurement_O")]
        [Order(90)]
        [Active("!asMeasurement")]
        [Visible("false")]
        [RangeValidator(Min = "1", Max = "128")]
        public Int16 RotationsPerCycleInstationary {
            get {
                return rotationsPerCycleInstationary;
            }
            set {
                rotationsPerCycleInstationary = value;
                RaisePropertyChanged("RotationsPerCycleInstationary");
            }
        }

        /// <summary>
        /// Upper Cut-off frequency of the averaging low pass filter.
        /// </summary>    
        [DisplayName("lblUpperCutoffFrequency"), Description("ttUpperCutoffFrequency")]
        [Group("Measurement_O")]
        [Order(100)]
        [Unit("unit_hertz", "false")]
        [Active("!asMeasurement")]
        [RangeValidator(Min = "0", Max = "250")]
        public double UpperCutoffFrequency {
            get {
                return _upperCutoffFrequency;
            }
            set {
                _upperCutoffFrequency = value;
                RaisePropertyChanged("UpperCutoffFrequency");
                // The upper cut-off also becomes the upper band limit of the analysis view model.
                _analysisViewModel.BandRangeRangeMax = value;
            }
        }

            /// <summary>
        /// Lower Cut-off frequency of the averaging low pass filter.
        /// </summary>
        [DisplayName("lblLowerCutoffFrequency"), Description("ttLowerCutoffFrequency")]
        [Group("Measurement_O")]
        [Order(110)]
        [Unit("unit_hertz", "false")]
        [Active("!asMeasurement")]
        [RangeValidator(Min = "0", Max = "250")]
        public double LowerCutoffFrequency {
            get {
                return _lowerCutoffFrequency;
            }
            set {
                _lowerCutoffFrequency = value;
                RaisePropertyChanged("LowerCutoffFrequency");
                // The lower cut-off also becomes the lower band limit of the analysis view model.
                _analysisViewModel.BandRangeRangeMin = value;
            }
        }

        public bool IsSelectedKeyTacho
        {
            get
            {
               // The key counts as a tach only when its address equals one of the two tach
               // addresses. The time source never does.
               return ((SelectedKeySource.Value == _ba_Tach1) || (SelectedKeySource.Value == _ba_Tach2)) ? true : false;
            }
        }

        #endregion Acquisition Settings

        #region Validation

        /// <summary>
        /// Checks the validity of speed setting.
        /// </summary>
        /// <returns></returns>
        [CrossCheckMethod]
        public CheckResult CheckCutoffFrequencies()
        {
            CheckResult result = null;

            // The order of the cut-offs is only checked when custom settings are on, because
            // otherwise the fixed defaults are used.
            if (GetCustomSettings("^Measurement$") )
            {
                // Equal cut-offs pass. Only an upper value below the lower one fails.
                if (this.UpperCutoffFrequency < this.LowerCutoffFrequency)
                {
                    string resourceDll = Resources.ResourceKeys.Dll.Name;
                    // Get DisplayName of Upper and Lower Cut-off Frequency
                    var upperDisplayName = PropertyHelper.GetDisplayName<double>(() => this.UpperCutoffFrequency, resourceDll);
                    var lowerDispalyName = PropertyHelper.GetDisplayName<double>(() => this.LowerCutoffFrequency, resourceDll);
                    // Write message
                    result = new CheckResult();
                    result.Message = String.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThanOrEqualTo", resourceDll), upperDisplayName, lowerDispalyName);
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.UpperCutoffFrequency));
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.LowerCutoffFrequency));
                }
            }
            return result;
        }

        /// <summary>
        /// Checks if the key settings of a measurement is correct. The measurement's key source can not be
        /// equipped with tacho key at the external inputs.
        /// </summary>
        /// <returns></returns>
        [CrossCheckMethod]
        public CheckResult CheckKeySetting()
        {
            CheckResult result = null;
            var useDin1 = true;
            var useDin2 = true;
            // Without a dual profile both digital inputs are assumed usable, so the check cannot
            // fail.
            var dualProfile = this.Profile as DixonMonitorDualProfile;
            if (dualProfile != null)
            {
                useDin1 = dualProfile.DigitalIn.Key1Fct.UseDin1;
                useDin2 = dualProfile.DigitalIn.Key2Fct.UseDin2;
            }
            // A key source points to at most one tach, so at most one of these two checks can set
            // the result.
            if (this.SelectedKeySource.Value == _ba_Tach1 && !useDin1)
            {
                result = new CheckResult();
                result.Message = String.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey1Selected", Resources.ResourceKeys.Dll.Name));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.SelectedKeySource));
            }
            if (this.SelectedKeySource.Value == _ba_Tach2 && !useDin2)
            {
                result = new CheckResult();
                result.Message = String.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey2Selected", Resources.ResourceKeys.Dll.Name));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.SelectedKeySource));
            }
            return result;
        }

        #endregion Validation

        #region AvailableMeasurements

        /// <summary>
        /// Initializes the measurement sources of the status manager
        /// </summary>
        protected virtual void InitMeasurementSources()
        {
            // Not-ok sources sit 16 above the matching ok sources. For example, channel 1 uses 1
            // and 17 immediately, and 4 and 20 delayed.
            _measurementOkSource = new BlockAddress(4, 1, (short)ChannelNumber);
            _measurementNotOkSource = new BlockAddress(4, 1, (short)(ChannelNumber + 16));
            _measurementDelayedOkSource = new BlockAddress(4, 1, GetStatusManagerIndexDelayed(ChannelNumber));
            _measurementDelayedNotOkSource = new BlockAddress(4, 1, (short)(GetStatusManagerIndexDelayed(ChannelNumber) + 16));
            UpdateMeasurementNotOkBlockDataSource();
        }

        /// <summary>
        /// Updates the block data source for the channel not ok state
        /// </summary>
        protected void UpdateMeasurementNotOkBlockDataSource()
        {
            uint mask = GetExtendedChannelNOkDelayedMask((byte)_channelNumber);
            _measurementNotOkBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, mask);
        }

        /// <summary>
        /// Returns the channel not ok mask, subclasses may extend it
        /// </summary>
        protected virtual uint GetExtendedChannelNOkDelayedMask(byte channelNo)
        {
            return GetChannelNOkDelayedMask(channelNo);
        }

        /// <summary>
        /// Block data source for the channel not ok state
        /// </summary>
        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            get { return _measurementNotOkBlockDataSource; }
        }

        /// <summary>
        /// Measurement Source if channel is ok without delay
        /// </summary>
        public BlockAddress MeasurementOkSource { get { return _measurementOkSource; } }

        /// <summary>
        /// Measurement Source if channel is not ok without delay
        /// </summary>
        public BlockAddress MeasurementNotOkSource { get { return _measurementNotOkSource; } }

        /// <summary>
        /// Measurement Source if channel is ok with delay
        /// </summary>
        public BlockAddress MeasurementDelayedOkSource { get { return _measurementDelayedOkSource; } }

        /// <summary>
        /// Measurement Source if channel is delayed not ok
        /// </summary>
        public BlockAddress MeasurementDelayedNotOkSource { get { return _measurementDelayedNotOkSource; } }

        /// <summary>
        /// Additional measurement ok source, set if a tacho key is selected
        /// </summary>
        public BlockAddress AdditionalMeasurementOkSource { get 
        { 
            return _additionalMeasurementOkSource; 
        } 
        private set {
            _additionalMeasurementOkSource = value;
        }
        }

        /// <summary>
        /// Measurement Source if channel is ok without delay without error counter mask
        /// </summary>
        protected BlockAddress _measurementOkSource;

        /// <summary>
        /// Measurement Source if channel is ok without delay without error counter but with notoperational mask
        /// </summary>
        protected BlockAddress _measurementNotOkSource;

        /// <summary>
        /// Measurement Source if channel is not ok with delay without error counter mask
        /// </summary>
        protected BlockAddress _measurementDelayedOkSource;

        /// <summary>
        /// Measurement Source if channel is not ok with delay without error counter but with notoperational mask
        /// </summary>
        protected BlockAddress _measurementDelayedNotOkSource;

        private BlockAddress _additionalMeasurementOkSource;
        private BlockDataSource _measurementNotOkBlockDataSource;
        #endregion

        #region IDlgItemMeasurementSource
        /// <summary>
        /// Returns the wrapped display name of the channel e.g. 1 | A. This has to be used for channel displaying.
        /// </summary>
        public string DisplayName {
            get {
                return _displayName;
            }
            protected set {
                _displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }
        private string _displayName;
        #endregion IDlgItemMeasurementSource

        #region IMeasurement

        /// <summary>
        /// If the channel is a channel of a measurement then this is a non localized that
        /// identify a measurement. This can be used to get measurement settings from
        /// database, e.g. units. This value is set in the controller because
        /// only the controller knows which measurements exists.
        /// </summary>
        public string MeasurementDisplayName {
            get {
                return _measurementDisplayName;
            }
            set {
                _measurementDisplayName = value;
                RaisePropertyChanged("MeasurementDisplayName");
            }
        }
        private string _measurementDisplayName;

        /// <summary>
        /// Unique key for this measurement
        /// </summary>
        public string MeasurementKey
        {
            get
            {
                return _measurementKey;
            }
        }

        /// <summary>
        /// Returns the channel which is measured. This can be a normal channel (Channel1, Channel2...) or an
        /// aggregated channel (MeasureChannel1, MeasureChannel2...)
        /// </summary>
        public ChannelEnum MeasureChannel {
            get {
                return _measureChannel;
            }
        }
        private ChannelEnum _measureChannel;
        #endregion IMeasurement

        #region Scalar and Signal Sources

        /// <summary>
        /// Initializaion the numeric scalars
        /// </summary>
        private void InitScalarSources()
        {
            SimChannelType channelTypeResults;

            channelTypeResults = SimulationModeManager.channelToChannelType(ChannelNumber);

            SimulationModeItem simModeItem_VPP = simManager.createNewItem(channelTypeResults, "lblPeakPeak", USED_UNIT,
                                                                     new BlockAddress(3, (byte) ChannelNumber, 2));

            _scalarValuePP = new NumericScalarSource("ValuePP", Resources.ResourceKeys.Dll.Name, "lblPeakPeak");
            _scalarValuePP.ValueSource = GetSimulationModeValueSource(simModeItem_VPP);
            _scalarValuePP.UnitId = USED_UNIT;
            _scalarValuePP.RangeMin = 0;
            _scalarValuePP.RangeMax = 200;
            _scalarValuePP.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive;
            _scalarValuePP.Source = (BlockAddress)simModeItem_VPP.getBlock();

            SimulationModeItem simModeItem_VMin = simManager.createNewItem(channelTypeResults, "lblMinimum", USED_UNIT,
                                                                    new BlockAddress(3, (byte) ChannelNumber, 13));

            //Feeder relevant: no mapping there because of the now already valueDC is connected at block3 exitplug
            _scalarValueMin = new NumericScalarSource("Minimum", Resources.ResourceKeys.Dll.Name, "lblMinimum");
            _scalarValueMin.ValueSource = GetSimulationModeValueSource(simModeItem_VMin);
            _scalarValueMin.UnitId = USED_UNIT;
            _scalarValueMin.RangeMin = DefRangeMinMaxBegin;
            _scalarValueMin.RangeMax = DefRangeMinMaxEnd;
            _scalarValueMin.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative;
            _scalarValueMin.Source = (BlockAddress)simModeItem_VMin.getBlock();

            SimulationModeItem simModeItem_VMax = simManager.createNewItem(channelTypeResults, "lblMaximum", USED_UNIT,
                                                                        new BlockAddress(3, (byte) ChannelNumber, 14));

            //Feeder relevant: no mapping there because of the now already valueDC is connected at block3 exitplug
            _scalarValueMax = new NumericScalarSource("Maximum", Resources.ResourceKeys.Dll.Name, "lblMaximum");
            _scalarValueMax.ValueSource = GetSimulationModeValueSource(simModeItem_VMax);
            _scalarValueMax.UnitId = USED_UNIT;
            _scalarValueMax.RangeMin = DefRangeMinMaxBegin; 
            _scalarValueMax.RangeMax = DefRangeMinMaxEnd;    
            _scalarValueMax.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive;
            _scalarValueMax.Source = (BlockAddress)simModeItem_VMax.getBlock();

            UpdateMeasurementValueID();
        }

        public virtual BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
        {
            return StatusHelper.GetSimulationModeValueSource(simItem);
        }
        
        protected void UpdateScalarSource()
        {
            // Set NumericScalarSource for Status and Trend, for this measurement by the selected evaluation
            if (SelectedEvaluation == _eccentricityPeakPeak)
            {
                this.ScalarSources = new List<AbstractScalarSource>() { this._scalarValuePP };
            }
            else if (SelectedEvaluation == _eccentricityMin)
            {
                this.ScalarSources = new List<AbstractScalarSource>() { this._scalarValueMin };
            }
            else if (SelectedEvaluation == _eccentricityMax)
            {
                this.ScalarSources = new List<AbstractScalarSource>() { this._scalarValueMax };
            }

            SimChannelType channelType;
            channelType = SimulationModeManager.channelToChannelType(ChannelNumber);
            // The channel's previous selection is cleared first, so that only the source of the
            // current evaluation stays selected.
            simManager.deSelectSelectedSourcesOfChannel(channelType);

            AbstractScalarSource scalarSource = this.ScalarSources.FirstOrDefault();
            // There is no source when no evaluation matched. In that case the selection stays
            // empty.
            if (scalarSource != null)
            {
                simManager.SetSelectedSources(new List<AbstractScalarSource>() {scalarSource});
            }
          
        }

        /// <summary>
        /// Updates the scalar sources depending on the selected evaluation
        /// </summary>
        private void UpdateMeasurementValueID()
        {
            if (SelectedEvaluation == _eccentricityPeakPeak)
            {
                this.ScalarSources = new List<AbstractScalarSource>() {this._scalarValuePP};
            }
            else if (SelectedEvaluation == _eccentricityMin)
            {
                this.ScalarSources = new List<AbstractScalarSource>() {this._scalarValueMin};
            }
            else if (SelectedEvaluation == _eccentricityMax)
            {
                this.ScalarSources = new List<AbstractScalarSource>() {this._scalarValueMax};
            }
            else
            {
                // An unknown or null evaluation falls back to the peak-to-peak source, so
                // ScalarSources is never empty after this call.
                this.ScalarSources = new List<AbstractScalarSource>() {this._scalarValuePP};
            }

            // The linearization and the scalar ranges both depend on the evaluation, so they are
            // refreshed with it.
            UpdateLinearization();
            SetMeasuringRangeAndUnit();
        }

        private void UpdateLinearization()
        {
            // Without a linearization (parameterless constructor) there is nothing to adjust.
            if (_linViewModel == null)
            {
                return;
            }
            Double slope = _feeder.Volt2SIFactor;
            Double validDCRangeMin = _feeder.ValidDCRangeMin;
            Double validDCRangeMax = _feeder.ValidDCRangeMax;
            // The span of valid sensor voltages is converted to SI units by the feeder factor. For
            // example, a range of 2 V to 18 V with a factor of 0.25 gives 4.
            Double range = (validDCRangeMax - validDCRangeMin) * slope;

            LinearizationPoint firstLP = _linViewModel.Points.First();
            LinearizationPoint lastLP = _linViewModel.Points.Last();

            Single rangeF = (Single)range;

            firstLP.Voltage = (Single)validDCRangeMin;
            lastLP.Voltage = (Single)validDCRangeMax;

            // Peak-to-peak maps the span from 0 to the full range, while minimum and maximum
            // centre it on zero. With a span of 4, peak-to-peak gives 4 and 0, and the others give
            // 2 and -2.
            if (SelectedEvaluation == _eccentricityPeakPeak)
            {
                firstLP.PositionInMm = rangeF;
                lastLP.PositionInMm = (Single)0;
            }
            else
            {
                firstLP.PositionInMm = rangeF/2;
                lastLP.PositionInMm = -rangeF/2;
            }
            // The clamping limits depend on the linearization points just changed, so bound fields
            // must re-read them.
            RaisePropertyChanged("MRangeMin");
            RaisePropertyChanged("MRangeMax");
        }

        private void SetMeasuringRangeAndUnit()
        {
            _scalarValuePP.RangeMin = 0;      
            _scalarValuePP.RangeMax = MeasuringEnd *1;
            _scalarValuePP.UnitId = USED_UNIT;
            _scalarValuePP.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive;
            _scalarValuePP.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Dual;
            _scalarValuePP.DecimalPlaces = 1;
           
            _scalarValueMin.RangeMin = MeasuringBegin;
            _scalarValueMin.RangeMax = MeasuringEnd;
            _scalarValueMin.UnitId = USED_UNIT;
            _scalarValueMin.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative;
            _scalarValueMin.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Single;
            _scalarValueMin.DecimalPlaces = 1;

            _scalarValueMax.RangeMin = MeasuringBegin;
            _scalarValueMax.RangeMax = MeasuringEnd;
            _scalarValueMax.UnitId = USED_UNIT;
            _scalarValueMax.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive;
            _scalarValueMax.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Single;
            _scalarValueMax.DecimalPlaces = 1;
        }

        public double MinMeasureRange
        {
            get
            {
                double ret = -10; //Default value: must be changed by any linearization, which has been supported by GUI
                if (_linViewModel != null)
                {
                    if (SelectedEvaluation == _eccentricityPeakPeak)
                    {
                        // Peak-to-peak uses 0 as its lower limit, since the value is never
                        // negative.
                        ret = 0; // Peak-To-Peak is alwaus positive
                    }
                    else
                    {
                        // Minimum and maximum use a range symmetric about zero. For example, a
                        // maximum of 4000 gives -4000.
                        ret = -MaxMeasureRange;
                    }
                }
                return ret;
            }
        }

        private double MaxMeasureRange
        {
            get
            {
                double ret = 1000; //Default value: must be changed by any linearization, which has been supported by GUI
                // At least two linearization points are needed. Otherwise the fallback of 1000 is
                // used.
                if (_linViewModel != null && _linViewModel.Points.Count >= 2)
                {
                    if (SelectedEvaluation == _eccentricityPeakPeak)
                    {
                        // Peak-to-peak gets half of the full-scale position in micrometres, while
                        // minimum and maximum get all of it. A MaxPositionValue of 4 gives 2000
                        // for peak-to-peak and 4000 for the others.
                        ret = Convert.ToDouble(1000 * _linViewModel.MaxPositionValue / 2);
                    }
                    else
                    {
                        ret = Convert.ToDouble( 1000 * _linViewModel.MaxPositionValue / 1);
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Collection of all IScalarSource interfaces of this measurement view model, that will be shown in ProfileOverview (TREND).
        /// </summary>
        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get { return _scalarSources; }
            set
            {
                _scalarSources = value;
                base.RaisePropertyChanged("ScalarSources");
            }
        }

        #endregion

        #region Meta Data

        /// <summary>
        /// Called if the SensorInput RangesAndCoChanged changed.
        /// Updates whether the gap voltage is active.
        /// </summary>
        private void UpdateGapVoltageActive() {
            // Gap voltage is only shown for sensor types derived from AbstractEddyCurrentSensor.
            GapVoltageActive = typeof(AbstractEddyCurrentSensor).IsAssignableFrom(_feeder.SelectedSensorType);
        }

        /// <summary>
        /// Indicates that the gap voltage has is calculated and should be displayed in GUI
        /// </summary>
        public bool GapVoltageActive {
            get {
                return _gapVoltageActive;
            }
            set {
                _gapVoltageActive = value;
                RaisePropertyChanged("GapVoltageActive");
            }
        }
        private bool _gapVoltageActive;

        /// <summary>
        /// Source the gap voltage is stored
        /// </summary>
        public BlockAddress GapVoltageSource
        {
            get
            {
                if (_gapVoltageSource == null)
                {
                    // Created on first use and cached, so the channel number at that time is kept.
                    _gapVoltageSource = new BlockAddress(3, (byte)_channelNumber, 112);
                }
                return _gapVoltageSource;
            }
        }
        /// <summary>
        /// BlockaddresSource of measurement block for the gapVoltage
        /// </summary>
        private BlockAddress _gapVoltageSource;

        public BlockDataSource GapVoltageBlockDataSource
        {
            get
            {
                if (_gapVoltageBlockDataSource == null)
                {
                    // Created on first use and cached, so the channel number at that time is kept.
                    _gapVoltageBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(new BlockAddress(49, (byte)_channelNumber, 0), s => s._VoltageDC);
                }
                return _gapVoltageBlockDataSource;
            }
        }
        private BsonParser.BlockDataSource _gapVoltageBlockDataSource = null;

        /// <summary>
        /// Path where the meta data should be placed in container (GUI)
        /// </summary>
        public string MetaDataGuiPathAnalysisGap
        {
            get
            {
                switch (this.ChannelNumber)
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

        /// <summary>
        /// Path where the meta data should be placed in container (Data)
        /// </summary>
        public string MetaDataDataPathAnalysisGap
        {
            get
            {
                switch (this.ChannelNumber)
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

        /// <summary>
        /// The channel the measurement is metered at. This can be an aggregated channel or a hardware channel.
        /// </summary>
        public ChannelEnum MeasureChannelAnalysisGap
        {
            get
            {
                switch (this.ChannelNumber)
                {
                    case 1:
                        return ChannelEnum.Channel1;
                    case 2:
                        return ChannelEnum.Channel2;
                    default:
                        // Only channels 1 and 2 are mapped, and anything else falls back to
                        // Channel1.
                        return ChannelEnum.Channel1;
                }
            }
        }
        #endregion Meta Data

        #region Evaluations 

        /// <summary>
        /// Available evaluations of this measurement
        /// </summary>
        public IEnumerable<WendyBaseInterface.WendyProfile.Evaluation> AvailableEvaluations{
            get{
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
            // A null selection is not in the list, so it also fails this check.
            if (!AvailableEvaluations.Contains(SelectedEvaluation))
            {
                return new CheckResult()
                {
                    Message             = PropertyHelper.GetLocalizedString("lblSelectEvaluation", Resources.ResourceKeys.Dll.Name),
                    PropertyInfos       = { PropertyHelper.GetProperty(() => SelectedEvaluation) }
                };
            }
            return null;
        }

        protected virtual void InitEvaluations()
        {
            // The ids 1, 2 and 3 are written to the basis info and matched again on read. Changing
            // them breaks existing configurations.
            _eccentricityPeakPeak = new WendyBaseInterface.WendyProfile.Evaluation(Resources.ResourceKeys.Dll.Name, "lblPeakPeak", "unit_micrometer", 1);
            _eccentricityMin = new WendyBaseInterface.WendyProfile.Evaluation(Resources.ResourceKeys.Dll.Name, "lblMinimum", "unit_micrometer", 2);
            _eccentricityMax = new WendyBaseInterface.WendyProfile.Evaluation(Resources.ResourceKeys.Dll.Name, "lblMaximum", "unit_micrometer", 3);
        }

        protected AbstractDistStatAcquisitionSetting GetAcquisitionSetting(WendyBaseInterface.WendyProfile.Evaluation evaluation)
        {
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
            // Returns null for any other evaluation. Callers use the result directly.
            return null;
        }

        protected virtual void UpdateAvailableEvaluations()
        {
            this.AvailableEvaluations = new List<WendyBaseInterface.WendyProfile.Evaluation>() { _eccentricityPeakPeak, _eccentricityMin, _eccentricityMax };

            // if Selection null, select default = first entry
            if (SelectedEvaluation == null )
            {
                // The first entry, peak-to-peak, becomes the default. An existing selection is
                // kept and only re-announced.
                SelectedEvaluation = AvailableEvaluations.FirstOrDefault();
            }
            else
            {
                RaisePropertyChanged("SelectedEvaluation");
            } 
        }

        private static readonly string USED_UNIT = "unit_micrometer";
        #endregion Evaluations

        #region Dependency

        /// <summary>
        /// Returns the profile this viewmodel belongs to. The top level viewmodel has to return the profile, 
        /// all the other viewmodels need the profile for validation.
        /// If this method has to be overwritten keep in mind to call the setter in this method.
        /// </summary>
        public AbstractConfigProfile Profile {
            get {
                return _profile;
            }
            set {
                _profile = value;
                var dixonMonitorDualProfile = value as DixonMonitorDualProfile;
                if (dixonMonitorDualProfile != null) {
                    // A change to either key function re-raises SelectedKeySource, so that
                    // CheckKeySetting runs again against the new digital-input use.
                    dixonMonitorDualProfile.DigitalIn.Key1Fct.PropertyChanged += (s, e) => RaisePropertyChanged("SelectedKeySource");
                    dixonMonitorDualProfile.DigitalIn.Key2Fct.PropertyChanged += (s, e) => RaisePropertyChanged("SelectedKeySource");
                }
            }
        }
        private AbstractConfigProfile _profile;
        #endregion

        #region Displacement Helper

        public string DisplacementPath(int channelNr, WendyBaseInterface.WendyProfile.Evaluation evaluation)
        {
            if (evaluation == _eccentricityPeakPeak)
                return "Helper.EccentricityPeakPeak." + channelNr;
            if (evaluation == _eccentricityMin)
                return "Helper.EccentricityMinimum." + channelNr;
            if (evaluation == _eccentricityMax)
                return "Helper.EccentricityMaximum." + channelNr;
            // Unknown or null evaluations fall back to the peak-to-peak path.
            return "Helper.EccentricityPeakPeak." + channelNr;
        }


        /// <summary>
        /// Reads the current displacement from the device and takes it as measuring shift
        /// </summary>
        private void GetCurrDisplacement()
        {
         
            double value = 0d;
            // The status path follows the selected evaluation. This command can only run for
            // minimum or maximum, so the matching helper path is read.
            var readSuccess = ReadCurrDisplacement(this.DisplacementPath(this.ChannelNumber, this.SelectedEvaluation), ref value);
            if (readSuccess)
            {
                // The value passes through a float here, so digits beyond float precision are
                // dropped before it becomes the shift.
                this.MeasuringShift = (float)value;
            }
        }

        private bool ReadCurrDisplacement(string displacementPath, ref double currentDisplacement)
        {
            
            try
            {
                WendyMonitorDevice wendyMonitorDevice = EditorDeviceContext as WendyMonitorDevice;

                if (wendyMonitorDevice != null)
                {
                    StatusNodeElement rootStatusNode = wendyMonitorDevice.StatusRoot as StatusNodeElement;
                    if (rootStatusNode != null)
                    {
                        NumericStatusValueElement currentDisplacementStatus = rootStatusNode[displacementPath] as NumericStatusValueElement;
                        if (currentDisplacementStatus != null)
                        {
                            // Error messages only show when the status element is missing or an
                            // exception is thrown. A missing device or status root returns false
                            // without a message.
                            Double displacement = Convert.ToDouble(currentDisplacementStatus.Value);
                            //Displacement is in µ: convert to mm => /1000
                            currentDisplacement =  displacement / 1000 + CurrentShift;
                            return true;
                        }
                        else
                        {
                            if (_msgProvider != null)
                            {
                                String message = PropertyHelper.GetLocalizedString("lblErrorReadingCurrentDisplacement", Resources.ResourceKeys.Dll.Name);
                                _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", message, ErrorLevelEnum.Error, 5);
                            }
                        }    
                    }
                }
            }
            catch
            {
                if (_msgProvider != null)
                {
                    String message = PropertyHelper.GetLocalizedString("lblErrorReadingCurrentDisplacement", Resources.ResourceKeys.Dll.Name);
                    _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", message, ErrorLevelEnum.Error, 5);
                }
            }
            
            return false;
        }
        #endregion Displacement Helper

        #region ProfilePageVm
        /// <summary>
        /// Channel not ok on display
        /// </summary>
        public DravaRia.AtgCommunication.BlockAddress ChannelNotOkSource
        {
            get { return MeasurementNotOkSource; }
        }

        /// <summary>
        /// Channel not ok delayed display
        /// </summary>
        public BlockAddress ChannelDelayedNotOkSource
        {
            get { return MeasurementDelayedNotOkSource; }
        }

        /// <summary>
        /// Channel everything is ok no delay
        /// </summary>
        public BlockAddress ChannelOkSource
        {
            get { return MeasurementOkSource; }
        }

        /// <summary>
        /// Channel everything is ok with delay
        /// </summary>
        public BlockAddress ChannelDelayedOkSource
        {
            get { return MeasurementDelayedOkSource; }
        }

        /// <summary>
        /// Global Card Warning
        /// </summary>
        public BlockAddress GlobalCardWarning
        {
            get { return DixonMonitorDualProfile.BA_TemperaturAlarm; }
        }
        #endregion ProfilePageVm
    }
}
