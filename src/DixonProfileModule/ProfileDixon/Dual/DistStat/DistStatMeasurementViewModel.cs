/*
 * Configures one static distance channel of a dual-channel monitor card and exposes its settings
 * as attribute-described, bindable properties for a generated editor. The sensor type and unit of
 * the injected sensor input decide which evaluations are offered. Picking an evaluation then swaps
 * the speed defaults, cutoff frequencies, geometric factor and the scalar source that the UI and
 * the simulation manager use. WriteToContainer turns the settings into the measurement,
 * basis-info, status-manager and data-log blocks of an AtgContainer and then writes GUI and data
 * metadata; ReadFromContainer restores the settings from the same blocks and checks the rest
 * against expected values. A change detector, together with the linearization, analysis and
 * run-up/down view models, drives HasChanges, and the evaluation objects, block addresses and
 * scalar sources built in the constructor are later identified by comparing against those stored
 * instances.
 */
namespace DixonProfileModule.ProfileDixon.Dual.DistStat
{
	using DravaRia.AtgCommunication;
	using SimulationModeManager = global::DixonProfileModule.ProfileDixon.SimulationModeManager;
	using PelraVia.GeneratedCode;
	using BsonParser;
	using CommonDAVFramework.Attributes;
	using CommonDAVFramework.Helper;
	using CommonDeviceInterface.ComponentsDatabase;
	using CommonDeviceInterface.Device;
	using CommonDeviceInterface.Profile;
	using CommonDeviceInterfaces.Device;
	using CommonUIInterfaces.I18n;
	using CommonUIInterfaces.UiMessages;
	using global::DixonProfileModule.Common;
	using global::DixonProfileModule.Interfaces;
	using global::DixonProfileModule.ProfileDixon;
	using global::DixonProfileModule.ProfileDixon.AcquisitionSetting;
	using global::DixonProfileModule.ProfileDixon.Linearization;
	using global::CommonProfileModule.Profile.RunUpDown;
	using GenericUIModule.ViewModels;
	using GenericUIModule.WidgetDescription;
	using Prism.Commands;
	using Prism.Mvvm;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Reflection;
	using System.Windows.Input;
	using WendyBaseInterface;
	using WendyBaseInterface.WendyProfile;
	using WendyProfilModule.Groups;
	using WendyProfileModule;
	using WendyProfileModule.Common;
	using WendyProfileModule.Interfaces;
	using DcVoltagesHelper = global::DixonProfileModule.Common.DcVoltagesHelper;
	using StatusHelper = global::DixonProfileModule.Common.StatusHelper;
	
	/// <summary>
	/// Localized under the module name "DixonProfileModule". The implemented interfaces are served
	/// by ResetCustomSetting/HasCustomSettings, ScalarSources, the gap-voltage and analysis-gap
	/// members, and the channel-OK block addresses at the end of the class.
	/// </summary>
	[I18N("DixonProfileModule")]
	public class DistStatMeasurementViewModel : BindableBase, IResetCustomSetting, IScalarMeasurement, IGapVoltageSource, IAnalysisGap, IChannelOk, ISubOverSpeedMeasurement
	{
		/// <summary>
		/// Used here only to trace the DC decimation rate written into the metadata when debug
		/// logging is on.
		/// </summary>
		private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	
		/// <summary>
		/// Exposes the run-up/down view model so that the SelectedKeySource setter can tell it
		/// whether a tachometer key is available.
		/// </summary>
		public RunUpDownViewModel RunUpDown { get { return _runUpDownViewModel; } }
		public SimulationModeManager SimManager { get { return simManager; } }
	
		/// <summary>
		/// Parameterless path: no parent, no feeder, no linearization view model, channel 1. The
		/// main constructor's feeder-guarded steps are therefore skipped, and no evaluation becomes
		/// available.
		/// </summary>
		public DistStatMeasurementViewModel() : this(null, null, 1, null) { }
		/// <summary>
		/// Its value 10 serves two purposes: it is passed to every SpeedsettingsHelper call, and it
		/// is the default and non-triggered maximum of UpperCutoffFrequency.
		/// </summary>
		public const int FIX_BLOCKLEN_STATIC = 10;
		private readonly int _channelNumber;
		private readonly string _measurementKey;
	
		/// <summary>
		/// Resolved from the service locator in the constructor; it keeps MeasurementDisplayName
		/// and DisplayName updated through RegisterPropertyUpdate.
		/// </summary>
		protected Ii18nManager _i18nManager;
	
		/// <summary>
		/// Block addresses are assigned in InitBlockAddress. The status manager, system state,
		/// basis info and tachometer addresses do not depend on the channel; DataLogReq and the two
		/// measurement addresses do.
		/// </summary>
		private BlockAddress _ba_statusManager;
		protected BlockAddress _ba_SystemState;
		private BlockAddress _ba_DataLogReq;
		private BlockAddress _ba_BasisInfo;
		private BlockAddress _ba_NoTach;
		private BlockAddress _ba_Tach1;
		private BlockAddress _ba_Tach2;
		private BlockAddress _ba_MeasureDistStat;
		private BlockAddress _ba_MeasureDistStat_Speed;
		/// <summary>
		/// Lazy, so the message provider is resolved only when ReadCurrDisplacement first shows an
		/// error.
		/// </summary>
		protected System.Lazy<IMsgProvider> _msgProvider = new Lazy<IMsgProvider>(() => CommonServiceLocator.ServiceLocator.Current.GetInstance<IMsgProvider>());
		private readonly DixonAnalysisViewModel _analysisViewModel;
		private readonly RunUpDownViewModel _runUpDownViewModel;
		protected ISensorInputExt _feeder;
		/// <summary>
		/// Starts empty, so CheckSelectedEvaluation fails until UpdateAvailableEvaluations fills
		/// the list from the feeder.
		/// </summary>
		private IEnumerable<Evaluation> _availableEvaluations = new List<Evaluation>();
		/// <summary>
		/// Filled once in InitKeySources; the selection is one of these instances, and
		/// IsSelectedKeyTacho compares its Value with _ba_Tach1/_ba_Tach2.
		/// </summary>
		private List<KeySource> _keySources;
		private readonly LinearizationViewModel _linViewModel;
		private readonly SimulationModeManager simManager;
		/// <summary>
		/// Created at the very end of construction so that the defaults set during setup are the
		/// baseline, not changes.
		/// </summary>
		private ChangeDetector<DistStatMeasurementViewModel> _changeDetector;
		private bool _hasChanges;
		/// <summary>
		/// Keyed by group pattern, in practice "^Measurement$". A missing key reads as false in
		/// GetCustomSettings.
		/// </summary>
		private Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();
		private DelegateCommand<ActionHookEvent> _configParaSelectCmd;
		private IConfigurableDevice _editorDeviceContext;
		/// <summary>
		/// The five evaluation instances created in InitEvaluations. SelectedEvaluation,
		/// WriteToContainer, UpdateScalarSource and the reset logic choose their branch by
		/// comparing against these fields.
		/// </summary>
		protected Evaluation _displacementDistance;
		protected Evaluation _displacementRodDrop;
		protected Evaluation _displacementRodGap;
		protected Evaluation _displacementRodDropTriggerMode;
		protected Evaluation _voltageInputValue;
	
		private IEnumerable<ProfileConfigGroup> _configGroups;
	
		private KeySource _selectedKeySource;
		private Evaluation _selectedEvaluation;
		/// <summary>
		/// Scale applied to the linearized range and written as Outputscale. It is forced back to 1
		/// for every evaluation except rod drop and triggered rod drop.
		/// </summary>
		private float _geometricFactor = 1.0f;
		private float _shift;
		private bool _shiftAffectMeasuringRange;
		/// <summary>
		/// CurrentGeometricFactor and CurrentShift are set only by ReadFromContainer.
		/// ReadCurrDisplacement uses them to undo the scaling that is already in a reading taken
		/// from the device.
		/// </summary>
		private float _currentGeometricFactor = 1.0f;
		private float _currentShift;
		private bool _invert;
		private bool _useSpeed;
		/// <summary>
		/// 3000 is the distance default. UpdateFrequencyRanges swaps it with 300 when switching to
		/// or from the rod evaluations.
		/// </summary>
		private double _nominalSpeed = 3000.0d;
		/// <summary>
		/// Defaults 4 and 2 equal the values that ResetSpeedCustomSetting writes for distance;
		/// triggered rod drop uses 1 and 1. WriteToContainer passes these fields, not the
		/// properties, to the speed-setting helper.
		/// </summary>
		private short rotationsPerCycleStationary = 4;
		private short rotationsPerCycleInstationary = 2;
		/// <summary>
		/// Backing fields of the angle properties. They keep their values when the evaluation
		/// leaves trigger mode, although the getters then report 0.
		/// </summary>
		public float _PhaseShiftPistonAngle;
		public float _PhaseShiftTriggerAngle;
		public float _toleranceAngle;
		/// <summary>
		/// Sub-speed, over-speed and tolerance around NominalSpeed in rpm. They are defaulted by
		/// ResetSpeedCustomSetting and read back from the speed-start trigger entries.
		/// </summary>
		private double _subspeed;
		private double _overSpeed;
		private double speedTolerance;
		/// <summary>
		/// Defaults of 10 Hz and 0 Hz match the distance branch of ResetSpeedCustomSetting; their
		/// setters also push the values into the analysis view model's band range.
		/// </summary>
		private double _upperCutoffFrequency = 10d;
		private double _lowerCutoffFrequency = 0;
		/// <summary>
		/// Rebuilt by UpdateMeasurementNotOkBlockDataSource from the extended not-OK mask, both at
		/// construction and before each write.
		/// </summary>
		private BlockDataSource _measurementNotOkBlockDataSource = null;
		/// <summary>
		/// Status-manager addresses for the channel's OK/not-OK states, computed in
		/// InitMeasurementSources and exposed again through the channel-OK properties.
		/// </summary>
		protected BlockAddress _measurementOkSource;
		protected BlockAddress _measurementNotOkSource;
		protected BlockAddress _measurementDelayedOkSource;
		protected BlockAddress _measurementDelayedNotOkSource;
		private string _displayName;
		private string _measurementDisplayName;
		/// <summary>
		/// Both gap-voltage members are created lazily on first access and then reused.
		/// </summary>
		private DravaRia.AtgCommunication.BlockAddress _gapVoltageSource;
		private BsonParser.BlockDataSource _gapVoltageBlockDataSource;
		private ChannelEnum _measureChannel;
		/// <summary>
		/// One scalar source per evaluation. UpdateScalarSource publishes exactly one of them
		/// through ScalarSources.
		/// </summary>
		private NumericScalarSource _scalarValueDistance;
		private NumericScalarSource _scalarValueRodDrop;
		private NumericScalarSource _scalarValueRodGap;
		private NumericScalarSource _scalarValueRodDropTriggerMode;
		private NumericScalarSource _scalarVoltageInput;
		private IEnumerable<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();
		private bool _gapVoltageActive;
		/// <summary>
		/// Set from outside. When it is a DixonMonitorDualProfile, CheckKeySetting reads the
		/// digital input settings from it and WriteMetadataToContainer reads the card info from its
		/// config groups.
		/// </summary>
		private AbstractConfigProfile _profile;
		private string _resKeyGroupName;
		private string _resKeyMeasurementName;
	
		/// <summary>
		/// Order matters: the feeder events are hooked first, then the analysis and run-up/down
		/// view models are created because Init and the setters it triggers use them. After that
		/// the evaluations are filled from the feeder, the speed defaults are reset for the chosen
		/// evaluation, and only then is the change-detector baseline recorded. With a feeder
		/// present, linViewModel must not be null, because the ranges handler calls AdjustToFeeder
		/// on it.
		/// </summary>
		public DistStatMeasurementViewModel(WendyBaseInterface.WendyProfil.AbstractSingleChannelPart parent, ISensorInputExt feeder, int channelNumber, LinearizationViewModel linViewModel)
		{
			_i18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();
			_feeder = feeder;
			// This is evaluated once before subscribing, so GapVoltageActive is correct even if no
			// ranges change event ever fires. The parameterless constructor passes no feeder.
			if (_feeder != null)
			{
				// Evaluated once before subscribing, so GapVoltageActive is right even if no
				// ranges event ever fires.
				UpdateGapVoltageActive();
				_feeder.RangesAndCoChanged += UpdateGapVoltageActive;
			}
			_linViewModel = linViewModel;
			simManager = new SimulationModeManager(true);
			if (_linViewModel != null)
				PropertyChangedEventManager.AddHandler(_linViewModel, LinViewModel_PropertyChanged, "");
			_channelNumber = channelNumber;
			_measureChannel = (ChannelEnum)channelNumber;
	
			// Only a non-empty parent key registers the localized measurement name; otherwise
			// MeasurementKey stays null and MeasurementDisplayName is never set here.
			if (parent != null && parent.MeasurementKey.Length > 0)
			{
				_measurementKey = parent.MeasurementKey;
				_i18nManager.RegisterPropertyUpdate<DistStatMeasurementViewModel>(this, "DixonProfileModule", _measurementKey, x => x.MeasurementDisplayName);
			}
	
			if (_feeder != null)
			{
				_feeder.RangesAndCoChanged += SensorInputViewModel_RangesAndCoChanged;
				_feeder.PropertyChanged += Feeder_PropertyChanged;
			}
			_analysisViewModel = new DixonAnalysisViewModel(channelNumber, _feeder, false, this);
			// The channel number is cast to byte here; MeasureChannel is the same number cast to
			// ChannelEnum.
			_runUpDownViewModel = new RunUpDownViewModel((byte)channelNumber, MeasureChannel);
			_runUpDownViewModel.PropertyChanged += RunUpDownViewModel_PropertyChanged;
			// Init can already select a key source and an evaluation through property setters, so
			// the feeder events and child view models must exist before this call.
			Init();
			// Without a feeder no evaluation is offered, so none is selected.
			if (_feeder != null)
				SensorInputViewModel_RangesAndCoChanged();
			// Applies the speed and cutoff defaults of whichever evaluation is now selected. If
			// none is selected (no feeder), neither branch matches and the field defaults stay.
			ResetSpeedCustomSetting();
			InitChangeDetector();
			// Replaces the command created in Init with one that also has a CanExecute delegate.
			ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect, CanExecuteconfigParaSelect);
		}
	
		private void Feeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			string propertyName = e.PropertyName;
	
			// A change of the valid DC range of the sensor input re-fits the linearization; that
			// in turn can raise MinPositionValue/MaxPositionValue and reach
			// LinViewModel_PropertyChanged.
			if (propertyName == "ValidDCRangeMin" || propertyName == "ValidDCRangeMax")
				_linViewModel.AdjustToFeeder();
		}
	
		private void LinViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The measuring range is derived from the linearization bounds, so the scalar sources'
			// ranges are recomputed whenever either bound changes.
			if (e.PropertyName == "MaxPositionValue" || e.PropertyName == "MinPositionValue")
				SetMeasuringRangeAndUnit(_feeder.UnitId);
		}
	
		private void RunUpDownViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "HasChanges")
				HasChanges = _runUpDownViewModel.HasChanges || _analysisViewModel.HasChanges || _linViewModel.HasChanges || _changeDetector.HasChanges;
		}
	
		private void InitChangeDetector()
		{
			_changeDetector = new ChangeDetector<DistStatMeasurementViewModel>(this);
			// Called by the change detector with its own state; the OR with the child view models
			// keeps their changes from being cleared by this one.
			_changeDetector.SetHasChanges = x => HasChanges = x || _linViewModel.HasChanges || _analysisViewModel.HasChanges || _runUpDownViewModel.HasChanges;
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
			// Records the current values as unchanged; ReadFromContainer calls SetOriginals again
			// after loading.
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
				RaisePropertyChanged();
			}
		}
	
		/// <summary>
		/// Handed to the measurement config group in CreateConfigGroups, so action hooks declared
		/// on properties in that group reach ExecuteconfigParaSelect.
		/// </summary>
		public DelegateCommand<ActionHookEvent> ConfigParaSelectCmd
		{
			get { return _configParaSelectCmd; }
			protected set
			{
				_configParaSelectCmd = value;
				RaisePropertyChanged();
			}
		}
	
		public void ExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
		{
			// Only the "GetCurrDisplacement" hook, declared on Shift, does anything; any other
			// action key is ignored.
			if (actionHookEvent.ActionKey == "GetCurrDisplacement")
				GetCurrDisplacement();
		}
	
		public bool CanExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
		{
			// Always executable; SelectedEvaluation still raises CanExecuteChanged after each
			// change.
			return true;
		}
	
		/// <summary>
		/// The device being edited. ReadCurrDisplacement needs it to be a WendyBaseDevice in order
		/// to read live values.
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
				RaisePropertyChanged();
			}
		}
	
		public string MetaDataGuiPath
		{
			get
			{
				{
					// Channels 1 to 4 map to their own GUI path; any other number falls back to
					// channel 1's path.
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
		}
	
		public string MetaDataDataPath
		{
			get
			{
				{
					// Same mapping as MetaDataGuiPath, for the data branch of the metadata tree.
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
		}
	
		/// <summary>
		/// Block addresses come before the key sources, which wrap _ba_Tach1/_ba_Tach2. The
		/// evaluations come before the key sources, because selecting a key can rebuild the
		/// evaluation list from them. The scalar sources come last, and their final
		/// UpdateScalarSource call re-publishes the source for whatever evaluation was chosen
		/// earlier.
		/// </summary>
		private void Init()
		{
			InitBlockAddress();
			InitEvaluations();
			InitKeySources();
			InitMeasurementSources();
			InitScalarSources();
			// Keeps DisplayName in step with the localized group name picked by ResKeyGroupName
			// for this channel.
			CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>().RegisterPropertyUpdate<DistStatMeasurementViewModel>(this, "DixonProfileModule", ResKeyGroupName, x => x.DisplayName);
			ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect);
		}
	
		protected virtual void InitEvaluations()
		{
			// Each Evaluation carries a resource key, a unit and the byte id stored in basis info.
			// ReadFromContainer uses that id to find the evaluation again.
			_displacementDistance = new Evaluation("DixonProfileModule", "lblDistance", "unit_millimeter", (byte)EvaluationIDs.DISTANCE);
			_displacementRodDrop = new Evaluation("DixonProfileModule", "lblRoddrop", "unit_millimeter", (byte)EvaluationIDs.RODDROP);
			_displacementRodGap = new Evaluation("DixonProfileModule", "lblRodgap", "unit_millimeter", (byte)EvaluationIDs.RODGAP);
			_displacementRodDropTriggerMode = new Evaluation("DixonProfileModule", "lblRoddropTriggerMode", "unit_millimeter", (byte)EvaluationIDs.RODDROP_TRIGGERED);
			// The voltage evaluation's unit follows the sensor input; it is null without a feeder
			// and is refreshed by UpdateVoltageInputUnitID and UpdateAvailableEvaluations.
			_voltageInputValue = new Evaluation("DixonProfileModule", "lblValue", _feeder?.UnitId, (byte)EvaluationIDs.EVID_SPEED);
		}
	
		/// <summary>
		/// Picks the evaluation set from the sensor input. Eddy-current sensors, or voltage inputs
		/// in millimetres, get distance, rod gap and rod drop, plus triggered rod drop when a
		/// tachometer key is selected. A sensor input whose type is exactly VoltageInputComponent
		/// gets the voltage value, and anything else gets distance only. The sensorUnit argument is
		/// not read; the feeder's UnitId is used directly.
		/// </summary>
		protected virtual void UpdateAvailableEvaluations(string sensorUnit)
		{
			if (typeof(AbstractEddyCurrentSensor).IsAssignableFrom(_feeder.SelectedSensorType) ||
				(typeof(VoltageInputComponent).IsAssignableFrom(_feeder.SelectedSensorType) && _feeder.UnitId == "unit_millimeter"))
			{
				// Assigned to the field rather than the property, so that triggered rod drop can
				// be appended before the single notification below.
				_availableEvaluations = new List<Evaluation>
				{
					_displacementDistance,
					_displacementRodGap,
					_displacementRodDrop
				};
	
				// The cast is valid only because the list was created just above.
				if (IsSelectedKeyTacho)
					((List<Evaluation>)AvailableEvaluations).Add(_displacementRodDropTriggerMode);
	
				RaisePropertyChanged("AvailableEvaluations");
			}
			else if (_feeder.SelectedSensorType == typeof(VoltageInputComponent))
			{
				_voltageInputValue.Unit_id = _feeder.UnitId;
	
				AvailableEvaluations = new List<Evaluation>{
					_voltageInputValue
				};
			}
			else
			{
				AvailableEvaluations = new List<Evaluation>
				{
					_displacementDistance
				};
			}
	
			// An existing selection is kept even if it is no longer offered; the re-raised
			// notification lets the editor re-validate, and CheckSelectedEvaluation reports the
			// mismatch.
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
		/// Fixed English text with the channel number, for example "Distance static channel 2"; it
		/// is not localized.
		/// </summary>
		public string Name { get { return "Distance static channel " + ChannelNumber.ToString(); } }
	
		private void InitBlockAddress()
		{
			// The three-argument addresses are used exactly as the container and helpers expect;
			// _ba_NoTach is all zeros and stands for the time-based key choice.
			_ba_BasisInfo = new BlockAddress(FIX_BLOCKLEN_STATIC, 1, 0);
			_ba_NoTach = new BlockAddress(0, 0, 0);
			_ba_Tach1 = new BlockAddress(16, 1, 0);
			_ba_Tach2 = new BlockAddress(16, 2, 0);
			_ba_SystemState = new BlockAddress(25, 1, 0);
			_ba_statusManager = new BlockAddress(04, 1, 0);
	
			// Only channels 1 and 2 get DataLogReq and measurement block addresses; for any other
			// number these stay null.
			switch (ChannelNumber)
			{
				case 1:
					_ba_DataLogReq = new BlockAddress(70, 1, 0);
					_ba_MeasureDistStat = new BlockAddress(03, 1, 0);
					_ba_MeasureDistStat_Speed = new BlockAddress(03, 1, 1);
					break;
				case 2:
					_ba_DataLogReq = new BlockAddress(70, 2, 0);
					_ba_MeasureDistStat = new BlockAddress(03, 2, 0);
					_ba_MeasureDistStat_Speed = new BlockAddress(03, 2, 1);
					break;
			}
		}
	
		private void InitKeySources()
		{
			// The order sets the default: Key1 is selected first. Assigning SelectedKeySource
			// already runs its setter logic, which updates UseSpeed and run-up/down and may
			// rebuild the evaluations.
			_keySources = new List<KeySource>();
			_keySources.Add(new KeySource("lblKey1", _ba_Tach1));
			_keySources.Add(new KeySource("lblKey2", _ba_Tach2));
			_keySources.Add(new KeySource("lblTime", _ba_NoTach));
			SelectedKeySource = KeySources.FirstOrDefault();
		}
	
		/// <summary>
		/// The pattern strings match the Group attribute names "Measurement" and "Measurement_O"
		/// used on this class's properties; "^Measurement$" is also the key of the custom-settings
		/// flag. The run-up/down groups are appended after the measurement group.
		/// </summary>
		protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
		{
			List<ProfileConfigGroup> pcg = new List<ProfileConfigGroup>();
			pcg.Add(new WendyDavConfigGroup(
				this,
				"^Measurement$",
				"^Measurement_O$",
				"DixonProfileModule",
				ResKeyMeasurementName,
				OverviewColumn.Processing,
				MeasureChannel,
				GroupType.Measuring,
				new ICommand[] { ConfigParaSelectCmd }));
			pcg.AddRange(_runUpDownViewModel.ConfigGroups);
			return pcg;
		}
	
		public IEnumerable<ProfileConfigGroup> ConfigGroups
		{
			get
			{
				// Built on first access and cached for the lifetime of the view model.
				if (_configGroups == null)
					_configGroups = CreateConfigGroups();
	
				return _configGroups;
			}
		}
	
		public IEnumerable<Evaluation> AvailableEvaluations
		{
			get { return _availableEvaluations; }
	
			protected set
			{
				_availableEvaluations = value;
				RaisePropertyChanged();
			}
		}
	
		/// <summary>
		/// Returns null when the selection is in AvailableEvaluations. Triggered rod drop without a
		/// tachometer key gets a specific message that also marks SelectedKeySource; every other
		/// mismatch, including a null selection, gets the generic "select evaluation" message.
		/// </summary>
		[CrossCheckMethod()]
		public CheckResult CheckSelectedEvaluation()
		{
			if (!AvailableEvaluations.Contains(SelectedEvaluation))
			{
				var result = new CheckResult();
	
				if (SelectedEvaluation == _displacementRodDropTriggerMode &&
					!IsSelectedKeyTacho)
				{
					result.Message = PropertyHelper.GetLocalizedString("lblRoddropTriggerModeNeedsKey", "DixonProfileModule");
					result.PropertyInfos.Add(PropertyHelper.GetProperty<KeySource>(() => SelectedKeySource));
				}
				else
				{
					result.Message = PropertyHelper.GetLocalizedString("lblSelectEvaluation", "DixonProfileModule");
				}
	
				result.PropertyInfos.Add(PropertyHelper.GetProperty<Evaluation>(() => SelectedEvaluation));
	
				return result;
			}
	
			return null;
		}
	
		/// <summary>
		/// Only the "^Measurement$" group has resettable defaults; other group names are ignored.
		/// </summary>
		public void ResetCustomSetting(string groupName)
		{
			if (groupName == "^Measurement$")
				ResetSpeedCustomSetting();
		}
	
		/// <summary>
		/// Derives speed limits from NominalSpeed. Distance scales a 3000 rpm template, and rod
		/// evaluations scale a 300 rpm template. For example, distance at 3000 gives SubSpeed 250,
		/// SpeedTolerance 50 and OverSpeed 3500; rod drop at 300 gives 60, 50 and 800. The voltage
		/// evaluation matches neither branch and is left unchanged.
		/// </summary>
		private void ResetSpeedCustomSetting()
		{
			if (SelectedEvaluation == _displacementDistance)
			{
				// The int generic argument means the computed values are truncated to whole rpm
				// before being stored in the double properties.
				PropertyHelper.ForcePropertyChange<int>(x => SubSpeed = x, (int)Math.Max((NominalSpeed * 250) / 3000, 1));
				PropertyHelper.ForcePropertyChange<int>(x => SpeedTolerance = x, (int)((NominalSpeed * 50) / 3000));
				PropertyHelper.ForcePropertyChange<int>(x => OverSpeed = x, Math.Min((int)(NominalSpeed * (3500d / 3000d)), 65535));
	
				// When OverSpeed hits the 65535 cap, the tolerance is recomputed as half the
				// remaining gap. For example, NominalSpeed 60000 gives OverSpeed min(70000, 65535)
				// = 65535 and SpeedTolerance (65535 − 60000) / 2 = 2767.
				if (OverSpeed >= 65535)
					PropertyHelper.ForcePropertyChange<int>(x => SpeedTolerance = x, (int)((OverSpeed - NominalSpeed) / 2));
	
				PropertyHelper.ForcePropertyChange<short>(x => RotationsPerCycleInstationary = x, 2);
				PropertyHelper.ForcePropertyChange<short>(x => RotationsPerCycleStationary = x, 4);
				// FIX_BLOCKLEN_STATIC is used here for its value 10 as the upper cutoff in hertz.
				PropertyHelper.ForcePropertyChange<int>(x => UpperCutoffFrequency = x, FIX_BLOCKLEN_STATIC);
				PropertyHelper.ForcePropertyChange<int>(x => LowerCutoffFrequency = x, 0);
			}
	
			if (SelectedEvaluation == _displacementRodDrop ||
				SelectedEvaluation == _displacementRodGap ||
				SelectedEvaluation == _displacementRodDropTriggerMode)
			{
				PropertyHelper.ForcePropertyChange<int>(x => SubSpeed = x, (int)Math.Max((NominalSpeed * 60) / 300, 1));
				PropertyHelper.ForcePropertyChange<int>(x => SpeedTolerance = x, (int)((NominalSpeed * 50) / 300));
				PropertyHelper.ForcePropertyChange<int>(x => OverSpeed = x, Math.Min((int)(NominalSpeed * (800d / 300d)), 65535));
	
				if (OverSpeed >= 65535)
					PropertyHelper.ForcePropertyChange<int>(x => SpeedTolerance = x, (int)((OverSpeed - NominalSpeed) / 2));
	
				// Triggered rod drop evaluates every rotation (1/1) and opens the upper cutoff to
				// 2000 Hz; rod drop and rod gap keep 2/4 and 10 Hz.
				PropertyHelper.ForcePropertyChange<short>(x => RotationsPerCycleInstationary = x, SelectedEvaluation == _displacementRodDropTriggerMode ? (short)1 : (short)2);
				PropertyHelper.ForcePropertyChange<short>(x => RotationsPerCycleStationary = x, SelectedEvaluation == _displacementRodDropTriggerMode ? (short)1 : (short)4);
				PropertyHelper.ForcePropertyChange<double>(x => UpperCutoffFrequency = x, SelectedEvaluation == _displacementRodDropTriggerMode ? (double)2000 : (double)FIX_BLOCKLEN_STATIC);
				PropertyHelper.ForcePropertyChange<int>(x => LowerCutoffFrequency = x, 0);
			}
		}
	
		/// <summary>
		/// Any group is reported as having custom settings.
		/// </summary>
		public bool HasCustomSettings(string groupName)
		{
			return true;
		}
	
		public bool GetCustomSettings(string groupName)
		{
			// Returns false for unknown groups instead of throwing.
			return _customSettings.ContainsKey(groupName) && _customSettings[groupName];
		}
	
		public void SetCustomSettings(string groupName, bool value)
		{
			_customSettings[groupName] = value;
			// The empty property name tells listeners that all properties changed, so helpers such
			// as asMeasurement and CutoffFrequencyActive get re-evaluated.
			RaisePropertyChanged("");
		}
	
		public int ChannelNumber { get { return _channelNumber; } }
	
		/// <summary>
		/// Sensor type, unit or ranges changed. The handler rebuilds the evaluation list, moves the
		/// voltage scalar to the new unit, re-fits the linearization and recomputes all measuring
		/// ranges, in that order.
		/// </summary>
		private void SensorInputViewModel_RangesAndCoChanged()
		{
			UpdateAvailableEvaluations(_feeder.UnitId);
			_scalarVoltageInput.UnitId = _feeder.UnitId;
			_linViewModel.AdjustToFeeder();
			SetMeasuringRangeAndUnit(_feeder.UnitId);
		}
	
		/// <summary>
		/// Combines the card-wide error bits and the optional bypass bits (only when the sensor
		/// input says a bypass affects channel OK) with the sensor and DC-signal bits, both
		/// immediate and delayed, of channel 1 or 2. Any other channel number gets only the
		/// card-wide and bypass bits.
		/// </summary>
		public uint GetChannelNOkDelayedMask(int channelNo)
		{
			var sysStateConst = new SystemStateConst();
			uint mask = 0;
	
			mask |= sysStateConst.SW_ERR;
			mask |= sysStateConst.HW_ERR;
			mask |= sysStateConst.STATUS_NOT_OPERATIONAL;
			mask |= sysStateConst.TEMP_SHUTDOWN;
			mask |= sysStateConst.ERR_DELAYED;
	
			if (_feeder != null && _feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCok)
				mask |= sysStateConst.BYPASS_CH1;
	
			if (_feeder != null && _feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCok)
				mask |= sysStateConst.BYPASS_CH2;
	
			if (channelNo == 1)
			{
				mask |= sysStateConst.SENSOR_IDX1_NOK;
				mask |= sysStateConst.SENSOR_IDX1_NOK_DELAYED;
				mask |= sysStateConst.SIGNAL_DC_IDX1_NOK;
				mask |= sysStateConst.SIGNAL_DC_IDX1_NOK_DELAYED;
			}
	
			if (channelNo == 2)
			{
				mask |= sysStateConst.SENSOR_IDX2_NOK;
				mask |= sysStateConst.SENSOR_IDX2_NOK_DELAYED;
				mask |= sysStateConst.SIGNAL_DC_IDX2_NOK;
				mask |= sysStateConst.SIGNAL_DC_IDX2_NOK_DELAYED;
			}
	
			return mask;
		}
	
		/// <summary>
		/// Only the delayed bits: the card-wide delayed error plus the delayed sensor and DC-signal
		/// bits of channel 1 or 2. It is written to the delayed status-manager entry.
		/// </summary>
		public uint GetChannelNOkDelayedOnlyMask(int channelNo)
		{
			var sysStateConst = new SystemStateConst();
			uint mask = 0;
			mask |= sysStateConst.ERR_DELAYED;
	
			if (channelNo == 1)
			{
				mask |= sysStateConst.SENSOR_IDX1_NOK_DELAYED;
				mask |= sysStateConst.SIGNAL_DC_IDX1_NOK_DELAYED;
			}
	
			if (channelNo == 2)
			{
				mask |= sysStateConst.SENSOR_IDX2_NOK_DELAYED;
				mask |= sysStateConst.SIGNAL_DC_IDX2_NOK_DELAYED;
			}
	
			return mask;
		}
	
		/// <summary>
		/// Hook for a wider mask; by default it is the same as GetChannelNOkDelayedMask. The
		/// channel-OK data sources are built from this method, not from the non-virtual one.
		/// </summary>
		protected virtual uint GetExtendedChannelNOkDelayedMask(byte channelNo)
		{
			return GetChannelNOkDelayedMask(channelNo);
		}
	
		/// <summary>
		/// The delayed status-manager entry sits three positions after the immediate one: channel 1
		/// gives 4 and channel 2 gives 5.
		/// </summary>
		protected short GetStatusManagerIndexDelayed(int chNo)
		{
			return (short)(chNo + 3);
		}
	
		/// <summary>
		/// Basis-info key prefix; the channel number is appended, for example
		/// "Measurement.Evaluation1".
		/// </summary>
		protected string MeasurementEvaluationMetaPath
		{
			get
			{
				return "Measurement.Evaluation";
			}
		}
	
		/// <summary>
		/// Requires a feeder and a selected evaluation and key source. It refreshes the derived
		/// ranges, fills the channel's measurement block and status-manager entries, then delegates
		/// to the analysis and run-up/down view models and the simulation manager, and writes
		/// metadata last so that it sees the acquisition values set here.
		/// </summary>
		public virtual void WriteToContainer(AtgContainer configContainer)
		{
			UpdateMeasurementNotOkBlockDataSource();
			SetMeasuringRangeAndUnit(_feeder.UnitId);
	
			var basInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
			var measureStatic = configContainer.GetBlock<MeasureStaticExt>(_ba_MeasureDistStat);
			var acquisitionStatic = measureStatic.Acqstatic;
			var measurement = measureStatic.Measstatic;
			var statusManager = configContainer.GetBlock<StatusManager>(_ba_statusManager);
			var dataLogReq = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq);
	
			var acqSetting = GetAcquisitionSetting();
			// The acquisition-setting variant depends on the evaluation; the cutoffs and the
			// sensor input's volt-to-SI factor go into the measurement part of the block.
			acqSetting.SetMeasurement(measurement, LowerCutoffFrequency, UpperCutoffFrequency, _feeder.Volt2SIFactor);
	
			// Goes through the property, so the ranges are recalculated before Outputscale reads
			// the factor.
			if (SelectedEvaluation != _displacementRodDrop && SelectedEvaluation != _displacementRodDropTriggerMode)
				GeometricFactor = 1.0f;
	
			measureStatic.Outputscale = GeometricFactor;
			// Stored with the opposite sign: a shift of 1.5 in the editor is written as −1.5, and
			// ReadFromContainer negates it back.
			measureStatic.Measstatic.Shift = Shift * -1.0f;
			measureStatic.Measstatic.Invert = Invert ? (byte)1 : (byte)0;
			// The voltage evaluation is written with the DISTANCE id in the block; its own
			// evaluation id is kept only in basis info below, which is how ReadFromContainer tells
			// the two apart.
			EvaluationIDs evaluationId = EvaluationIDs.DISTANCE;
	
			if (SelectedEvaluation == _displacementDistance || SelectedEvaluation == _voltageInputValue)
			{
				evaluationId = EvaluationIDs.DISTANCE;
			}
			else if (SelectedEvaluation == _displacementRodDrop)
			{
				evaluationId = EvaluationIDs.RODDROP;
			}
			else if (SelectedEvaluation == _displacementRodGap)
			{
				evaluationId = EvaluationIDs.RODGAP;
			}
			else if (SelectedEvaluation == _displacementRodDropTriggerMode)
			{
				evaluationId = EvaluationIDs.RODDROP_TRIGGERED;
			}
	
			measureStatic.Evaluationid = evaluationId;
	
			basInfo.SetValue("ShiftAffectsMeasuringRange" + ChannelNumber.ToString(), ShiftAffectsMeasuringRange);
			// The valid DC range of the sensor input bounds the acquisition settings.
			acqSetting.SetAcquisition(acquisitionStatic, _feeder.Source, (float)_feeder.ValidDCRangeMin, (float)_feeder.ValidDCRangeMax);
	
			basInfo.SetValue(MeasurementEvaluationMetaPath + ChannelNumber.ToString(), SelectedEvaluation.EvaluationId);
			basInfo.SetValue("MeasurementCS" + ChannelNumber.ToString(), GetCustomSettings("^Measurement$"));
	
			// Key Index 0 is the time-based choice, so no tachometer speed window is written. With
			// a key and no custom settings, only triggered rod drop passes the full speed window;
			// the others pass just the nominal speed. With custom settings, the full window is
			// always passed.
			if (SelectedKeySource.Value.Index == 0)
			{
				SpeedsettingsHelper.SetSpeedsettingWithoutTach(measurement.Speedsetting, FIX_BLOCKLEN_STATIC);
			}
			else if (!GetCustomSettings("^Measurement$"))
			{
				if (IsRoddropTriggerMode)
				{
					SpeedsettingsHelper.SetSpeedsettingWithTach(measurement.Speedsetting, SelectedKeySource.Value, NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed, rotationsPerCycleInstationary, rotationsPerCycleStationary, FIX_BLOCKLEN_STATIC);
				}
				else
				{
					SpeedsettingsHelper.SetSpeedsettingWithTach(measurement.Speedsetting, SelectedKeySource.Value, NominalSpeed, FIX_BLOCKLEN_STATIC);
				}
			}
			else
			{
				SpeedsettingsHelper.SetSpeedsettingWithTach(measurement.Speedsetting, SelectedKeySource.Value, NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed, rotationsPerCycleInstationary, rotationsPerCycleStationary, FIX_BLOCKLEN_STATIC);
			}
	
			// The angles matter only in trigger mode and are left untouched in the block
			// otherwise.
			if (IsRoddropTriggerMode)
			{
				measureStatic.Pistonangle = Phaseshiftpistonangle;
				measureStatic.Triggerangle = Phaseshifttriggerangle;
				measureStatic.Toleranceangle = ToleranceAngle;
			}
	
			// set status mask for COK
			statusManager.Internalstate[ChannelNumber - 1].Expectationvalue = 0;
			// The immediate entry is at index ChannelNumber − 1 and the delayed entry at
			// GetStatusManagerIndexDelayed − 1. Channel 1 uses entries 0 and 3, and channel 2 uses
			// entries 1 and 4.
			statusManager.Internalstate[ChannelNumber - 1].Internalstatusmask = (int)GetChannelNOkDelayedMask(ChannelNumber);
			statusManager.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber) - 1].Expectationvalue = 0;
			statusManager.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber) - 1].Internalstatusmask = (int)GetChannelNOkDelayedOnlyMask(ChannelNumber);
	
			// ReadFromContainer checks the data-log request against this same address.
			DataLogReqHelper.SetDataLogReq(dataLogReq, new BlockAddress(03, (byte)ChannelNumber, 3));
			_analysisViewModel.WriteToContainer(configContainer, null);
			_runUpDownViewModel.WriteToContainer(configContainer, this, _ba_MeasureDistStat_Speed);
			SimChannelType channelType = SimulationModeManager.channelToChannelType(ChannelNumber);
			// Every simulation source currently selected for this channel is pointed at the
			// channel's measurement block.
			simManager.getEnumeratorOfSelectedSources(channelType).ForEach(x => x.setDataSource(configContainer, _ba_MeasureDistStat));
			WriteMetadataToContainer(configContainer, acquisitionStatic);
		}
	
		/// <summary>
		/// True only when the selected key wraps one of the two tachometer addresses; the
		/// time-based choice gives false. A key source must be selected.
		/// </summary>
		public bool IsSelectedKeyTacho
		{
			get
			{
				if (SelectedKeySource.Value == _ba_Tach1 ||
					SelectedKeySource.Value == _ba_Tach2)
				 {
					return true;
				}
	
				return false;
			}
		}
	
		/// <summary>
		/// A new instance per call, chosen by whether the triggered rod-drop evaluation is
		/// selected; the read path and the write path therefore use the same variant for a given
		/// evaluation.
		/// </summary>
		private AbstractDistStatAcquisitionSetting GetAcquisitionSetting()
		{
			if (IsRoddropTriggerMode)
				return new DistStatAcqRodDropTriggeredMode();
	
			return new DistStatAcq();
		}
	
		/// <summary>
		/// Reads the status metadata from the container, fills channel labels, the channel-OK
		/// widget, an optional measurement-valid widget, current values, trend, data paths and
		/// channel info, and then stores the metadata back. The data sources all read system-state
		/// or status blocks of the card through masks or field selectors.
		/// </summary>
		protected virtual void WriteMetadataToContainer(DravaRia.AtgCommunication.AtgContainer container, PelraVia.GeneratedCode.AcquisitionStatic acquisitionStatic)
		{
			var iI18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();
			var mdCh = WendyProfileModule.ProfileHelper.GetStatusMetaData(container);
	
			// Channels 1 to 4 get their name and point-id labels; any other number writes none.
			switch (ChannelNumber)
			{
				case 1:
					mdCh.SetElement("GUI.Channels.1.Name.TT", "lblChannel1");
					mdCh.SetElement("GUI.Channels.1.PointId.C", _feeder.PointId);
					mdCh.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "CH1") + ".TT", "lblPointId1");
					mdCh.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "CH1") + ".C", _feeder.PointId);
					break;
				case 2:
					mdCh.SetElement("GUI.Channels.2.Name.TT", "lblChannel2");
					mdCh.SetElement("GUI.Channels.2.PointId.C", _feeder.PointId);
					mdCh.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "CH2") + ".TT", "lblPointId2");
					mdCh.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "CH2") + ".C", _feeder.PointId);
					break;
				case 3:
					mdCh.SetElement("GUI.Channels.3.Name.TT", "lblChannel3");
					mdCh.SetElement("GUI.Channels.3.PointId.C", _feeder.PointId);
					mdCh.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_NAME("C3", "CH3") + ".TT", "lblPointId3");
					mdCh.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C3", "CH3") + ".C", _feeder.PointId);
					break;
				case 4:
					mdCh.SetElement("GUI.Channels.4.Name.TT", "lblChannel4");
					mdCh.SetElement("GUI.Channels.4.PointId.C", _feeder.PointId);
					mdCh.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_NAME("C4", "CH4") + ".TT", "lblPointId4");
					mdCh.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C4", "CH4") + ".C", _feeder.PointId);
					break;
			}
	
			SystemStateConst _SystemStateConst = new SystemStateConst();
			BlockDataSource _SystemStateChNotOk = null;
			BlockDataSource _SystemStateChNotOkDelayed = null;
			// Card health: set when any of the card-wide software, hardware, temperature or
			// not-operational bits is present in the system status.
			BlockDataSource _SystemStatusBlockDataSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState,
						blk => blk._SystemStatus, new ushort?(4), new uint?(_SystemStateConst.SW_ERR | _SystemStateConst.HW_ERR | _SystemStateConst.TEMP_SHUTDOWN | _SystemStateConst.STATUS_NOT_OPERATIONAL));
			// Drives the channel-OK head flag with the same extended mask that is used for
			// MeasurementNotOkBlockDataSource.
			BlockDataSource _ChannelOkBlockDataSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState,
					blk => blk._SystemStatus, new ushort?(4), new uint?(GetExtendedChannelNOkDelayedMask((byte)_channelNumber)));
	
			// The sensor and signal data sources are created only for channels 1 and 2.
			switch (_channelNumber)
			{
				case 1:
					_SystemStateChNotOk = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState,
					blk => blk._SystemStatus, new ushort?(4), new uint?(_SystemStateConst.SENSOR_IDX1_NOK | _SystemStateConst.SENSOR_IDX1_NOK_DELAYED));
					_SystemStateChNotOkDelayed = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState,
					blk => blk._SystemStatus, new ushort?(4), new uint?(_SystemStateConst.SIGNAL_DC_IDX1_NOK | _SystemStateConst.SIGNAL_DC_IDX1_NOK_DELAYED));
		
					break;
				case 2:
					_SystemStateChNotOk = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState,
					blk => blk._SystemStatus, new ushort?(4), new uint?(_SystemStateConst.SENSOR_IDX2_NOK | _SystemStateConst.SENSOR_IDX2_NOK_DELAYED));
					_SystemStateChNotOkDelayed = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState,
					blk => blk._SystemStatus, new ushort?(4), new uint?(_SystemStateConst.SIGNAL_DC_IDX2_NOK | _SystemStateConst.SIGNAL_DC_IDX2_NOK_DELAYED));
					break;
			}
	
			{
				var uiPath = MetaDataGuiPath + ".Widgets.COK";
				UIMetaDataFieldsWidgetPaths.SetUiWidget(mdCh, uiPath,
						1,
						GuiWidgetOrder.CHANNELOK,
						"lblChannelOk");
				mdCh.SetElement(uiPath + ".HeadFlag.TrueColor.C", "ChNotOk");
				mdCh.SetElement(uiPath + ".HeadFlag.FalseColor.C", "Ok");
				mdCh.SetElement(uiPath + ".HeadFlag.State.DS", _ChannelOkBlockDataSource);
	
				// Fields are numbered consecutively, so the optional bypass rows shift the rest.
				// With both bypass flags set, fields 1 and 2 are bypass, 3 sensor, 4 signal and 5
				// card health; with neither, sensor, signal and card health are 1 to 3.
				int fieldCount = 0;
				var fieldIndex = fieldCount.ToString();
	
				if (_feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCok)
				{
					fieldIndex = (++fieldCount).ToString();
					BlockDataSource _SystemStateBypass1and2 = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState,
					blk => blk._SystemStatus, new ushort?(4), new uint?(_SystemStateConst.BYPASS_CH1));
					mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldIndex) + ".TT", "lblNoBypass1To2");
					mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldIndex, 1) + ".DS", _SystemStateBypass1and2);
					mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldIndex, 1) + ".C", "ChNotOk");
					mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldIndex, 2) + ".C", true);
					mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldIndex, 2) + ".C", "Ok");
					StatusHelper.WriteBypass1and2AffectsCokNotification(mdCh, _ba_SystemState, _channelNumber);
				}
	
				if (_feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCok)
				{
					fieldIndex = (++fieldCount).ToString();
					BlockDataSource _SystemStateBypass4and5 = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState,
					blk => blk._SystemStatus, new ushort?(4), new uint?(_SystemStateConst.BYPASS_CH2));
					mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldIndex) + ".TT", "lblNoBypass4To5");
					mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldIndex, 1) + ".DS", _SystemStateBypass4and5);
					mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldIndex, 1) + ".C", "ChNotOk");
					mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldIndex, 2) + ".C", true);
					mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldIndex, 2) + ".C", "Ok");
					StatusHelper.WriteBypass4and5AffectsCokNotification(mdCh, _ba_SystemState, _channelNumber);
				}
	
				fieldIndex = (++fieldCount).ToString();
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldIndex) + ".TT", "lblSensor");
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldIndex, 1) + ".DS", _SystemStateChNotOk);
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldIndex, 1) + ".C", "ChNotOk");
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldIndex, 2) + ".C", true);
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldIndex, 2) + ".C", "Ok");
	
				fieldIndex = (++fieldCount).ToString();
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldIndex) + ".TT", "lblSignal");
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldIndex, 1) + ".DS", _SystemStateChNotOkDelayed);
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldIndex, 1) + ".C", "ChNotOk");
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldIndex, 2) + ".C", true);
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldIndex, 2) + ".C", "Ok");
	
				fieldIndex = (++fieldCount).ToString();
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldIndex) + ".TT", "lblCardHealth");
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldIndex, 1) + ".DS", _SystemStatusBlockDataSource);
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldIndex, 1) + ".C", "ChNotOk");
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldIndex, 2) + ".C", true);
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldIndex, 2) + ".C", "Ok");
			}
	
			// The channel's status block; the measurement-valid flag, tacho frequency, DC voltage
			// and displacement are all read from it.
			var ba = new BlockAddress(49, (byte)ChannelNumber, 0);
			var _IsMeasureResultValidDataSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, short>(ba, s => s._IsMeasureResultValid, new ushort?(2), new uint?(1));
			// show the flag that signals the validity of the result calculated for the trigger mode displacement
			if (IsRoddropTriggerMode)
			{
				// In trigger mode, an extra flag widget and an info notification both show whether
				// the triggered result is valid.
				var RestValidUiPath = MetaDataGuiPath + ".Widgets.MeasOK";
				UIMetaDataFlagsWidgetPaths.SetUiWidget(mdCh, RestValidUiPath,
						1,
						GuiWidgetOrder.CHANNELOK,
						"lblMeasureResultValid");
				mdCh.SetElement(RestValidUiPath + ".HeadFlag.TrueColor.C", "Ok");
				mdCh.SetElement(RestValidUiPath + ".HeadFlag.FalseColor.C", "ChNotOk");
				mdCh.SetElement(RestValidUiPath + ".HeadFlag.State.DS", _IsMeasureResultValidDataSource);
	
				int fieldCount = 1;
				var fieldIndex = fieldCount.ToString();
				mdCh.SetElement(RestValidUiPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(fieldIndex) + ".TT", "lblMeasureResultValid");
				mdCh.SetElement(RestValidUiPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(fieldIndex) + ".C", "Ok");
				mdCh.SetElement(RestValidUiPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(fieldIndex) + ".C", "ChNotOk");
				mdCh.SetElement(RestValidUiPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(fieldIndex) + ".DS", _IsMeasureResultValidDataSource);
	
				// One notification per channel, for example "OutOfSpeedRangeRodDrop2"; its state
				// uses the same flag index "1" as the widget field.
				string key = string.Format("OutOfSpeedRangeRodDrop{0}", ChannelNumber);
				mdCh.SetElement(string.Format("GUI.Notification.Info.{0}.State.{1}.State", key, fieldIndex) + ".DS", _IsMeasureResultValidDataSource);
				mdCh.SetElement(string.Format("GUI.Notification.Info.{0}.State.{1}.State", key, fieldIndex) + ".I", true);
	
				mdCh.SetElement(string.Format("GUI.Notification.Info.{0}.Text", key) + ".TT", "lblOutOfSpeedRange_X_of_Y");
				mdCh.SetElement(string.Format("GUI.Notification.Info.{0}.Text", key) + ".TTP0", string.Format("{0}", ChannelNumber));
				// Fills the second text parameter from the shared widget dictionary, not from this
				// module's dictionary.
				mdCh.SetElement(string.Format("GUI.Notification.Info.{0}.Text", key) + ".TTP1", iI18nManager.GetResourceDictionary("SharedDictionaries_Widgets")["lblRoddropTriggerMode"] as string);
				mdCh.SetElement(string.Format("GUI.Notification.Info.{0}.Order", key) + ".C", 600);
			}
	
			{
				var uiPath = MetaDataGuiPath + ".Widgets.CurrentValues";
				UIMetaDataFieldsWidgetPaths.SetUiWidget(mdCh, uiPath,
						2,
						GuiWidgetOrder.SCALAR,
						"lblValues");
	
				int fieldCount = 0;
				var fieldIndex = (++fieldCount).ToString();
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldIndex) + ".TT", "lblSpeed");
				// Tacho frequency in hertz; a scale of 60 with no decimals shows it as rpm, so 50
				// Hz reads as 3000 rpm.
				var rotationalFrequencyDataSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(new BlockAddress(49, (byte)ChannelNumber, 0), s => s._TachoFrequency);
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(fieldIndex) + ".DS", rotationalFrequencyDataSource);
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(fieldIndex) + ".S", 60f);
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(fieldIndex) + ".O", (float)0);
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(fieldIndex) + ".DP", 0);
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(fieldIndex) + ".C", "unit_rotations_per_minute");
	
				fieldIndex = (++fieldCount).ToString();
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldIndex) + ".TT", "lblRotationalFrequency");
				// The same data source is shown again, unscaled, in hertz with one decimal.
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(fieldIndex) + ".DS", rotationalFrequencyDataSource);
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(fieldIndex) + ".DP", 1);
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(fieldIndex) + ".C", "unit_hertz");
	
				fieldIndex = (++fieldCount).ToString();
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldIndex) + ".TT", "lblSensorDc");
				var voltageDCDataSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(new BlockAddress(49, (byte)ChannelNumber, 0), s => s._VoltageDC);
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(fieldIndex) + ".DS", voltageDCDataSource);
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(fieldIndex) + ".DP", 2);
				mdCh.SetElement(uiPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(fieldIndex) + ".C", "unit_volt");
	
				// The trend is built from the first scalar source, which is the one published for
				// the current evaluation, and from the measuring range computed from the
				// linearization.
				var trendUiPathPrefix = string.Format("GUI.Channels.{0}", ChannelNumber) + ".TimeDataWidgets.Trend";
				NumericScalarSource measurementScalar = Enumerable.FirstOrDefault(ScalarSources) as NumericScalarSource;
				UIMetaDataTrendWidgetPaths.SetUiWidget(mdCh, trendUiPathPrefix, 2, GuiWidgetOrder.TREND, "lblDistanceStatic");
				mdCh.SetElement(trendUiPathPrefix + ".UnitId.C", measurementScalar.UnitId);
				mdCh.SetElement(trendUiPathPrefix + ".ValueRangeMin.C", MinMeasureRange());
				mdCh.SetElement(trendUiPathPrefix + ".ValueRangeMax.C", MaxMeasureRange());
				mdCh.SetElement(trendUiPathPrefix + ".Value.DS", measurementScalar.ValueSource);
				mdCh.SetElement(trendUiPathPrefix + ".Value.TD", 100);
	
				// Publishes the DC decimation rate written by the acquisition setting as the
				// sample frequency of this channel.
				var decimationRatePath = string.Format("Data.IO.SampleFrequencyCH{0}", ChannelNumber);
				mdCh.SetElement(decimationRatePath + ".C", Convert.ToSingle(acquisitionStatic.Decimationratedc));
				mdCh.SetElement(decimationRatePath + ".U", iI18nManager.GetUnitId("unit_hertz"));
	
				if (Log.IsDebugEnabled)
					Log.DebugFormat("{0}: set DecimationRateDC: {1}", MethodBase.GetCurrentMethod().DeclaringType.Name, Convert.ToSingle(acquisitionStatic.Decimationratedc));
	
				// Channel 1 tests BYPASS_CH1 and every other channel tests BYPASS_CH2, each
				// combined with the general bypass bit.
				var bypassChx = ChannelNumber == 1 ? _SystemStateConst.BYPASS_CH1 : _SystemStateConst.BYPASS_CH2;
				var _BypassChxDataSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState,
					blk => blk._SystemStatus, new ushort?(4), new uint?(_SystemStateConst.BYPASS | bypassChx));
				var bypassPath = string.Format("Data.IO.BypassCH{0}", ChannelNumber);
				mdCh.SetElement(bypassPath + ".DS", _BypassChxDataSource);
	
				NumericScalarSource scalarValue1 = Enumerable.FirstOrDefault(ScalarSources) as NumericScalarSource;
				if (scalarValue1 != null)
				{
					mdCh.SetElement(MetaDataDataPath + ".Value.DS", scalarValue1.ValueSource);
					mdCh.SetElement(MetaDataDataPath + ".Value.U", iI18nManager.GetUnitId(scalarValue1.UnitId));
					mdCh.SetElement(MetaDataDataPath + ".Value.IV", true);
	
					// Scale and offset are written only when they differ from the identity values
					// 1 and 0.
					if (scalarValue1.Scale != 1)
						mdCh.SetElement(MetaDataDataPath + ".Value.S", scalarValue1.Scale);
	
					if (scalarValue1.Offset != 0)
						mdCh.SetElement(MetaDataDataPath + ".Value.O", scalarValue1.Offset);
	
					mdCh.SetElement(MetaDataDataPath + ".PointId.C", _feeder.PointId);
					mdCh.SetElement(MetaDataDataPath + ".ChannelOK.DS", _ChannelOkBlockDataSource);
					mdCh.SetElement(MetaDataDataPath + ".ChannelOK.I", true);
					mdCh.SetElement(MetaDataDataPath + ".ChannelOK.IV", true);
					mdCh.SetElement(MetaDataDataPath + ".RotationFrequency.DS", rotationalFrequencyDataSource);
					mdCh.SetElement(MetaDataDataPath + ".RotationFrequency.U", iI18nManager.GetUnitId("unit_hertz"));
					mdCh.SetElement(MetaDataDataPath + ".RotationSpeed.DS", rotationalFrequencyDataSource);
					mdCh.SetElement(MetaDataDataPath + ".RotationSpeed.S", 60f);
					mdCh.SetElement(MetaDataDataPath + ".RotationSpeed.U", iI18nManager.GetUnitId("unit_rotations_per_minute"));
					mdCh.SetElement(MetaDataDataPath + ".VoltageDC.DS", voltageDCDataSource);
					mdCh.SetElement(MetaDataDataPath + ".VoltageDC.U", iI18nManager.GetUnitId("unit_volt"));
					mdCh.SetElement(MetaDataDataPath + ".ValueRangeMin.C", scalarValue1.RangeMin);
					mdCh.SetElement(MetaDataDataPath + ".ValueRangeMin.U", iI18nManager.GetUnitId(scalarValue1.UnitId));
					mdCh.SetElement(MetaDataDataPath + ".ValueRangeMax.C", scalarValue1.RangeMax);
					mdCh.SetElement(MetaDataDataPath + ".ValueRangeMax.U", iI18nManager.GetUnitId(scalarValue1.UnitId));
	
					// A fixed number for each evaluation instance, or 0 if none matches; this is
					// separate from the EvaluationIDs value written into the block.
					byte evalId = 0;
					if (SelectedEvaluation == _displacementDistance)
					{
						evalId = 16;
					}
					else if (SelectedEvaluation == _displacementRodDrop)
					{
						evalId = 17;
					}
					else if (SelectedEvaluation == _displacementRodGap)
					{
						evalId = 18;
					}
					else if (SelectedEvaluation == _displacementRodDropTriggerMode)
					{
						evalId = 29;
					}
					else if (SelectedEvaluation == _voltageInputValue)
					{
						evalId = 50;
					}
					mdCh.SetElement(MetaDataDataPath + ".Evaluation.C", evalId);
					mdCh.SetElement(MetaDataDataPath + ".Measurement.PhysicalQuantity.C", (byte)CommonUIInterface.I18n.Units.GetPhysicalQuantity(scalarValue1.UnitId).Id);
				}
	
				// The same path that ReadCurrDisplacement looks up in the device status to fill
				// Shift.
				var _DisplacementDataSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(ba, s => s._Displacement);
				mdCh.SetElement(DisplacementPath(ChannelNumber) + ".DS", _DisplacementDataSource);
	
				DcVoltagesHelper.WriteMetaDataDcVoltagesToContainer(mdCh, 49);
	
	
				// Card name and machine come from the profile's basic view model; "-" is used when
				// none is found.
				DixonMonitorBasicViewModel cardInfoViewModel = BasicViewModelHelper.GetBasicViewModel <DixonMonitorBasicViewModel>(Profile.ConfigGroups);
				string cardName = cardInfoViewModel != null ? cardInfoViewModel.CardName : "-";
				string cardID = cardInfoViewModel != null ? cardInfoViewModel.Machine : "-";
	
				CapturableChannelsMetaDataPaths.SetChannelInfo(
					mdCh,
					(byte)ChannelNumber,
					_feeder.PointId,
					cardName,
					cardID,
					MeasurementDisplayName,
					(float)_feeder.Volt2SIFactor,
					_feeder.UnitId,
					CommonUIInterface.I18n.Units.GetPhysicalQuantity(_feeder.UnitId).Name,
					"Data.Channel" + ChannelNumber.ToString() + ".ChannelOK");
				// Passes the scalar range and the mask lookup hook to the simulation manager for
				// this measurement key.
				simManager.WriteMetaDataToContainer(mdCh, MeasurementKey, scalarValue1.RangeMin, scalarValue1.RangeMax, GetActiveMaskSimModeByIndex);
			}
			// The metadata object is changed in place above, then stored back into the container.
			WendyProfileModule.ProfileHelper.SetStatusMetaData(container, mdCh);
		}
	
		/// <summary>
		/// Overridable hook for the simulation-mode mask lookup handed to the simulation manager.
		/// </summary>
		protected virtual BlockDataSource GetActiveMaskSimModeByIndex(int index)
		{
			return global::DixonProfileModule.Common.StatusHelper.GetActiveMaskSimModeByIndex(index);
		}
	
		/// <summary>
		/// Returns the linearization table inside this channel's measurement block.
		/// </summary>
		public virtual LinTable GetLinTable(AtgContainer configContainer)
		{
			var measureStatic = configContainer.GetBlock<MeasureStaticExt>(_ba_MeasureDistStat);
			return measureStatic.Lintable;
		}
	
		/// <summary>
		/// Reverse of WriteToContainer for the stored settings. The remaining settings are checked
		/// against the values the write path would produce. It ends by making the loaded state the
		/// new unchanged baseline.
		/// </summary>
		public virtual void ReadFromContainer(AtgContainer configContainer)
		{
			var basInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
			var dataLogReq = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq);
	
			var evalId = basInfo.GetValue<byte>(MeasurementEvaluationMetaPath + ChannelNumber.ToString());
			// Runs first because its setter can change NominalSpeed, the cutoffs and
			// GeometricFactor, and because IsRoddropTriggerMode and GetAcquisitionSetting depend
			// on it. The values read below then overwrite those side effects. If the stored id is
			// not offered for the current sensor input, the selection becomes null.
			SelectedEvaluation = AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == evalId);
	
			var measureStatic = configContainer.GetBlock<MeasureStaticExt>(_ba_MeasureDistStat);
			var acquisitionStatic = measureStatic.Acqstatic;
			var MeasurementStatic = measureStatic.Measstatic;
			Phaseshiftpistonangle = measureStatic.Pistonangle;
			Phaseshifttriggerangle = measureStatic.Triggerangle;
			ToleranceAngle = measureStatic.Toleranceangle;
			GeometricFactor = measureStatic.Outputscale;
			// Undoes the sign inversion applied on write.
			Shift = MeasurementStatic.Shift * -1.0f;
			Invert = MeasurementStatic.Invert != (byte)0;
	
			// Baseline for ReadCurrDisplacement: the device's live value already contains this
			// shift and factor.
			CurrentShift = Shift;
			CurrentGeometricFactor = GeometricFactor;
	
			// Falls back to false when the basis info has no such key.
			ShiftAffectsMeasuringRange = basInfo.GetValueOrFallback<bool>("ShiftAffectsMeasuringRange" + ChannelNumber.ToString(), false);
	
			SetCustomSettings("^Measurement$", basInfo.GetValue<bool>("MeasurementCS" + ChannelNumber.ToString()));
	
			// Cutoffs are restored only under custom settings; otherwise the values set by the
			// evaluation choice remain.
			if (GetCustomSettings("^Measurement$"))
			{
				UpperCutoffFrequency = MeasurementStatic.Bandwidthsettings.Cutofffrequencyhigh;
				LowerCutoffFrequency = MeasurementStatic.Bandwidthsettings.Cutofffrequencylow;
			}
	
			var acqSetting = GetAcquisitionSetting();
			acqSetting.CheckMeasurement(MeasurementStatic, LowerCutoffFrequency, UpperCutoffFrequency, _feeder.Volt2SIFactor);
			acqSetting.CheckAcquisition(acquisitionStatic, _feeder.Source, (float)_feeder.ValidDCRangeMin, (float)_feeder.ValidDCRangeMax);
	
			// A key matches only when both Index and Component equal the stored tachometer
			// selection.
			SelectedKeySource = KeySources.FirstOrDefault(x => x.Value.Index == MeasurementStatic.Speedsetting.Tachselect.Index &&
															   x.Value.Component == MeasurementStatic.Speedsetting.Tachselect.Component);
	
			if (SelectedKeySource.Value.Index == 0)
			{
				SpeedsettingsHelper.CheckSpeedsettingWithoutTach(MeasurementStatic.Speedsetting, FIX_BLOCKLEN_STATIC);
			}
			else
			{
				// Entries 0 and 3 hold the sub-speed and over-speed. Entries 1 and 2 bracket the
				// nominal speed, so entries 1 = 2950 and 2 = 3050 give NominalSpeed 3000 and
				// SpeedTolerance 50. Their trigger-source values give the stationary and
				// instationary rotations per cycle.
				SubSpeed = MeasurementStatic.Speedsetting.Speedstarttriggermode[0].Speedvalue;
				OverSpeed = MeasurementStatic.Speedsetting.Speedstarttriggermode[3].Speedvalue;
				NominalSpeed = (MeasurementStatic.Speedsetting.Speedstarttriggermode[2].Speedvalue + MeasurementStatic.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
				SpeedTolerance = (MeasurementStatic.Speedsetting.Speedstarttriggermode[2].Speedvalue - MeasurementStatic.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
				RotationsPerCycleStationary = (short)MeasurementStatic.Speedsetting.Speedstarttriggermode[1].Triggersourcevalue;
				RotationsPerCycleInstationary = (short)MeasurementStatic.Speedsetting.Speedstarttriggermode[2].Triggersourcevalue;
	
				// The same branch logic as WriteToContainer, so the check compares against what
				// that path would have written.
				if (!GetCustomSettings("^Measurement$"))
				{
					if (IsRoddropTriggerMode)
					{
						SpeedsettingsHelper.CheckSpeedsettingWithTach(MeasurementStatic.Speedsetting, SelectedKeySource.Value, NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed, rotationsPerCycleInstationary, rotationsPerCycleStationary,  FIX_BLOCKLEN_STATIC);
					}
					else
					{
						SpeedsettingsHelper.CheckSpeedsettingWithTach(MeasurementStatic.Speedsetting, SelectedKeySource.Value, NominalSpeed, FIX_BLOCKLEN_STATIC);
					}
				}
				else
				{
					SpeedsettingsHelper.CheckSpeedsettingWithTach(MeasurementStatic.Speedsetting, SelectedKeySource.Value, NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed, rotationsPerCycleInstationary, rotationsPerCycleStationary, FIX_BLOCKLEN_STATIC);
				}
			}
	
			DataLogReqHelper.CheckDataLogReq(dataLogReq, new BlockAddress(03, (byte)ChannelNumber, 3));
			_analysisViewModel.ReadFromContainer(configContainer, null);
			_runUpDownViewModel.ReadFromContainer(configContainer, this, _ba_MeasureDistStat_Speed);

			// Values loaded here count as unchanged.
			_changeDetector.SetOriginals();
		}
	
		public IEnumerable<KeySource> KeySources { get { return _keySources; } }
	
		/// <summary>
		/// The editor offers the items of AvailableEvaluations by their DisplayName.
		/// </summary>
		[Selection("AvailableEvaluations", "DisplayName")]
		[Group("Measurement")]
		[Order(10)]
		[DisplayName("lblEvaluation")]
		[Important(true)]
		[Description("ttEvaluation")]
		public Evaluation SelectedEvaluation
		{
			get { return _selectedEvaluation; }
	
			set
			{
				// The voltage unit is refreshed before the assignment, so the voltage evaluation
				// shows the current sensor unit. Afterwards the scalar source, frequency ranges
				// and command state follow the new choice.
				UpdateVoltageInputUnitID();
				_selectedEvaluation = value;
				RaisePropertyChanged();
				UpdateScalarSource();
				UpdateFrequencyRanges(this.SelectedEvaluation);
				ConfigParaSelectCmd?.RaiseCanExecuteChanged();
			}
		}
	
		/// <summary>
		/// Does nothing before InitEvaluations; once the evaluation exists, a feeder is required.
		/// </summary>
		protected void UpdateVoltageInputUnitID()
		{
			if (_voltageInputValue != null)
				_voltageInputValue.Unit_id = _feeder.UnitId;
		}
	
		/// <summary>
		/// Swaps the speed template only when NominalSpeed still holds the other evaluation's
		/// default. For example, switching from distance at 3000 rpm to rod gap sets 300 and resets
		/// the limits, while a user-chosen 1500 rpm is kept as it is.
		/// </summary>
		private void UpdateFrequencyRanges(Evaluation newEvaluation)
		{
			if (newEvaluation == _displacementRodDrop ||
				newEvaluation == _displacementRodGap == true || newEvaluation == _displacementRodDropTriggerMode)
			{
				if (NominalSpeed == 3000)
				{
					NominalSpeed = 300;
					ResetSpeedCustomSetting();
				}
			}
	
			if (newEvaluation == _displacementDistance)
			{
				if (NominalSpeed == 300)
				{
					NominalSpeed = 3000;
					ResetSpeedCustomSetting();
				}
			}
	
			// Triggered rod drop needs 2000 Hz. Leaving it restores 10 Hz only if the value is
			// still exactly 2000.
			if (newEvaluation == _displacementRodDropTriggerMode)
			{
				UpperCutoffFrequency = 2000;
			}
			else
			{
				if (UpperCutoffFrequency == 2000)
					UpperCutoffFrequency = 10;
			}
	
			// Only rod drop and triggered rod drop keep a geometric factor other than 1.
			if (newEvaluation != _displacementRodDrop &&
				newEvaluation != _displacementRodDropTriggerMode)
			{
				GeometricFactor = 1.0f;
			}
		}
	
		/// <summary>
		/// The Active attribute names GeometricFactorActive, which returns "true" only for the two
		/// rod-drop evaluations.
		/// </summary>
		[Group("Measurement")]
		[Order(15)]
		[DisplayName("lblGeometrischerfaktor")]
		[Description("ttGeometrischerfaktor")]
		[RangeValidator(Min = "1", Max = "10")]
		[Active("!GeometricFactorActive")]
		public float GeometricFactor
		{
			get
			{
				return _geometricFactor;
			}
	
			set
			{
				_geometricFactor = value;
				RaisePropertyChanged();
	
				// The null check matters during construction: selecting a key in InitKeySources
				// can select an evaluation, and UpdateFrequencyRanges can set this property,
				// before InitScalarSources has created the scalar sources.
				if (_scalarValueDistance != null)
					SetMeasuringRangeAndUnit(_feeder.UnitId);
			}
		}
	
		/// <summary>
		/// The unit of the selected evaluation, or an empty string; the Unit attribute on Shift
		/// refers to it.
		/// </summary>
		public string Unit
		{
			get
			{
				if (SelectedEvaluation != null)
					return SelectedEvaluation.Unit_id;
	
				return "";
			}
		}
	
		/// <summary>
		/// The action hook lets the editor fill this value from the device's current displacement
		/// through GetCurrDisplacement.
		/// </summary>
		[Group("Measurement")]
		[Order(16)]
		[DisplayName("lblShift")]
		[Description("ttShift")]
		[Unit("!Unit")]
		[RangeValidator(Min = "-1000", Max = "1000")]
		[ActionHook("GetCurrDisplacement", "M")]
		public float Shift
		{
			get
			{
				return _shift;
			}
	
			set
			{
				_shift = value;
				RaisePropertyChanged();
				// Recomputes the ranges because the shift may be subtracted from them; a feeder is
				// required.
				SetMeasuringRangeAndUnit(_feeder.UnitId);
			}
		}
	
		[Group("Measurement")]
		[Order(17)]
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
				// Toggles whether Shift is subtracted from both measuring-range bounds.
				_shiftAffectMeasuringRange = value;
				RaisePropertyChanged();
				SetMeasuringRangeAndUnit(_feeder.UnitId);
			}
		}
	
		/// <summary>
		/// Not a change-tracked or editor property; it has no change notification.
		/// </summary>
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
	
		public float CurrentGeometricFactor
		{
			get
			{
				return _currentGeometricFactor;
			}
	
			set
			{
				_currentGeometricFactor = value;
			}
		}
	
		[Group("Measurement")]
		[Order(18)]
		[DisplayName("lblInvert")]
		[Description("ttSignalinvertieren")]
		public bool Invert
		{
			get
			{
				return _invert;
			}
	
			set
			{
				_invert = value;
				RaisePropertyChanged();
			}
		}
	
		/// <summary>
		/// String result for the Active attribute on GeometricFactor.
		/// </summary>
		public string GeometricFactorActive()
		{
			if (SelectedEvaluation == _displacementRodDrop || 
				SelectedEvaluation == _displacementRodDropTriggerMode )
			{
				return "true";
			}
	
			return "false";
		}
	
		/// <summary>
		/// True when a tachometer key is selected; the speed properties use it for their Visible
		/// attribute.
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
	
		[Selection("KeySources", "DisplayName")]
		[DisplayName("lblTacho")]
		[Description("ttTacho")]
		[Group("Measurement")]
		[Order(20)]
		public KeySource SelectedKeySource
		{
			get
			{
				return _selectedKeySource;
			}
	
			set
			{
				_selectedKeySource = value;
				RaisePropertyChanged();
				// A missing key or the time-based key (Index 0) disables the speed settings, and
				// run-up/down is told whether a key is available.
				if (SelectedKeySource == null || 
					SelectedKeySource.Value == null ||
					SelectedKeySource.Value.Index == 0)
				{
					 UseSpeed = false;
				}
				else
				{
					 UseSpeed = true;
				}
				this.RunUpDown.KeyAvailable = UseSpeed;
	
				// Changing the key can add or remove triggered rod drop from the evaluations.
				// Without a feeder no evaluation is offered.
				if (_feeder != null)
					UpdateAvailableEvaluations(_feeder.UnitId);
			}
		}
	
		/// <summary>
		/// Its setter only notifies. The speed limits are recalculated from it only by
		/// ResetSpeedCustomSetting, which runs from UpdateFrequencyRanges, a group reset and
		/// construction.
		/// </summary>
		[Unit("unit_rotations_per_minute")]
		[RangeValidator(Min = "1", Max = "65000")]
		[Visible("!UseSpeed")]
		[Group("Measurement")]
		[Order(30)]
		[DisplayName("lblNominalSpeed")]
		[Description("ttNominalSpeed")]
		[DecimalPlaces("0")]
		[Important(true)]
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
	
	
		[Group("Measurement")]
		[Order(40)]
		[Unit("unit_grad")]
		[DecimalPlaces("0")]
		[RangeValidator(Min = "0", Max = "359")]
		[DisplayName("lblPistonAngle")]
		[Description("ttPistonAngle")]
		[Visible("!IsRoddropTriggerMode")]
		public float Phaseshiftpistonangle
		{
			// Outside trigger mode the getter reports 0 while the stored angle is kept;
			// CheckPistonAndTriggerAngleSum reads the stored fields directly.
			get
			{
				if (IsRoddropTriggerMode)
				{
					return _PhaseShiftPistonAngle;
				}
				else
				{
					return 0;
				}
			}
	
			set
			{
				_PhaseShiftPistonAngle = value;
				RaisePropertyChanged();
			}
		}
	
		[Group("Measurement")]
		[Order(45)]
		[Unit("unit_grad")]
		[DecimalPlaces("0")]
		[RangeValidator(Min = "0", Max = "359")]
		[DisplayName("lblTriggerAngle")]
		[Description("ttTriggerAngle")]
		[Visible("!IsRoddropTriggerMode")]
		public float Phaseshifttriggerangle
		{
			get
			{
				if (IsRoddropTriggerMode)
				{
					return _PhaseShiftTriggerAngle;
				}
				else
				{
					return 0;
				}
			}
	
			set
			{
				_PhaseShiftTriggerAngle = value;
				RaisePropertyChanged();
			}
		}
	
		/// <summary>
		/// In trigger mode the two angles together may not exceed 360°. For example, 200° + 170° =
		/// 370° fails and marks both properties.
		/// </summary>
		[CrossCheckMethod()]
		public CheckResult CheckPistonAndTriggerAngleSum()
		{
			CheckResult res = null;
	
			if (IsRoddropTriggerMode && (_PhaseShiftTriggerAngle + _PhaseShiftPistonAngle > 360))
			{
				string name1 = PropertyHelper.GetDisplayName<float>(() => Phaseshiftpistonangle, "DixonProfileModule");
				string name2 = PropertyHelper.GetDisplayName<float>(() => Phaseshifttriggerangle, "DixonProfileModule");
				res = new CheckResult();
				res.Message = string.Format(PropertyHelper.GetLocalizedString("lblSumOf0And1Between2And3", "DixonProfileModule"), name1, name2, 0, 360);
				res.PropertyInfos.Add(PropertyHelper.GetProperty<float>(() => Phaseshiftpistonangle));
				res.PropertyInfos.Add(PropertyHelper.GetProperty<float>(() => Phaseshifttriggerangle));
			}
	
			return res;
		}
	
		/// <summary>
		/// Hidden in the editor; the value is written and read together with the other angles.
		/// </summary>
		[Group("Measurement_O")]
		[Order(49)]
		[Unit("unit_grad")]
		[Active("!asMeasurement")]
		[DecimalPlaces("0")]
		[RangeValidator(Min = "0", Max = "10")]
		[Visible(false)]
		[DisplayName("lblToleranceAngle")]
		[Description("ttToleranceAngle")]
		public float ToleranceAngle
		{
			get
			{
				return _toleranceAngle;
			}
	
			set
			{
				_toleranceAngle = value;
				RaisePropertyChanged();
			}
		}
	
		/// <summary>
		/// String form of the custom-settings flag of the measurement group, used by the Active
		/// attributes of the "Measurement_O" properties.
		/// </summary>
		public string asMeasurement()
		{
			if (GetCustomSettings("^Measurement$"))
			{
				return "true";
			}
			else
			{
				return "false";
			}
		}
	
		/// <summary>
		/// The cutoffs are editable only under custom settings and not in trigger mode, where the
		/// upper cutoff is fixed at 2000 Hz.
		/// </summary>
		public bool CutoffFrequencyActive { get { return asMeasurement() == "true" && !IsRoddropTriggerMode; } }
	
		/// <summary>
		/// The only test of trigger mode used throughout the class; it depends solely on
		/// SelectedEvaluation.
		/// </summary>
		public bool IsRoddropTriggerMode
		{
			get
			{
				return SelectedEvaluation == _displacementRodDropTriggerMode;
			}
		}
	
		/// <summary>
		/// The upper range limit comes from GetRangeMax_SlowSpeed, so the sub-speed cannot exceed
		/// the lower edge of the nominal window.
		/// </summary>
		[Group("Measurement_O")]
		[Order(50)]
		[Unit("unit_rotations_per_minute")]
		[Active("!asMeasurement")]
		[RangeValidator(Min = "1", Max = "!GetRangeMax_SlowSpeed")]
		[Visible("!UseSpeed")]
		[DecimalPlaces("0")]
		[DisplayName("lblUnterdrehzahl")]
		[Description("ttSubSpeed")]
		public double SubSpeed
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
		/// NominalSpeed − SpeedTolerance, at least 1 and at most 65535. For example, 300 − 50 gives
		/// "250", and 40 − 50 gives "1".
		/// </summary>
		private string GetRangeMax_SlowSpeed()
		{
			double speed = Math.Min(65535, (_nominalSpeed - speedTolerance) < 1 ? 1 : (_nominalSpeed - speedTolerance));
			return speed.ToString();
		}
	
		[Group("Measurement_O")]
		[Order(60)]
		[Unit("unit_rotations_per_minute")]
		[Active("!asMeasurement")]
		[RangeValidator(Min = "1", Max = "65535")]
		[Visible("!UseSpeed")]
		[DecimalPlaces("0")]
		[DisplayName("lblOverSpeed")]
		[Description("ttOverSpeed")]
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
		/// NominalSpeed + SpeedTolerance limited to the range 1 to 65534. For example, 3000 + 50
		/// gives "3050".
		/// </summary>
		private string GetRangeMin_MaxSpeed()
		{
			double speed = Math.Max(1, (_nominalSpeed + speedTolerance) > 65534 ? 65534 : (_nominalSpeed + speedTolerance));
			return speed.ToString();
		}
	
		[Group("Measurement_O")]
		[Order(70)]
		[Unit("unit_rotations_per_minute")]
		[Active("!asMeasurement")]
		[RangeValidator(Min = "0", Max = "!GetRangeMax_DeltaSpeed")]
		[Visible("!UseSpeed")]
		[DecimalPlaces("0")]
		[DisplayName("lblSpeedTolerance")]
		[Description("ttSpeedTolerance")]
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
		/// The tolerance may not exceed the smaller gap between the nominal speed and either limit.
		/// For example, nominal 3000, sub 250 and over 3500 give gaps of 500 and 2750, so the
		/// maximum is "500". The result is kept between 1 and 65535.
		/// </summary>
		private string GetRangeMax_DeltaSpeed()
		{
			if ((_overSpeed - _nominalSpeed) < (_nominalSpeed - _subspeed))
			{
				return Math.Min(65535, Math.Max(1, _overSpeed - _nominalSpeed)).ToString();
	
			}
			else
			{
				return Math.Min(65535, Math.Max(1, _nominalSpeed - _subspeed)).ToString();
			}
		}
	
		/// <summary>
		/// Hidden in the editor; WriteToContainer passes the backing field to the helper.
		/// </summary>
		[Group("Measurement_O")]
		[Order(80)]
		[RangeValidator(Min = "1", Max = "128")]
		[Active("!asMeasurement")]
		[Visible("false")]
		[DisplayName("lblRotationsPerCycleStationary")]
		[Description("ttRotationsPerCycleStationary")]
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
		[Group("Measurement_O")]
		[Order(90)]
		[RangeValidator(Min = "1", Max = "128")]
		[Active("!asMeasurement")]
		[Visible("false")]
		[DisplayName("lblRotationsPerCycleInstationar")]
		[Description("ttRotationsPerCycleInstationar")]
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
		/// The upper validator limit follows UpperCutoffFrequencyMaxRange: 2000 Hz in trigger mode,
		/// 10 Hz otherwise.
		/// </summary>
		[Group("Measurement_O")]
		[Order(100)]
		[Unit("unit_hertz")]
		[RangeValidator(Min = "0", Max = "!UpperCutoffFrequencyMaxRange")]
		[Active("!CutoffFrequencyActive")]
		[DisplayName("lblUpperCutoffFrequency")]
		[Description("ttUpperCutoffFrequency")]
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
	
				// Keeps the analysis view model's band range equal to the measurement cutoffs.
				_analysisViewModel.BandRangeRangeMax = value;
			}
		}
	
		/// <summary>
		/// Matches the values UpdateFrequencyRanges sets: 2000 for triggered rod drop, otherwise
		/// FIX_BLOCKLEN_STATIC (10).
		/// </summary>
		public double UpperCutoffFrequencyMaxRange
		{
			get
			{
				return SelectedEvaluation == _displacementRodDropTriggerMode ? 2000 : FIX_BLOCKLEN_STATIC;
			}
		}
	
		[Group("Measurement_O")]
		[Order(110)]
		[Unit("unit_hertz")]
		[RangeValidator(Min = "0", Max = "10")]
		[Active("!CutoffFrequencyActive")]
		[DisplayName("lblLowerCutoffFrequency")]
		[Description("ttLowerCutoffFrequency")]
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
	
				// Pushed into the analysis view model's band range, like the upper cutoff.
				_analysisViewModel.BandRangeRangeMin = value;
			}
		}
	
		/// <summary>
		/// Runs only under custom settings with a tachometer key. For example, nominal 3000 and
		/// tolerance 50 give a minimum of 2950, so a sub-speed of 3000 is rejected; a window whose
		/// lower edge is zero or below is not checked.
		/// </summary>
		[CrossCheckMethod()]
		public CheckResult CheckSubspeedSetting()
		{
			CheckResult res = null;
	
			if (GetCustomSettings("^Measurement$") && SelectedKeySource.Value.Index != 0)
			{
				var minSpeed = NominalSpeed - SpeedTolerance;
	
				if (minSpeed > 0 && SubSpeed > minSpeed)
				{
					var lName1 = PropertyHelper.GetDisplayName<double>(() => SubSpeed, "DixonProfileModule");
					var lName2 = PropertyHelper.GetDisplayName<double>(() => NominalSpeed, "DixonProfileModule");
					var lName3 = PropertyHelper.GetDisplayName<double>(() => SpeedTolerance, "DixonProfileModule");
	
					res = new CheckResult();
					res.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeLessThan1Including2", "DixonProfileModule"), lName1, lName2, lName3);
					res.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => SubSpeed));
					res.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => NominalSpeed));
					res.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => SpeedTolerance));
				}
			}
	
			return res;
		}
	
		/// <summary>
		/// Same conditions as the sub-speed check. For example, nominal 3000 and tolerance 50
		/// require OverSpeed of at least 3050, so 3000 fails.
		/// </summary>
		[CrossCheckMethod()]
		public CheckResult CheckOverSpeedSetting()
		{
			CheckResult res = null;
	
			if (GetCustomSettings("^Measurement$") && SelectedKeySource.Value.Index != 0 && (NominalSpeed - SpeedTolerance) > 0 && OverSpeed < (NominalSpeed + SpeedTolerance))
			{
				var lName1 = PropertyHelper.GetDisplayName<double>(() => OverSpeed, "DixonProfileModule");
				var lName2 = PropertyHelper.GetDisplayName<double>(() => NominalSpeed, "DixonProfileModule");
				var lName3 = PropertyHelper.GetDisplayName<double>(() => SpeedTolerance, "DixonProfileModule");
	
				res = new CheckResult();
				res.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThanIncluding", "DixonProfileModule"), lName1, lName2, lName3);
				res.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => OverSpeed));
				res.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => NominalSpeed));
				res.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => SpeedTolerance));
			}
	
			return res;
		}
	
		/// <summary>
		/// Checked only under custom settings; equal cutoffs pass.
		/// </summary>
		[CrossCheckMethod()]
		public CheckResult CheckCutoffFrequencies()
		{
			CheckResult res = null;
	
			if (GetCustomSettings("^Measurement$") && UpperCutoffFrequency < LowerCutoffFrequency)
			{
				string resourceDictionary = "DixonProfileModule";
				var lName1 = PropertyHelper.GetDisplayName<double>(() => UpperCutoffFrequency, resourceDictionary);
				var lName2 = PropertyHelper.GetDisplayName<double>(() => LowerCutoffFrequency, resourceDictionary);
	
				res = new CheckResult();
				res.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThanOrEqualTo", resourceDictionary), lName1, lName2);
				res.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => UpperCutoffFrequency));
				res.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => LowerCutoffFrequency));
			}
	
			return res;
		}
	
		/// <summary>
		/// A tachometer key needs its digital input enabled in the dual profile. Without such a
		/// profile both inputs count as enabled. Only one key can be selected, so at most one of
		/// the two checks applies.
		/// </summary>
		[CrossCheckMethod]
		public CheckResult CheckKeySetting()
		{
			CheckResult res = null;
			bool din1Enabled = true;
			bool din2Enabled = true;
	
			var dp = Profile as DixonMonitorDualProfile;
	
			if (dp != null)
			{
				din1Enabled = dp.DigitalIn.Key1Fct.UseDin1;
				din2Enabled = dp.DigitalIn.Key2Fct.UseDin2;
			}
	
			if (SelectedKeySource.Value == _ba_Tach1 && !din1Enabled)
			{
				res = new CheckResult();
				res.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey1Selected", "DixonProfileModule"));
				res.PropertyInfos.Add(PropertyHelper.GetProperty<KeySource>(() => SelectedKeySource));
			}
	
			if (SelectedKeySource.Value == _ba_Tach2 && !din2Enabled)
			{
				res = new CheckResult();
				res.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey2Selected", "DixonProfileModule"));
				res.PropertyInfos.Add(PropertyHelper.GetProperty<KeySource>(() => SelectedKeySource));
			}
	
			return res;
		}
	
		/// <summary>
		/// Status-manager bit indices: OK at ChannelNumber, not-OK 16 higher, delayed at
		/// ChannelNumber + 3. Channel 1 gives 1, 17, 4 and 20; channel 2 gives 2, 18, 5 and 21.
		/// </summary>
		protected virtual void InitMeasurementSources()
		{
			_measurementOkSource = new BlockAddress(4, 1, (short)ChannelNumber);
			_measurementNotOkSource = new BlockAddress(4, 1, (short)(ChannelNumber + 16));
			_measurementDelayedOkSource = new BlockAddress(4, 1, GetStatusManagerIndexDelayed(ChannelNumber));
			_measurementDelayedNotOkSource = new BlockAddress(4, 1, (short)(GetStatusManagerIndexDelayed(ChannelNumber) + 16));
			UpdateMeasurementNotOkBlockDataSource();
		}
	
		/// <summary>
		/// Rebuilt rather than cached because the extended mask depends on the bypass flags, which
		/// can change after construction.
		/// </summary>
		protected void UpdateMeasurementNotOkBlockDataSource()
		{
			uint mask = GetExtendedChannelNOkDelayedMask((byte)_channelNumber);
			_measurementNotOkBlockDataSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(_ba_SystemState,
					blk => blk._SystemStatus, new ushort?(4), new uint?(mask));
		}
	
		public BlockDataSource MeasurementNotOkBlockDataSource { get { return _measurementNotOkBlockDataSource; } }
	
		public BlockAddress MeasurementOkSource
		{
			get { return _measurementOkSource; }
		}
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
		/// This channel has no extra OK source.
		/// </summary>
		public BlockAddress AdditionalMeasurementOkSource
		{
			get { return null; }
		}
	
		public string DisplayName
		{
			get { return _displayName; }
			protected set
			{
				_displayName = value;
				RaisePropertyChanged();
			}
		}
	
		/// <summary>
		/// Updated by the i18n manager under the parent's measurement key; used as the channel's
		/// display name in the capture info.
		/// </summary>
		public string MeasurementDisplayName
		{
			get { return _measurementDisplayName; }
	
			set
			{
				_measurementDisplayName = value;
				RaisePropertyChanged();
			}
		}
	
		public string MeasurementKey
		{
			get { return _measurementKey; }
		}
	
		public ChannelEnum MeasureChannel
		{
			get { return _measureChannel; }
		}
	
		/// <summary>
		/// Creates one simulation item and scalar source per evaluation, all on the same
		/// measurement block address. The -500 lower bound is provisional until
		/// SetMeasuringRangeAndUnit sets the real range. The final UpdateScalarSource publishes the
		/// source for the evaluation that may already be selected.
		/// </summary>
		private void InitScalarSources()
		{
			var channelType = SimulationModeManager.channelToChannelType(ChannelNumber);
			var siDistance = simManager.createNewItem(channelType, "lblDistance", "unit_millimeter", new DravaRia.AtgCommunication.BlockAddress(3, (byte)ChannelNumber, 12));
			_scalarValueDistance = new NumericScalarSource("ValueStatic", "DixonProfileModule", "lblDistance");
			_scalarValueDistance.ValueSource = GetSimulationModeValueSource(siDistance);
			_scalarValueDistance.UnitId = "unit_millimeter";
			_scalarValueDistance.RangeMin = -500;
			_scalarValueDistance.Source = siDistance.getBlock();
			_scalarValueDistance.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Unknown;
			_scalarValueDistance.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive;
	
			var siRodDrop = simManager.createNewItem(channelType, "lblRoddrop", "unit_millimeter", new DravaRia.AtgCommunication.BlockAddress(3, (byte)ChannelNumber, 12));
			_scalarValueRodDrop = new NumericScalarSource("ValueStatic", "DixonProfileModule", "lblRoddrop");
			_scalarValueRodDrop.ValueSource = GetSimulationModeValueSource(siRodDrop);
			_scalarValueRodDrop.UnitId = "unit_millimeter";
			_scalarValueRodDrop.RangeMin = -500;
			_scalarValueRodDrop.Source = siRodDrop.getBlock();
			_scalarValueRodDrop.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Unknown;
			_scalarValueRodDrop.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive;
	
			var siRodGap = simManager.createNewItem(channelType, "lblRodgap", "unit_millimeter", new DravaRia.AtgCommunication.BlockAddress(3, (byte)ChannelNumber, 12));
			_scalarValueRodGap = new NumericScalarSource("ValueStatic", "DixonProfileModule", "lblRodgap");
			_scalarValueRodGap.ValueSource = GetSimulationModeValueSource(siRodGap);
			_scalarValueRodGap.UnitId = "unit_millimeter";
			_scalarValueRodGap.RangeMin = -500;
			_scalarValueRodGap.Source = siRodGap.getBlock();
			_scalarValueRodGap.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Unknown;
			_scalarValueRodGap.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive;

			var siRodDropTriggerMode = simManager.createNewItem(channelType, "lblRoddropTriggerMode", "unit_millimeter", new DravaRia.AtgCommunication.BlockAddress(3, (byte)ChannelNumber, 12));
			_scalarValueRodDropTriggerMode = new NumericScalarSource("ValueStatic", "DixonProfileModule", "lblRoddropTriggerMode");
			_scalarValueRodDropTriggerMode.ValueSource = GetSimulationModeValueSource(siRodDropTriggerMode);
			_scalarValueRodDropTriggerMode.UnitId = "unit_millimeter";
			_scalarValueRodDropTriggerMode.RangeMin = -500;
			_scalarValueRodDropTriggerMode.Source = siRodDropTriggerMode.getBlock();
			_scalarValueRodDropTriggerMode.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Unknown;
			_scalarValueRodDropTriggerMode.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive;

			// The voltage source takes the sensor input's unit, which is null without a feeder.
			var siVoltageInput = simManager.createNewItem(channelType, "lblValue", _feeder?.UnitId, new DravaRia.AtgCommunication.BlockAddress(3, (byte)ChannelNumber, 12));
			_scalarVoltageInput = new NumericScalarSource("ValueStaticVoltageInput", "DixonProfileModule", "lblValue");
			_scalarVoltageInput.ValueSource = GetSimulationModeValueSource(siVoltageInput);
			_scalarVoltageInput.UnitId = _feeder?.UnitId;
			_scalarVoltageInput.RangeMin = -500;
			_scalarVoltageInput.Source = siVoltageInput.getBlock();
			_scalarVoltageInput.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Unknown;
			_scalarVoltageInput.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive;
			UpdateScalarSource();
		}
	
		public virtual BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
		{
			return global::DixonProfileModule.Common.StatusHelper.GetSimulationModeValueSource(simItem);
		}	

		/// <summary>
		/// The displacement sources take the given unit; the voltage source keeps its own unit and
		/// gets only the range. Requires the scalar sources to exist.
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
	
			_scalarValueRodDropTriggerMode.UnitId = unitId;
			_scalarValueRodDropTriggerMode.RangeMin = MinMeasureRange();
			_scalarValueRodDropTriggerMode.RangeMax = MaxMeasureRange();
	
			_scalarVoltageInput.RangeMax = MaxMeasureRange();
			_scalarVoltageInput.RangeMin = MinMeasureRange();
		}
	
		/// <summary>
		/// Linearized minimum × factor, minus the shift if ShiftAffectsMeasuringRange is set. For
		/// example, a minimum of 0.5, factor 2 and shift 1 give 0. Without a linearization view
		/// model the base value is −10.
		/// </summary>
		private double MinMeasureRange()
		{
			double min = -10;
	
			if (_linViewModel != null)
				min = Convert.ToDouble(_linViewModel.MinPositionValue);
	
			return min * GeometricFactor - (ShiftAffectsMeasuringRange ? Shift : 0);
		}
	
		private double MaxMeasureRange()
		{
			double max = 10;
	
			// The linearization maximum is used only when it has at least two points; otherwise
			// the base value is 10. For example, a maximum of 4, factor 2 and shift 1 give 7.
			if (_linViewModel != null && _linViewModel.Points.Count >= 2)
				max = Convert.ToDouble(_linViewModel.MaxPositionValue);
	
			return max * GeometricFactor - (ShiftAffectsMeasuringRange ? Shift : 0);
		}
	
		/// <summary>
		/// Publishes exactly one source for the selected evaluation, using distance when none
		/// matches.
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
			else if (SelectedEvaluation == _displacementRodDropTriggerMode)
			{
				ScalarSources = new List<AbstractScalarSource>() { _scalarValueRodDropTriggerMode };
			}
			else if (SelectedEvaluation == _voltageInputValue)
			{
				ScalarSources = new List<AbstractScalarSource>() { _scalarVoltageInput };
			}
			else
			{
				ScalarSources = new List<AbstractScalarSource>() { _scalarValueDistance };
			}
	
			SimChannelType channelType = SimulationModeManager.channelToChannelType(ChannelNumber);
			// The channel's previous simulation selection is cleared first, so only the new source
			// stays selected; the voltage source also passes its unit to the simulation manager.
			simManager.deSelectSelectedSourcesOfChannel(channelType);
	
			AbstractScalarSource absScalarSrc = ScalarSources.FirstOrDefault();
			if (absScalarSrc != null)
			{
				simManager.SetSelectedSources(ScalarSources);
				if (absScalarSrc == _scalarVoltageInput)
				{
					simManager.SetUnit(ScalarSources);
				}
			}
		}
	
		public IEnumerable<AbstractScalarSource> ScalarSources
		{
			get { return _scalarSources; }
			set
			{
				_scalarSources = value;
				RaisePropertyChanged();
			}
		}
	
		/// <summary>
		/// Gap voltage applies only to eddy-current sensors, including derived types.
		/// </summary>
		private void UpdateGapVoltageActive()
		{
			GapVoltageActive = typeof(AbstractEddyCurrentSensor).IsAssignableFrom(_feeder.SelectedSensorType);
		}
	
		public bool GapVoltageActive
		{
			get
			{
				return _gapVoltageActive;
			}
	
			set
			{
				_gapVoltageActive = value;
				RaisePropertyChanged();
			}
		}
	
		public BlockAddress GapVoltageSource
		{
			get
			{
				// Fixed address inside this channel's measurement block, created on first use.
				if (_gapVoltageSource == null)
					_gapVoltageSource = new BlockAddress(3, (byte)_channelNumber, 112);
	
				return _gapVoltageSource;
			}
		}
	
		public BlockDataSource GapVoltageBlockDataSource
		{
			get
			{
				// Reads the DC voltage field of the channel's status block, the same field shown
				// as the sensor DC value in the current-values widget.
				if (_gapVoltageBlockDataSource == null)
					_gapVoltageBlockDataSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusDataStaticExt, float>(new BlockAddress(49, (byte)_channelNumber, 0),
						s => s._VoltageDC);
	
				return _gapVoltageBlockDataSource;
			}
		}
	
		public string MetaDataGuiPathAnalysisGap
		{
			get
			{
				{
					switch (ChannelNumber)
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
		}
	
		public string MetaDataDataPathAnalysisGap
		{
			get
			{
				{
					switch (ChannelNumber)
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
		}
	
		/// <summary>
		/// Only channels 1 and 2 are mapped; any other number reports Channel1.
		/// </summary>
		public ChannelEnum MeasureChannelAnalysisGap
		{
			get
			{
				{
					switch (ChannelNumber)
					{
						case 1:
							return ChannelEnum.Channel1;
						case 2:
							return ChannelEnum.Channel2;
						default:
							return ChannelEnum.Channel1;
					}
				}
			}
		}
	
		/// <summary>
		/// The re-raised SelectedKeySource notification makes the editor re-run CheckKeySetting
		/// when a digital input's key function changes. Each assignment of a dual profile adds
		/// another pair of handlers.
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
	
				var dp = value as DixonMonitorDualProfile;
	
				if (dp != null)
				{
					dp.DigitalIn.Key1Fct.PropertyChanged += (s, e) => RaisePropertyChanged("SelectedKeySource");
					dp.DigitalIn.Key2Fct.PropertyChanged += (s, e) => RaisePropertyChanged("SelectedKeySource");
				}
			}
		}

		/// <summary>
		/// For example, channel 2 gives "Helper.Displacement.2"; the same path is written into the
		/// metadata and read back from the device status.
		/// </summary>
		public string DisplacementPath(int channelNr)
		{
			return "Helper.Displacement." + channelNr.ToString();
		}

		/// <summary>
		/// Turns the live reading into a shift. For example, a device value of 4, a loaded shift of
		/// 1 and a loaded factor of 2 give a raw value of 2.5, so a current factor of 2 sets Shift
		/// to 5. Shift stays unchanged if the read fails.
		/// </summary>
		private void GetCurrDisplacement()
		{
			double displacement = 0;
			if (ReadCurrDisplacement(DisplacementPath(ChannelNumber), ref displacement))
			{
				Shift = (float)displacement * GeometricFactor;
			}
		}

		/// <summary>
		/// Reverses value = raw × CurrentGeometricFactor − CurrentShift. It returns false after
		/// showing a message when the device is offline, the path holds no numeric element, or
		/// reading throws. A context that is not a WendyBaseDevice, or a status root that is not a
		/// node element, returns false silently.
		/// </summary>
		private bool ReadCurrDisplacement(string displacementPath, ref double currentDisplacement)
		{
			try
			{
				var wbd = EditorDeviceContext as WendyBaseDevice;
				if (wbd != null)
				{
					if (wbd.OnlineState != OnlineStateEnum.Online)
					{
						if (_msgProvider != null)
						{
							string msg = PropertyHelper.GetLocalizedString("lblDeviceIsOfflineNoValuesAvailable", "DixonProfileModule");
							_msgProvider.Value.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", msg, ErrorLevelEnum.Error, 5);
						}
	
						return false;
					}
	
					var status = wbd.StatusRoot as StatusNodeElement;
					if (status != null)
					{
						var numElem = status[displacementPath] as NumericStatusValueElement;
						if (numElem != null)
						{
							var currDispl = Convert.ToDouble(numElem.Value);
							currentDisplacement = (currDispl + CurrentShift) / CurrentGeometricFactor;
							return true;
						}
						else
						{
							if (_msgProvider != null)
							{
								string msg = PropertyHelper.GetLocalizedString("lblErrorReadingCurrentDisplacement", "DixonProfileModule");
								_msgProvider.Value.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", msg, ErrorLevelEnum.Error, 5);
							}
						}
					}
				}
			}
			catch
			{
				if (_msgProvider != null)
				{
					string msg = PropertyHelper.GetLocalizedString("lblErrorReadingCurrentDisplacement", "DixonProfileModule");
					_msgProvider.Value.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", msg, ErrorLevelEnum.Error, 5);
				}
			}
	
			return false;
		}

		/// <summary>
		/// Also assigns the backing field on every read; channels other than 1 and 2 get the
		/// generic key.
		/// </summary>
		public string ResKeyGroupName
		{
			get
			{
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
		/// Resource key for the measurement config group's title, chosen the same way as
		/// ResKeyGroupName.
		/// </summary>
		public string ResKeyMeasurementName
		{
			get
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
			}
		}
		// IChannelOk
		public BlockAddress ChannelNotOkSource { get { return this.MeasurementNotOkSource; } }
		/// <summary>
		/// The channel-OK interface members forward to the measurement status addresses built in
		/// InitMeasurementSources.
		/// </summary>
		public BlockAddress ChannelDelayedNotOkSource { get { return this.MeasurementDelayedNotOkSource; } }
		public BlockAddress ChannelOkSource { get { return this.MeasurementOkSource; } }
		public BlockAddress ChannelDelayedOkSource { get { return this.MeasurementDelayedOkSource; } }
		/// <summary>
		/// Card-wide warning source: the dual profile's temperature alarm address, shared by all
		/// channels.
		/// </summary>
		public BlockAddress GlobalCardWarning { get { return DixonMonitorDualProfile.BA_TemperaturAlarm; } }
	}
}
