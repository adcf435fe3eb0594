using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Helper;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProfil;
using Prism.Mvvm;
using CommonProfileModule.Profile.AcquisitionSetting;
using CommonProfileModule.Profile.RunUpDown;
using CommonUIInterfaces.I18n;
using WendyProfilModule.Groups;
using WendyProfileModule;
using WendyProfileModule.Common;
using OrderAnalysisHelper = DixonProfileModule.Common.OrderAnalysisHelper;
using WendyProfileModule.Interfaces;
using log4net;
using CommonServiceLocator;
using CommonDAVFramework.Attributes;
using GenericUIModule.WidgetDescription;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using CommonDeviceInterface.Profile;
using BsonParser;
using CommonUIInterface.I18n;

namespace CommonProfileModule.Profile.Dual
{
    [I18N("CommonProfileModule")]
    public abstract class AbstractVibrationMeasurementViewModel : BindableBase, IResetCustomSetting, IScalarMeasurement, IOrderAnalysis, IBandAnalysis, IPeakVueAnalysis, IProfilePart, IChannelOk
    {               
        private static readonly log4net.ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected Ii18nManager _i18nManager = null;

        protected ISensorInput _feeder;
        protected string _measurementKey;
        protected int _channelNumber;
        private ChannelEnum _measureChannel;
        private IEnumerable<Evaluation> _availableEvaluations = new List<Evaluation>();

        private AbstractAnalysisViewModel _analysisViewModel;
        private RunUpDownViewModel _runUpDownViewModel;

        private Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();
        protected ChangeDetector<AbstractVibrationMeasurementViewModel> _changeDetector;
       
        private bool _hasChanges = false;

        protected Evaluation _displacement0P;
        protected Evaluation _displacementPP;
        protected Evaluation _displacementRMS;
        protected Evaluation _velocity0P;
        protected Evaluation _velocityPP;
        protected Evaluation _velocityRMS;
        protected Evaluation _acceleration0P;
        protected Evaluation _accelerationPP;
        protected Evaluation _accelerationRMS;

       
        //BlockAddresses
        protected BlockAddress _ba_BasisInfo;
        protected BlockAddress _ba_NoTach;
        protected BlockAddress _ba_Tach1;
        protected BlockAddress _ba_Tach2;

        protected BlockAddress _ba_statusManager = null;
        protected BlockAddress _ba_SystemState = null;
        protected BlockAddress _ba_MeasureVibDyn = null;
        protected BlockAddress _ba_MeasureVibDyn_Speed = null;
        private BlockAddress _runsAtNominalSpeedSource = null;

        protected BlockAddress _ba_NaOrderPeakSource;
        protected BlockAddress _ba_NaOrderPhaseSource;
        protected BlockAddress _ba_NaOrderPeakRefSource;
        protected BlockAddress _ba_NaOrderPhaseRefSource;

        protected BlockAddress _ba_NbOrderPeakSource;
        protected BlockAddress _ba_NbOrderPhaseSource;
        protected BlockAddress _ba_NbOrderPeakRefSource;
        protected BlockAddress _ba_NbOrderPhaseRefSource;

        protected BlockAddress _ba_NcOrderPeakSource;
        protected BlockAddress _ba_NcOrderPhaseSource;
        protected BlockAddress _ba_NcOrderPeakRefSource;
        protected BlockAddress _ba_NcOrderPhaseRefSource;

        protected BlockAddress _ba_NdOrderPeakSource;
        protected BlockAddress _ba_NdOrderPhaseSource;
        protected BlockAddress _ba_NdOrderPeakRefSource;
        protected BlockAddress _ba_NdOrderPhaseRefSource;

        protected BlockAddress _ba_NeOrderPeakSource;
        protected BlockAddress _ba_NeOrderPhaseSource;
        protected BlockAddress _ba_NeOrderPeakRefSource;
        protected BlockAddress _ba_NeOrderPhaseRefSource;

        private List<KeySource> _keySources;
        private KeySource _selectedKeySource;
        private Evaluation _selectedEvaluation;
        private float _cutoffFreqMin;
        private float _cutoffFreqMax;
        private double _measuringRange;
        private bool _useSpeed;
        private double _subspeed;
        private double _overSpeed;
        private double speedTolerance;
        private IEnumerable<ProfileConfigGroup> _configGroups;

        private BlockDataSource _measurementNotOkBlockDataSource = null;
        private BlockAddress _measurementOkSource;
        private BlockAddress _measurementNotOkSource;
        private BlockAddress _measurementDelayedOkSource;
        private BlockAddress _measurementDelayedNotOkSource;
        private string _displayName;
        private string _measurementDisplayName;
        private NumericScalarSource _scalarDisplacement0P;
        private NumericScalarSource _scalarDisplacementPP;
        private NumericScalarSource _scalarDisplacementRMS;
        private NumericScalarSource _scalarVelocity0P;
        private NumericScalarSource _scalarVelocityPP;
        private NumericScalarSource _scalarVelocityRMS;
        private NumericScalarSource _scalarAcceleration0P;
        private NumericScalarSource _scalarAccelerationPP;
        private NumericScalarSource _scalarAccelerationRMS;

        private double _nominalSpeed = 3000.0;
        private short rotationsPerCycleStationary = 4;
        private short rotationsPerCycleInstationary = 2;
        private double _upperCutoffFrequency = 332;
        private double _lowerCutoffFrequency = 5;

        // Order Analysis
        private BlockDataSource _naOrderPeakValueSource = null;
        private BlockDataSource _naOrderPhaseValueSource = null;
        private BlockDataSource _nbOrderPeakValueSource = null;
        private BlockDataSource _nbOrderPhaseValueSource = null;
        private BlockDataSource _ncOrderPeakValueSource = null;
        private BlockDataSource _ncOrderPhaseValueSource = null;
        private BlockDataSource _ndOrderPeakValueSource = null;
        private BlockDataSource _ndOrderPhaseValueSource = null;
        private BlockDataSource _neOrderPeakValueSource = null;
        private BlockDataSource _neOrderPhaseValueSource = null;
        private BlockDataSource _isOrderResultValidValueSource = null;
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
        private IEnumerable<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();

        //Band Analysis
        private BlockAddress _band1Source = null;
        private BlockAddress _band2Source = null;
        private BlockAddress _band3Source = null;
        private BlockAddress _band4Source = null;
        private BlockAddress _band5Source = null;
        private BlockAddress _band6Source = null;
        private BlockAddress _band7Source = null;
        private BlockAddress _band8Source = null;

        private BlockDataSource _band1BlockDataSource;
        private BlockDataSource _band2BlockDataSource;
        private BlockDataSource _band3BlockDataSource;
        private BlockDataSource _band4BlockDataSource;
        private BlockDataSource _band5BlockDataSource;
        private BlockDataSource _band6BlockDataSource;
        private BlockDataSource _band7BlockDataSource;
        private BlockDataSource _band8BlockDataSource;

        //PeakVue
        private BlockAddress _peakVueSource;
        private BlockDataSource _peakVueBlockDataSource;

        private AbstractConfigProfile _profile;

        protected abstract void UpdateFrequencyRanges(Evaluation sEvaluation);

        protected abstract AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber);

        public abstract void WriteToContainer(AtgContainer configContainer);

        public abstract void ReadFromContainer(AtgContainer configContainer);

        /// <summary>
        /// The order of the steps matters. The analysis and run-up/down view models must exist
        /// before Init, because the SelectedKeySource setter writes RunUpDown.KeyAvailable. Init
        /// must build the scalar sources before an evaluation is selected.
        /// </summary>
        public AbstractVibrationMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInput feeder, int channelNumber)
        {
            _channelNumber = channelNumber;
            _measureChannel = (ChannelEnum)channelNumber;
            _feeder = feeder;
            _feeder.RangesAndCoChanged += SensorInputViewModel_RangesAndCoChanged;
            _analysisViewModel = CreateAnalysisViewModel(feeder, channelNumber);
            _analysisViewModel.PropertyChanged += _orderAnalysisViewModel_PropertyChanged;
            _runUpDownViewModel = new RunUpDownViewModel((byte)channelNumber, MeasureChannel);
            _runUpDownViewModel.PropertyChanged += _runUpDownViewModel_PropertyChanged;
            Init();
            // Runs the sensor-change handler once by hand so that the evaluation list and the
            // scalar source match the feeder's current unit before any event arrives.
            SensorInputViewModel_RangesAndCoChanged();

            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // The i18n update for MeasurementDisplayName is only registered when the parent
            // supplies a non-empty key. Otherwise _measurementKey stays null.
            if (parent != null && parent.MeasurementKey.Length > 0)
            {
                _measurementKey = parent.MeasurementKey;
                _i18nManager.RegisterPropertyUpdate(this, "CommonProfileModule", _measurementKey,
                    (Expression<Func<AbstractVibrationMeasurementViewModel, object>>)(x => x.MeasurementDisplayName));
            }

            // The speed defaults are derived from the NominalSpeed that is in force at
            // construction time.
            ResetSpeedCustomSetting();
            // The change detector is created last, so SetOriginals records the values after all
            // defaults are applied and a fresh channel starts with HasChanges false. The
            // HasChanges handlers read _changeDetector, so they rely on it existing by the time
            // the child view models raise HasChanges.
            InitChangeDetector();
        }

        public string MeasurementKey
        {
            get
            {
                return _measurementKey;
            }
        }

        private void _runUpDownViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                // Changes from all three sources are combined. One clean part must not hide edits
                // made in another.
                HasChanges = _runUpDownViewModel.HasChanges || _analysisViewModel.HasChanges || _changeDetector.HasChanges;
            }
        }

        /// <summary>
        /// Forwards the analysis view model's activity flags under this class's own property names.
        /// "PeakVueActiv" is re-raised as "PeakVueAnalysisActiv" to match the property exposed
        /// here.
        /// </summary>
        private void _orderAnalysisViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OrderAnalysisActiv")
            {
                RaisePropertyChanged("OrderAnalysisActiv");
            }

            if (e.PropertyName == "BandAnalysisActiv")
            {
                RaisePropertyChanged("BandAnalysisActiv");
            }

            if (e.PropertyName == "EnergyInBandAnalysisActiv")
            {
                RaisePropertyChanged("EnergyInBandAnalysisActiv");
            }

            if(e.PropertyName == "PeakVueActiv")
            {
                RaisePropertyChanged("PeakVueAnalysisActiv");
            }

            if (e.PropertyName == "HasChanges")
            {
                HasChanges = _runUpDownViewModel.HasChanges || _analysisViewModel.HasChanges || _changeDetector.HasChanges;
            }
        }
        public int ChannelNumber
        {
            get
            {
                return _channelNumber;
            }
        }

        public ChannelEnum MeasureChannel
        {
            get
            {
                return _measureChannel;
            }
        }

        private void SensorInputViewModel_RangesAndCoChanged()
        {
            UpdateAvailableEvaluations(_feeder.UnitId);
            UpdateScalarSource();
        }

        public AbstractAnalysisViewModel Analysis
        {
            get
            {
                return _analysisViewModel;
            }
        }

        public RunUpDownViewModel RunUpDown
        {
            get
            {
                return _runUpDownViewModel;
            }
        }

        /// <summary>
        /// The order of the steps matters. Block addresses come first, because the key sources and
        /// measurement sources read them. The scalar sources come before
        /// UpdateAvailableEvaluations, because selecting an evaluation calls UpdateScalarSource.
        /// MeasuringRange is set last, because MRangeMax depends on the selected evaluation.
        /// </summary>
        private void Init()
        {
            InitBlockAddress();
            InitEvaluations();
            InitKeySources();
            InitMeasurementSources();

            UpdateAvailableEvaluations(_feeder.UnitId);
            // Starts each channel at the widest range the sensor allows for the chosen evaluation.
            MeasuringRange = MRangeMax;
        }

        /// <summary>
        /// Tracks the settings listed below. The combined HasChanges also includes the analysis and
        /// run-up/down view models, so a change in any of them marks the channel as modified.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<AbstractVibrationMeasurementViewModel>(this);
            _changeDetector.SetHasChanges = x =>
            {
                HasChanges = x || _analysisViewModel.HasChanges || _runUpDownViewModel.HasChanges;
            };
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
            _changeDetector.SetOriginals();
        }

        public bool HasChanges
        {
            get
            {
                return _hasChanges;
            }
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        protected virtual void InitEvaluations()
        {
            _displacement0P = new Evaluation("CommonProfileModule", "lblDisplacement0P", "unit_micrometer", 1);
            _displacementPP = new Evaluation("CommonProfileModule", "lblDisplacementPP", "unit_micrometer", 2);
            _displacementRMS = new Evaluation("CommonProfileModule", "lblDisplacementRMS", "unit_micrometer", 3);
            _velocity0P = new Evaluation("CommonProfileModule", "lblVelocity0P", "unit_millimeter_per_second", 4);
            _velocityPP = new Evaluation("CommonProfileModule", "lblVelocityPP", "unit_millimeter_per_second", 5);
            _velocityRMS = new Evaluation("CommonProfileModule", "lblVelocityRMS", "unit_millimeter_per_second", 6);
            _acceleration0P = new Evaluation("CommonProfileModule", "lblAcceleration0P", "unit_gravity", 7);
            _accelerationPP = new Evaluation("CommonProfileModule", "lblAccelerationPP", "unit_gravity", 8);
            _accelerationRMS = new Evaluation("CommonProfileModule", "lblAccelerationRMS", "unit_gravity", 9);
        }

        /// <summary>
        /// Offers the evaluations the sensor unit can reach: its own quantity plus, by integration,
        /// the next one down. Acceleration sensors offer acceleration and velocity. Velocity
        /// sensors offer velocity and displacement. Displacement sensors offer displacement only.
        /// An unknown unit leaves the previous list in place.
        /// </summary>
        protected virtual void UpdateAvailableEvaluations(string sensorUnit)
        {
            switch (sensorUnit)
            {
                case (Units.MeterPerSecondSquared):
                case (Units.Gravity):
                    AvailableEvaluations = new List<Evaluation>()
                    {
                        _acceleration0P,
                        _accelerationPP, 
                        _accelerationRMS,
                        _velocity0P,
                        _velocityPP,
                        _velocityRMS,
                    };
                    break;
                case (Units.MeterPerSecond):
                case (Units.MillimeterPerSecond):
                    AvailableEvaluations = new List<Evaluation>()
                    {                        
                        _velocity0P,
                        _velocityPP, 
                        _velocityRMS,
                        _displacement0P,
                        _displacementPP,
                        _displacementRMS,
                    };
                    break;
                case (Units.Meter):
                case (Units.Micrometer):
                case (Units.Millimeter):
                    AvailableEvaluations = new List<Evaluation>()
                    {
                        _displacement0P,
                        _displacementPP,
                        _displacementRMS,
                    };
                    break;
                default:
                    break;
            }

            // An existing selection is kept even if it is not in the new list.
            // CheckSelectedEvaluation reports that case. The property is re-raised so that bound
            // selectors refresh against the new list.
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
        /// Fixed divisor used by MRangeMax when the selected evaluation needs integration.
        /// </summary>
        protected double IntegrationFactor
        {
            get
            {
                return 187.49024956623884;
            }
        }

        /// <summary>
        /// True when the selected evaluation is one integration step below the sensor's quantity,
        /// as in velocity from an acceleration sensor or displacement from a velocity sensor.
        /// Displacement sensors never integrate.
        /// </summary>
        protected virtual bool NeedsIntegration()
        {
            switch (_feeder.UnitId)
            {
                case (Units.MeterPerSecondSquared):
                case (Units.Gravity):
                    if (SelectedEvaluation == _velocity0P) return true;
                    if (SelectedEvaluation == _velocityPP) return true;
                    if (SelectedEvaluation == _velocityRMS) return true;
                    break;
                case (Units.MeterPerSecond):
                case (Units.MillimeterPerSecond):
                    if (SelectedEvaluation == _displacement0P) return true;
                    if (SelectedEvaluation == _displacementPP) return true;
                    if (SelectedEvaluation == _displacementRMS) return true;
                    break;
                case (Units.Meter):
                case (Units.Micrometer):
                case (Units.Millimeter):
                    return false;
                default:
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Unit scale applied before integration. Only a gravity-unit sensor with a velocity
        /// evaluation gets 9.81, the g-to-m/s² factor. A sensor in m/s² with a velocity evaluation
        /// and every other combination return 1.
        /// </summary>
        protected virtual double IntegrationUnitFactor()
        {
            switch (_feeder.UnitId)
            {
                case (Units.Gravity):
                    if (SelectedEvaluation == _velocity0P) return 9.81;
                    if (SelectedEvaluation == _velocityPP) return 9.81;
                    if (SelectedEvaluation == _velocityRMS) return 9.81;
                    break;
                case (Units.MeterPerSecond):
                case (Units.MillimeterPerSecond):
                    if (SelectedEvaluation == _displacement0P) return 1;
                    if (SelectedEvaluation == _displacementPP) return 1;
                    if (SelectedEvaluation == _displacementRMS) return 1;
                    break;
                case (Units.Meter):
                case (Units.Micrometer):
                case (Units.Millimeter):
                    return 1;
                default:
                    return 1;
            }
            return 1;
        }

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

        /// <summary>
        /// Fails when the selection is null or is not in the list offered for the current sensor
        /// unit, for example after the sensor unit changed.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSelectedEvaluation()
        {
            if (!AvailableEvaluations.Contains(SelectedEvaluation))
                return new CheckResult()
                {
                    Message = PropertyHelper.GetLocalizedString("lblSelectEvaluation", "CommonProfileModule"),
                    PropertyInfos = { PropertyHelper.GetProperty(() => SelectedEvaluation) }
                };

            return null;
        }

        /// <summary>
        /// Only the "^Measurement$" group has resettable settings here. Other group names are
        /// ignored.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
            if (groupName == "^Measurement$")
            {
                ResetSpeedCustomSetting();
            }
        }

        /// <summary>
        /// Puts every speed and cutoff setting of the "Measurement_O" group back to values derived
        /// from NominalSpeed and the current frequency limits. ForcePropertyChange is used so that
        /// change notification fires even when a value happens to stay the same.
        /// </summary>
        protected virtual void ResetSpeedCustomSetting()
        {
            // Each default is cast to int before it is stored, so fractions are dropped. With
            // NominalSpeed 3000 the results are Subspeed 250, SpeedTolerance 50 and OverSpeed
            // 3500. Subspeed is never set below 1.
            PropertyHelper.ForcePropertyChange((x) => Subspeed = x, Math.Max((int)(NominalSpeed * 0.08333333334), 1));
            PropertyHelper.ForcePropertyChange((x) => SpeedTolerance = x, (int)(NominalSpeed * 0.01666666667));
            // OverSpeed is capped at 65535, which is the RangeValidator maximum for OverSpeed.
            // With NominalSpeed 60000 the raw value would be 70000, so it is clamped.
            PropertyHelper.ForcePropertyChange((x) => OverSpeed = x, Math.Min((int)(NominalSpeed * 1.16666666667), 65535));
            // When the cap applies, the tolerance is recomputed as half the remaining gap. With
            // NominalSpeed 60000 that is (65535 - 60000) * 0.5 = 2767, which keeps NominalSpeed +
            // SpeedTolerance below OverSpeed so that CheckOverSpeedSetting still passes.
            if (OverSpeed >= 65535)
            {
                PropertyHelper.ForcePropertyChange((x) => SpeedTolerance = x, (int)((OverSpeed - NominalSpeed) * 0.5));
            }
            PropertyHelper.ForcePropertyChange((x) => RotationsPerCycleInstationary = x, 2);
            PropertyHelper.ForcePropertyChange((x) => RotationsPerCycleStationary = x, 4);

            // The cutoff defaults come from CutoffFreqMin and CutoffFreqMax. Those limits are set
            // by the derived class in UpdateFrequencyRanges, so this method has to run after an
            // evaluation has been selected.
            PropertyHelper.ForcePropertyChange((x) => UpperCutoffFrequency = x, CutoffFreqMax);
            PropertyHelper.ForcePropertyChange((x) => LowerCutoffFrequency = x, CutoffFreqMin);
        }
        /// <summary>
        /// Always reports that custom settings exist, whatever the group name.
        /// </summary>
        public bool HasCustomSettings(string groupName)
        {
            return true;
        }
        /// <summary>
        /// A group that has never been set counts as not customised, so by default the acquisition
        /// setting's frequency range and the derived speed values are used.
        /// </summary>
        public bool GetCustomSettings(string groupName)
        {
            if (_customSettings.ContainsKey(groupName))
            {
                return _customSettings[groupName];
            }
            else
            {
                return false;
            }
        }
        public void SetCustomSettings(string groupName, bool value)
        {
            _customSettings[groupName] = value;

            // An empty property name notifies all bindings. This is needed because the Active
            // attributes of every "Measurement_O" property depend on asMeasurement.
            RaisePropertyChanged("");
        }

        /// <summary>
        /// Fixed card block addresses. Channels 1 and 2 differ only in the second field. Any other
        /// channel number leaves the channel-specific addresses null.
        /// </summary>
        private void InitBlockAddress()
        {
            _ba_BasisInfo = new BlockAddress((byte)10, (byte)1, 0);
            _ba_NoTach = new BlockAddress((byte)0, (byte)0, 0);
            _ba_Tach1 = new BlockAddress((byte)16, (byte)1, 0);
            _ba_Tach2 = new BlockAddress((byte)16, (byte)2, 0);

            _ba_statusManager = new BlockAddress((byte)4, (byte)1, 0);
            _ba_SystemState = new BlockAddress((byte)25, (byte)1, 0);
            switch (ChannelNumber)
            {
                case 1:
                    _ba_MeasureVibDyn = new BlockAddress((byte)3, (byte)1, 0);
                    _ba_MeasureVibDyn_Speed = new BlockAddress((byte)3, (byte)1, 1);
                    // Same block as the measurement settings, at element 131.
                    _runsAtNominalSpeedSource = new BlockAddress((byte)3, (byte)1, 131);  

                    // order analysis reference values                    
                    _ba_NaOrderPeakSource = new BlockAddress((byte)3, (byte)1, 24);
                    _ba_NaOrderPhaseSource = new BlockAddress((byte)3, (byte)1, 25);
                    _ba_NaOrderPeakRefSource = new BlockAddress((byte)3, (byte)1, 26);
                    _ba_NaOrderPhaseRefSource = new BlockAddress((byte)3, (byte)1, 27);

                    _ba_NbOrderPeakSource = new BlockAddress((byte)3, (byte)1, 40);
                    _ba_NbOrderPhaseSource = new BlockAddress((byte)3, (byte)1, 41);            
                    _ba_NbOrderPeakRefSource = new BlockAddress((byte)3, (byte)1, 42);
                    _ba_NbOrderPhaseRefSource = new BlockAddress((byte)3, (byte)1, 43);

                    _ba_NcOrderPeakSource = new BlockAddress((byte)3, (byte)1, 56);
                    _ba_NcOrderPhaseSource = new BlockAddress((byte)3, (byte)1, 57);
                    _ba_NcOrderPeakRefSource = new BlockAddress((byte)3, (byte)1, 58);
                    _ba_NcOrderPhaseRefSource = new BlockAddress((byte)3, (byte)1, 59);

                    _ba_NdOrderPeakSource = new BlockAddress((byte)3, (byte)1, 72);
                    _ba_NdOrderPhaseSource = new BlockAddress((byte)3, (byte)1, 73);            
                    _ba_NdOrderPeakRefSource = new BlockAddress((byte)3, (byte)1, 74);
                    _ba_NdOrderPhaseRefSource = new BlockAddress((byte)3, (byte)1, 75);

                    _ba_NeOrderPeakSource = new BlockAddress((byte)3, (byte)1, 88);
                    _ba_NeOrderPhaseSource = new BlockAddress((byte)3, (byte)1, 89);            
                    _ba_NeOrderPeakRefSource = new BlockAddress((byte)3, (byte)1, 90);
                    _ba_NeOrderPhaseRefSource = new BlockAddress((byte)3, (byte)1, 91);
                    break;
                case 2:
                    _ba_MeasureVibDyn = new BlockAddress((byte)3, (byte)2, 0);
                    _ba_MeasureVibDyn_Speed = new BlockAddress((byte)3, (byte)2, 1);
                    _runsAtNominalSpeedSource = new BlockAddress((byte)3, (byte)2, 131);  

                    // order analysis reference values 
                    _ba_NaOrderPeakSource = new BlockAddress((byte)3, (byte)2, 24);
                    _ba_NaOrderPhaseSource = new BlockAddress((byte)3, (byte)2, 25);
                    _ba_NaOrderPeakRefSource = new BlockAddress((byte)3, (byte)2, 26);
                    _ba_NaOrderPhaseRefSource = new BlockAddress((byte)3, (byte)2, 27);

                    _ba_NbOrderPeakSource = new BlockAddress((byte)3, (byte)2, 40);
                    _ba_NbOrderPhaseSource = new BlockAddress((byte)3, (byte)2, 41);            
                    _ba_NbOrderPeakRefSource = new BlockAddress((byte)3, (byte)2, 42);
                    _ba_NbOrderPhaseRefSource = new BlockAddress((byte)3, (byte)2, 43);

                    _ba_NcOrderPeakSource = new BlockAddress((byte)3, (byte)2, 56);
                    _ba_NcOrderPhaseSource = new BlockAddress((byte)3, (byte)2, 57);
                    _ba_NcOrderPeakRefSource = new BlockAddress((byte)3, (byte)2, 58);
                    _ba_NcOrderPhaseRefSource = new BlockAddress((byte)3, (byte)2, 59);

                    _ba_NdOrderPeakSource = new BlockAddress((byte)3, (byte)2, 72);
                    _ba_NdOrderPhaseSource = new BlockAddress((byte)3, (byte)2, 73);            
                    _ba_NdOrderPeakRefSource = new BlockAddress((byte)3, (byte)2, 74);
                    _ba_NdOrderPhaseRefSource = new BlockAddress((byte)3, (byte)2, 75);

                    _ba_NeOrderPeakSource = new BlockAddress((byte)3, (byte)2, 88);
                    _ba_NeOrderPhaseSource = new BlockAddress((byte)3, (byte)2, 89);            
                    _ba_NeOrderPeakRefSource = new BlockAddress((byte)3, (byte)2, 90);
                    _ba_NeOrderPhaseRefSource = new BlockAddress((byte)3, (byte)2, 91);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The tacho keys are listed first so the default is Key 1. The time entry uses address
        /// index 0, which the rest of the class treats as "no tacho".
        /// </summary>
        private void InitKeySources()
        {
            _keySources = new List<KeySource>();
            _keySources.Add(new KeySource("lblKey1", _ba_Tach1));
            _keySources.Add(new KeySource("lblKey2", _ba_Tach2));
            _keySources.Add(new KeySource("lblTime", _ba_NoTach));
            SelectedKeySource = KeySources.FirstOrDefault();
        }

        public IEnumerable<KeySource> KeySources
        {
            get
            {
                return _keySources;
            }
        }

        [DisplayName("lblTacho"), Description("ttTacho")]
        [Group("Measurement")]
        [Order(26)]
        [Selection("KeySources", "DisplayName")]
        public KeySource SelectedKeySource
        {
            get
            {
                return _selectedKeySource;
            }
            // UseSpeed is derived from the key source: it is false for null, for a null address or
            // for index 0 (time based), and true otherwise. The result is pushed into RunUpDown,
            // so the value must be set after the run-up/down view model exists.
            set
            {
                _selectedKeySource = value;
                RaisePropertyChanged("SelectedKeySource");
                if ((SelectedKeySource != null) && (SelectedKeySource.Value != null) && (SelectedKeySource.Value.Index != 0))
                {
                    UseSpeed = true;
                }
                else
                {
                    UseSpeed = false;
                }

                RunUpDown.KeyAvailable = UseSpeed;
            }
        }

        [Important(true)]
        [DisplayName("lblEvaluation"), Description("ttEvaluation")]
        [Group("Measurement")]
        [Order(20)]
        [Selection("AvailableEvaluations", "DisplayName")]
        public Evaluation SelectedEvaluation
        {
            get
            {
                return _selectedEvaluation;
            }
            // The scalar source is swapped first, then the derived class updates the frequency
            // limits. MeasuringRange is re-raised because its valid range, MRangeMax, depends on
            // the evaluation. The stored range value is not clamped here.
            set
            {
                _selectedEvaluation = value;
                RaisePropertyChanged("SelectedEvaluation");
                UpdateScalarSource();
                UpdateFrequencyRanges(SelectedEvaluation);
                RaisePropertyChanged("MeasuringRange");
            }
        }

        public float CutoffFreqMin
        {
            get
            {
                return _cutoffFreqMin;
            }
            set
            {
                _cutoffFreqMin = value;
                RaisePropertyChanged("CutoffFreqMin");
            }
        }

        public float CutoffFreqMax
        {
            get
            {
                return _cutoffFreqMax;
            }
            set
            {
                _cutoffFreqMax = value;
                RaisePropertyChanged("CutoffFreqMax");
            }
        }

        public string MeasuringRangeUnit
        {
            get
            {
                if(SelectedEvaluation != null)
                      return SelectedEvaluation.Unit_id;
                
                else
                      return "";
            }
        }

        public virtual double MRangeMin { get { return 0; } }

        /// <summary>
        /// Full AC span of the sensor converted to SI, then turned into the peak-to-peak,
        /// zero-to-peak or RMS limit of the selected evaluation. For example, a -10 to 10 V span
        /// with a factor of 1 gives 20 for P-P, 10 for 0-P and 20 / (2 * sqrt 2) ≈ 7.07 for RMS.
        /// </summary>
        public virtual double MRangeMax
        {
            get
            {
                double range = Math.Abs(_feeder.ValidACRangeMax - _feeder.ValidACRangeMin) * _feeder.Volt2SIFactor;
                // Integration shrinks the limit. The range is multiplied by the unit factor and
                // 1000, then divided by IntegrationFactor.
                if (NeedsIntegration())
                {
                    range = range * IntegrationUnitFactor() * 1000 / IntegrationFactor;
                }

                if (SelectedEvaluation == _accelerationPP ||
                    SelectedEvaluation == _displacementPP ||
                    SelectedEvaluation == _velocityPP)
                {
                    return range;
                }
                if (SelectedEvaluation == _acceleration0P ||
                    SelectedEvaluation == _displacement0P ||
                    SelectedEvaluation == _velocity0P)
                {
                    return range / 2;
                }
                if (SelectedEvaluation == _accelerationRMS ||
                    SelectedEvaluation == _displacementRMS ||
                    SelectedEvaluation == _velocityRMS)
                {
                    return range / (2 * Math.Sqrt(2));
                }

                // A null or unknown evaluation gets the full span.
                return range;
            }
        }

        [DisplayName("lblMeasuringRange"), Description("ttMeasuringRange")]
        [Group("Measurement")]
        [Order(25)]
        [Unit("!MeasuringRangeUnit", "false")]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        public double MeasuringRange
        {
            get
            {
                return _measuringRange;
            }
            // The new value becomes the upper range of every scalar source, not only the selected
            // one. This keeps the range right when the evaluation changes later. The Peak, Band
            // and PeakVue range getters are re-raised because the Peak and Band maxima read
            // MeasuringRange.
            set
            {
                _measuringRange = value;
                RaisePropertyChanged("MeasuringRange");

                RaisePropertyChanged("PeakVueMeasuringRangeMax");
                RaisePropertyChanged("PeakMeasuringRangeMax");
                RaisePropertyChanged("BandMeasuringRangeMax");

                UpdateMeasuringRange(0, value);
            }
        }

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
        /// Used only when no tacho is selected. With a tacho, CheckSpeedSettings derives it from
        /// the card's trigger values.
        /// </summary>
        [Important(true)]
        [DisplayName("lblNominalSpeed"), Description("ttNominalSpeed")]
        [Group("Measurement")]
        [Order(30)]
        [RangeValidator(Min = "1", Max = "65000")]
        [Unit(Units.RotationsPerMinute, "false")]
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
                RaisePropertyChanged("NominalSpeed");
            }
        }

        /// <summary>
        /// Returns a string because the Active attribute binds to it by name as "!asMeasurement".
        /// </summary>
        public string asMeasurement()
        {
            if (!GetCustomSettings("^Measurement$"))
                return "false";
            return "true";
        }

        [DisplayName("lblSubSpeed"), Description("ttSubSpeed")]
        [Group("Measurement_O")]
        [Order(50)]
        [Active("!asMeasurement")]
        [Unit(Units.RotationsPerMinute, "false")]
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
                RaisePropertyChanged("Subspeed");
            }
        }

        [DisplayName("lblOverSpeed"), Description("ttOverSpeed")]
        [Group("Measurement_O")]
        [Order(60)]
        [Active("!asMeasurement")]
        [Unit(Units.RotationsPerMinute, "false")]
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
                RaisePropertyChanged("OverSpeed");
            }
        }

        [DisplayName("lblSpeedTolerance"), Description("ttSpeedTolerance")]
        [Group("Measurement_O")]
        [Order(70)]
        [Active("!asMeasurement")]
        [Unit(Units.RotationsPerMinute, "false")]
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
                RaisePropertyChanged("SpeedTolerance");
            }
        }

        [DisplayName("lblRotationsPerCycleStationary"), Description("ttRotationsPerCycleStationary")]
        [Group("Measurement_O")]
        [Order(80)]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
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

        [DisplayName("lblRotationsPerCycleInstationar"), Description("ttRotationsPerCycleInstationar")]
        [Group("Measurement_O")]
        [Order(90)]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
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
                
        [DisplayName("lblUpperCutoffFrequency"), Description("ttUpperCutoffFrequency")]
        [Group("Measurement_O")]
        [Order(100)]
        [Unit(Units.Hertz, "false")]
        [Active("!asMeasurement")]
        [RangeValidator(Min = "!CutoffFreqMin", Max = "!CutoffFreqMax")]
        public double UpperCutoffFrequency
        {
            get
            {
                return _upperCutoffFrequency;
            }
            // The upper cutoff also bounds the analysis band range, so both limits must be changed
            // through these setters.
            set
            {
                _upperCutoffFrequency = value;
                RaisePropertyChanged("UpperCutoffFrequency");

                _analysisViewModel.BandRangeRangeMax = value;
            }
        }

        [DisplayName("lblLowerCutoffFrequency"), Description("ttLowerCutoffFrequency")]
        [Group("Measurement_O")]
        [Order(110)]
        [Unit(Units.Hertz, "false")]
        [Active("!asMeasurement")]
        [Visible("!ShowLowerCutoffFrequency")]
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
                RaisePropertyChanged("LowerCutoffFrequency");
                _analysisViewModel.BandRangeRangeMin = value;
            }
        }        
        public virtual bool ShowLowerCutoffFrequency
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Compares the cutoffs only when the user has customised the group. Otherwise the
        /// acquisition setting's frequency range is used and these values are not sent.
        /// </summary>
        [CrossCheckMethod]
        public virtual CheckResult CheckCutoffFrequencySetting()
        {
            CheckResult result = null;

            if (GetCustomSettings("^Measurement$"))
            {
                if (UpperCutoffFrequency <= LowerCutoffFrequency)
                {
                    string stringNameOn = PropertyHelper.GetDisplayName(() => UpperCutoffFrequency, "CommonProfileModule");
                    string stringNameUnder = PropertyHelper.GetDisplayName(() => LowerCutoffFrequency, "CommonProfileModule");
                    result = new CheckResult();
                    result.Message = String.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "CommonProfileModule"), stringNameOn, stringNameUnder);
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => UpperCutoffFrequency));
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => LowerCutoffFrequency));
                }
            }

            return result;
        }

        [CrossCheckMethod]
        public CheckResult CheckSubspeedSetting()
        {
            CheckResult result = null;

            if (GetCustomSettings("^Measurement$"))
            {
                // Index 0 is time-based measurement, which has no speed window, so the check is
                // skipped. SelectedKeySource and its Value must not be null here.
                if (SelectedKeySource.Value.Index != 0) //tach
                {
                    // Subspeed must not reach into the tolerance band around nominal. For example,
                    // with 3000 rpm nominal and 50 tolerance, Subspeed may be at most 2950.
                    if (Subspeed > (NominalSpeed - SpeedTolerance))
                    {
                        string stringSubspeed = PropertyHelper.GetDisplayName(() => Subspeed, "CommonProfileModule");
                        string stringNomSpeed = PropertyHelper.GetDisplayName(() => NominalSpeed, "CommonProfileModule");
                        string stringTolerance = PropertyHelper.GetDisplayName(() => SpeedTolerance, "CommonProfileModule");

                        result = new CheckResult();
                        result.Message = String.Format(PropertyHelper.GetLocalizedString("lbl0MustBeLessThan1Including2", "CommonProfileModule"), stringSubspeed, stringNomSpeed, stringTolerance);
                        result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Subspeed));
                        result.PropertyInfos.Add(PropertyHelper.GetProperty(() => NominalSpeed));
                        result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SpeedTolerance));
                    }
                }
            }

            return result;
        }

        [CrossCheckMethod]
        public CheckResult CheckOverSpeedSetting()
        {
            CheckResult result = null;

            if (GetCustomSettings("^Measurement$"))
            {
                if (SelectedKeySource.Value.Index != 0) //tach
                {
                    // OverSpeed must lie at or above the top of the band. With 3000 and 50 it must
                    // be at least 3050.
                    if (OverSpeed < (NominalSpeed + SpeedTolerance))
                    {
                        string stringOverSpeed = PropertyHelper.GetDisplayName(() => OverSpeed, "CommonProfileModule");
                        string stringNomSpeed = PropertyHelper.GetDisplayName(() => NominalSpeed, "CommonProfileModule");
                        string stringTolerance = PropertyHelper.GetDisplayName(() => SpeedTolerance, "CommonProfileModule");

                        result = new CheckResult();
                        result.Message = String.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1Including2", "CommonProfileModule"), stringOverSpeed, stringNomSpeed, stringTolerance);
                        result.PropertyInfos.Add(PropertyHelper.GetProperty(() => OverSpeed));
                        result.PropertyInfos.Add(PropertyHelper.GetProperty(() => NominalSpeed));
                        result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SpeedTolerance));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// A tacho key may only be chosen when its digital input is configured for that function.
        /// Without a dual profile both keys count as available. If both conditions could hold, the
        /// second result replaces the first.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckKeySetting()
        {
            CheckResult result = null;

            // Check Key and DigitalIn
            bool key1Fct = true;
            bool key2Fct = true;

            WendyMonitorDualProfile profile = Profile as WendyMonitorDualProfile;
            if(profile != null)
            {
                key1Fct = profile.DigitalIn.Key1Fct.UseDin1;
                key2Fct = profile.DigitalIn.Key2Fct.UseDin2;
            }

            if(SelectedKeySource.Value == _ba_Tach1 && key1Fct == false)
            {
                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey1Selected", "CommonProfileModule"));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedKeySource));
            }

            if(SelectedKeySource.Value == _ba_Tach2 && key2Fct == false)
            {
                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey2Selected", "CommonProfileModule"));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedKeySource));
            }

            return result;
        }

        /// <summary>
        /// Bits that make this channel "not OK". Card-wide errors and bypass are always included.
        /// The sensor, AC and DC signal bits, in both direct and delayed form, plus the channel
        /// bypass are added only for channel 1 or channel 2. Any other number gets the card-wide
        /// bits only.
        /// </summary>
        public virtual uint GetChannelNOkDelayedMask(int channelNo)
        {
            SystemStateConst ssc = new SystemStateConst();
            uint mask = 0;
            mask |= ssc.SW_ERR;
            mask |= ssc.HW_ERR;
            mask |= ssc.STATUS_NOT_OPERATIONAL;
            mask |= ssc.TEMP_SHUTDOWN;
            mask |= ssc.ERR_DELAYED;
            mask |= ssc.BYPASS;
            if (channelNo == 1)
            {
                mask |= ssc.SENSOR_IDX1_NOK;
                mask |= ssc.SENSOR_IDX1_NOK_DELAYED;
                mask |= ssc.SIGNAL_AC_IDX1_NOK;
                mask |= ssc.SIGNAL_AC_IDX1_NOK_DELAYED;
                mask |= ssc.SIGNAL_DC_IDX1_NOK;
                mask |= ssc.SIGNAL_DC_IDX1_NOK_DELAYED;
                mask |= ssc.BYPASS_CH1;
            }
            if (channelNo == 2)
            {
                mask |= ssc.SENSOR_IDX2_NOK;
                mask |= ssc.SENSOR_IDX2_NOK_DELAYED;
                mask |= ssc.SIGNAL_AC_IDX2_NOK;
                mask |= ssc.SIGNAL_AC_IDX2_NOK_DELAYED;
                mask |= ssc.SIGNAL_DC_IDX2_NOK;
                mask |= ssc.SIGNAL_DC_IDX2_NOK_DELAYED;
                mask |= ssc.BYPASS_CH2;
            }
            return mask;
        }

        /// <summary>
        /// Only the delayed variants of the bits in GetChannelNOkDelayedMask.
        /// </summary>
        public uint GetChannelNOkDelayedOnlyMask(int channelNo)
        {
            SystemStateConst ssc = new SystemStateConst();
            uint mask = 0;
            mask |= ssc.ERR_DELAYED;
            if (channelNo == 1)
            {
                mask |= ssc.SENSOR_IDX1_NOK_DELAYED;
                mask |= ssc.SIGNAL_AC_IDX1_NOK_DELAYED;
                mask |= ssc.SIGNAL_DC_IDX1_NOK_DELAYED;
            }
            if (channelNo == 2)
            {
                mask |= ssc.SENSOR_IDX2_NOK_DELAYED;
                mask |= ssc.SIGNAL_AC_IDX2_NOK_DELAYED;
                mask |= ssc.SIGNAL_DC_IDX2_NOK_DELAYED;
            }
            return mask;
        }

        protected string EvaluationMetaPath
        {
            get
            {
                return "Measurement" + ChannelNumber + ".Evaluation";
            }
        }
        protected string MeasurementRangeMetaPath
        {
            get
            {
                return "Measurement" + ChannelNumber + ".Range";
            }
        }
        protected string MeasurementCustomSettingsMetaPath
        {
            get
            {
                return "MeasurementCS" + ChannelNumber;
            }
        }

        #region DatenUebernahme
        /// <summary>
        /// Customised cutoffs are sent only when the group is customised. Otherwise the acquisition
        /// setting's own frequency range is passed through unchanged.
        /// </summary>
        protected virtual void SetMeasurementAcqSettings(AbstractVibDynAcquisitionSetting acqSetting, MeasureVibDyn m, short integration, float lowerCutoffFrequency, float upperCutoffFrequency, float volt2SIFactor)
        {
            if (GetCustomSettings("^Measurement$"))
            {
                acqSetting.SetMeasurement(m.Measvibdyn, integration, lowerCutoffFrequency, upperCutoffFrequency, volt2SIFactor);
            }
            else
            {
                acqSetting.SetMeasurement(m.Measvibdyn, integration, acqSetting.MeasureFreqRangeMin, acqSetting.MeasureFreqRangeMax, volt2SIFactor);
            }
        }

        /// <summary>
        /// The delayed status element is the channel number plus 3, so channel 1 uses 4 and channel
        /// 2 uses 5.
        /// </summary>
        protected short GetStatusManagerIndexDelayed(int chNo)
        {
            return (short)(chNo + 3);
        }

        /// <summary>
        /// Writes flag slot indexStr of the channel-OK widget as a protection flag tied to the
        /// card-wide BYPASS bit. BypassChXBDS is not used in this method.
        /// </summary>
        protected virtual void WriteBypassToContainer(
            string indexStr, 
            BsonDocument bson, 
            string CokWidgetPath, 
            BlockDataSource BypassChXBDS, 
            SystemStateConst ssc)
        {
            bson.SetElement(CokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(indexStr) + ".TT", "lblProtection");
            bson.SetElement(CokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(indexStr) + ".C", "ChNotOk");
            bson.SetElement(CokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(indexStr) + ".C", "Ok");
            bson.SetElement(CokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(indexStr) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                    _ba_SystemState,
                    blk => blk._SystemStatus,
                    4,
                    ssc.BYPASS));
        }

        /// <summary>
        /// Publishes the channel's status flags, live values, waveform and trend widgets, OPC data
        /// and channel info into the status metadata, then writes the document back. Channel
        /// numbers outside 1 to 4 leave both widget paths empty, so the widget elements are written
        /// under bare names.
        /// </summary>
        protected virtual void WriteMetadataToContainer(AtgContainer container, Decimation decimationRateAC)
        {
            BsonDocument doc = ProfileHelper.GetStatusMetaData(container);

            string TimeDataWidgetPath_FFT = "";
            string TimeDataWidgetPath_Trend = "";

            switch (ChannelNumber)
            {
                case 1:
                    TimeDataWidgetPath_FFT = "GUI.Channels.1.TimeDataWidgets.FFT";
                    TimeDataWidgetPath_Trend = "GUI.Channels.1.TimeDataWidgets.Trend";

                    doc.SetElement("GUI.Channels.1.Name.TT", "lblChannel1");
                    doc.SetElement("GUI.Channels.1.PointId.C", _feeder.PointId);
                    doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "CH1") + ".TT", "lblPointId1");
                    doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "CH1") + ".C", _feeder.PointId);
                    break;
                case 2:
                    TimeDataWidgetPath_FFT = "GUI.Channels.2.TimeDataWidgets.FFT";
                    TimeDataWidgetPath_Trend = "GUI.Channels.2.TimeDataWidgets.Trend";

                    doc.SetElement("GUI.Channels.2.Name.TT", "lblChannel2");
                    doc.SetElement("GUI.Channels.2.PointId.C", _feeder.PointId);
                    doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "CH2") + ".TT", "lblPointId2");
                    doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "CH2") + ".C", _feeder.PointId);
                    break;
                case 3:
                    TimeDataWidgetPath_FFT = "GUI.Channels.3.TimeDataWidgets.FFT";
                    TimeDataWidgetPath_Trend = "GUI.Channels.3.TimeDataWidgets.Trend";
                    
                    doc.SetElement("GUI.Channels.3.Name.TT", "lblChannel3");
                    doc.SetElement("GUI.Channels.3.PointId.C", _feeder.PointId);
                    doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C3", "CH3") + ".TT", "lblPointId3");
                    doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C3", "CH3") + ".C", _feeder.PointId);
                    break;
                case 4:
                    TimeDataWidgetPath_FFT = "GUI.Channels.4.TimeDataWidgets.FFT";
                    TimeDataWidgetPath_Trend = "GUI.Channels.4.TimeDataWidgets.Trend";

                    doc.SetElement("GUI.Channels.4.Name.TT", "lblChannel4");
                    doc.SetElement("GUI.Channels.4.PointId.C", _feeder.PointId);
                    doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C4", "CH4") + ".TT", "lblPointId4");
                    doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C4", "CH4") + ".C", _feeder.PointId);
                    break;
                default:
                    break;
            }

            SystemStateConst ssc = new SystemStateConst();
            BlockDataSource coreNokBlockDataSource = null;
            BlockDataSource nokBlockDataSource = null;
            BlockDataSource sensorNokBlockDataSource = null;
            BlockDataSource signalNokBlockDataSource = null;
            BlockDataSource BypassChXBDS = null;
            // Card health covers only card-wide errors. The head flag and OPC ChannelOK use the
            // full channel mask instead.
            coreNokBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                _ba_SystemState,
                blk => blk._SystemStatus,
                4,
                ssc.SW_ERR | ssc.HW_ERR | ssc.TEMP_SHUTDOWN | ssc.STATUS_NOT_OPERATIONAL);
            nokBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                _ba_SystemState,
                blk => blk._SystemStatus,
                4,
                GetChannelNOkDelayedMask(ChannelNumber));
            // For channel numbers other than 1 and 2 the sensor, signal and bypass sources stay
            // null and are written as null.
            switch (ChannelNumber)
            {
                case 1:
                    sensorNokBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                        _ba_SystemState,
                        blk => blk._SystemStatus,
                        4,
                        ssc.SENSOR_IDX1_NOK | ssc.SENSOR_IDX1_NOK_DELAYED);

                    signalNokBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                        _ba_SystemState,
                        blk => blk._SystemStatus,
                        4,
                        ssc.SIGNAL_AC_IDX1_NOK | ssc.SIGNAL_DC_IDX1_NOK | ssc.SIGNAL_AC_IDX1_NOK_DELAYED | ssc.SIGNAL_DC_IDX1_NOK_DELAYED);

                    BypassChXBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                        _ba_SystemState,
                        blk => blk._SystemStatus,
                        4,
                        ssc.BYPASS_CH1);
                    break;

                case 2:
                    sensorNokBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                        _ba_SystemState,
                        blk => blk._SystemStatus,
                        4,
                        ssc.SENSOR_IDX2_NOK | ssc.SENSOR_IDX2_NOK_DELAYED);

                    signalNokBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                        _ba_SystemState,
                        blk => blk._SystemStatus,
                        4,
                        ssc.SIGNAL_AC_IDX2_NOK | ssc.SIGNAL_DC_IDX2_NOK | ssc.SIGNAL_AC_IDX2_NOK_DELAYED | ssc.SIGNAL_DC_IDX2_NOK_DELAYED);

                    BypassChXBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                        _ba_SystemState,
                        blk => blk._SystemStatus,
                        4,
                        ssc.BYPASS_CH2);
                    break;

                default:
                    break;
            }

            
            string COkWidgetPath = MetaDataGuiPath + ".Widgets.COK";
            // Channel OK Information
            UIMetaDataFlagsWidgetPaths.SetUiWidget(doc, COkWidgetPath, 1, GuiWidgetOrder.CHANNELOK, "lblChannelOk");
            doc.SetElement(COkWidgetPath + ".HeadFlag.TrueColor.C", "ChNotOk");
            doc.SetElement(COkWidgetPath + ".HeadFlag.FalseColor.C", "Ok");
            doc.SetElement(COkWidgetPath + ".HeadFlag.State.DS", nokBlockDataSource);

            // Flag slots are numbered from 1 in display order: protection, sensor, signal, card
            // health. Inserting a flag shifts the slots that follow it.
            int index = 1;
            string indexStr = index.ToString();
            WriteBypassToContainer(indexStr, doc, COkWidgetPath, BypassChXBDS, ssc);
            
            index++;
            indexStr = index.ToString();
            doc.SetElement(COkWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(indexStr) + ".TT", "lblSensor");
            doc.SetElement(COkWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(indexStr) + ".C", "ChNotOk");
            doc.SetElement(COkWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(indexStr) + ".C", "Ok");
            doc.SetElement(COkWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(indexStr) + ".DS", sensorNokBlockDataSource);

            index++;
            indexStr = index.ToString();
            doc.SetElement(COkWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(indexStr) + ".TT", "lblSignal");
            doc.SetElement(COkWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(indexStr) + ".C", "ChNotOk");
            doc.SetElement(COkWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(indexStr) + ".C", "Ok");
            doc.SetElement(COkWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(indexStr) + ".DS", signalNokBlockDataSource);

            index++;
            indexStr = index.ToString();
            doc.SetElement(COkWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(indexStr) + ".TT", "lblCardHealth");
            doc.SetElement(COkWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(indexStr) + ".C", "ChNotOk");
            doc.SetElement(COkWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(indexStr) + ".C", "Ok");
            doc.SetElement(COkWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(indexStr) + ".DS", coreNokBlockDataSource);
            

            // Additional Information
            string AdditionalInfoPath = MetaDataGuiPath + ".Widgets.CurrentValues";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(doc, AdditionalInfoPath, 2, GuiWidgetOrder.SCALAR, "lblValues");

            doc.SetElement(AdditionalInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("1") + ".TT", "lblSpeed");
            // The card reports the tacho frequency in Hz. Field 1 shows it in rpm using scale 60
            // with no decimals, so 50 Hz reads as 3000 rpm. Field 2 shows the same source unscaled
            // in Hz.
            BlockDataSource RotationSpeedBDS = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                new BlockAddress((byte)24, (byte)ChannelNumber, 0),
                s => s._TachoFrequency);
            doc.SetElement(AdditionalInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DS", RotationSpeedBDS);
            doc.SetElement(AdditionalInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".S", 60.0f);
            doc.SetElement(AdditionalInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".O", 0.0f);
            doc.SetElement(AdditionalInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DP", 0);

            doc.SetElement(AdditionalInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("1") + ".C", Units.RotationsPerMinute);
            doc.SetElement(AdditionalInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("2") + ".TT", "lblRotationalFrequency");
            doc.SetElement(AdditionalInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DS", RotationSpeedBDS);
            doc.SetElement(AdditionalInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DP", 1);
            doc.SetElement(AdditionalInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("2") + ".C", Units.Hertz);
            doc.SetElement(AdditionalInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("3") + ".TT", "lblSensorDc");
            BlockDataSource dcBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                new BlockAddress((byte)24, (byte)ChannelNumber, 0),
                s => s._VoltageDC);
            doc.SetElement(AdditionalInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DS", dcBlockDataSource);
            doc.SetElement(AdditionalInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DP", 2);
            doc.SetElement(AdditionalInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("3") + ".C", Units.Volt);

            doc.SetElement(AdditionalInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("4") + ".TT", "lblSensorAc");
            BlockDataSource acBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                new BlockAddress((byte)24, (byte)ChannelNumber, 0),
                s => s._VoltagePeakPeakAC);
            doc.SetElement(AdditionalInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4") + ".DS", acBlockDataSource);
            doc.SetElement(AdditionalInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4") + ".DP", 2);
            doc.SetElement(AdditionalInfoPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("4") + ".C", Units.Volt);

            // Raw time data block for this channel with a fixed length of 2068. It feeds both the
            // waveform widget and the OPC time data.
            BlockDataSource TimeDataBDS = BlockDataSourceHelper.CreateTimeDataBlockDataSource(
                new BlockAddress((byte)71, (byte)ChannelNumber, 0),
                (ushort)2068);
            // The PeakVue waveform replaces the FFT view only when PeakVue is the selected
            // analysis and its waveform option is on. It is then scaled symmetrically by the
            // PeakVue range rather than MeasuringRange.
            if (Analysis.UsePeakVueWaveform && Analysis.SelectedAnalysis == AnalysisEnum.PeakVueAnalysis)
            {
                // PeakVue Waveform
                doc.SetElement(TimeDataWidgetPath_FFT + ".UIType.Name.C", "PeakVueWaveform");
                doc.SetElement(TimeDataWidgetPath_FFT + ".UIType.Version.C", 1);
                doc.SetElement(TimeDataWidgetPath_FFT + ".UIPriority.C", 1);
                doc.SetElement(TimeDataWidgetPath_FFT + ".UIOrder.C", 20);
                doc.SetElement(TimeDataWidgetPath_FFT + ".Name.C", "");
                doc.SetElement(TimeDataWidgetPath_FFT + ".UnitId.C", PeakVueUnit);
                doc.SetElement(TimeDataWidgetPath_FFT + ".ValueRangeMin.C", PeakVueMeasuringRangeMax * -1);
                doc.SetElement(TimeDataWidgetPath_FFT + ".ValueRangeMax.C", PeakVueMeasuringRangeMax);
                doc.SetElement(TimeDataWidgetPath_FFT + ".Data.DS", TimeDataBDS);               
                doc.SetElement(TimeDataWidgetPath_FFT + ".Data.OA", true);                    
            }
            else
            {
                // FFT Waveform
                doc.SetElement(TimeDataWidgetPath_FFT + ".UIType.Name.C", "FFT");
                doc.SetElement(TimeDataWidgetPath_FFT + ".UIType.Version.C", 1);
                doc.SetElement(TimeDataWidgetPath_FFT + ".UIPriority.C", 1);
                doc.SetElement(TimeDataWidgetPath_FFT + ".UIOrder.C", 20);
                doc.SetElement(TimeDataWidgetPath_FFT + ".Name.C", "");
                doc.SetElement(TimeDataWidgetPath_FFT + ".UnitId.C", MeasuringRangeUnit);
                doc.SetElement(TimeDataWidgetPath_FFT + ".SpectrumRange.C", MeasuringRange);
                doc.SetElement(TimeDataWidgetPath_FFT + ".ValueRangeMin.C", MeasuringRange * -1);
                doc.SetElement(TimeDataWidgetPath_FFT + ".ValueRangeMax.C", MeasuringRange);

                // Set Information for the FFT
                doc.SetElement(TimeDataWidgetPath_FFT + ".Data.DS", TimeDataBDS);
                doc.SetElement(TimeDataWidgetPath_FFT + ".Data.OA", true);
            }           

            // Set the Information for the Trend
            NumericScalarSource iScalarSource = ScalarSources.FirstOrDefault() as NumericScalarSource;

            doc.SetElement(TimeDataWidgetPath_Trend + ".UIType.Name.C", "Trend");
            doc.SetElement(TimeDataWidgetPath_Trend + ".UIType.Version.C", 1);
            doc.SetElement(TimeDataWidgetPath_Trend + ".UIPriority.C", 2);
            doc.SetElement(TimeDataWidgetPath_Trend + ".UIOrder.C", 10);
            doc.SetElement(TimeDataWidgetPath_Trend + ".Name.TT", iScalarSource.DisplayNameStringId);
            doc.SetElement(TimeDataWidgetPath_Trend + ".UnitId.C", iScalarSource.UnitId);
            doc.SetElement(TimeDataWidgetPath_Trend + ".ValueRangeMin.C", 0.0);
            doc.SetElement(TimeDataWidgetPath_Trend + ".ValueRangeMax.C", MeasuringRange);
            doc.SetElement(TimeDataWidgetPath_Trend + ".Value.DS", iScalarSource.ValueSource);
            // Trend values are drawn from 0 up to MeasuringRange, because every evaluation value
            // is a magnitude.
            doc.SetElement(TimeDataWidgetPath_Trend + ".Value.TD", 100);




            var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            // Sample Frequency
            string AddHarmonicsFilterCH = "Data.IO.SampleFrequencyCH" + ChannelNumber;
            doc.SetElement(AddHarmonicsFilterCH + ".C", (float)decimationRateAC);
            doc.SetElement(AddHarmonicsFilterCH + ".U", i18nManager.GetUnitId(Units.Hertz));

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("{0}: set DecimationRateAC: {1}",
                    MethodBase.GetCurrentMethod().DeclaringType.Name,
                    Convert.ToSingle((int)decimationRateAC));
            }

            // Bypass
            uint BypassCh = (uint)(ChannelNumber == 1 ? 0x01000000 : 0x02000000);
            BlockDataSource AddHarmonicsFilterChBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                _ba_SystemState,
                blk => blk._SystemStatus,
                4,
                ssc.BYPASS | BypassCh);
            string AddHarmonicsFilterCokCH = "Data.IO.BypassCH" + ChannelNumber;
            doc.SetElement(AddHarmonicsFilterCokCH + ".DS", AddHarmonicsFilterChBDS);

            // Setting for the OPC Interface
            NumericScalarSource scalar = ScalarSources.FirstOrDefault() as NumericScalarSource;
            if(scalar != null)
            {
                doc.SetElement(MetaDataDataPath + ".Value.DS", scalar.ValueSource);
                doc.SetElement(MetaDataDataPath + ".Value.U", i18nManager.GetUnitId(scalar.UnitId));
                doc.SetElement(MetaDataDataPath + ".Value.IV", true);
                if (scalar.Scale != 1)
                {
                    doc.SetElement(MetaDataDataPath + ".Value.S", scalar.Scale);
                }
                if (scalar.Offset != 0)
                {
                    doc.SetElement(MetaDataDataPath + ".Value.O", scalar.Offset);
                }
                doc.SetElement(MetaDataDataPath + ".ValueRangeMin.C", scalar.RangeMin);
                doc.SetElement(MetaDataDataPath + ".ValueRangeMin.U", i18nManager.GetUnitId(scalar.UnitId));
                doc.SetElement(MetaDataDataPath + ".ValueRangeMax.C", scalar.RangeMax);
                doc.SetElement(MetaDataDataPath + ".ValueRangeMax.U", i18nManager.GetUnitId(scalar.UnitId));
                doc.SetElement(MetaDataDataPath + ".PointId.C", _feeder.PointId);
                doc.SetElement(MetaDataDataPath + ".ChannelOK.DS", nokBlockDataSource);
                doc.SetElement(MetaDataDataPath + ".ChannelOK.I", true);
                doc.SetElement(MetaDataDataPath + ".ChannelOK.IV", true);
                doc.SetElement(MetaDataDataPath + ".Evaluation.C", GetEvalId(this.SelectedEvaluation));
                doc.SetElement(MetaDataDataPath + ".RotationFrequency.DS", RotationSpeedBDS);
                doc.SetElement(MetaDataDataPath + ".RotationFrequency.U", i18nManager.GetUnitId(Units.Hertz));
                // Rotation speed reuses the Hz source with scale 60 to give rpm.
                doc.SetElement(MetaDataDataPath + ".RotationSpeed.DS", RotationSpeedBDS);
                doc.SetElement(MetaDataDataPath + ".RotationSpeed.S", 60.0f);
                doc.SetElement(MetaDataDataPath + ".RotationSpeed.U", i18nManager.GetUnitId(Units.RotationsPerMinute));
                doc.SetElement(MetaDataDataPath + ".VoltageDC.DS", dcBlockDataSource);
                doc.SetElement(MetaDataDataPath + ".VoltageDC.U", i18nManager.GetUnitId(Units.Volt));
                doc.SetElement(MetaDataDataPath + ".VoltageAC.DS", acBlockDataSource);
                doc.SetElement(MetaDataDataPath + ".VoltageAC.U", i18nManager.GetUnitId(Units.Volt));
                doc.SetElement(MetaDataDataPath + ".TimeData.DS", TimeDataBDS);
                doc.SetElement(MetaDataDataPath + ".TimeData.OA", true);
                doc.SetElement(MetaDataDataPath + ".TimeDataId.C", (ushort)0);
                doc.SetElement(MetaDataDataPath + ".TimeDataName.C", "Time data");

                doc.SetElement(MetaDataDataPath + ".Measurement.PhysicalQuantity.C",
                    (byte)(Units.GetPhysicalQuantity(scalar.UnitId).Id));
            }
            // set values for orderanalysis
            if (OrderAnalysisActiv)
            {
                OrderAnalysisHelper.WriteMetaDataPhasesToContainer(doc, ChannelNumber);                                
            }

            // Card name and machine fall back to "-" when the profile has no basic monitor group.
            WendyDavConfigGroup zalmevanGroup = Profile.ConfigGroups.OfType<WendyDavConfigGroup>().FirstOrDefault(g => g.Model is WendyMonitorBasicViewModel);

            string cardName = "-";
            string machine = "-";

            if (zalmevanGroup != null)
            {
                var model = zalmevanGroup.Model as WendyMonitorBasicViewModel;

                if (model != null)
                {
                    cardName = model.CardName;
                    machine = model.Machine;
                }
            }
           
            CapturableChannelsMetaDataPaths.SetChannelInfo(
                doc,
                (byte)ChannelNumber, // number
                _feeder.PointId, // point id
                cardName, // card name
                machine, // machine
                MeasurementDisplayName, // channel name
                (float)_feeder.Volt2SIFactor, // volt2si factor
                _feeder.UnitId, // units
                Units.GetPhysicalQuantity(_feeder.UnitId).Name, // phys. Quantity
                "Data.Channel" + ChannelNumber + ".ChannelOK"); // channelNokPath
         


            
            ProfileHelper.SetStatusMetaData(container, doc);
        }

        /// <summary>
        /// Maps each evaluation to the card's numeric evaluation code. Displacement P-P and an
        /// unknown evaluation both give 0.
        /// </summary>
        protected virtual byte GetEvalId(Evaluation _selectedEvaluation)
        {
            if (_selectedEvaluation == _displacement0P)
                return 1;
            if (SelectedEvaluation == _displacementPP)
                return 0;
            if (SelectedEvaluation == _displacementRMS)
                return 2;
            if (SelectedEvaluation == _velocity0P)
                return 6;
            if (SelectedEvaluation == _velocityPP)
                return 5;
            if (SelectedEvaluation == _velocityRMS)
                return 7;
            if (SelectedEvaluation == _acceleration0P)
                return 11;
            if (SelectedEvaluation == _accelerationPP)
                return 10;
            if (SelectedEvaluation == _accelerationRMS)
                return 12;
            return 0;

        }

        /// <summary>
        /// Without a tacho, the helper only checks the card settings against the block length. With
        /// a tacho, the visible values are first read back from the card's four trigger slots: slot
        /// 0 is Subspeed and slot 3 is OverSpeed. Slots 1 and 2 are the lower and upper edges of
        /// the nominal band. For example, 2950 and 3050 give NominalSpeed 3000 and SpeedTolerance
        /// 50.
        /// </summary>
        protected virtual void CheckSpeedSettings(MeasureVibDyn m, AbstractVibDynAcquisitionSetting acqSetting)
        {
            if (SelectedKeySource.Value.Index == 0)//time
            {
                WendyProfileModule.Common.SpeedsettingsHelper.CheckSpeedsettingWithoutTach(m.Measvibdyn.Speedsetting, (int)acqSetting.BlockLen);
            }
            else
            {
                Subspeed = m.Measvibdyn.Speedsetting.Speedstarttriggermode[0].Speedvalue;
                OverSpeed = m.Measvibdyn.Speedsetting.Speedstarttriggermode[3].Speedvalue;
                NominalSpeed = (m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue + m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                SpeedTolerance = (m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue - m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                // The rotation counts per cycle are stored with the band edges: stationary in slot
                // 1 and instationary in slot 2.
                RotationsPerCycleStationary = (short)m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Triggersourcevalue;
                RotationsPerCycleInstationary = (short)m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Triggersourcevalue;


                if (GetCustomSettings("^Measurement$"))
                {
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(m.Measvibdyn.Speedsetting,
                        SelectedKeySource.Value,
                        NominalSpeed,
                        Subspeed,
                        SpeedTolerance,
                        OverSpeed,
                        RotationsPerCycleInstationary,
                        RotationsPerCycleStationary,
                        (int)acqSetting.BlockLen);
                }
                else
                {
                    // When the group is not customised, only NominalSpeed is checked. The derived
                    // values are then reset, so the displayed defaults follow the nominal speed
                    // that was read back.
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(m.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, (int)acqSetting.BlockLen);
                    ResetSpeedCustomSetting();
                }
            }
        }

        /// <summary>
        /// The customised cutoffs are first taken from the card's bandwidth settings, then checked.
        /// When the group is not customised, the acquisition setting's frequency range is checked
        /// instead.
        /// </summary>
        protected virtual void CheckMeasurementAcqSettings(AbstractVibDynAcquisitionSetting acqSetting, MeasureVibDyn m, short integration, float volt2SIFactor)
        {
            if (GetCustomSettings("^Measurement$"))
            {
                UpperCutoffFrequency = m.Measvibdyn.Bandwidthsettings.Cutofffrequencyhigh;
                LowerCutoffFrequency = m.Measvibdyn.Bandwidthsettings.Cutofffrequencylow;

                acqSetting.CheckMeasurement(m.Measvibdyn, integration, (float)LowerCutoffFrequency, (float)UpperCutoffFrequency, volt2SIFactor);
            }
            else
            {
                acqSetting.CheckMeasurement(m.Measvibdyn, integration, (float)acqSetting.MeasureFreqRangeMin, (float)acqSetting.MeasureFreqRangeMax, volt2SIFactor);
            }
        }

        #endregion

        #region ConfigGroups

        protected virtual void AddAdditionalConfigGroups(List<ProfileConfigGroup> configGroups)
        {
            configGroups.AddRange(_analysisViewModel.ConfigGroups);
            configGroups.AddRange(_runUpDownViewModel.ConfigGroups);
        }

        /// <summary>
        /// The analysis and run-up/down groups come before the channel's own group. Only channels 1
        /// and 2 get a measurement group.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> configGroups = new List<ProfileConfigGroup>();
            AddAdditionalConfigGroups(configGroups);

            switch (ChannelNumber)
            {
                case 1:
                    configGroups.Add(new WendyDavConfigGroup(
                        this,
                        "^Measurement$",
                        "^Measurement_O$",
                        "CommonProfileModule",
                        "lblMeasurement1",
                        OverviewColumn.Processing,
                        (ChannelEnum)ChannelNumber,
                        GroupType.Measuring));
                    break;
                case 2:
                    configGroups.Add(new WendyDavConfigGroup(
                        this,
                        "^Measurement$",
                        "^Measurement_O$",
                        "CommonProfileModule",
                        "lblMeasurement2",
                        OverviewColumn.Processing,
                        (ChannelEnum)ChannelNumber,
                        GroupType.Measuring));
                    break;
                default:
                    break;
            }
            return configGroups;
        }

        /// <summary>
        /// Built once on first access and cached afterwards, so later changes to the child groups
        /// are not picked up.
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

        #region IChannelOk

        /// <summary>
        /// Status manager element numbers: OK is the channel number and NOT OK adds 16. The delayed
        /// pair starts at the channel number plus 3. Channel 1 uses 1, 17, 4 and 20; channel 2 uses
        /// 2, 18, 5 and 21. The value sources are created here, before any evaluation is selected.
        /// </summary>
        private void InitMeasurementSources()
        {
            _measurementOkSource = new BlockAddress((byte)4, (byte)1, (short)ChannelNumber);
            _measurementNotOkSource = new BlockAddress((byte)4, (byte)1, (short)(ChannelNumber + 16));
            _measurementDelayedOkSource = new BlockAddress((byte)4, (byte)1, GetStatusManagerIndexDelayed(ChannelNumber));
            _measurementDelayedNotOkSource = new BlockAddress((byte)4, (byte)1, (short)(GetStatusManagerIndexDelayed(ChannelNumber) + 16));

            _measurementNotOkBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                _ba_SystemState,
                blk => blk._SystemStatus,
                4,
                GetChannelNOkDelayedMask(_channelNumber));

            InitScalarSources();
            InitOrderValueSources();
            InitBandValueSources();
            InitPeakVueValueSources();
        }

        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            get
            {
                return _measurementNotOkBlockDataSource;
            }
        }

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

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            protected set
            {
                _displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }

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

        public virtual string Name
        {
            get
            {
                return "AbstractVibrationMeasurement";
            }
        }

        /// <summary>
        /// Unknown channel numbers fall back to channel 1's path.
        /// </summary>
        public string MetaDataGuiPath
        {
            get
            {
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

        #region ScalarSources

        /// <summary>
        /// All nine evaluations read the same three status fields: P-P, 0-P and RMS. The evaluation
        /// decides only the unit and label. The setting element is 2 for P-P, 3 for RMS and 4 for
        /// 0-P.
        /// </summary>
        protected virtual void InitScalarSources()
        {
            _scalarDisplacementPP = new NumericScalarSource("Displacement P-P", "CommonProfileModule", "lblDisplacementPP");
            _scalarDisplacementPP.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                new BlockAddress((byte)24, (byte)ChannelNumber, 0),
                s => s._Peak2Peak);
            _scalarDisplacementPP.UnitId = Units.Micrometer;
            _scalarDisplacementPP.RangeMin = 0;
            _scalarDisplacementPP.Source = new BlockAddress((byte)3, (byte)ChannelNumber, 2);

            _scalarDisplacement0P = new NumericScalarSource("Displacement 0-P", "CommonProfileModule", "lblDisplacement0P");
            _scalarDisplacement0P.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                new BlockAddress((byte)24, (byte)ChannelNumber, 0),
                s => s._Zero2Peak);
            _scalarDisplacement0P.UnitId = Units.Micrometer;
            _scalarDisplacement0P.RangeMin = 0;
            _scalarDisplacement0P.Source = new BlockAddress((byte)3, (byte)ChannelNumber, 4);

            _scalarDisplacementRMS = new NumericScalarSource("Displacement RMS", "CommonProfileModule", "lblDisplacementRMS");
            _scalarDisplacementRMS.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                new BlockAddress((byte)24, (byte)ChannelNumber, 0),
                s => s._RMS);
            _scalarDisplacementRMS.UnitId = Units.Micrometer;
            _scalarDisplacementRMS.RangeMin = 0;
            _scalarDisplacementRMS.Source = new BlockAddress((byte)3, (byte)ChannelNumber, 3);



            _scalarVelocityPP = new NumericScalarSource("Velocity P-P", "CommonProfileModule", "lblVelocityPP");
            _scalarVelocityPP.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                new BlockAddress((byte)24, (byte)ChannelNumber, 0),
                s => s._Peak2Peak);
            _scalarVelocityPP.UnitId = Units.MillimeterPerSecond;
            _scalarVelocityPP.RangeMin = 0;
            _scalarVelocityPP.Source = new BlockAddress((byte)3, (byte)ChannelNumber, 2);

            _scalarVelocity0P = new NumericScalarSource("Velocity 0-P", "CommonProfileModule", "lblVelocity0P");
            _scalarVelocity0P.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                new BlockAddress((byte)24, (byte)ChannelNumber, 0),
                s => s._Zero2Peak);
            _scalarVelocity0P.UnitId = Units.MillimeterPerSecond;
            _scalarVelocity0P.RangeMin = 0;
            _scalarVelocity0P.Source = new BlockAddress((byte)3, (byte)ChannelNumber, 4);

            _scalarVelocityRMS = new NumericScalarSource("Velocity RMS", "CommonProfileModule", "lblVelocityRMS");
            _scalarVelocityRMS.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                new BlockAddress((byte)24, (byte)ChannelNumber, 0),
                s => s._RMS);
            _scalarVelocityRMS.UnitId = Units.MillimeterPerSecond;
            _scalarVelocityRMS.RangeMin = 0;
            _scalarVelocityRMS.Source = new BlockAddress((byte)3, (byte)ChannelNumber, 3);



            _scalarAccelerationPP = new NumericScalarSource("Acceleration P-P", "CommonProfileModule", "lblAccelerationPP");
            _scalarAccelerationPP.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                new BlockAddress((byte)24, (byte)ChannelNumber, 0),
                s => s._Peak2Peak);
            _scalarAccelerationPP.UnitId = Units.Gravity;
            _scalarAccelerationPP.RangeMin = 0;
            _scalarAccelerationPP.Source = new BlockAddress((byte)3, (byte)ChannelNumber, 2);

            _scalarAcceleration0P = new NumericScalarSource("Acceleration 0-P", "CommonProfileModule", "lblAcceleration0P");
            _scalarAcceleration0P.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                new BlockAddress((byte)24, (byte)ChannelNumber, 0),
                s => s._Zero2Peak);
            _scalarAcceleration0P.UnitId = Units.Gravity;
            _scalarAcceleration0P.RangeMin = 0;
            _scalarAcceleration0P.Source = new BlockAddress((byte)3, (byte)ChannelNumber, 4);

            _scalarAccelerationRMS = new NumericScalarSource("Acceleration RMS", "CommonProfileModule", "lblAccelerationRMS");
            _scalarAccelerationRMS.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                new BlockAddress((byte)24, (byte)ChannelNumber, 0),
                s => s._RMS);
            _scalarAccelerationRMS.UnitId = Units.Gravity;
            _scalarAccelerationRMS.RangeMin = 0;
            _scalarAccelerationRMS.Source = new BlockAddress((byte)3, (byte)ChannelNumber, 3);

            // Default
            UpdateScalarSource();
        }

        protected virtual void UpdateMeasuringRange(double rangeMin, double rangeMax)
        {
            _scalarDisplacement0P.RangeMax = rangeMax;
            _scalarDisplacementPP.RangeMax = rangeMax;
            _scalarDisplacementRMS.RangeMax = rangeMax;
            _scalarVelocity0P.RangeMax = rangeMax;
            _scalarVelocityPP.RangeMax = rangeMax;
            _scalarVelocityRMS.RangeMax = rangeMax;
            _scalarAcceleration0P.RangeMax = rangeMax;
            _scalarAccelerationPP.RangeMax = rangeMax;
            _scalarAccelerationRMS.RangeMax = rangeMax;

            _scalarDisplacement0P.RangeMin = rangeMin;
            _scalarDisplacementPP.RangeMin = rangeMin;
            _scalarDisplacementRMS.RangeMin = rangeMin;
            _scalarVelocity0P.RangeMin = rangeMin;
            _scalarVelocityPP.RangeMin = rangeMin;
            _scalarVelocityRMS.RangeMin = rangeMin;
            _scalarAcceleration0P.RangeMin = rangeMin;
            _scalarAccelerationPP.RangeMin = rangeMin;
            _scalarAccelerationRMS.RangeMin = rangeMin;
        }

        /// <summary>
        /// Leaves ScalarSources unchanged when no evaluation is selected or the evaluation is not
        /// one of the nine.
        /// </summary>
        protected virtual void UpdateScalarSource()
        {
            if (SelectedEvaluation == _displacement0P)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarDisplacement0P };
            }
            else if (SelectedEvaluation == _displacementPP)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarDisplacementPP };
            }
            else if (SelectedEvaluation == _displacementRMS)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarDisplacementRMS };
            }
            else if (SelectedEvaluation == _velocity0P)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarVelocity0P };
            }
            else if (SelectedEvaluation == _velocityPP)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarVelocityPP };
            }
            else if (SelectedEvaluation == _velocityRMS)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarVelocityRMS };
            }
            else if (SelectedEvaluation == _acceleration0P)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarAcceleration0P };
            }
            else if (SelectedEvaluation == _accelerationPP)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarAccelerationPP };
            }
            else if (SelectedEvaluation == _accelerationRMS)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarAccelerationRMS };
            }
        }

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
        #endregion

        #region OrderAnalysis

        public bool OrderAnalysisActiv
        {
            get
            {
                return _analysisViewModel.OrderAnalysisActiv;
            }
        }

        /// <summary>
        /// Order slots 0 to 4 of the status block map to orders a to e. Each slot has a magnitude
        /// and a phase source.
        /// </summary>
        private void InitOrderValueSources()
        {
            BlockAddress statusData = new BlockAddress((byte)24, (byte)ChannelNumber, 0);

            // Peak Wert der Elementaranalyse 1 (n0-Anteil)
            _naOrderPeakValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
                statusData,
                s => s._OrderResult._Order[0]._Mag);

            _naOrderPhaseValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
               statusData,
               s => s._OrderResult._Order[0]._Phase);


            // Peak Wert der Elementaranalyse 2 (n0/2-Anteil)
            _nbOrderPeakValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
                statusData,
                s => s._OrderResult._Order[1]._Mag);

            _nbOrderPhaseValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
               statusData,
               s => s._OrderResult._Order[1]._Phase);


            // Peak Wert der Elementaranalyse 3 (n0/1-Anteil)
            _ncOrderPeakValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
                statusData,
                s => s._OrderResult._Order[2]._Mag);

            _ncOrderPhaseValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
               statusData,
               s => s._OrderResult._Order[2]._Phase);


            // Peak Wert der Elementaranalyse 4 (n0*2-Anteil)
            _ndOrderPeakValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
                statusData,
                s => s._OrderResult._Order[3]._Mag);

            _ndOrderPhaseValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
               statusData,
               s => s._OrderResult._Order[3]._Phase);

            // Peak Wert der Elementaranalyse 5 (n0*3-Anteil)
            _neOrderPeakValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
                statusData,
                s => s._OrderResult._Order[4]._Mag);

            _neOrderPhaseValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
               statusData,
               s => s._OrderResult._Order[4]._Phase);

            // The validity flag is read with the extra arguments 2 and 1, as the status-bit
            // sources elsewhere in this class pass a size and a mask.
            _isOrderResultValidValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
               statusData,
               s => s._IsOrderResultValid,
               2,
               1);
        }

        public BlockAddress RunsAtNominalSpeedSource
        {
            get
            {
                return _runsAtNominalSpeedSource;
            }
        }

        public BlockAddress NaOrderPeakSource
        {
            get
            {
                return _ba_NaOrderPeakSource;
            }
        }


        public BlockAddress NaOrderPhaseSource
        {
            get
            {
                return _ba_NaOrderPhaseSource;
            }
        }

        /// <summary>
        /// Plain storage without change notification. Bindings are not updated when the reference
        /// values are written.
        /// </summary>
        public double NaOrderPeakRefValue
        {
            get
            {
                return _naOrderPeakRefValue;
            }
            set
            {
                _naOrderPeakRefValue = value;         
            }
        }

        public double NaOrderPhaseRefValue
        {
            get
            {
                return _naOrderPhaseRefValue;
            }
            set
            {
                _naOrderPhaseRefValue = value;
            }
        }
       
        public BlockAddress NaOrderPeakRefSource
        {
            get
            {
                return _ba_NaOrderPeakRefSource;
            }
        }

        public BlockAddress NaOrderPhaseRefSource
        {
            get
            {
                return _ba_NaOrderPhaseRefSource;
            }
        }

        public BlockDataSource NaOrderPeakValueSource
        {
            get
            {
                return _naOrderPeakValueSource;
            }
        }

        public BlockDataSource NaOrderPhaseValueSource
        {
            get
            {
                return _naOrderPhaseValueSource;
            }
        }
       
        public BlockAddress NbOrderPeakSource
        {
            get
            {
                return _ba_NbOrderPeakSource;
            }
        }


        public BlockAddress NbOrderPhaseSource
        {
            get
            {
                return _ba_NbOrderPhaseSource;
            }
        }

        public double NbOrderPeakRefValue
        {
            get
            {
                return _nbOrderPeakRefValue;
            }
            set
            {
                _nbOrderPeakRefValue = value;
            }
        }

        public double NbOrderPhaseRefValue
        {
            get
            {
                return _nbOrderPhaseRefValue;
            }
            set
            {
                _nbOrderPhaseRefValue = value;
            }
        }
       
        public BlockAddress NbOrderPeakRefSource
        {
            get
            {
                return _ba_NbOrderPeakRefSource;
            }
        }

        public BlockAddress NbOrderPhaseRefSource
        {
            get
            {
                return _ba_NbOrderPhaseRefSource;
            }
        }

        public BlockDataSource NbOrderPeakValueSource
        {
            get
            {
                return _nbOrderPeakValueSource;
            }
        }

        public BlockDataSource NbOrderPhaseValueSource
        {
            get
            {
                return _nbOrderPhaseValueSource;
            }
        }

        public BlockAddress NcOrderPeakSource
        {
            get
            {
                return _ba_NcOrderPeakSource;
            }
        }


        public BlockAddress NcOrderPhaseSource
        {
            get
            {
                return _ba_NcOrderPhaseSource;
            }
        }

        public double NcOrderPeakRefValue
        {
            get
            {
                return _ncOrderPeakRefValue;
            }
            set
            {
                _ncOrderPeakRefValue = value;
            }
        }

        public double NcOrderPhaseRefValue
        {
            get
            {
                return _ncOrderPhaseRefValue;
            }
            set
            {
                _ncOrderPhaseRefValue = value;
            }
        }
       
        public BlockAddress NcOrderPeakRefSource
        {
            get
            {
                return _ba_NcOrderPeakRefSource;
            }
        }

        public BlockAddress NcOrderPhaseRefSource
        {
            get
            {
                return _ba_NcOrderPhaseRefSource;
            }
        }

        public BlockDataSource NcOrderPeakValueSource
        {
            get
            {
                return _ncOrderPeakValueSource;
            }
        }

        public BlockDataSource NcOrderPhaseValueSource
        {
            get
            {
                return _ncOrderPhaseValueSource;
            }
        }
       
        public BlockAddress NdOrderPeakSource
        {
            get
            {
                return _ba_NdOrderPeakSource;
            }
        }


        public BlockAddress NdOrderPhaseSource
        {
            get
            {
                return _ba_NdOrderPhaseSource;
            }
        }

        public double NdOrderPeakRefValue
        {
            get
            {
                return _ndOrderPeakRefValue;
            }
            set
            {
                _ndOrderPeakRefValue = value;
            }
        }

        public double NdOrderPhaseRefValue
        {
            get
            {
                return _ndOrderPhaseRefValue;
            }
            set
            {
                _ndOrderPhaseRefValue = value;
            }
        }
       
        public BlockAddress NdOrderPeakRefSource
        {
            get
            {
                return _ba_NdOrderPeakRefSource;
            }
        }

        public BlockAddress NdOrderPhaseRefSource
        {
            get
            {
                return _ba_NdOrderPhaseRefSource;
            }
        }


        public BlockDataSource NdOrderPeakValueSource
        {
            get
            {
                return _ndOrderPeakValueSource;
            }
        }

        public BlockDataSource NdOrderPhaseValueSource
        {
            get
            {
                return _ndOrderPhaseValueSource;
            }
        }

        public BlockAddress NeOrderPeakSource
        {
            get
            {
                return _ba_NeOrderPeakSource;
            }
        }


        public BlockAddress NeOrderPhaseSource
        {
            get
            {
                return _ba_NeOrderPhaseSource;
            }
        }

        public double NeOrderPeakRefValue
        {
            get
            {
                return _neOrderPeakRefValue;
            }
            set
            {
                _neOrderPeakRefValue = value;
            }
        }

        public double NeOrderPhaseRefValue
        {
            get
            {
                return _neOrderPhaseRefValue;
            }
            set
            {
                _neOrderPhaseRefValue = value;
            }
        }
       
        public BlockAddress NeOrderPeakRefSource
        {
            get
            {
                return _ba_NeOrderPeakRefSource;
            }
        }

        public BlockAddress NeOrderPhaseRefSource
        {
            get
            {
                return _ba_NeOrderPhaseRefSource;
            }
        }

        public BlockDataSource NeOrderPeakValueSource
        {
            get
            {
                return _neOrderPeakValueSource;
            }
        }

        public BlockDataSource NeOrderPhaseValueSource
        {
            get
            {
                return _neOrderPhaseValueSource;
            }
        }

        public BlockDataSource IsOrderResultValidValueSource
        {
            get
            {
                return _isOrderResultValidValueSource;
            }
        }

        #endregion

        #region Analysis
        public double PeakMeasuringRangeMin
        {
            get
            {
                return 0;
            }
        }
        public double PeakMeasuringRangeMax
        {
            get
            {
                return MeasuringRange;
            }
        }
        public string PeakUnitId
        {
            get
            {
                if(SelectedEvaluation != null)
                    return SelectedEvaluation.Unit_id;

                return null;
            }
        }

        /// <summary>
        /// The band setting elements are numbered 1 to 8, while the peak values array is indexed
        /// from 0, so band n reads _PeakValues[n - 1].
        /// </summary>
        private void InitBandValueSources()
        {
            // Peak Values	
            BlockAddress peakvalues = new BlockAddress((byte)34, (byte)ChannelNumber, 0);
            _band1Source = new BlockAddress((byte)5, (byte)ChannelNumber, 1);
            _band2Source = new BlockAddress((byte)5, (byte)ChannelNumber, 2);
            _band3Source = new BlockAddress((byte)5, (byte)ChannelNumber, 3);
            _band4Source = new BlockAddress((byte)5, (byte)ChannelNumber, 4);
            _band5Source = new BlockAddress((byte)5, (byte)ChannelNumber, 5);
            _band6Source = new BlockAddress((byte)5, (byte)ChannelNumber, 6);
            _band7Source = new BlockAddress((byte)5, (byte)ChannelNumber, 7);
            _band8Source = new BlockAddress((byte)5, (byte)ChannelNumber, 8);

            _band1BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(
                peakvalues,
                blk => blk._PeakValues[0]);
            _band2BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(
                peakvalues,
                blk => blk._PeakValues[1]);
            _band3BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(
                peakvalues,
                blk => blk._PeakValues[2]);
            _band4BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(
                peakvalues,
                blk => blk._PeakValues[3]);
            _band5BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(
                peakvalues,
                blk => blk._PeakValues[4]);
            _band6BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(
                peakvalues,
                blk => blk._PeakValues[5]);
            _band7BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(
                peakvalues,
                 blk => blk._PeakValues[6]);
            _band8BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(
                 peakvalues,
                  blk => blk._PeakValues[7]);
        }

        public bool BandAnalysisActiv
        {
            get
            {
                return _analysisViewModel.BandAnalysisActiv;
            }
        }

        public bool EnergyInBandAnalysisActiv
        {
            get
            {
                return _analysisViewModel.EnergyInBandAnalysisActiv;
            }
        }

        public float Band1RangeMin
        {
            get
            {
                return _analysisViewModel.Band1RangeMin;
            }
        }

        public float Band1RangeMax
        {
            get
            {
                return _analysisViewModel.Band1RangeMax;
            }
        }

        public float Band2RangeMin
        {
            get
            {
                return _analysisViewModel.Band2RangeMin;
            }
        }

        public float Band2RangeMax
        {
            get
            {
                return _analysisViewModel.Band2RangeMax;
            }
        }

        public float Band3RangeMin
        {
            get
            {
                return _analysisViewModel.Band3RangeMin;
            }
        }

        public float Band3RangeMax
        {
            get
            {
                return _analysisViewModel.Band3RangeMax;
            }
        }

        
        public float Band4RangeMin
        {
            get
            {
                return _analysisViewModel.Band4RangeMin;
            }
        }


        public float Band4RangeMax
        {
            get
            {
                return _analysisViewModel.Band4RangeMax;
            }
        }

        public float Band5RangeMin
        {
            get
            {
                return _analysisViewModel.Band5RangeMin;
            }
        }

        public float Band5RangeMax
        {
            get
            {
                return _analysisViewModel.Band5RangeMax;
            }
        }
        
        public float Band6RangeMin
        {
            get
            {
                return _analysisViewModel.Band6RangeMin;
            }
        }

        public float Band6RangeMax
        {
            get
            {
                return _analysisViewModel.Band6RangeMax;
            }
        }

        public float Band7RangeMin
        {
            get
            {
                return _analysisViewModel.Band7RangeMin;
            }
        }

        public float Band7RangeMax
        {
            get
            {
                return _analysisViewModel.Band7RangeMax;
            }
        }

        public float Band8RangeMin
        {
            get
            {
                return _analysisViewModel.Band8RangeMin;
            }
        }

        public float Band8RangeMax
        {
            get
            {
                return _analysisViewModel.Band8RangeMax;
            }
        }

        public BlockAddress Band1Source
        {
            get
            {
                return _band1Source;
            }
        }

        public BlockAddress Band2Source
        {
            get
            {
                return _band2Source;
            }
        }

        public BlockAddress Band3Source
        {
            get
            {
                return _band3Source;
            }
        }

        public BlockAddress Band4Source
        {
            get
            {
                return _band4Source;
            }
        }

        public BlockAddress Band5Source
        {
            get
            {
                return _band5Source;
            }
        }

        public BlockAddress Band6Source
        {
            get
            {
                return _band6Source;
            }
        }

        public BlockAddress Band7Source
        {
            get
            {
                return _band7Source;
            }
        }

        public BlockAddress Band8Source
        {
            get
            {
                return _band8Source;
            }
        }

        public BlockDataSource Band1BlockDataSource
        {
            get
            {
                return _band1BlockDataSource;
            }
        }

        public BlockDataSource Band2BlockDataSource
        {
            get
            {
                return _band2BlockDataSource;
            }
        }

        public BlockDataSource Band3BlockDataSource
        {
            get
            {
                return _band3BlockDataSource;
            }
        }

        public BlockDataSource Band4BlockDataSource
        {
            get
            {
                return _band4BlockDataSource;
            }
        }

        public BlockDataSource Band5BlockDataSource
        {
            get
            {
                return _band5BlockDataSource;
            }
        }

        public BlockDataSource Band6BlockDataSource
        {
            get
            {
                return _band6BlockDataSource;
            }
        }

        public BlockDataSource Band7BlockDataSource
        {
            get
            {
                return _band7BlockDataSource;
            }
        }

        public BlockDataSource Band8BlockDataSource
        {
            get
            {
                return _band8BlockDataSource;
            }
        }

        public double BandMeasuringRangeMin
        {
            get
            {
                return 0;
            }
        }
        public double BandMeasuringRangeMax
        {
            get
            {
                return MeasuringRange;
            }
        }
        public string BandUnitId
        {
            get
            {
                return _feeder.UnitId;
            }
        }

        /// <summary>
        /// Only micrometer, mm/s and g sensors have an energy unit. Other units, including m/s² and
        /// m/s, give None.
        /// </summary>
        public string EnergyInBandUnitId
        {
            get
            {
                switch(this.BandUnitId)
                {
                    case Units.Micrometer:
                        return Units.MicrometerSquaredPerHertz;
                    case Units.MillimeterPerSecond:
                        return Units.MillimeterSquaredPerSecond;
                    case Units.Gravity:
                        return Units.GravitySquaredPerHertz;
                    default:
                        return Units.None;
                }
                
            }
        }

        private void InitPeakVueValueSources()
        {
            //blockaddresses
            BlockAddress peakVue = new BlockAddress((byte)37, (byte)ChannelNumber, 0);
            // The PeakVue setting sits in the channel number plus 2 of the measurement block, so
            // channel 1 uses 3 and channel 2 uses 4.
            _peakVueSource = new BlockAddress((byte)3, (byte)(ChannelNumber + 2), 4);

            //datasources
            _peakVueBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataPeakVue, float>(
                peakVue,
                blk => blk._Zero2Peak);
        }

        public bool PeakVueAnalysisActiv
        {
            get
            {
                return _analysisViewModel.PeakVueActiv;
            }
        }

        public double PeakVueMeasuringRangeMin
        {
            get
            {
                return 0;
            }
        }
        public double PeakVueMeasuringRangeMax
        {
            get
            {
                return _analysisViewModel.PeakVueMeasuringRange;
            }
        }

        public string PeakVueUnit
        {
            get
            {
                return _feeder.UnitId;
            }
        }
        
        public BlockAddress PeakVueDataSource
        {
            get
            {
                return _peakVueSource;
            }
        }

        public BlockDataSource PeakVueBlockDataSource
        {
            get
            {
                return _peakVueBlockDataSource;
            }
        }
        #endregion

        /// <summary>
        /// Key-function changes in the dual profile re-raise SelectedKeySource so that
        /// CheckKeySetting runs again. Handlers are added on every assignment and are never
        /// removed.
        /// </summary>
        public AbstractConfigProfile Profile
        {
            get { return _profile; }
            set 
            { 
                _profile = value;

                WendyMonitorDualProfile mProfile = value as WendyMonitorDualProfile;
                if(mProfile != null)
                {
                    mProfile.DigitalIn.Key1Fct.PropertyChanged += delegate
                    {
                        this.RaisePropertyChanged("SelectedKeySource");
                    };
                    mProfile.DigitalIn.Key2Fct.PropertyChanged += delegate
                    {
                        this.RaisePropertyChanged("SelectedKeySource");
                    };
                }
            }
        }

        #region IChannelOk
        public BlockAddress ChannelNotOkSource
        {
            get
            {
                return MeasurementNotOkSource;
            }
        }

        public BlockAddress ChannelDelayedNotOkSource
        {
            get
            {
                return MeasurementDelayedNotOkSource;
            }
        }

        public BlockAddress ChannelOkSource
        {
            get
            {
                return MeasurementOkSource;
            }
        }

        public BlockAddress ChannelDelayedOkSource
        {
            get
            {
                return MeasurementDelayedOkSource;
            }
        }

        /// <summary>
        /// The same card-wide temperature alarm address is used for every channel.
        /// </summary>
        public BlockAddress GlobalCardWarning
        {
            get
            {
                return WendyMonitorDualProfile.BA_TemperaturAlarm;
            }
        }
        #endregion
    }
}
