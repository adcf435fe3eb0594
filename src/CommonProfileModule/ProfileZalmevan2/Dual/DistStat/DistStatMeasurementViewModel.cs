/*
 * Holds the settings of one static distance channel and moves them between the editor and a device
 * container. These settings are the evaluation, geometric factor, shift, invert, key source, speed
 * limits and cutoff frequencies. The constructor wires up the sensor input (feeder), the
 * linearization model and the run-up/down model. It then builds block addresses, evaluations, key
 * sources and scalar sources, and snapshots the result as the unchanged baseline. WriteToContainer
 * puts the settings into device blocks and writes status metadata: widgets, bit-masked data
 * sources and data-window paths. ReadFromContainer loads them back, checks the blocks through
 * helpers and resets the baseline. Setters trigger each other: a new key refreshes the evaluation
 * list, a new evaluation swaps scalar sources and speed/frequency defaults, and range-affecting
 * values recompute the measuring range of all four scalar sources.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.AcquisitionSetting;
using CommonProfileModule.Profile.RunUpDown;
using CommonProfileModule.ProfileZalmevan;
using CommonProfileModule.ProfileZalmevan.Dual;
using CommonProfileModule.ProfileZalmevan2.Linearization;
using CommonUIInterfaces.UiMessages;
using GenericUIModule;
using GenericUIModule.ViewModels;
using System.Windows.Input;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using WendyProfilModule.Groups;

using DravaRia.AtgCommunication;
using PelraVia;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonUIInterfaces.I18n;
using log4net;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WidgetPaths = WendyBaseInterface.WidgetPaths;
using WidgetDescription = GenericUIModule.WidgetDescription;
using UIMetaDataPaths = GenericUIModule.WidgetDescription.UIMetaDataPaths;
using BlockDataSourceHelper = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper;

using CommonServiceLocator;

namespace CommonProfileModule.ProfileZalmevan2.Dual.DistStat
{
    /// <summary>
    /// Stellt ein Profil mit einem Kanal für statische Messungen einer Schwingung dar.
    /// </summary>
    [I18NAttribute("CommonProfileModule")]
    public class DistStatMeasurementViewModel : BindableBase, IResetCustomSetting, IScalarMeasurement, IBypassCok
    {
        /// <summary>
        /// Marked for MEF import, but the constructor also fetches it from the service locator.
        /// Every use checks it for null first, because neither route is guaranteed to fill it.
        /// </summary>
        [Import]
        protected IMsgProvider _msgProvider;

        #region Constructor

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="DistStatMeasurementViewModel" />-Klasse.
        /// </summary>
        public DistStatMeasurementViewModel()
            : this(null, null, 1, null)
        {
        }


        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="DistStatMeasurementViewModel" />-Klasse.
        /// </summary>
        /// <param name="feeder">The feeder.</param>
        /// <param name="channelNumber">The channel number.</param>
        public DistStatMeasurementViewModel(WendyBaseInterface.WendyProfil.AbstractSingleChannelPart parent, ISensorInput feeder, int channelNumber, LinearizationViewModel linViewModel)
        {
            // A failing service-locator lookup is swallowed on purpose. The model then works
            // without user messages; only the warnings in ReadCurrDisplacement depend on this
            // provider.
            try
            {
                _msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            }
            catch { }

            // Unlike the message provider, this lookup is not guarded. The i18n manager is needed
            // below to keep MeasurementDisplayName and DisplayName localized.
            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            _feeder = feeder;
            _linViewModel = linViewModel;
            // A weak event subscription is used. Changes to the linearization limits refresh the
            // measuring range. The parameterless constructor passes no linearization.
            if (_linViewModel != null)
            {
                // An empty property name subscribes to every property change of the linearization
                // model. The handler itself filters for the two limit properties.
                PropertyChangedEventManager.AddHandler(_linViewModel, _linViewModel_PropertyChanged, "");
            }
            _channelNumber = channelNumber;
            // The channel number is narrowed through ushort into ChannelEnum. For example, channel
            // 2 becomes the enum value 2, and RunUpDownViewModel and the config group receive that
            // enum value.
            _measureChannel = (ChannelEnum)(ushort)channelNumber;
            // The parameterless constructor passes no parent, so the measurement key stays null
            // and no localized measurement name is registered.
            if (parent != null && parent.MeasurementKey.Length > 0)
            {
                _measurementKey = parent.MeasurementKey;
                _i18nManager.RegisterPropertyUpdate<DistStatMeasurementViewModel>(this, "CommonProfileModule", _measurementKey, x=> x.MeasurementDisplayName);
            }
            if (_feeder != null)
            {
                // Each time the sensor input reports changed ranges, the handler rebuilds the
                // evaluation list, adjusts the linearization and recomputes the measuring range,
                // in that order.
                _feeder.RangesAndCoChanged += SensorInputViewModel_RangesAndCoChanged;
            }

            // The analysis and run-up/down models must exist before Init. Selecting the first key
            // source during Init sets RunUpDown.KeyAvailable, and the evaluation change it causes
            // writes cutoff frequencies into _analysisViewModel.
            _analysisViewModel = new ZalmevanAnalysisViewModel(channelNumber, _feeder);
            _runUpDownViewModel = new RunUpDownViewModel((byte)channelNumber, MeasureChannel);
            // Run-up/down changes feed into the combined HasChanges flag through the handler
            // below.
            _runUpDownViewModel.PropertyChanged += _runUpDownViewModel_PropertyChanged;

            // Init runs before the change detector is created, so defaults applied while building
            // sources and selections are not reported as user changes.
            Init();
            // Without a feeder no evaluation is offered, so none is selected.
            if (_feeder != null)
            {
                // Applies the feeder's current unit and ranges once, as if the sensor input had
                // just raised RangesAndCoChanged.
                SensorInputViewModel_RangesAndCoChanged();
            }
            // Fills SubSpeed, OverSpeed, SpeedTolerance, rotations and cutoffs from NominalSpeed
            // for the evaluation now selected. With no selection (no feeder) neither branch runs
            // and the field defaults remain.
            ResetSpeedCustomSetting();
            // Must come last among the setup steps. SetOriginals inside it records the values
            // produced by Init and the speed reset as the unchanged state.
            InitChangeDetector();
            // Replaces the command created in Init with one that also has a CanExecute delegate.
            // ConfigGroups is built lazily, so a config group created after construction gets this
            // instance.
            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect, CanExecuteconfigParaSelect);
        }

        private void _linViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the linearization limits affect MinMeasureRange and MaxMeasureRange. Other
            // linearization property changes are ignored here.
            if (e.PropertyName == "MaxPositionValue" || e.PropertyName == "MinPositionValue")
            {
                SetMeasuringRangeAndUnit(_feeder.UnitId);
            }
        }

        private void _runUpDownViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                // The combined flag is true if any of the four change sources reports changes.
                // This is the same rule that the change detector's SetHasChanges callback applies.
                HasChanges = _runUpDownViewModel.HasChanges || _analysisViewModel.HasChanges || _linViewModel.HasChanges || _changeDetector.HasChanges;
            }
        }

        /// <summary>
        /// Starts empty. Until UpdateAvailableEvaluations fills it from a feeder,
        /// CheckSelectedEvaluation reports any selection, including none, as invalid.
        /// </summary>
        private IEnumerable<Evaluation> _availableEvaluations = new List<Evaluation>();
        private ISensorInput _feeder;
        /// <summary>
        /// Custom-settings flags keyed by group pattern such as "^Measurement$". A key that is
        /// missing reads as false in GetCustomSettings.
        /// </summary>
        private Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();
        /// <summary>
        /// Starts true, and ReadFromContainer also falls back to true when the status metadata
        /// lacks the per-channel entry.
        /// </summary>
        private bool _bypassAffectsCok = true;
        private float _geometricFactor = 1;
        /// <summary>
        /// The geometric factor last read from the device container. ReadCurrDisplacement divides
        /// by it to undo the scaling already applied to the live value.
        /// </summary>
        private float _currentGeometricFactor = 1;
        private float _shift;
        private bool _shiftAffectMeasuringRange;
        /// <summary>
        /// The shift last read from the device container, added back to the live value by
        /// ReadCurrDisplacement before dividing by CurrentGeometricFactor.
        /// </summary>
        private float _currentShift = 0;
        private bool _invert;
        private bool _useSpeed;
        /// <summary>
        /// Backing value of Phaseshiftpistonangle. The getter hides it as 0 outside triggered rod
        /// drop, but the field keeps its value and is read directly by
        /// CheckPistonAndTriggerAngleSum.
        /// </summary>
        public float _PhaseShiftPistonAngle;
        /// <summary>
        /// Backing value of Phaseshifttriggerangle, hidden as 0 by its getter outside triggered rod
        /// drop in the same way as the piston angle.
        /// </summary>
        public float _PhaseShiftTriggerAngle;
        public float _toleranceAngle;
        /// <summary>
        /// UpdateFrequencyRanges switches this between 3000 (distance) and 300 (rod evaluations),
        /// but only when it still holds the other of those two values.
        /// </summary>
        private double _nominalSpeed = 3000;
        private double _subspeed;
        private double _overSpeed;
        private double speedTolerance;
        /// <summary>
        /// The defaults 4 and 2 match what ResetSpeedCustomSetting writes for distance and the
        /// non-triggered rod evaluations. Triggered rod drop uses 1 for both.
        /// </summary>
        private short rotationsPerCycleStationary = 4;
        private short rotationsPerCycleInstationary = 2;
        /// <summary>
        /// Starts at 10, the same value as FIX_BLOCKLEN_STATIC, which is also the non-triggered
        /// maximum in UpperCutoffFrequencyMaxRange.
        /// </summary>
        private double _upperCutoffFrequency = 10;
        private double _lowerCutoffFrequency;
        private List<KeySource> _keySources;
        /// <summary>
        /// Bit-masked view of the system status using this channel's not-OK mask. It is built once
        /// in InitMeasurementSources with the BypassAffectsCok value in effect at that time.
        /// </summary>
        private BlockDataSource _measurementNotOkBlockDataSource;
        /// <summary>
        /// Status-manager addresses for immediate and delayed OK/not-OK states, all created in
        /// InitMeasurementSources from the channel number.
        /// </summary>
        private BlockAddress _measurementOkSource;
        private BlockAddress _measurementNotOkSource;
        private BlockAddress _measurementDelayedOkSource;
        private BlockAddress _measurementDelayedNotOkSource;
        private string _displayName;
        private string _measurementDisplayName;
        private int _channelNumber;
        private string _measurementKey;
        private ChannelEnum _measureChannel;
        /// <summary>
        /// Holds exactly one element after each UpdateScalarSource call: the scalar source
        /// belonging to the selected evaluation.
        /// </summary>
        private IEnumerable<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();
        /// <summary>
        /// Four scalar sources that read the same displacement field and differ only in label.
        /// SetMeasuringRangeAndUnit keeps their unit and range identical.
        /// </summary>
        private NumericScalarSource _scalarValueDistance;
        private NumericScalarSource _scalarValueRodDrop;
        private NumericScalarSource _scalarValueRodGap;
        private NumericScalarSource _scalarValueRodDropTriggerMode;
        private AbstractConfigProfile _profile;
        /// <summary>
        /// This single constant serves as the BasisInfo block component, the default and maximum
        /// non-triggered upper cutoff frequency, and the argument passed to every
        /// SpeedsettingsHelper call. Changing it affects all of these together.
        /// </summary>
        public const int FIX_BLOCKLEN_STATIC = 10;
        protected Ii18nManager _i18nManager;
        /// <summary>
        /// Device block addresses built by InitBlockAddress. The data-log, measurement and speed
        /// addresses are set only for channels 1 and 2.
        /// </summary>
        private BlockAddress _ba_statusManager;
        private BlockAddress _ba_SystemState;
        private BlockAddress _ba_DataLogReq;
        private BlockAddress _ba_BasisInfo;
        private BlockAddress _ba_NoTach;
        private BlockAddress _ba_Tach1;
        private BlockAddress _ba_Tach2;
        private BlockAddress _ba_MeasureDistStat;
        private BlockAddress _ba_MeasureDistStat_Speed;
        private readonly ZalmevanAnalysisViewModel _analysisViewModel;
        private readonly RunUpDownViewModel _runUpDownViewModel;
        private readonly LinearizationViewModel _linViewModel;
        /// <summary>
        /// Tracks the properties registered in InitChangeDetector against a snapshot taken by
        /// SetOriginals.
        /// </summary>
        private ChangeDetector<DistStatMeasurementViewModel> _changeDetector;
        private bool _hasChanges;
        private Prism.Commands.DelegateCommand<ActionHookEvent> _configParaSelectCmd;
        private IConfigurableDevice _editorDeviceContext;

        /// <summary>
        /// The four evaluation instances are compared by reference throughout, so any selected
        /// value must be one of these objects and not an equal copy.
        /// </summary>
        protected Evaluation _displacementDistance;
        protected Evaluation _displacementRodDrop;
        protected Evaluation _displacementRodGap;
        protected Evaluation _displacementRodDropTriggerMode;
        /// <summary>
        /// Caches only the last result. ResKeyMeasurementName and ResKeyGroupName overwrite these
        /// fields on every read.
        /// </summary>
        private string _resKeyMeasurementName;
        /// <summary>
        /// Created on first access to ConfigGroups and reused afterwards.
        /// </summary>
        private IEnumerable<ProfileConfigGroup> _configGroups;
        private KeySource _selectedKeySource;
        private Evaluation _selectedEvaluation;
        private string _resKeyGroupName;

        /// <summary>
        /// Gets the run up down.
        /// </summary>
        /// <value>The run up down.</value>
        public RunUpDownViewModel RunUpDown
        {
            get { return _runUpDownViewModel; }
        }
        #endregion

        #region HasChanges
        /// <summary>
        /// Geter/Setter for HasChanges-Property
        /// </summary>
        public bool HasChanges
        {
            // The setter raises PropertyChanged even when the value is unchanged, so bound views
            // refresh on each recomputation.
            get { return _hasChanges; }
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<DistStatMeasurementViewModel>(this);
            // The detector's own verdict is ORed with the linearization, analysis and run-up/down
            // models, so the view model shows changes if any part has them.
            _changeDetector.SetHasChanges = x => HasChanges = x || _linViewModel.HasChanges || _analysisViewModel.HasChanges || _runUpDownViewModel.HasChanges;
            // Only the properties listed here count as edits. ToleranceAngle and BypassAffectsCok,
            // for example, are not in this list.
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
            _changeDetector.Add(x => x.Phaseshiftpistonangle);
            _changeDetector.Add(x => x.Phaseshifttriggerangle);

            // Takes the current values as the baseline. ReadFromContainer calls it again so that
            // freshly loaded settings report no changes.
            _changeDetector.SetOriginals();
        }
        #endregion

        #region ConfigParaSelectCmd

        /// <summary>
        /// Property: DelegateCommand -> GetCurrDisplacementCommand
        /// </summary>
        public DelegateCommand<ActionHookEvent> ConfigParaSelectCmd
        {
            get { return _configParaSelectCmd; }

            protected set
            {
                _configParaSelectCmd = value;
                RaisePropertyChanged("ConfigParaSelectCmd");
            }
        }
        /// <summary>
        /// Method Execute of <see cref="ConfigParaSelectCmd"/>.
        /// </summary>
        public void ExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {
            // Only the "GetCurrDisplacement" key is handled. That is the key declared by the
            // ActionHook attribute on Shift; any other action key does nothing.
            if (actionHookEvent.ActionKey == "GetCurrDisplacement")
            {
                GetCurrDisplacement();
            }
        }
        /// <summary>
        /// Method CanExecute of <see cref="ConfigParaSelectCmd"/>.
        /// </summary>
        public bool CanExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {
            // The command can run at any time. Failures such as an offline device are reported by
            // ReadCurrDisplacement instead.
            return true;
        }
        #endregion


        /// <summary>
        /// ReadCurrDisplacement takes the device from here to check its online state and look up
        /// the live displacement in its status tree.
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

        /// <summary>
        /// meta data path in statusstore gui of a channel
        /// </summary>
        public string MetaDataGuiPath
        {
            get
            {
                // Channels 1 to 4 each get their own GUI path. Any other number falls back to the
                // channel 1 path, so such channels would share its widgets.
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

        #region MetadataPath
        public string MetaDataDataPath
        {
            get
            {
                // Maps channels 1 to 4 to their data-window paths, with the channel 1 path as
                // fallback, mirroring MetaDataGuiPath.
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


        #region Create & Init
        /// <summary>
        /// Inits this instance.
        /// </summary>
        private void Init()
        {
            // The order matters. Key sources refer to the tach addresses and evaluation instances
            // created by the first two calls, and the measurement sources need _ba_SystemState and
            // finish by choosing the scalar source for the evaluation selected while adding key
            // sources.
            this.InitBlockAddress();
            this.InitEvaluations();
            this.InitKeySources();

            //state
            InitMeasurementSources();

            // Keeps DisplayName localized from ResKeyGroupName; for example, channel 1 registers
            // "lblDistStatCh1".
            ServiceLocator.Current.GetInstance<Ii18nManager>().RegisterPropertyUpdate<DistStatMeasurementViewModel>(this, "CommonProfileModule", ResKeyGroupName, x => x.DisplayName);
            // Selecting a key source during InitKeySources runs before this line, which is why the
            // SelectedEvaluation setter uses a null-conditional call on the command. The
            // constructor later replaces this instance.
            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect);
        }

        protected virtual void InitEvaluations()
        {
            // The ids 1 to 4 are written to measureStat.Evaluationid and BasisInfo, and
            // ReadFromContainer maps a stored id back to the instance with the same id.
            _displacementDistance = new Evaluation("CommonProfileModule", "lblDistance", "unit_millimeter", 1);
            _displacementRodDrop = new Evaluation("CommonProfileModule", "lblRoddrop", "unit_millimeter", 2);
            _displacementRodGap = new Evaluation("CommonProfileModule", "lblRodgap", "unit_millimeter", 3);
            _displacementRodDropTriggerMode = new Evaluation("CommonProfileModule", "lblRoddropTriggerMode", "unit_millimeter", 4);
        }

        protected virtual void UpdateAvailableEvaluations(string sensorUnit)
        {
            // Eddy-current sensor types get distance, rod gap and rod drop, in that order.
            // Triggered rod drop is added only while a tacho key (key 1 or key 2) is selected.
            if (typeof(AbstractEddyCurrentSensor).IsAssignableFrom(_feeder.SelectedSensorType))
            {
                // This assigns the backing field and not the property, so no notification fires
                // until the explicit RaisePropertyChanged after the optional trigger-mode entry is
                // added.
                _availableEvaluations = new List<Evaluation>()
                {
                    _displacementDistance,
                    _displacementRodGap,
                    _displacementRodDrop
                };

                if (IsSelectedKeyTacho)
                {
                    ((List<Evaluation>)AvailableEvaluations).Add(_displacementRodDropTriggerMode);
                }

                RaisePropertyChanged("AvailableEvaluations");
            }
            else
            {
                // Any other sensor type can only measure distance, and the property setter raises
                // the change itself.
                AvailableEvaluations = new List<Evaluation>()
                {
                    _displacementDistance
                };
            }

            // With nothing selected, the first entry (distance) is chosen. An existing selection
            // is kept even if it left the list, and CheckSelectedEvaluation then flags it.
            // Re-raising lets a bound selector re-match it against the new list.
            if (SelectedEvaluation == null)
                SelectedEvaluation = AvailableEvaluations.FirstOrDefault();
            else
                RaisePropertyChanged("SelectedEvaluation");
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                // For example, channel 2 gives "Distance static channel 2".
                return "Distance static channel " + ChannelNumber.ToString();
            }
        }


        /// <summary>
        /// Inits the block address.
        /// </summary>
        private void InitBlockAddress()
        {
            // These blocks are the same for every channel. _ba_NoTach has index 0, which the code
            // treats as "no tacho": UseSpeed becomes false and the speed settings are written
            // without a tach.
            _ba_BasisInfo = new BlockAddress(FIX_BLOCKLEN_STATIC, 1, 0);
            _ba_NoTach = new BlockAddress(0, 0, 0);
            _ba_Tach1 = new BlockAddress(16, 1, 0);
            _ba_Tach2 = new BlockAddress(16, 2, 0);
            _ba_SystemState = new BlockAddress(25, 1, 0);
            _ba_statusManager = new BlockAddress(4, 1, 0);

            // Only channels 1 and 2 get data-log, measurement and speed addresses. For other
            // channel numbers these stay null and the container reads and writes below depend on
            // them.
            switch (ChannelNumber)
            {
                case 1:
                    _ba_DataLogReq = new BlockAddress(70, 1, 0);
                    _ba_MeasureDistStat = new BlockAddress(3, 1, 0);
                    // Same component and index as the measurement block but value 1. This is the
                    // speed part handed to the run-up/down model in WriteToContainer and
                    // ReadFromContainer.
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
        /// Inits the key sources.
        /// </summary>
        private void InitKeySources()
        {
            // The order defines the choices: key 1, key 2, then time. The first entry becomes the
            // initial selection.
            _keySources = new List<KeySource>();
            _keySources.Add(new KeySource("lblKey1", _ba_Tach1));
            _keySources.Add(new KeySource("lblKey2", _ba_Tach2));
            _keySources.Add(new KeySource("lblTime", _ba_NoTach));

            // Key 1 is preselected. Selecting it also refreshes the available evaluations, if
            // there is a feeder.
            SelectedKeySource = KeySources.FirstOrDefault();
        }
        #endregion

        #region IProfile Members

        /// <summary>
        /// Erstellt die ProfileConfigGroup, für die Konfiguration des Profils
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            // Builds one measurement group whose regex names "^Measurement$" and "^Measurement_O$"
            // match the Group attributes on this class's properties. The run-up/down groups are
            // appended. The command array gives the Shift action hook something to execute.
            List<ProfileConfigGroup> result = new List<ProfileConfigGroup>();

            result.Add(new WendyDavConfigGroup(this, "^Measurement$", "^Measurement_O$", "CommonProfileModule", ResKeyMeasurementName, CommonDeviceInterface.Profile.OverviewColumn.Processing, MeasureChannel, CommonDeviceInterface.Profile.GroupType.Measuring, new ICommand[] { ConfigParaSelectCmd }));

            result.AddRange(_runUpDownViewModel.ConfigGroups);

            return result;
        }

        /// <summary>
        /// Gibt die Konfigurationsgruppen zurück
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Built once. Commands or run-up/down groups created later are not reflected in
                // the cached list.
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }

                return _configGroups;
            }
        }
        #endregion

        #region Evaluation
        /// <summary>
        /// Gets the available evaluations.
        /// </summary>
        /// <value>The available evaluations.</value>
        public IEnumerable<Evaluation> AvailableEvaluations
        {
            get { return _availableEvaluations; }
            protected set
            {
                _availableEvaluations = value;
                RaisePropertyChanged("AvailableEvaluations");
            }
        }

        [CrossCheckMethod]
        public CheckResult CheckSelectedEvaluation()
        {
            // A null selection is also not contained in the list and so fails this check.
            if (!AvailableEvaluations.Contains(SelectedEvaluation))
            {
                var result = new CheckResult();
                // Triggered rod drop is only offered with a tacho key, so a missing key gets its
                // own message, which also marks SelectedKeySource.
                if (SelectedEvaluation == _displacementRodDropTriggerMode && IsSelectedKeyTacho == false)
                {
                    result.Message = PropertyHelper.GetLocalizedString("lblRoddropTriggerModeNeedsKey", "CommonProfileModule");
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedKeySource));
                }
                else
                {
                    result.Message = PropertyHelper.GetLocalizedString("lblSelectEvaluation", "CommonProfileModule");
                }
                // Both messages mark SelectedEvaluation as the property to correct.
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedEvaluation));
                return result;
            }
            return null;
        }


        #region ResetCustomSetting

        /// <summary>
        /// Sets the custom settings of the given group to default
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        public void ResetCustomSetting(string groupName)
        {
            // Only the measurement group has defaults to restore; other group names are ignored.
            if (groupName == "^Measurement$")
            {
                ResetSpeedCustomSetting();
            }
        }

        private void ResetSpeedCustomSetting()
        {
            // Distance with NominalSpeed 3000: SubSpeed max(int(3000·250/3000), 1) = 250,
            // SpeedTolerance int(3000·50/3000) = 50, OverSpeed min(int(3000·1.1666…), 65535) =
            // 3500. Then rotations 2 and 4, upper cutoff 10 and lower cutoff 0 are applied.
            if (SelectedEvaluation == _displacementDistance)//1 bedeutet Distance
            {
                PropertyHelper.ForcePropertyChange(x => SubSpeed = x, Math.Max((int)((NominalSpeed * 250) / 3000), 1));
                PropertyHelper.ForcePropertyChange(x => SpeedTolerance = x, (int)((NominalSpeed * 50) / 3000));
                PropertyHelper.ForcePropertyChange(x => OverSpeed = x, Math.Min((int)(NominalSpeed * 1.1666666666666667), 65535));
                // OverSpeed reaches the 65535 cap once NominalSpeed is about 56173 or more. The
                // tolerance is then half the remaining gap; for example, NominalSpeed 60000 gives
                // int((65535 − 60000)·0.5) = 2767.
                if (OverSpeed >= 65535) //zusätzlicher Test auf 65535
                {
                    PropertyHelper.ForcePropertyChange(x => SpeedTolerance = x, (int)((OverSpeed - NominalSpeed) * 0.5));
                }
                PropertyHelper.ForcePropertyChange(x => RotationsPerCycleInstationary = x, (short)2);
                PropertyHelper.ForcePropertyChange(x => RotationsPerCycleStationary = x, (short)4);
                PropertyHelper.ForcePropertyChange(x => UpperCutoffFrequency = x, FIX_BLOCKLEN_STATIC);
                PropertyHelper.ForcePropertyChange(x => LowerCutoffFrequency = x, 0);
            }

            // Rod evaluations with NominalSpeed 300: SubSpeed max(int(300·60/300), 1) = 60,
            // SpeedTolerance int(300·50/300) = 50, OverSpeed min(int(300·2.666…), 65535) = 800.
            if (SelectedEvaluation == _displacementRodDrop || SelectedEvaluation == _displacementRodGap || SelectedEvaluation == _displacementRodDropTriggerMode)
            {
                PropertyHelper.ForcePropertyChange(x => SubSpeed = x, Math.Max((int)((NominalSpeed * 60) / 300), 1));
                PropertyHelper.ForcePropertyChange(x => SpeedTolerance = x, (int)((NominalSpeed * 50) / 300));
                PropertyHelper.ForcePropertyChange(x => OverSpeed = x, Math.Min((int)(NominalSpeed * 2.666666666666667), 65535));
                // In this branch the cap is hit from a NominalSpeed of about 24576. For example,
                // 30000 gives OverSpeed 65535 and tolerance int((65535 − 30000)·0.5) = 17767.
                if (OverSpeed >= 65535) //zusätzlicher Test auf 65535
                {
                    PropertyHelper.ForcePropertyChange(x => SpeedTolerance = x, (int)((OverSpeed - NominalSpeed) * 0.5));
                }
                // Triggered rod drop uses 1 rotation per cycle in both states and an upper cutoff
                // of 2000. Rod drop and rod gap keep 2, 4 and 10 like distance.
                PropertyHelper.ForcePropertyChange(x => RotationsPerCycleInstationary = x, (short)(SelectedEvaluation == _displacementRodDropTriggerMode ? 1 : 2));
                PropertyHelper.ForcePropertyChange(x => RotationsPerCycleStationary = x, (short)(SelectedEvaluation == _displacementRodDropTriggerMode ? 1 : 4));
                PropertyHelper.ForcePropertyChange(x => UpperCutoffFrequency = x, SelectedEvaluation == _displacementRodDropTriggerMode ? 2000 : FIX_BLOCKLEN_STATIC);
                PropertyHelper.ForcePropertyChange(x => LowerCutoffFrequency = x, 0);
            }

        }

        #endregion

        #region HasCustomSettings

        /// <summary>
        /// Determines whether the group has custom settings
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <returns>
        /// 	<c>true</c> if [has custom settings] [the specified group name]; otherwise, <c>false</c>.
        /// </returns>
        public bool HasCustomSettings(string groupName)
        {
            // Reports custom settings as available for every group name.
            return true;
        }
        #endregion

        #region ...asMeasurement

        /// <summary>
        /// Determines whether the specified group name has custom settings
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <returns>
        /// 	<c>true</c> if the specified group name has custom settings; otherwise, <c>false</c>.
        /// </returns>
        public bool GetCustomSettings(string groupName)
        {
            // An unknown group name counts as not customized.
            return _customSettings.ContainsKey(groupName) && _customSettings[groupName];
        }

        /// <summary>
        /// Sets the custom settings.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetCustomSettings(string groupName, bool value)
        {
            // Stores the flag for the group.
            _customSettings[groupName] = value;
            // An empty property name notifies all properties. This makes the string-valued Active
            // conditions such as asMeasurement and CutoffFrequencyActive re-evaluate at once.
            RaisePropertyChanged(string.Empty);
        }

        #endregion
        #endregion

        #region ChannelNumber

        /// <summary>
        /// Gets the channel number.
        /// </summary>
        /// <value>The channel number.</value>
        public int ChannelNumber
        {
            get { return _channelNumber; }
        }
        #endregion

        #region EventHandling

        /// <summary>
        /// Sensorinputs the view model_ data source changed.
        /// </summary>
        private void SensorInputViewModel_RangesAndCoChanged()
        {
            // The evaluation list comes first because it can change the selection and its
            // frequency defaults. The linearization is then adjusted to the feeder before the
            // measuring range is computed from its limits.
            UpdateAvailableEvaluations(_feeder.UnitId);
            _linViewModel.AdjustToFeeder();
            SetMeasuringRangeAndUnit(_feeder.UnitId);
        }
        #endregion

        #region Channel OK Mask
        /// <summary>
        /// Gets the not okay mask for the specified channel No.
        /// </summary>
        /// <param name="channelNo">Channel No.</param>
        public uint GetChannelNotOkMask(int channelNo)
        {
            // ORs together the system-state bits that mean this channel is not OK.
            SystemStateConst systemState = new SystemStateConst();
            UInt32 error = 0;

            // The software, hardware, not-operational, temperature-shutdown and delayed-error bits
            // apply to every channel.
            error |= systemState.SW_ERR;

            error |= systemState.HW_ERR;

            error |= systemState.STATUS_NOT_OPERATIONAL;

            error |= systemState.TEMP_SHUTDOWN;

            error |= systemState.ERR_DELAYED;

            //bypass between COk and channel Ok
            if (BypassAffectsCok)
            {
                // Bypass bits count as not OK only when bypass affects channel OK. The same rule
                // is repeated below for the per-channel bypass bit.
                error |= systemState.BYPASS;
            }

            // Channels 1 and 2 add their own sensor and DC-signal bits. Any other channel number
            // gets only the global bits.
            if (channelNo == 1)
            {
                error |= systemState.SENSOR_IDX1_NOK;

                error |= systemState.SENSOR_IDX1_NOK_DELAYED;

                error |= systemState.SIGNAL_DC_IDX1_NOK;

                error |= systemState.SIGNAL_DC_IDX1_NOK_DELAYED;

                if (BypassAffectsCok)
                {
                    error |= systemState.BYPASS_CH1;
                }
            }

            if (channelNo == 2)
            {
                error |= systemState.SENSOR_IDX2_NOK;

                error |= systemState.SENSOR_IDX2_NOK_DELAYED;

                error |= systemState.SIGNAL_DC_IDX2_NOK;

                error |= systemState.SIGNAL_DC_IDX2_NOK_DELAYED;

                if (BypassAffectsCok)
                {
                    error |= systemState.BYPASS_CH2;
                }

            }
            return error;

        }

        public uint GetChannelNOkDelayedOnlyMask(int channelNo)
        {
            SystemStateConst systemState = new SystemStateConst();
            UInt32 error = 0;
            // Unlike GetChannelNotOkMask, this mask holds only the delayed bits: the global
            // delayed error plus this channel's delayed sensor and signal bits.
            error |= systemState.ERR_DELAYED;
            if (channelNo == 1)
            {
                error |= systemState.SENSOR_IDX1_NOK_DELAYED;
                error |= systemState.SIGNAL_DC_IDX1_NOK_DELAYED;
            }
            if (channelNo == 2)
            {
                error |= systemState.SENSOR_IDX2_NOK_DELAYED;
                error |= systemState.SIGNAL_DC_IDX2_NOK_DELAYED;
            }
            return error;
        }

        private short GetStatusManagerIndexDelayed(int chNo)
        {
            // Gives 1-based status-manager slots behind the immediate ones: channel 1 → 4, channel
            // 2 → 5. WriteToContainer subtracts 1 to index Internalstate.
            return (short)(chNo + 3);
        }

        #endregion

        #region writeToContainer

        #region Paths
        protected string MeasurementEvaluationMetaPath
        {
            // Combined with the channel number it forms BasisInfo keys such as
            // "Measurement.Evaluation1".
            get { return "Measurement.Evaluation"; }
        }

        #endregion

        public void WriteToContainer(AtgContainer configContainer)
        {
            // Refreshes unit and ranges first, so that the trend and data-window metadata written
            // at the end carry the current range.
            SetMeasuringRangeAndUnit(_feeder.UnitId);

            // Blocks are looked up by the addresses from InitBlockAddress. The measurement and
            // data-log addresses exist only for channels 1 and 2.
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            MeasureStaticExt measureStat = configContainer.GetBlock<MeasureStaticExt>(_ba_MeasureDistStat);
            AcquisitionStatic acqStat = measureStat.Acqstatic;
            MeasurementStatic measStat = measureStat.Measstatic;
            StatusManager Status = configContainer.GetBlock<StatusManager>(_ba_statusManager);
            DataLogReq dataLog = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq);

            // The choice of handler depends on the evaluation. Triggered rod drop has its own
            // measurement and acquisition setup.
            AbstractDistStatAcquisitionSetting acqSettingHandler = GetAcquisitionSetting();

            // Applies the cutoff frequencies and the feeder's volt-to-SI factor to the static
            // measurement part of the block.
            acqSettingHandler.SetMeasurement(measStat, LowerCutoffFrequency, UpperCutoffFrequency, _feeder.Volt2SIFactor);

            // Matches UpdateFrequencyRanges: only rod drop and triggered rod drop keep a geometric
            // factor other than 1. The setter also recomputes the measuring range.
            if (SelectedEvaluation != _displacementRodDrop && SelectedEvaluation != _displacementRodDropTriggerMode)
            {
                GeometricFactor = 1;
            }
            measureStat.Outputscale = GeometricFactor;

            // The shift is stored with the opposite sign, and ReadFromContainer negates it back.
            // For example, Shift 0.5 is written as −0.5.
            measureStat.Measstatic.Shift = Shift * -1;
            measureStat.Measstatic.Invert = (byte)(Invert ? 1 : 0);

            // The evaluation's numeric id (1 to 4) is cast directly into the device's evaluation
            // enum.
            measureStat.Evaluationid = (EvaluationIDs)SelectedEvaluation.EvaluationId;

            // For example, channel 2 stores the flag under "ShiftAffectsMeasuringRange2".
            basisInfo.SetValue(string.Format("ShiftAffectsMeasuringRange{0}", ChannelNumber), ShiftAffectsMeasuringRange);

            // Acquisition uses the feeder's source and its valid DC window, narrowed to float.
            acqSettingHandler.SetAcquisition(acqStat, _feeder.Source, (float)_feeder.ValidDCRangeMin, (float)_feeder.ValidDCRangeMax);
            basisInfo.SetValue(MeasurementEvaluationMetaPath + ChannelNumber.ToString(), SelectedEvaluation.EvaluationId);
            // Stores whether the measurement group uses custom settings, so ReadFromContainer
            // knows whether to take cutoffs and checks from the block.
            basisInfo.SetValue("MeasurementCS" + ChannelNumber.ToString(), GetCustomSettings("^Measurement$"));
            // Index 0 is the time key, so no tach speed settings are written.
            if (SelectedKeySource.Value.Index == 0)
            {
                SpeedsettingsHelper.SetSpeedsettingWithoutTach(measStat.Speedsetting, FIX_BLOCKLEN_STATIC);
            }
            else if (GetCustomSettings("^Measurement$") == false)
            {
                // Without custom settings, triggered rod drop still writes the full speed set
                // (from the ResetSpeedCustomSetting defaults), while the other evaluations pass
                // only the nominal speed.
                if (IsRoddropTriggerMode)
                {
                    SpeedsettingsHelper.SetSpeedsettingWithTach(measStat.Speedsetting, SelectedKeySource.Value, NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed,
                        (int)RotationsPerCycleInstationary, (int)RotationsPerCycleStationary, FIX_BLOCKLEN_STATIC);
                }
                else
                {
                    SpeedsettingsHelper.SetSpeedsettingWithTach(measStat.Speedsetting, SelectedKeySource.Value, NominalSpeed, FIX_BLOCKLEN_STATIC);
                }
            }
            else
            {
                // With custom settings, the user-edited speeds and rotations are written in full.
                SpeedsettingsHelper.SetSpeedsettingWithTach(measStat.Speedsetting, SelectedKeySource.Value, NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed,
                     (int)RotationsPerCycleInstationary, (int)RotationsPerCycleStationary, FIX_BLOCKLEN_STATIC);
            }

            // The angles are written only in triggered rod drop. Otherwise the block keeps
            // whatever angle values it already held.
            if (IsRoddropTriggerMode)
            {
                measureStat.Pistonangle = Phaseshiftpistonangle;
                measureStat.Triggerangle = Phaseshifttriggerangle;
                measureStat.Toleranceangle = ToleranceAngle;
            }

            // The immediate slot for channel n is Internalstate[n − 1], with the full not-OK mask
            // and an expectation value of 0.
            Status.Internalstate[ChannelNumber - 1].Expectationvalue = 0;
            Status.Internalstate[ChannelNumber - 1].Internalstatusmask = (int)GetChannelNotOkMask(ChannelNumber);

            // The delayed slot is index n + 2 (channel 1 → 3, channel 2 → 4) and receives only the
            // delayed bits.
            Status.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber) - 1].Expectationvalue = 0;
            Status.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber) - 1].Internalstatusmask = (int)GetChannelNOkDelayedOnlyMask(ChannelNumber);

            // ReadFromContainer checks the same address, so the two must stay in sync.
            DataLogReqHelper.SetDataLogReq(dataLog, new BlockAddress(3, (byte)ChannelNumber, 3));

            // The sub-models write their own blocks. The run-up/down model receives this view
            // model and the speed sub-address.
            _analysisViewModel.WriteToContainer(configContainer, null);

            _runUpDownViewModel.WriteToContainer(configContainer, this, this._ba_MeasureDistStat_Speed);

            // Metadata is written last because it reads Decimationratedc from the acquisition part
            // that the handler filled above.
            WriteMetadataToContainer(configContainer, acqStat);
        }
        #endregion

        #region IsSelectedKeyTacho

        public bool IsSelectedKeyTacho
        {
            get
            {
                // Compares the selected address by reference with the two tach addresses, so the
                // time key and any other address give false. A key source must be selected.
                if(SelectedKeySource.Value == _ba_Tach1 || SelectedKeySource.Value == _ba_Tach2)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

        #region GetAcquisitionSetting

        private AbstractDistStatAcquisitionSetting GetAcquisitionSetting()
        {
            // Returns a new handler on every call. ReadFromContainer therefore picks it from the
            // evaluation restored just before.
            if (IsRoddropTriggerMode)
            {
                return new ProfileZalmevan2.AcquisitionSetting.DistStatAcqRodDropTriggeredMode();
            }

            return new DistStatAcq();
        }

        #endregion

        #region WriteMetadataToContainer

        /// <summary>
        /// Write Metadata to Container
        /// </summary>
        private void WriteMetadataToContainer(AtgContainer container, AcquisitionStatic Acqstatic)
        {
            Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            // The document is edited in place throughout this method and stored back into the
            // container at the end.
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(container);
            // Stored per channel, and read back by ReadFromContainer with a fallback of true.
            statusMetaData.SetElement(WendyBaseInterface.WidgetPaths.BypassCokHelper.GetBypassAffectsChannelOkBsonPath(ChannelNumber), BypassAffectsCok);

            // Channels 1 to 4 each get a channel name label and the feeder's point id in the GUI
            // tree and on the card info fields. Other channel numbers get neither.
            switch (ChannelNumber)
            {
                case 1:
                    statusMetaData.SetElement("GUI.Channels.1.Name.TT", "lblChannel1");
                    statusMetaData.SetElement("GUI.Channels.1.PointId.C", _feeder.PointId);
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "CH1")+".TT", "lblPointId1");
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "CH1")+".C", _feeder.PointId);
                    break;
                case 2:
                    statusMetaData.SetElement("GUI.Channels.2.Name.TT", "lblChannel2");
                    statusMetaData.SetElement("GUI.Channels.2.PointId.C", _feeder.PointId);
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "CH2")+".TT", "lblPointId2");
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "CH2")+".C", _feeder.PointId);
                    break;
                case 3:
                    statusMetaData.SetElement("GUI.Channels.3.Name.TT", "lblChannel3");
                    statusMetaData.SetElement("GUI.Channels.3.PointId.C", _feeder.PointId);
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C3", "CH3")+".TT", "lblPointId3");
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C3", "CH3")+".C", _feeder.PointId);
                    break;
                case 4:
                    statusMetaData.SetElement("GUI.Channels.4.Name.TT", "lblChannel4");
                    statusMetaData.SetElement("GUI.Channels.4.PointId.C", _feeder.PointId);
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C4", "CH4")+".TT", "lblPointId4");
                    statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C4", "CH4")+".C", _feeder.PointId);
                    break;
            }

            var systemState = new SystemStateConst();

            //----------------------------------------------
            //find BlockDataSources for blocks from SystemState
            //---------------------------------------------
            BlockDataSource COkDataSource = null;
            BlockDataSource BypassChannelDataSource = null;
            BlockDataSource SensorDataSource = null;
            BlockDataSource SignalDataSource = null;
            BlockDataSource ErrorDelayedDataSource = null;

            BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState, blk => blk._SystemStatus, len: 4, bitMask: systemState.SW_ERR | systemState.STATUS_NOT_OPERATIONAL);
            BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState, blk => blk._SystemStatus, len: 4, bitMask: systemState.HW_ERR);

            // This source covers the software, hardware, temperature-shutdown and not-operational
            // bits. It is shown as the card-health flag of the channel-OK widget.
            ErrorDelayedDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState, blk => blk._SystemStatus, len: 4,
                bitMask: systemState.SW_ERR | systemState.HW_ERR | systemState.TEMP_SHUTDOWN | systemState.STATUS_NOT_OPERATIONAL);

            BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState, blk => blk._SystemStatus, len: 4, bitMask: systemState.TEMP_ALARM);
            BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState, blk => blk._SystemStatus, len: 4, bitMask: systemState.TEMP_SHUTDOWN);

            //one block source for the channel ok signal
            COkDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState, blk => blk._SystemStatus, len: 4, bitMask: GetChannelNotOkMask(_channelNumber));

            // Bypass, sensor and signal sources exist only for channels 1 and 2; for other
            // channels they stay null. Sensor and signal each combine the immediate and delayed
            // bit.
            switch (_channelNumber)
            {
                case 1:
                    BypassChannelDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState, blk => blk._SystemStatus, len: 4, bitMask: systemState.BYPASS_CH1);
                    SensorDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState, blk => blk._SystemStatus, len: 4, bitMask: systemState.SENSOR_IDX1_NOK | systemState.SENSOR_IDX1_NOK_DELAYED);
                    SignalDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState, blk => blk._SystemStatus, len: 4, bitMask: systemState.SIGNAL_DC_IDX1_NOK | systemState.SIGNAL_DC_IDX1_NOK_DELAYED);
                    break;
                case 2:
                    BypassChannelDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState, blk => blk._SystemStatus, len: 4, bitMask: systemState.BYPASS_CH2);
                    SensorDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState, blk => blk._SystemStatus, len: 4, bitMask: systemState.SENSOR_IDX2_NOK | systemState.SENSOR_IDX2_NOK_DELAYED);
                    SignalDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState, blk => blk._SystemStatus, len: 4, bitMask: systemState.SIGNAL_DC_IDX2_NOK | systemState.SIGNAL_DC_IDX2_NOK_DELAYED);
                    break;
            }

            //------------------------------------------
            // add cok flag to a list widget
            //------------------------------------------
            var cok = MetaDataGuiPath + ".Widgets.COK";

            // Sets up the channel-OK list widget under this channel's GUI path, sorted by the
            // CHANNELOK order.
            WidgetDescription.UIMetaDataFlagsWidgetPaths.SetUiWidget(statusMetaData, cok, priority: 1, order: WidgetDescription.GuiWidgetOrder.CHANNELOK, titleId: "lblChannelOk");

            // True (a masked bit set) is shown in the not-OK color, false in the OK color. The
            // head flag uses the full channel not-OK mask.
            statusMetaData.SetElement(cok + ".HeadFlag.TrueColor.C", "ChNotOk");
            statusMetaData.SetElement(cok + ".HeadFlag.FalseColor.C", "Ok");
            statusMetaData.SetElement(cok + ".HeadFlag.State.DS", COkDataSource);

            // Flags are numbered from 1 inside a widget.
            int flagNumber = 1;

            // add individual errors flags to added list widget
            if (BypassAffectsCok)
            {
                // With bypass affecting channel OK, bypass is flag 1 of the channel-OK widget, so
                // sensor, signal and card health become flags 2, 3 and 4.
                statusMetaData.SetElement(cok + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagNumber.ToString()) + ".TT", "lblProtection");
                statusMetaData.SetElement(cok + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagNumber.ToString()) + ".C", "ChNotOk");
                statusMetaData.SetElement(cok + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagNumber.ToString()) + ".C", "Ok");
                statusMetaData.SetElement(cok + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagNumber.ToString()) + ".DS", BypassChannelDataSource);
            }
            else
            {
                // Otherwise bypass gets its own widget with a head flag and a flag numbered 2. The
                // channel-OK flags then continue as 3 (sensor), 4 (signal) and 5 (card health).
                var Bypass = MetaDataGuiPath + ".Widgets.Bypass";
                WidgetDescription.UIMetaDataFlagsWidgetPaths.SetUiWidget(statusMetaData, Bypass, priority: 1, order: WidgetDescription.GuiWidgetOrder.GLOBAL_FLAGS, titleId: "lblProtection");

                statusMetaData.SetElement(Bypass + ".HeadFlag.TrueColor.C", "ChNotOk");
                statusMetaData.SetElement(Bypass + ".HeadFlag.FalseColor.C", "Ok");
                statusMetaData.SetElement(Bypass + ".HeadFlag.State.DS", BypassChannelDataSource);

                flagNumber++;
                statusMetaData.SetElement(Bypass + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagNumber.ToString()) + ".TT", "lblProtection");
                statusMetaData.SetElement(Bypass + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagNumber.ToString()) + ".C", "ChNotOk");
                statusMetaData.SetElement(Bypass + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagNumber.ToString()) + ".C", "Ok");
                statusMetaData.SetElement(Bypass + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagNumber.ToString()) + ".DS", BypassChannelDataSource);
            }

            // Increments from whichever number the bypass branch left, so the channel-OK widget's
            // numbering has a gap in the separate-bypass case.
            flagNumber++;
            statusMetaData.SetElement(cok + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagNumber.ToString()) + ".TT", "lblSensor");
            statusMetaData.SetElement(cok + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagNumber.ToString()) + ".C", "ChNotOk");
            statusMetaData.SetElement(cok + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagNumber.ToString()) + ".C", "Ok");
            statusMetaData.SetElement(cok + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagNumber.ToString()) + ".DS", SensorDataSource);

            flagNumber++;
            statusMetaData.SetElement(cok + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagNumber.ToString()) + ".TT", "lblSignal");
            statusMetaData.SetElement(cok + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagNumber.ToString()) + ".C", "ChNotOk");
            statusMetaData.SetElement(cok + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagNumber.ToString()) + ".C", "Ok");
            statusMetaData.SetElement(cok + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagNumber.ToString()) + ".DS", SignalDataSource);

            flagNumber++;
            statusMetaData.SetElement(cok + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagNumber.ToString()) + ".TT", "lblCardHealth");
            statusMetaData.SetElement(cok + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagNumber.ToString()) + ".C", "ChNotOk");
            statusMetaData.SetElement(cok + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagNumber.ToString()) + ".C", "Ok");
            statusMetaData.SetElement(cok + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagNumber.ToString()) + ".DS", ErrorDelayedDataSource);

            // Component 49 at the channel's index is the live status block that the valid flag,
            // speed, DC voltage and displacement sources below read.
            var statusDataAddress = new BlockAddress(comp: 49, idx: (byte)ChannelNumber, value: 0);
            // Reads only bit 1 of the two-byte measurement-valid field.
            var measurementValidSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, short>(statusDataAddress, blk => blk._IsMeasureResultValid, len: 2, bitMask: 1);

            // Only triggered rod drop shows a measurement-valid widget and an out-of-speed-range
            // notification.
            if (IsRoddropTriggerMode)
            {
                var measOK = MetaDataGuiPath + ".Widgets.MeasOK";

                WidgetDescription.UIMetaDataFlagsWidgetPaths.SetUiWidget(statusMetaData, measOK, priority: 1, order: WidgetDescription.GuiWidgetOrder.CHANNELOK, titleId: "lblMeasureResultValid");

                // The colors are the reverse of the channel-OK widget: here a set bit means the
                // result is valid and is shown as OK.
                statusMetaData.SetElement(measOK + ".HeadFlag.TrueColor.C", "Ok");
                statusMetaData.SetElement(measOK + ".HeadFlag.FalseColor.C", "ChNotOk");
                statusMetaData.SetElement(measOK + ".HeadFlag.State.DS", measurementValidSource);

                // The numbering restarts at 1 for this separate widget.
                flagNumber = 1;
                statusMetaData.SetElement(measOK + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagNumber.ToString()) + ".TT", "lblMeasureResultValid");
                statusMetaData.SetElement(measOK + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagNumber.ToString()) + ".C", "Ok");
                statusMetaData.SetElement(measOK + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagNumber.ToString()) + ".C", "ChNotOk");
                statusMetaData.SetElement(measOK + WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagNumber.ToString()) + ".DS", measurementValidSource);

                // For example, channel 1 uses "OutOfSpeedRangeRodDrop1" as the notification key.
                var outOfSpeedRangeKey = string.Format("OutOfSpeedRangeRodDrop{0}", ChannelNumber);
                // The notification's state 1 is bound to the same measurement-valid source.
                statusMetaData.SetElement(string.Format("GUI.Notification.Info.{0}.State.{1}.State", outOfSpeedRangeKey, 1) + ".DS", measurementValidSource);
                statusMetaData.SetElement(string.Format("GUI.Notification.Info.{0}.State.{1}.State", outOfSpeedRangeKey, 1) + ".I", true);
                statusMetaData.SetElement(string.Format("GUI.Notification.Info.{0}.Text", outOfSpeedRangeKey) + ".TT", "lblOutOfSpeedRange_X_of_Y");
                // The text takes two parameters: the channel number and the localized triggered
                // rod drop label from the shared widget dictionary. The "as string" cast yields
                // null if that entry is not a string.
                statusMetaData.SetElement(string.Format("GUI.Notification.Info.{0}.Text", outOfSpeedRangeKey) + ".TTP0", string.Format("{0}", ChannelNumber));
                statusMetaData.SetElement(string.Format("GUI.Notification.Info.{0}.Text", outOfSpeedRangeKey) + ".TTP1", i18nManager.GetResourceDictionary("SharedDictionaries_Widgets")["lblRoddropTriggerMode"] as string);
            }

            //------------------------------------------ 
            // add current values 
            //------------------------------------------

            // create current values widget group
            var currValuesWidget = MetaDataGuiPath + ".Widgets.CurrentValues";

            // Priority 2 puts the current-values widget after the flag widgets, which use priority
            // 1.
            WidgetDescription.UIMetaDataFieldsWidgetPaths.SetUiWidget(statusMetaData, currValuesWidget, priority: 2, order: WidgetDescription.GuiWidgetOrder.SCALAR, titleId: "lblValues");

            // add speed data
            statusMetaData.SetElement(currValuesWidget + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME("1") + ".TT", "lblSpeed");
            // The tacho frequency is shown twice. Field 1 scales it by 60 with no offset and no
            // decimals as rpm, and field 2 shows it unscaled with one decimal as Hz. For example,
            // 25 Hz appears as 1500 rpm.
            var speedSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(new BlockAddress(comp: 49, idx: (byte)ChannelNumber, value: 0), s => s._TachoFrequency);
            statusMetaData.SetElement(currValuesWidget + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DS", speedSource);
            statusMetaData.SetElement(currValuesWidget + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".S", 60F);
            statusMetaData.SetElement(currValuesWidget + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".O", 0F);
            statusMetaData.SetElement(currValuesWidget + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DP", 0);
            statusMetaData.SetElement(currValuesWidget + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_UNIT("1") + ".C", "unit_rotations_per_minute");

            // add frequency data
            statusMetaData.SetElement(currValuesWidget + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME("2") + ".TT", "lblRotationalFrequency");
            statusMetaData.SetElement(currValuesWidget + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DS", speedSource);
            statusMetaData.SetElement(currValuesWidget + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DP", 1);
            statusMetaData.SetElement(currValuesWidget + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_UNIT("2") + ".C", "unit_hertz");

            // add sensor dc data
            statusMetaData.SetElement(currValuesWidget + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME("3") + ".TT", "lblSensorDc");
            // Sensor DC voltage from the same live block, shown with two decimals in volts.
            var sensorDc = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(new BlockAddress(comp: 49, idx: (byte)ChannelNumber, value: 0), s => s._VoltageDC);
            statusMetaData.SetElement(currValuesWidget + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DS", sensorDc);
            statusMetaData.SetElement(currValuesWidget + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DP", 2);
            statusMetaData.SetElement(currValuesWidget + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_UNIT("3") + ".C", "unit_volt");


            //------------------------------------------ 
            // add trend widget
            //------------------------------------------

            var trendWidget = string.Format("GUI.Channels.{0}", ChannelNumber) + ".TimeDataWidgets.Trend";
            // The single scalar source chosen by UpdateScalarSource for the current evaluation.
            // Its unit and value source feed the trend widget.
            var ScalarSource = ScalarSources.FirstOrDefault() as NumericScalarSource;

            WidgetDescription.UIMetaDataTrendWidgetPaths.SetUiWidget(statusMetaData, trendWidget, priority: 2, order: WidgetDescription.GuiWidgetOrder.TREND, titleId: "lblDistanceStatic");

            // The range bounds are computed now from the linearization, geometric factor and
            // shift, as in SetMeasuringRangeAndUnit.
            statusMetaData.SetElement(trendWidget + ".UnitId.C", ScalarSource.UnitId);
            statusMetaData.SetElement(trendWidget + ".ValueRangeMin.C", MinMeasureRange());
            statusMetaData.SetElement(trendWidget + ".ValueRangeMax.C", MaxMeasureRange());
            statusMetaData.SetElement(trendWidget + ".Value.DS", ScalarSource.ValueSource);
            statusMetaData.SetElement(trendWidget + ".Value.TD", 100);


            //------------------------------------------ 
            // add value for data views
            //------------------------------------------

            string fsPath = "Data.IO.SampleFrequencyCH" + ChannelNumber;
            // The acquisition's DC decimation rate, filled by the handler above, is exposed as
            // this channel's sample frequency in hertz.
            statusMetaData.SetElement(fsPath + ".C", Convert.ToSingle(Acqstatic.Decimationratedc));
            statusMetaData.SetElement(fsPath + ".U", i18nManager.GetUnitId("unit_hertz"));
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("{0}: set DecimationRateDC: {1}", MethodBase.GetCurrentMethod().DeclaringType.Name, Convert.ToSingle(Acqstatic.Decimationratedc));
            }

            // Channel 1 uses BYPASS_CH1 and every other channel BYPASS_CH2. This new source, which
            // also includes the global bypass bit, replaces the one the widgets above were given
            // and is used only for the data-window bypass entry.
            uint bypassChannelMask = ChannelNumber == 1 ? systemState.BYPASS_CH1 : systemState.BYPASS_CH2;
            BypassChannelDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState, blk => blk._SystemStatus, len: 4, bitMask: systemState.BYPASS | bypassChannelMask);

            statusMetaData.SetElement("Data.IO.BypassCH" + ChannelNumber + ".DS", BypassChannelDataSource);


            // Show Values on Window "Data"
            ScalarSource = ScalarSources.FirstOrDefault() as NumericScalarSource;
            // The data-window entries are written only when the current scalar source is numeric.
            if (ScalarSource != null)
            {
                statusMetaData.SetElement(MetaDataDataPath + ".Value.DS", ScalarSource.ValueSource);
                statusMetaData.SetElement(MetaDataDataPath + ".Value.U", i18nManager.GetUnitId(ScalarSource.UnitId));
                statusMetaData.SetElement(MetaDataDataPath + ".Value.IV", true);
                // Scale and offset are written only when they differ from the neutral values 1 and
                // 0.
                if (ScalarSource.Scale != 1)
                {
                    statusMetaData.SetElement(MetaDataDataPath + ".Value.S", ScalarSource.Scale);
                }
                if (ScalarSource.Offset != 0)
                {
                    statusMetaData.SetElement(MetaDataDataPath + ".Value.O", ScalarSource.Offset);
                }


                // PointId.C
                statusMetaData.SetElement(MetaDataDataPath + ".PointId.C", _feeder.PointId);
                // Channel OK
                statusMetaData.SetElement(MetaDataDataPath + ".ChannelOK.DS", COkDataSource);
                // Channel OK in the data window uses the same full not-OK source as the widget
                // head flag.
                statusMetaData.SetElement(MetaDataDataPath + ".ChannelOK.I", true);
                statusMetaData.SetElement(MetaDataDataPath + ".ChannelOK.IV", true);
                // Rotational Frequency
                statusMetaData.SetElement(MetaDataDataPath + ".RotationFrequency.DS", speedSource);
                statusMetaData.SetElement(MetaDataDataPath + ".RotationFrequency.U", i18nManager.GetUnitId("unit_hertz"));

                // Rotational Speed
                statusMetaData.SetElement(MetaDataDataPath + ".RotationSpeed.DS", speedSource);
                // Like the rpm field above, rotation speed is the tacho frequency scaled by 60.
                statusMetaData.SetElement(MetaDataDataPath + ".RotationSpeed.S", 60F);
                statusMetaData.SetElement(MetaDataDataPath + ".RotationSpeed.U", i18nManager.GetUnitId("unit_rotations_per_minute"));

                // Voltage DC
                statusMetaData.SetElement(MetaDataDataPath + ".VoltageDC.DS", sensorDc);
                statusMetaData.SetElement(MetaDataDataPath + ".VoltageDC.U", i18nManager.GetUnitId("unit_volt"));



                // Measurement channel
                statusMetaData.SetElement(MetaDataDataPath + ".ValueRangeMin.C", ScalarSource.RangeMin);
                statusMetaData.SetElement(MetaDataDataPath + ".ValueRangeMin.U", i18nManager.GetUnitId(ScalarSource.UnitId));
                statusMetaData.SetElement(MetaDataDataPath + ".ValueRangeMax.C", ScalarSource.RangeMax);
                statusMetaData.SetElement(MetaDataDataPath + ".ValueRangeMax.U", i18nManager.GetUnitId(ScalarSource.UnitId));

                //add measured evaluation to status meta data
                byte evaluateMeasurement = 0;
                // Each evaluation is written as its own fixed code. No selection leaves 0.
                if (SelectedEvaluation == _displacementDistance)
                {
                    evaluateMeasurement = 16;
                }
                else if (SelectedEvaluation == _displacementRodDrop)
                {
                    evaluateMeasurement = 17;
                }
                else if (SelectedEvaluation == _displacementRodGap)
                {
                    evaluateMeasurement = 18;
                }
                else if (SelectedEvaluation == _displacementRodDropTriggerMode)
                {
                    evaluateMeasurement = 29;
                }
                statusMetaData.SetElement(MetaDataDataPath + ".Evaluation.C", evaluateMeasurement);

                //Physical Quantity for Measurement measS
                statusMetaData.SetElement(MetaDataDataPath + ".Measurement.PhysicalQuantity.C", (byte)CommonUIInterface.I18n.Units.GetPhysicalQuantity(ScalarSource.UnitId).Id);

            }

            // Channel Value Measurement Trace
            var valueStatic = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(statusDataAddress, blk => blk._Displacement);
            // The live displacement is published at "Helper.Displacement.{n}". GetCurrDisplacement
            // reads this same path from the device's status tree.
            statusMetaData.SetElement(DisplacementPath(ChannelNumber) + ".DS", valueStatic);

            // Adds the DC-voltage metadata for the status block component 49.
            DcVoltagesHelper.WriteMetaDataDcVoltagesToContainer(statusMetaData, (byte)49);

            //------------------------------------------
            // configurator name and machine for capture helper
            //---------------------------------------------
            var wendyConfigGroup = Profile.ConfigGroups.OfType<WendyDavConfigGroup>().FirstOrDefault(g => g.Model is WendyMonitorBasicViewModel);
            // Card name and machine stay "-" unless the profile has a config group whose model is
            // a WendyMonitorBasicViewModel. Profile must be set before writing.
            string cardName = "-";
            string machine = "-";
            if (wendyConfigGroup != null)
            {
                var wendroConfig = wendyConfigGroup.Model as WendyMonitorBasicViewModel;
                if (wendroConfig != null)
                {
                    cardName = wendroConfig.CardName;
                    machine = wendroConfig.Machine;
                }
            }

            // The channel-OK path handed to the capture helper matches the ChannelOK entry written
            // above under MetaDataDataPath for channels 1 to 4.
            WidgetDescription.CapturableChannelsMetaDataPaths.SetChannelInfo(statusMetaData,
                                                              (byte)ChannelNumber,
                                                              this._feeder.PointId,
                                                              cardName,
                                                              machine,
                                                              MeasurementDisplayName,
                                                              (float)this._feeder.Volt2SIFactor,
                                                              this._feeder.UnitId,
                                                              CommonUIInterface.I18n.Units.GetPhysicalQuantity(_feeder.UnitId).Name,
                                                              "Data.Channel" + ChannelNumber.ToString() + ".ChannelOK");

            // Puts the edited status metadata back into the container.
            ProfileHelper.SetStatusMetaData(container, statusMetaData);
        }


        #region ReadFromContainer

        public void ReadFromContainer(AtgContainer configContainer)
        {
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);
            // A missing entry means bypass affects channel OK, which is the same as the field
            // default.
            BypassAffectsCok = statusMetaData.GetElementValueOrFallback(WendyBaseInterface.WidgetPaths.BypassCokHelper.GetBypassAffectsChannelOkBsonPath(ChannelNumber), true);

            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            StatusManager Status = configContainer.GetBlock<StatusManager>(_ba_statusManager);
            DataLogReq dataLog = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq);
            // The stored id is matched against the evaluation list as it stands, before the key
            // source is restored further down. An id not currently offered gives a null selection.
            byte evalId = basisInfo.GetValue<byte>(MeasurementEvaluationMetaPath + ChannelNumber.ToString());
            // Setting the evaluation can reset NominalSpeed and the speed defaults through
            // UpdateFrequencyRanges. The tach branch below then overwrites them with the stored
            // values.
            SelectedEvaluation = AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == evalId);
            MeasureStaticExt measureStat = configContainer.GetBlock<MeasureStaticExt>(_ba_MeasureDistStat);
            AcquisitionStatic acqStat = measureStat.Acqstatic;
            MeasurementStatic MeasurementStatic = measureStat.Measstatic;

            // The angles are read raw into the backing fields through the setters. The getters
            // still report 0 unless triggered rod drop is selected.
            Phaseshiftpistonangle = measureStat.Pistonangle;
            Phaseshifttriggerangle = measureStat.Triggerangle;
            ToleranceAngle = measureStat.Toleranceangle;

            GeometricFactor = measureStat.Outputscale;
            // Undoes the sign change made by WriteToContainer.
            Shift = MeasurementStatic.Shift * -1;
            Invert = MeasurementStatic.Invert == 0 ? false : true;

            // Remembers the shift and factor now active on the device, so ReadCurrDisplacement can
            // turn the live value back into an unshifted, unscaled displacement.
            CurrentShift = Shift;
            CurrentGeometricFactor = GeometricFactor;

            // Containers without this key read as false.
            ShiftAffectsMeasuringRange = basisInfo.GetValueOrFallback<bool>("ShiftAffectsMeasuringRange" + ChannelNumber.ToString(), false);

            // Unlike the shift flag, this read has no fallback value.
            SetCustomSettings("^Measurement$", basisInfo.GetValue<bool>("MeasurementCS" + ChannelNumber.ToString()));

            // Custom cutoffs are taken from the block. Otherwise the values set by the evaluation
            // defaults stay in place.
            if (GetCustomSettings("^Measurement$"))
            {
                UpperCutoffFrequency = MeasurementStatic.Bandwidthsettings.Cutofffrequencyhigh;
                LowerCutoffFrequency = MeasurementStatic.Bandwidthsettings.Cutofffrequencylow;
            }

            AbstractDistStatAcquisitionSetting acqSettingHandler = GetAcquisitionSetting();

            // The check methods receive the same arguments as the matching Set methods in
            // WriteToContainer.
            acqSettingHandler.CheckMeasurement(MeasurementStatic, LowerCutoffFrequency, UpperCutoffFrequency, _feeder.Volt2SIFactor);
            acqSettingHandler.CheckAcquisition(acqStat, _feeder.Source, (float)_feeder.ValidDCRangeMin, (float)_feeder.ValidDCRangeMax);

            // The key source is matched on both index and component of the stored tach selection.
            // No match leaves no key selected.
            SelectedKeySource = KeySources.FirstOrDefault(x => x.Value.Index == MeasurementStatic.Speedsetting.Tachselect.Index && x.Value.Component == MeasurementStatic.Speedsetting.Tachselect.Component);
            if (SelectedKeySource.Value.Index == 0)
            {
                SpeedsettingsHelper.CheckSpeedsettingWithoutTach(MeasurementStatic.Speedsetting, FIX_BLOCKLEN_STATIC);
            }
            else
            {
                // The speed entries are decoded as follows: [0] is sub speed, [3] over speed, and
                // nominal speed and tolerance are the mean and half-difference of [1] and [2]. For
                // example, 2950 and 3050 give nominal 3000 and tolerance 50.
                SubSpeed = MeasurementStatic.Speedsetting.Speedstarttriggermode[0].Speedvalue;
                OverSpeed = MeasurementStatic.Speedsetting.Speedstarttriggermode[3].Speedvalue;
                NominalSpeed = (MeasurementStatic.Speedsetting.Speedstarttriggermode[2].Speedvalue + MeasurementStatic.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                SpeedTolerance = (MeasurementStatic.Speedsetting.Speedstarttriggermode[2].Speedvalue - MeasurementStatic.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                // The rotations per cycle come from the trigger-source values of entries [1]
                // (stationary) and [2] (instationary).
                RotationsPerCycleStationary = (short)MeasurementStatic.Speedsetting.Speedstarttriggermode[1].Triggersourcevalue;
                RotationsPerCycleInstationary = (short)MeasurementStatic.Speedsetting.Speedstarttriggermode[2].Triggersourcevalue;

                // These branches mirror the write path: without custom settings, only triggered
                // rod drop checks the full set; with custom settings, every key-based evaluation
                // does.
                if (GetCustomSettings("^Measurement$") == false)
                {
                    if (IsRoddropTriggerMode)
                    {
                        SpeedsettingsHelper.CheckSpeedsettingWithTach(MeasurementStatic.Speedsetting, SelectedKeySource.Value, NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed,
                            (int)RotationsPerCycleInstationary, (int)RotationsPerCycleStationary, FIX_BLOCKLEN_STATIC);
                    }
                    else
                    {
                        SpeedsettingsHelper.CheckSpeedsettingWithTach(MeasurementStatic.Speedsetting, SelectedKeySource.Value, NominalSpeed, FIX_BLOCKLEN_STATIC);
                    }
                }
                else
                {
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(MeasurementStatic.Speedsetting, SelectedKeySource.Value, NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed,
                        (int)RotationsPerCycleInstationary, (int)RotationsPerCycleStationary, FIX_BLOCKLEN_STATIC);
                }
            }

            // Checks the same data-log address that WriteToContainer sets.
            DataLogReqHelper.CheckDataLogReq(dataLog, new BlockAddress(3, (byte)ChannelNumber, 3));

            _analysisViewModel.ReadFromContainer(configContainer, null);

            _runUpDownViewModel.ReadFromContainer(configContainer, this, this._ba_MeasureDistStat_Speed);

            // A freshly loaded configuration counts as unchanged.
            _changeDetector.SetOriginals();
        }
        #endregion

        #region IBypassCok


        /// <summary>
        /// Wird ChannelOk vom Bypass beeinflusst?
        /// </summary>
        public bool BypassAffectsCok
        {
            get
            {
                return _bypassAffectsCok;
            }

            set
            {
                // Changing this does not rebuild masks. It takes effect when WriteToContainer
                // builds the status-manager masks and metadata.
                _bypassAffectsCok = value;
                RaisePropertyChanged("BypassAffectsCok");
            }
        }

        #endregion

        #region Key Sources
        /// <summary>
        /// Gets the key sources.
        /// </summary>
        /// <value>The key sources.</value>
        public IEnumerable<KeySource> KeySources
        {
            get { return _keySources; }
        }
        #endregion

        #region Evaluation

        /// <summary>
        /// Gets or sets the evaluations.
        /// </summary>
        /// <value>The evaluations.</value>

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
                // The steps run in this order: notify, swap the scalar source, apply speed and
                // frequency defaults for the evaluation, then refresh the command.
                _selectedEvaluation = value;

                RaisePropertyChanged("SelectedEvaluation");
                UpdateScalarSource();
                UpdateFrequencyRanges(SelectedEvaluation);
                // The null-conditional is needed because the first selection happens during Init,
                // before the command exists.
                ConfigParaSelectCmd?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Adjust upper cutoff frequency limits according to evaluation
        /// </summary>
        /// <param name="newEvaluation"></param>
        private void UpdateFrequencyRanges(Evaluation newEvaluation)
        {
            if (newEvaluation == _displacementRodDrop || newEvaluation == _displacementRodGap || newEvaluation == _displacementRodDropTriggerMode)
            {
                // Only the untouched default speed is switched. Rod evaluations move 3000 to 300,
                // distance moves 300 back to 3000, and each switch reapplies the speed defaults. A
                // user value such as 1500 is left alone.
                if (NominalSpeed == 3000)
                {
                    NominalSpeed = 300;
                    ResetSpeedCustomSetting();
                }
            }

            if (newEvaluation == _displacementDistance && NominalSpeed == 300)
            {
                NominalSpeed = 3000;
                ResetSpeedCustomSetting();
            }

            // Triggered rod drop forces 2000 Hz. Leaving it while the value is exactly 2000
            // restores 10; other values are kept.
            if (newEvaluation == _displacementRodDropTriggerMode)
            {
                UpperCutoffFrequency = 2000;
            }
            else if(UpperCutoffFrequency == 2000)
            {
                UpperCutoffFrequency = 10;
            }

            // The same rule as GeometricFactorActive: only rod drop and triggered rod drop may use
            // a factor other than 1.
            if(newEvaluation != _displacementRodDrop && newEvaluation != _displacementRodDropTriggerMode)
            {
                GeometricFactor = 1;
            }
        }

        #endregion

        #region Geometric Factor

        /// <summary>
        /// Geometric factor applied to the measured value, from 1 up to 10.
        /// </summary>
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

                // The guard covers calls made during Init before InitScalarSources runs, such as
                // the factor reset when the first key source selects an evaluation.
                if (_scalarValueDistance != null)
                {
                    SetMeasuringRangeAndUnit(_feeder.UnitId);
                }
            }
        }
        #endregion

        #region Shift

        /// <summary>
        /// Shift of the measured value in millimeters, from -1000 up to 1000.
        /// </summary>
        [Group("Measurement")]
        [Order(16)]
        [DisplayName("lblShift")]
        [Description("ttShift")]
        [Unit("unit_millimeter", "false")]
        [RangeValidator(Min = "-1000", Max = "1000")]
        [ActionHook("GetCurrDisplacement", "M","")]
        public float Shift
        {
            get { return _shift; }
            set
            {
                _shift = value;
                RaisePropertyChanged("Shift");

                // The shift enters the measuring range when ShiftAffectsMeasuringRange is set, so
                // the range is recomputed on every change.
                SetMeasuringRangeAndUnit(_feeder.UnitId);
            }
        }


        /// <summary>
        /// Determines whether the shift is applied to the measuring range.
        /// </summary>
        [Group("Measurement")]
        [Order(17)]
        [DisplayName("lblShiftAffectsMeasuringRange")]
        [Description("ttShiftAffectsMeasuringRange")]
        public bool ShiftAffectsMeasuringRange
        {
            get { return _shiftAffectMeasuringRange; }
            set
            {
                _shiftAffectMeasuringRange = value;
                RaisePropertyChanged("ShiftAffectsMeasuringRange");

                // Recomputes the range because this flag decides whether Shift is subtracted from
                // both range limits.
                SetMeasuringRangeAndUnit(_feeder.UnitId);
            }
        }

        /// <summary>
        /// A plain value without change notification. ReadFromContainer sets it to the shift just
        /// loaded from the device.
        /// </summary>
        public float CurrentShift
        {
            get { return _currentShift; }
            set { _currentShift = value; }
        }

        /// <summary>
        /// Set alongside CurrentShift by ReadFromContainer. It must not be 0 when
        /// ReadCurrDisplacement divides by it.
        /// </summary>
        public float CurrentGeometricFactor
        {
            get { return _currentGeometricFactor; }
            set { _currentGeometricFactor = value; }
        }

        #endregion

        #region Invert

        /// <summary>
        /// Invertiert das Signal
        /// </summary>
        [Group("Measurement")]
        [Order(18)]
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

        #endregion

        #region GeometricFactorActive

        /// <summary>
        /// Determines this instance if Geometric Factor is Active.
        /// </summary>
        public string GeometricFactorActive()
        {
            // Named in the Active attribute of GeometricFactor. It returns the string "true" only
            // for rod drop and triggered rod drop.
            if (SelectedEvaluation == this._displacementRodDrop || SelectedEvaluation == _displacementRodDropTriggerMode)
            {
                return "true";
            }
            else
            {
                return "false";
            }

        }
        #endregion

        #region UseSpeed

        /// <summary>
        /// Is a KeySource NOT NO_TACHO: UseSpeed==True, else false
        /// </summary>
        public bool UseSpeed
        {
            get { return _useSpeed; }
            protected set
            {
                // Set only by the SelectedKeySource setter. Several speed properties name it in
                // their Visible attributes.
                _useSpeed = value;
                RaisePropertyChanged("UseSpeed");
            }
        }

        private string GetRangeMin_MaxSpeed()
        {
            // Minimum for OverSpeed, named in its RangeValidator: nominal plus tolerance, at least
            // 1. For example, 3000 + 50 gives "3050".
            return Math.Max(1, _nominalSpeed + speedTolerance).ToString();
        }

        private string GetRangeMax_DeltaSpeed()
        {
            // Maximum for SpeedTolerance: the smaller of the gaps to over speed and to sub speed,
            // clamped to 1–65535. For example, nominal 3000, sub 250 and over 3500 give "500".
            if (_overSpeed - _nominalSpeed < _nominalSpeed - _subspeed)
            {
                return Math.Min(65535, Math.Max(1, _overSpeed - _nominalSpeed)).ToString();
            }
            else
            {
                return Math.Min(65535, Math.Max(1, _nominalSpeed - _subspeed)).ToString();
            }
        }

        private string GetRangeMax_SlowSpeed()
        {
            // Maximum for SubSpeed: nominal minus tolerance, capped at 65535. For example, 3000 −
            // 50 gives "2950".
            return Math.Min(65535, _nominalSpeed - speedTolerance).ToString();
        }

        #endregion

        #region SelectedKeySource
        /// <summary>
        /// Gets or sets the selected key source.
        /// </summary>
        /// <value>The selected key source.</value>
        [DisplayName("lblTacho")]
        [Description("ttTacho")]
        [Group("Measurement")]
        [Selection("KeySources", "DisplayName")]
        [Order(20)]
        public KeySource SelectedKeySource
        {
            get { return _selectedKeySource; }
            set
            {
                _selectedKeySource = value;
                RaisePropertyChanged("SelectedKeySource");

                //Tacho/UseSpeed?
                if (SelectedKeySource == null || SelectedKeySource.Value == null || SelectedKeySource.Value.Index == 0)
                {
                    // No key, a key without an address, or an address with index 0 (the time key)
                    // all mean no speed is used.
                    UseSpeed = false;
                }
                else
                {
                    UseSpeed = true;
                }

                // The run-up/down model is told whether a tach key is available.
                RunUpDown.KeyAvailable = UseSpeed;

                // Changing the key can add or remove triggered rod drop from the evaluation list.
                // Without a feeder (parameterless constructor) no evaluation is offered.
                if (_feeder != null)
                {
                    UpdateAvailableEvaluations(_feeder.UnitId);
                }
            }
        }
        #endregion

        #region NominalSpeed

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
                // Setting the nominal speed alone does not recompute the dependent speeds.
                // ResetSpeedCustomSetting does that when called from UpdateFrequencyRanges or
                // ResetCustomSetting.
                _nominalSpeed = value;
                RaisePropertyChanged("NominalSpeed");
            }
        }
        #endregion

        #region Additional phase angles for distribution evaluations available for firmware 3s2w1.21


        /// <summary>
        /// Phase Shift, <see cref="Phaseshiftpistonangle"/>
        /// </summary>
        [DisplayName("lblPistonAngle")]
        [Description("ttPistonAngle")]
        [Group("Measurement")]
        [Order(40)]
        [Visible("!IsRoddropTriggerMode")]
        [Unit("unit_grad", "false")]
        [DecimalPlaces("0")]
        [RangeValidator(Min = "0", Max = "359")]
        public float Phaseshiftpistonangle
        {
            get
            {
                // Outside triggered rod drop, the write path and the change detector see 0, while
                // the backing field keeps the last entered value.
                if (!IsRoddropTriggerMode)
                {
                    return 0;
                }
                return _PhaseShiftPistonAngle;
            }
            set
            {
                _PhaseShiftPistonAngle = value;
                RaisePropertyChanged("Phaseshiftpistonangle");
            }
        }


        /// <summary>
        /// Phase Shift, <see cref="Phaseshifttriggerangle"/>
        /// </summary>
        [DisplayName("lblTriggerAngle")]
        [Description("ttTriggerAngle")]
        [Group("Measurement")]
        [Order(45)]
        [Visible("!IsRoddropTriggerMode")]
        [Unit("unit_grad", "false")]
        [DecimalPlaces("0")]
        [RangeValidator(Min = "0", Max = "359")]
        public float Phaseshifttriggerangle
        {
            get
            {
                // Hides the stored trigger angle as 0 outside triggered rod drop, the same way as
                // the piston angle.
                if (!IsRoddropTriggerMode)
                {
                    return 0;
                }
                return _PhaseShiftTriggerAngle;
            }
            set
            {
                _PhaseShiftTriggerAngle = value;
                RaisePropertyChanged("Phaseshifttriggerangle");
            }
        }

        /// <summary>Checks the piston and trigger angle sum.</summary>
        [CrossCheckMethod]
        public CheckResult CheckPistonAndTriggerAngleSum()
        {
            CheckResult result = null;

            // Check sum <= 360
            if (IsRoddropTriggerMode && _PhaseShiftTriggerAngle + _PhaseShiftPistonAngle > 360)
            {
                string displayName1 = PropertyHelper.GetDisplayName(() => Phaseshiftpistonangle, "CommonProfileModule");
                string displayName2 = PropertyHelper.GetDisplayName(() => Phaseshifttriggerangle, "CommonProfileModule");
                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblSumOf0And1Between2And3", "CommonProfileModule"), displayName1, displayName2, 0, 360);
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Phaseshiftpistonangle));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Phaseshifttriggerangle));
            }

            return result;
        }

        /// <summary>
        /// Tolerance Angle <see cref="ToleranceAngle"/>
        /// </summary>
        [DisplayName("lblToleranceAngle")]
        [Description("ttToleranceAngle")]
        [Group("Measurement_O")]
        [Order(49)]
        [Visible(false)]
        [Unit("unit_grad", "false")]
        [Active("!asMeasurement")]
        [DecimalPlaces("0")]
        [RangeValidator(Min = "0", Max = "10")]
        public float ToleranceAngle
        {
            // Written to the block only in triggered rod drop, and not tracked by the change
            // detector.
            get { return _toleranceAngle; }
            set
            {
                _toleranceAngle = value;
                RaisePropertyChanged("ToleranceAngle");
            }
        }

        #endregion
        #endregion

        #region Measurement Setting

        /// <summary>
        /// Determines wheter custum settings are active
        /// </summary>
        public string asMeasurement()
        {
            // Returns a string so that attributes such as Active("!asMeasurement") can name it. It
            // is "true" only when the measurement group is customized.
            if (GetCustomSettings("^Measurement$") == false)
                return "false";
            return "true";
        }

        public bool CutoffFrequencyActive
        {
            get
            {
                // The cutoffs can be edited only with custom settings and outside triggered rod
                // drop, where the upper cutoff is fixed at 2000.
                return this.asMeasurement() == "true" && !IsRoddropTriggerMode;
            }
        }

        /// <summary>
        /// Ist die Auswertung die Rod Drop Triggerd Mode Auswertung
        /// </summary>
        public bool IsRoddropTriggerMode
        {
            get
            {
                // Compares by reference with the triggered rod drop instance, so no selection
                // gives false.
                return this.SelectedEvaluation == _displacementRodDropTriggerMode;
            }
        }

        #region SubSpeed

        /// <summary>
        /// Gets or sets the sub speed.
        /// </summary>
        /// <value>The sub speed.</value>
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
                // A plain setter. The cross checks below compare it with NominalSpeed and
                // SpeedTolerance, and only when custom settings are on.
                _subspeed = value;
                RaisePropertyChanged("SubSpeed");
            }
        }
        #endregion

        #region OverSpeed

        /// <summary>
        /// Gets or sets the over speed.
        /// </summary>
        /// <value>The over speed.</value>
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
                // A plain setter, validated against GetRangeMin_MaxSpeed and
                // CheckOverSpeedSetting.
                _overSpeed = value;
                RaisePropertyChanged("OverSpeed");
            }
        }
        #endregion

        #region SpeedTolerance

        /// <summary>
        /// Unscharfigkeit der Drehzahl
        /// Gets or sets the speed tolerance.
        /// </summary>
        /// <value>The speed tolerance.</value>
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
                // A plain setter. Its maximum comes from GetRangeMax_DeltaSpeed.
                speedTolerance = value;
                RaisePropertyChanged("SpeedTolerance");
            }
        }
        #endregion

        #region RotationsPerCycleStationary

        /// <summary>
        /// Gets or sets the rotations per cycle stationary.
        /// </summary>
        /// <value>The rotations per cycle stationary.</value>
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
                // Written into the speed settings only on the full-set write paths, and read back
                // from Speedstarttriggermode[1].
                rotationsPerCycleStationary = value;
                RaisePropertyChanged("RotationsPerCycleStationary");
            }
        }
        #endregion

        #region RotationsPerCycleInstationary
        /// <summary>
        /// Gets or sets the rotations per cycle instationary.
        /// </summary>
        /// <value>The rotations per cycle instationary.</value>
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
                // Read back from Speedstarttriggermode[2] in ReadFromContainer.
                rotationsPerCycleInstationary = value;
                RaisePropertyChanged("RotationsPerCycleInstationary");
            }
        }
        #endregion

        #region UpperCutoffFrequency
        /// <summary>
        /// Gets or sets the upper cutoff frequency.
        /// </summary>
        /// <value>The upper cutoff frequency.</value>
        [DisplayName("lblUpperCutoffFrequency")]
        [Description("ttUpperCutoffFrequency")]
        [Group("Measurement_O")]
        [Order(100)]
        [Unit("unit_hertz", "false")]
        [Active("!CutoffFrequencyActive")]
        [RangeValidator(Min = "0", Max = "!UpperCutoffFrequencyMaxRange")]
        public double UpperCutoffFrequency
        {
            get { return _upperCutoffFrequency; }
            set
            {
                _upperCutoffFrequency = value;
                RaisePropertyChanged("UpperCutoffFrequency");
                // Also becomes the analysis model's band maximum. This is why the analysis model
                // must exist before any setter runs.
                this._analysisViewModel.BandRangeRangeMax = value;
            }
        }

        public double UpperCutoffFrequencyMaxRange
        {
            get
            {
                // 2000 for triggered rod drop, otherwise the shared constant 10. Named in the
                // RangeValidator of UpperCutoffFrequency.
                return this.SelectedEvaluation == this._displacementRodDropTriggerMode ? 2000 : FIX_BLOCKLEN_STATIC;
            }
        }
        #endregion

        #region LowerCutoffFrequency
        /// <summary>
        /// Gets or sets the lower cutoff frequency.
        /// </summary>
        /// <value>The lower cutoff frequency.</value>
        [DisplayName("lblLowerCutoffFrequency")]
        [Description("ttLowerCutoffFrequency")]
        [Group("Measurement_O")]
        [Order(110)]
        [Unit("unit_hertz", "false")]
        [Active("!CutoffFrequencyActive")]
        [RangeValidator(Min = "0", Max = "10")]
        public double LowerCutoffFrequency
        {
            get { return _lowerCutoffFrequency; }
            set
            {
                _lowerCutoffFrequency = value;
                RaisePropertyChanged("LowerCutoffFrequency");
                // Also becomes the analysis model's band minimum.
                this._analysisViewModel.BandRangeRangeMin = value;
            }
        }
        #endregion

        #region Cross checks

        /// <summary>
        /// Checks the SubSpeed_Measurement vs. NominalSpeed and SpeedTolerance.
        /// SubSpeed muss kleiner NominalSpeed - SpeedTolerance
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSubspeedSetting()
        {
            CheckResult result = null;
            // Applies only with custom settings and a tach key. For example, nominal 3000 and
            // tolerance 50 reject a sub speed of 2960, since 2960 > 2950.
            if (this.GetCustomSettings("^Measurement$")
                && this.SelectedKeySource.Value.Index != 0
                && this.SubSpeed > this.NominalSpeed - this.SpeedTolerance)
            {
                string displayName1 = PropertyHelper.GetDisplayName(() => this.SubSpeed, "CommonProfileModule");
                string displayName2 = PropertyHelper.GetDisplayName(() => this.NominalSpeed, "CommonProfileModule");
                string displayName3 = PropertyHelper.GetDisplayName(() => this.SpeedTolerance, "CommonProfileModule");
                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeLessThan1Including2", "CommonProfileModule"), displayName1, displayName2, displayName3);
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.SubSpeed));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.NominalSpeed));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.SpeedTolerance));
            }
            return result;
        }

        /// <summary>
        /// Checks the OverSpeed_Measurement vs. NominalSpeed and SpeedTolerance.
        /// OverSpeed muss größer NominalSpeed + SpeedTolerance
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckOverSpeedSetting()
        {
            CheckResult result = null;
            // Applies under the same conditions. For example, nominal 3000 and tolerance 50 reject
            // an over speed of 3040, since 3040 < 3050.
            if (this.GetCustomSettings("^Measurement$")
                && this.SelectedKeySource.Value.Index != 0
                && this.OverSpeed < this.NominalSpeed + this.SpeedTolerance)
            {
                string displayName1 = PropertyHelper.GetDisplayName(() => this.OverSpeed, "CommonProfileModule");
                string displayName2 = PropertyHelper.GetDisplayName(() => this.NominalSpeed, "CommonProfileModule");
                string displayName3 = PropertyHelper.GetDisplayName(() => this.SpeedTolerance, "CommonProfileModule");
                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThanIncluding", "CommonProfileModule"), displayName1, displayName2, displayName3);
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.OverSpeed));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.NominalSpeed));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.SpeedTolerance));
            }
            return result;
        }


        [CrossCheckMethod]
        public CheckResult CheckCutoffFrequencies()
        {
            CheckResult result = null;
            // Equal cutoffs pass; only an upper cutoff strictly below the lower one fails, and
            // only with custom settings. Just the upper cutoff is marked.
            if (this.GetCustomSettings("^Measurement$")
                && this.UpperCutoffFrequency < this.LowerCutoffFrequency)
            {
                string a_lang_ns = "CommonProfileModule";
                string displayName1 = PropertyHelper.GetDisplayName(() => this.UpperCutoffFrequency, "CommonProfileModule");
                string displayName2 = PropertyHelper.GetDisplayName(() => this.LowerCutoffFrequency, "CommonProfileModule");
                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", a_lang_ns), displayName1, displayName2);
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.UpperCutoffFrequency));
            }
            return result;
        }

        #endregion
        #endregion

        #region Key settings

        [CrossCheckMethod]
        public CheckResult CheckKeySetting()
        {
            CheckResult result = null;

            // When the profile is not a dual profile, both digital inputs count as usable and the
            // check passes.
            bool useDin1 = true;
            bool useDin2 = true;
            if (Profile is WendyMonitorDualProfile wendyMonitorDualProfile)
            {
                useDin1 = wendyMonitorDualProfile.DigitalIn.Key1Fct.UseDin1;
                useDin2 = wendyMonitorDualProfile.DigitalIn.Key2Fct.UseDin2;
            }

            // Only the flag of the selected key matters. Key 1 and key 2 exclude each other, so at
            // most one result is built.
            if (SelectedKeySource.Value == _ba_Tach1 && useDin1 == false)
            {
                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey1Selected", "CommonProfileModule"));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.SelectedKeySource));
            }

            if (SelectedKeySource.Value == _ba_Tach2 && useDin2 == false)
            {
                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey2Selected", "CommonProfileModule"));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.SelectedKeySource));
            }

            return result;
        }
        #endregion

        #region Measurement Sources
        /// <summary>
        /// init state sources
        /// </summary>
        private void InitMeasurementSources()
        {
            // Status-manager addresses: OK at the channel number, not-OK 16 higher. For example,
            // channel 1 gives 1 and 17.
            _measurementOkSource = new BlockAddress(4, 1, (short)(ChannelNumber));
            _measurementNotOkSource = new BlockAddress(4, 1, (short)(ChannelNumber + 16));

            // The delayed pair follows the same pattern from the delayed slot. For example,
            // channel 1 gives 4 and 20.
            _measurementDelayedOkSource = new BlockAddress(4, 1, GetStatusManagerIndexDelayed(ChannelNumber));
            _measurementDelayedNotOkSource = new BlockAddress(4, 1, (short)(GetStatusManagerIndexDelayed(ChannelNumber) + 16));

            // Built with the BypassAffectsCok value at init time, which is the default true. Later
            // changes to that flag are not reflected in this source.
            _measurementNotOkBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState, blk => blk._SystemStatus, len: 4, bitMask: GetChannelNotOkMask(_channelNumber));

            // Must run after the block addresses exist. It ends by choosing the scalar source for
            // the current evaluation.
            InitScalarSources();
        }

        /// <summary>
        /// Block data source with error mask for this sensor
        /// </summary>
        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            get { return _measurementNotOkBlockDataSource; }
        }

        /// <summary>
        /// Measurement -> COk
        /// Gets the measurement ok source.
        /// </summary>
        /// <value>The measurement ok source.</value>
        public BlockAddress MeasurementOkSource
        {
            get { return _measurementOkSource; }
        }

        /// <summary>
        /// geths the NOk state source for measurement
        /// </summary>
        /// <value>The measurement not okay source.</value>
        public BlockAddress MeasurementNotOkSource
        {
            get { return _measurementNotOkSource; }
        }


        public BlockAddress MeasurementDelayedOkSource
        {
            get { return _measurementDelayedOkSource; }
        }

        public BlockAddress MeasurementDelayedNotOkSource
        {
            get { return _measurementDelayedNotOkSource; }
        }

        /// <summary>
        /// Computes the value of AdditionalMeasurementOkSource.
        /// </summary>
        public BlockAddress AdditionalMeasurementOkSource
        {
            // No additional OK source exists for this measurement.
            get { return null; }
        }
        #endregion

        #region Display name

        /// <summary>
        /// Gets the the measurement name in the status tree
        /// </summary>
        /// <value>The name of the channel.</value>
        /// <remarks>
        /// Binding for NodeViewModel
        /// </remarks>
        public string DisplayName
        {
            get { return _displayName; }
            protected set
            {
                // Filled through the i18n registration made in Init from ResKeyGroupName.
                _displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// Gets or sets the display name of the measurement.
        /// </summary>
        /// <value>The display name.</value>
        public string MeasurementDisplayName
        {
            get
            {
                return _measurementDisplayName;
            }
            set
            {
                // Updated by the i18n registration made in the constructor when a measurement key
                // exists. It is also passed to the capture-helper channel info.
                _measurementDisplayName = value;
                RaisePropertyChanged("MeasurementDisplayName");
            }
        }

        /// <summary>
        /// Gets the measurement key.
        /// </summary>
        /// <value>The measurement key.</value>
        public string MeasurementKey
        {
            get { return _measurementKey; }
        }
        #endregion

        #region Measure Channel
        /// <summary>
        /// Gets the measure channel.
        /// </summary>
        /// <value>The measure channel.</value>
        public ChannelEnum MeasureChannel
        {
            get { return _measureChannel; }
        }
        #endregion

        #region Scalar Sources
        private void InitScalarSources()
        {
            // All four sources read the same displacement field of the live block 49 for this
            // channel, with unit millimeter, RangeMin −500 and source address component 3, value
            // 12. They differ only in their label.
            _scalarValueDistance = new NumericScalarSource("ValueStatic", "CommonProfileModule", "lblDistance");
            _scalarValueDistance.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(new BlockAddress(comp: 49, idx: (byte)ChannelNumber, value: 0), s => s._Displacement);
            _scalarValueDistance.UnitId = "unit_millimeter";
            _scalarValueDistance.RangeMin = -500;
            _scalarValueDistance.Source = new BlockAddress((byte)3, (byte)ChannelNumber, 12);

            _scalarValueRodDrop = new NumericScalarSource("ValueStatic", "CommonProfileModule", "lblRoddrop");
            _scalarValueRodDrop.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(new BlockAddress(comp: 49, idx: (byte)ChannelNumber, value: 0), s => s._Displacement);
            _scalarValueRodDrop.UnitId = "unit_millimeter";
            _scalarValueRodDrop.RangeMin = -500;
            _scalarValueRodDrop.Source = new BlockAddress((byte)3, (byte)ChannelNumber, 12);

            _scalarValueRodGap = new NumericScalarSource("ValueStatic", "CommonProfileModule", "lblRodgap");
            _scalarValueRodGap.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(new BlockAddress(comp: 49, idx: (byte)ChannelNumber, value: 0), s => s._Displacement);
            _scalarValueRodGap.UnitId = "unit_millimeter";
            _scalarValueRodGap.RangeMin = -500;
            _scalarValueRodGap.Source = new BlockAddress((byte)3, (byte)ChannelNumber, 12);

            _scalarValueRodDropTriggerMode = new NumericScalarSource("ValueStatic", "CommonProfileModule", "lblRoddropTriggerMode");
            _scalarValueRodDropTriggerMode.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(new BlockAddress(comp: 49, idx: (byte)ChannelNumber, value: 0), s => s._Displacement);
            _scalarValueRodDropTriggerMode.UnitId = "unit_millimeter";
            _scalarValueRodDropTriggerMode.RangeMin = -500;
            _scalarValueRodDropTriggerMode.Source = new BlockAddress((byte)3, (byte)ChannelNumber, 12);

            // RangeMax is not set here; SetMeasuringRangeAndUnit sets both limits once a feeder is
            // applied.
            UpdateScalarSource();
        }

        private void SetMeasuringRangeAndUnit(string unitId)
        {
            // All four sources are updated, not just the current one, so switching evaluation
            // keeps the unit and range in step.
            _scalarValueDistance.UnitId = unitId;
            _scalarValueDistance.RangeMin = MinMeasureRange();
            _scalarValueDistance.RangeMax = MaxMeasureRange();

            _scalarValueRodDrop.UnitId = unitId;
            _scalarValueRodDrop.RangeMin = MinMeasureRange();
            _scalarValueRodDrop.RangeMax = MaxMeasureRange();

            _scalarValueRodGap.UnitId = unitId;
            _scalarValueRodGap.RangeMin = MinMeasureRange();
            _scalarValueRodGap.RangeMax = MaxMeasureRange();

            _scalarValueRodDropTriggerMode.UnitId = unitId;
            _scalarValueRodDropTriggerMode.RangeMin = MinMeasureRange();
            _scalarValueRodDropTriggerMode.RangeMax = MaxMeasureRange();
        }


        private double MinMeasureRange()
        {
            // Without linearization the range is −10. The result is min·factor minus the shift
            // when it affects the range. For example, −2·2 − 1 = −5.
            var measureRange = -10d;

            if (_linViewModel != null)
            {
                measureRange = Convert.ToDouble(_linViewModel.MinPositionValue);
            }

            return measureRange * GeometricFactor - (ShiftAffectsMeasuringRange ? Shift : 0F);
        }

        private double MaxMeasureRange()
        {
            // The linearization maximum is used only once it has at least two points; otherwise
            // 10. For example, 4·2 − 1 = 7, or 8 when the shift does not affect the range.
            var measureRange = 10d;

            if (_linViewModel != null && _linViewModel.Points.Count >= 2)
            {
                measureRange = Convert.ToDouble(_linViewModel.MaxPositionValue);
            }

            return measureRange * GeometricFactor - (ShiftAffectsMeasuringRange ? Shift : 0F);
        }

        private void UpdateScalarSource()
        {
            // Swaps in a new one-element list for the selected evaluation. A null or unknown
            // selection falls back to the distance source.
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
            else if (SelectedEvaluation == _displacementRodDropTriggerMode)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarValueRodDropTriggerMode };
            }
            else
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarValueDistance };
            }
        }

        /// <summary>
        /// Gets the scalar sources. (s)
        /// </summary>
        /// <value>The scalar sources.</value>
        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get { return _scalarSources; }
            set
            {
                _scalarSources = value;
                RaisePropertyChanged("ScalarSources");
            }
        }
        #endregion

        #region Profile
        /// <summary>
        /// Gets the profile.
        /// </summary>
        /// <value>The profile.</value>
        public AbstractConfigProfile Profile
        {
            get { return _profile; }
            set
            {
                // Stores the profile, which CheckKeySetting and the metadata writer read.
                _profile = value;

                WendyMonitorDualProfile dualProfile = value as WendyMonitorDualProfile;

                if (dualProfile != null)
                {
                    // A change to either key function re-raises SelectedKeySource, so
                    // CheckKeySetting runs again with the new digital-input flags.
                    dualProfile.DigitalIn.Key1Fct.PropertyChanged += (s, e) => RaisePropertyChanged("SelectedKeySource");
                    dualProfile.DigitalIn.Key2Fct.PropertyChanged += (s, e) => RaisePropertyChanged("SelectedKeySource");
                }

            }
        }
        #endregion


        public string DisplacementPath(int channelNr)
        {
            // For example, channel 2 gives "Helper.Displacement.2", the path under which
            // WriteMetadataToContainer publishes the live displacement.
            return "Helper.Displacement." + channelNr.ToString();
        }

        private void GetCurrDisplacement()
        {
            double displacement = 0d;
            if (ReadCurrDisplacement(DisplacementPath(ChannelNumber), ref displacement))
            {
                // The shift is the unscaled live displacement times the current factor. For
                // example, live 1.2, CurrentShift 0.3 and CurrentGeometricFactor 1.5 give 1.0, and
                // with GeometricFactor 2 the Shift becomes 2.0.
                this.Shift = (float)displacement * GeometricFactor;
            }
        }

        private bool ReadCurrDisplacement(string displacementPath, ref double currentDisplacement)
        {
            try
            {
                // Without a device context of this type, the method returns false without any
                // message.
                WendyBaseInterface.WendyBaseDevice wendyDevice = EditorDeviceContext as WendyBaseInterface.WendyBaseDevice;

                if (wendyDevice != null)
                {
                    // A device that is not online cannot supply live values. The user gets a
                    // warning and nothing is changed.
                    if (wendyDevice.OnlineState != CommonDeviceInterface.Device.OnlineStateEnum.Online)
                    {
                        if (_msgProvider != null)
                        {
                            string message = PropertyHelper.GetLocalizedString("lblDeviceIsOfflineNoValuesAvailable", "CommonProfileModule");
                            _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", message, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Warning, 5);
                        }

                        return false;
                    }

                    GenericUIModule.ViewModels.StatusNodeElement statusRoot = wendyDevice.StatusRoot as GenericUIModule.ViewModels.StatusNodeElement;

                    if (statusRoot != null)
                    {

                        NumericStatusValueElement dispModel = statusRoot[displacementPath] as NumericStatusValueElement;

                        if (dispModel != null)
                        {
                            double value = Convert.ToDouble(dispModel.Value);
                            // Adds back the shift and divides by the factor that were active on
                            // the device when the configuration was read.
                            currentDisplacement = (value + CurrentShift) / CurrentGeometricFactor;
                            return true;
                        }
                        else
                        {
                            if (_msgProvider != null)
                            {
                                string message = PropertyHelper.GetLocalizedString("lblErrorReadingCurrentDisplacement", "CommonProfileModule");
                                _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", message, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Warning, 5);
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception, such as a value that cannot be converted, ends in a warning and a
                // false result.
                if (_msgProvider != null)
                {
                    string message = PropertyHelper.GetLocalizedString("lblErrorReadingCurrentDisplacement", "CommonProfileModule");
                    _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", message, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Warning, 5);
                }
            }

            return false;
        }

        #region ResKeys

        /// <summary>
        /// Gets the res key group name.
        /// </summary>
        /// <value>The res key group name.</value>
        public string ResKeyGroupName
        {
            get
            {
                // Channels 1 and 2 have their own group label; any other number gets the generic
                // one.
                switch (ChannelNumber)
                {
                    case 1:
                        _resKeyGroupName = "lblDistStatCh1";
                        break;
                    case 2:
                        _resKeyGroupName = "lblDistStatCh2";
                        break;
                    default:
                        _resKeyGroupName = "lblDistStatChannels";
                        break;
                }

                return _resKeyGroupName;
            }
        }

        /// <summary>
        /// Gets the res key measurement name.
        /// </summary>
        /// <value>The res key measurement name.</value>
        public string ResKeyMeasurementName
        {
            get
            {
                // Channels 1 and 2 have their own measurement label; any other number gets the
                // "unknown" one. The result is used as the name of the measurement config group.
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
        #endregion
        /// <summary>
        /// A static logger for the declaring type. WriteMetadataToContainer uses it only when debug
        /// logging is enabled.
        /// </summary>
        private readonly static ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
