/*
 * Backs the setup wizard page for one static distance channel. Apart from a command and a cached
 * view it holds no state: its properties read and write straight through to the part's sensor
 * input and measurement view models. Setting a sensor resets the evaluation to the first available
 * one. It then replaces the converter with a database default when the current one isn't found as
 * the converter type for that sensor kind. ConfigParaSelectCmd routes the ActionHook keys on
 * Sensor and Converter to the selection dialogs, and Apply resets the digital output's limits to
 * their defaults.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual.DistStat;
using CommonServiceLocator;
using CommonUIInterface.Wizard;
using Prism.Commands;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.ProfileZalmevan2.Dual.DistStat
{
	[I18N("CommonProfileModule")]
	public class DistStatSingleChannelSetupViewModel : BindableBase, IWizardSubPage, INotifyPropertyChanged
	{
		private DistStatSingleChannelPart _profile;

		private DelegateCommand<ActionHookEvent> _configParaSelectCmd;

		protected IComponentSelectionService _componentSelectionService;

		protected IDatabase _componentDatabase;

		private object _content;

		public DistStatSingleChannelPart Profile => _profile;

		public DistStatSingleChannelSetupViewModel(DistStatSingleChannelPart profile)
		{
			InitDependencies();
			_profile = profile;
			InitCommands();
			SetPreselection();
		}

		protected void InitCommands()
		{
			ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect);
		}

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
			// The keys match the ActionHook attributes on Sensor and Converter. Any other key does
			// nothing.
			if (actionHookEvent.ActionKey == "sensorBtn")
			{
				SelectSensor();
			}
			if (actionHookEvent.ActionKey == "converterBtn")
			{
				SelectConverter();
			}
		}

		protected Func<SensorComponent, bool> SensorFilter => (SensorComponent x) => x is EddyCurrentSensor || x is InductiveSensor || x is LVDTSensor;

		public void SelectSensor()
		{
			SensorComponent sensorComponent = _componentSelectionService.ShowSelectionDialog(SelectedSensor, SensorFilter);
			// A null result from the dialog leaves the current sensor, evaluation and converter
			// untouched.
			if (sensorComponent != null)
			{
				SelectedSensor = sensorComponent;
			}
		}

		public SensorComponent SelectedSensor
		{
			get
			{
				return Profile.SensorInput.SelectedSensor;
			}
			set
			{
				Profile.SensorInput.SelectedSensor = value;
				// The evaluation is reset to the first entry of the measurement's list, or null if
				// that list is empty. This happens on every set, even when the same sensor is set
				// again.
				SelectedEvaluation = AvailableEvaluations.FirstOrDefault();
				RaisePropertyChanged("AvailableEvaluations");
				RaisePropertyChanged("SelectedEvaluation");
				// The sensor's class decides which converter type is enforced: ConverterComponent
				// for eddy-current sensors, ICONConverter for inductive and LVDT sensors.
				if (SelectedSensor is EddyCurrentSensor)
				{
					UpdateConverter<ConverterComponent>();
				}
				if (SelectedSensor is InductiveSensor)
				{
					UpdateConverter<ICONConverter>("A6500-LC 2/18V");
				}
				if (SelectedSensor is LVDTSensor)
				{
					UpdateConverter<ICONConverter>("A6500-LC 2/18V");
				}
				RaisePropertyChanged("SelectedSensor");
				RaisePropertyChanged("Sensor");
				RaisePropertyChanged("Converter");
			}
		}

		public void SelectConverter()
		{
			// Stays null when the sensor is none of the three kinds, so the converter is kept. The
			// current converter is given as the dialog's preselection, cast to the type for that
			// sensor, so it is null if it has another type.
			AbstractConverterComponent abstractConverterComponent = null;
			if (SelectedSensor is EddyCurrentSensor)
			{
				abstractConverterComponent = _componentSelectionService.ShowSelectionDialog(SelectedConverter as ConverterComponent);
			}
			if (SelectedSensor is InductiveSensor)
			{
				abstractConverterComponent = _componentSelectionService.ShowSelectionDialog(SelectedConverter as ICONConverter);
			}
			if (SelectedSensor is LVDTSensor)
			{
				abstractConverterComponent = _componentSelectionService.ShowSelectionDialog(SelectedConverter as ICONConverter);
			}
			if (abstractConverterComponent != null)
			{
				SelectedConverter = abstractConverterComponent;
			}
		}

		public AbstractConverterComponent SelectedConverter
		{
			get
			{
				return Profile.SensorInput.SelectedConverter;
			}
			set
			{
				Profile.SensorInput.SelectedConverter = value;
				RaisePropertyChanged("SelectedConverter");
				RaisePropertyChanged("Converter");
			}
		}

		protected virtual void UpdateConverter<Tconv>(string defaultConvName = "CON 011 -2/-18V") where Tconv : AbstractConverterComponent
		{
			// Keeps the current converter if the database holds a Tconv with the same ID.
			// Otherwise, or when none is selected, a default is put in. Without a database it does
			// nothing.
			if (_componentDatabase != null && (SelectedConverter == null || _componentDatabase.GetComponent<Tconv>((Tconv c) => c.ID == SelectedConverter.ID).FirstOrDefault() == null))
			{
				AbstractConverterComponent selectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
				// True when Tconv is ICONConverter or one of its base types. In that case the
				// static ICON default is used; for any other type it is DefaultConverter.
				if (typeof(Tconv).IsAssignableFrom(typeof(ICONConverter)))
				{
					selectedConverter = _componentDatabase.DefaultComponent.DefaultICONConverterStatic;
				}
				SelectedConverter = selectedConverter;
			}
		}

		protected virtual void InitDependencies()
		{
			// Lookup failures are swallowed, leaving either service null. UpdateConverter checks
			// the database for null.
			try
			{
				_componentSelectionService = ServiceLocator.Current.GetInstance<IComponentSelectionService>();
				_componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
			}
			catch
			{
			}
		}

		protected void SetPreselection()
		{
			// The sensor is set first because setting it may replace the converter. The converter
			// is then set explicitly to DefaultConverter, which overrides what UpdateConverter
			// picked.
			SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
			SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
		}

		public bool NextIsActive => true;

		public void Apply()
		{
			Profile.DigitalOutputViewModel.SetDefaultLimits();
		}

		public object Content
		{
			get
			{
				// The view is created on first access, bound to this view model, and reused after
				// that.
				if (_content == null)
				{
					_content = new DistStatSingleChannelSetupView
					{
						DataContext = this
					};
				}
				return _content;
			}
		}

		/// <summary>
		/// Order values 10 to 40 rank PointId, Sensor, Converter and SelectedEvaluation within the
		/// Input group.
		/// </summary>
		[DisplayName("lblPointId")]
		[Description("ttPointId")]
		[Cardinality(64, "ascii")]
		[Group("Input")]
		[Order(10)]
		public string PointId
		{
			get
			{
				return Profile.SensorInput.PointId;
			}
			set
			{
				Profile.SensorInput.PointId = value;
				RaisePropertyChanged("PointId");
			}
		}

		[DisplayName("lblSensor")]
		[Group("Input")]
		[Order(20)]
		[ReadOnly(true)]
		[ActionHook("sensorBtn", "...")]
		public string Sensor
		{
			get
			{
				// Returns an empty string when no sensor is chosen, whereas Converter returns null
				// in the same case.
				if (SelectedSensor == null)
				{
					return "";
				}
				return SelectedSensor.NameNew;
			}
		}

		[DisplayName("lblConverter")]
		[Group("Input")]
		[Order(30)]
		[ReadOnly(true)]
		[ActionHook("converterBtn", "...")]
		public string Converter
		{
			get
			{
				if (SelectedConverter == null)
				{
					return null;
				}
				return SelectedConverter.NameNew;
			}
		}

		public System.Collections.Generic.IEnumerable<Evaluation> AvailableEvaluations => Profile.MeasurementViewModel.AvailableEvaluations;

		[CrossCheckMethod]
		public CheckResult CheckSelectedEvaluation()
		{
			// Returns null when the selection is in the list. Otherwise it returns a localized
			// message tied to SelectedEvaluation; this also covers a null selection left by an
			// empty list.
			if (!AvailableEvaluations.Contains(SelectedEvaluation))
			{
				return new CheckResult
				{
					Message = PropertyHelper.GetLocalizedString("lblSelectEvaluation", "CommonProfileModule"),
					PropertyInfos = { PropertyHelper.GetProperty(() => SelectedEvaluation) }
				};
			}
			return null;
		}

		[DisplayName("lblEvaluation")]
		[Description("ttEvaluation")]
		[Group("Input")]
		[Order(40)]
		[Selection("AvailableEvaluations", "DisplayName")]
		public Evaluation SelectedEvaluation
		{
			get
			{
				return Profile.MeasurementViewModel.SelectedEvaluation;
			}
			set
			{
				Profile.MeasurementViewModel.SelectedEvaluation = value;
				RaisePropertyChanged("SelectedEvaluation");
			}
		}
	}
}
