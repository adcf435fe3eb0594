/*
 * Holds five manual calibration values (sensor gain, sensor offset, sensor frequency offset, cable
 * gain, cable frequency offset) and shows them through two value-list view models, one per
 * attribute group. Both view models are built over this object, and their property changes set
 * IsCheckFailed whenever either reports an error. A change detector compares the five properties
 * against a captured baseline and drives HasChanges. ReadFromContainer loads the values from
 * "Settings.UI" in the config's BSon document and then resets that baseline, so a freshly loaded
 * config counts as unchanged. WriteToContainer writes the same keys back and then calls
 * SetScatterCompSettings.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using CommonDAVFramework;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonServiceLocator;
using CommonUIInterface.GlobalApplicationSettings;
using log4net;

namespace SpeedyConverterModule.Profile.CalibrationMethods;

[I18N("SpeedyConverterModule")]
public class ManualCalibrationMethod : AbstractCalibrationMethod
{
	private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

	/// <summary>
	/// Compares the five registered properties against the values captured by its last SetOriginals
	/// call and reports the result through SetHasChanges.
	/// </summary>
	private ChangeDetector<ManualCalibrationMethod> _changeDetector;

	/// <summary>
	/// Resolved on the first read of EZGainDP, not when the object is constructed.
	/// </summary>
	private readonly Lazy<IFactoryModeManager> _factoryModeManager = new(() => ServiceLocator.Current.GetInstance<IFactoryModeManager>());

	private IValueListViewModel _sensorViewModel;

	private IValueListViewModel _cableViewModel;

	private bool _hasChanges;

	/// <summary>
	/// Gains start at 1 and offsets at 0. These are the values kept when a config has no BSon
	/// document.
	/// </summary>
	private float _gainSensor = 1f;

	private float _offsetSensor;

	private float _calFSensOffset;

	private float _gainCable = 1f;

	private float _calFSensCableOffset;

	public IValueListViewModel SensorViewModel
	{
		get
		{
			return _sensorViewModel;
		}
		set
		{
			_sensorViewModel = value;
			RaisePropertyChanged("SensorViewModel");
		}
	}

	public IValueListViewModel CableViewModel
	{
		get
		{
			return _cableViewModel;
		}
		set
		{
			_cableViewModel = value;
			RaisePropertyChanged("CableViewModel");
		}
	}

	public override bool HasChanges
	{
		get
		{
			return _hasChanges;
		}
		protected set
		{
			_hasChanges = value;
			RaisePropertyChanged("HasChanges");
		}
	}

	/// <summary>
	/// The decimal-places attribute refers to EZGainDP by name, so the precision shown for this
	/// field follows factory mode.
	/// </summary>
	[DisplayName("lblGainFactorSensor")]
	[Description("lblGainFactorSensor")]
	[Group("CalibrationSensor")]
	[Order(10)]
	[RangeValidator(Min = "0.01", Max = "2.56")]
	[DecimalPlaces("!EZGainDP")]
	public float GainSensor
	{
		get
		{
			return _gainSensor;
		}
		set
		{
			_gainSensor = value;
			RaisePropertyChanged("GainSensor");
		}
	}

	[DisplayName("lblOffsetSensor")]
	[Description("lblOffsetSensor")]
	[Group("CalibrationSensor")]
	[Order(20)]
	[RangeValidator(Min = "-10000", Max = "10000")]
	public float OffsetSensor
	{
		get
		{
			return _offsetSensor;
		}
		set
		{
			_offsetSensor = value;
			RaisePropertyChanged("OffsetSensor");
		}
	}

	[DisplayName("lblCalFSensOffset")]
	[Description("lblCalFSensOffset")]
	[Group("CalibrationSensor")]
	[Order(25)]
	[Unit("unit_hertz", "false")]
	[RangeValidator(Min = "-500000", Max = "500000")]
	public float CalFSensOffset
	{
		get
		{
			return _calFSensOffset;
		}
		set
		{
			_calFSensOffset = value;
			RaisePropertyChanged("CalFSensOffset");
		}
	}

	[DisplayName("lblGainFactorCable")]
	[Description("lblGainFactorCable")]
	[Group("CalibrationCable")]
	[Order(30)]
	[RangeValidator(Min = "0.01", Max = "2.56")]
	[DecimalPlaces("!EZGainDP")]
	public float GainCable
	{
		get
		{
			return _gainCable;
		}
		set
		{
			_gainCable = value;
			RaisePropertyChanged("GainCable");
		}
	}

	[DisplayName("lblCalFCableOffset")]
	[Description("lblCalFCableOffset")]
	[Group("CalibrationCable")]
	[Order(40)]
	[Unit("unit_hertz", "false")]
	[RangeValidator(Min = "-500000", Max = "500000")]
	public float CalFSensCableOffset
	{
		get
		{
			return _calFSensCableOffset;
		}
		set
		{
			_calFSensCableOffset = value;
			RaisePropertyChanged("CalFSensCableOffset");
		}
	}

	/// <summary>
	/// Three decimal places normally and four while factory mode is active, so in factory mode a
	/// gain such as 1.2345 can be shown in full.
	/// </summary>
	public int EZGainDP => (!_factoryModeManager.Value.FactoryModeActive) ? 3 : 4;

	public override string CalibrationDisplayNameId => "lblManualCalibration";

	public override string CalibrationInfoTextId => "lblCalibrationInfoManual";

	public override int SelectedCalibration => 1;

	public ManualCalibrationMethod()
	{
		InitChangeDetector();
		InitDavViewModel();
	}

	/// <summary>
	/// The callback routes the detector's verdict into HasChanges, which raises PropertyChanged.
	/// SetOriginals at the end captures the defaults (1, 0, 0, 1, 0) as the first baseline.
	/// </summary>
	protected void InitChangeDetector()
	{
		_changeDetector = new ChangeDetector<ManualCalibrationMethod>(this);
		_changeDetector.SetHasChanges = delegate(bool x)
		{
			HasChanges = x;
		};
		_changeDetector.Add((ManualCalibrationMethod x) => x.GainSensor);
		_changeDetector.Add((ManualCalibrationMethod x) => x.OffsetSensor);
		_changeDetector.Add((ManualCalibrationMethod x) => x.CalFSensOffset);
		_changeDetector.Add((ManualCalibrationMethod x) => x.GainCable);
		_changeDetector.Add((ManualCalibrationMethod x) => x.CalFSensCableOffset);
		_changeDetector.SetOriginals();
	}

	private void InitDavViewModel()
	{
		_sensorViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
		// The anchored regex matches the Group name exactly. The sensor list therefore gets the
		// three CalibrationSensor properties (orders 10, 20, 25), and the cable list gets the two
		// CalibrationCable ones.
		_sensorViewModel.Groupfilter = "^CalibrationSensor$";
		_sensorViewModel.Model = this;
		// An empty property name subscribes to every property change. The weak event manager does
		// not keep this object alive through the view model's event.
		PropertyChangedEventManager.AddHandler(_sensorViewModel, ValueListViewModel_PropertyChanged, "");
		_cableViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
		_cableViewModel.Groupfilter = "^CalibrationCable$";
		_cableViewModel.Model = this;
		PropertyChangedEventManager.AddHandler(_cableViewModel, ValueListViewModel_PropertyChanged, "");
	}

	private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// Recomputed after any change in either list, so an error in one list fails the check even
		// if the other is valid.
		base.IsCheckFailed = SensorViewModel.CheckLevel == CheckLevel.Error || CableViewModel.CheckLevel == CheckLevel.Error;
	}

	public override void ReadFromContainer(AbstractSpeedyConfig config)
	{
		string parameterPath = "Settings.UI";
		// Without a BSon document the current values stay as they are, but the baseline is still
		// reset below.
		if (config.BSon != null)
		{
			// A missing or unreadable key stops the remaining reads. Values assigned before the
			// failure stay set, and the exception is only logged.
			try
			{
				GainSensor = config.BSon.GetElementValue<float>(parameterPath + ".CalUglSensGain");
				OffsetSensor = config.BSon.GetElementValue<float>(parameterPath + ".CalUglSensOffset");
				CalFSensOffset = config.BSon.GetElementValue<float>(parameterPath + ".CalFSensOffset");
				GainCable = config.BSon.GetElementValue<float>(parameterPath + ".CalUglCableGain");
				CalFSensCableOffset = config.BSon.GetElementValue<float>(parameterPath + ".CalFSensCableOffset");
			}
			catch (Exception error)
			{
				Log.Error(error, error);
			}
		}
		// Runs after both success and failure, so whatever values were loaded become the new
		// unchanged state.
		_changeDetector.SetOriginals();
	}

	public override void WriteToContainer(AbstractSpeedyConfig config)
	{
		string parameterPath = "Settings.UI";
		// Uses the same five keys as ReadFromContainer, so written values read back into the same
		// properties.
		config.BSon.SetElement(parameterPath + ".CalUglSensGain", GainSensor);
		config.BSon.SetElement(parameterPath + ".CalUglSensOffset", OffsetSensor);
		config.BSon.SetElement(parameterPath + ".CalFSensOffset", CalFSensOffset);
		config.BSon.SetElement(parameterPath + ".CalUglCableGain", GainCable);
		config.BSon.SetElement(parameterPath + ".CalFSensCableOffset", CalFSensCableOffset);
		SetScatterCompSettings(config);
	}
}
