/*
 * Implements the wizard setup page for a static distance channel. Its point id, evaluation, sensor
 * and converter properties read and write straight through to the part's sensor input and
 * measurement view models. The "..." action hooks open component selection dialogs. Choosing a
 * sensor resets the evaluation and makes sure a converter of the matching family is selected.
 * Apply restores the digital output's default limits, and Content builds the view on first use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using CommonUIInterface.Wizard;
using Prism.Commands;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.Dual.DistStat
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
			// Services are resolved first because SetPreselection and UpdateConverter use the
			// component database.
			InitDependencies();
			_profile = profile;
			InitCommands();
			SetPreselection();
		}

		protected void InitCommands()
		{
			ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect);
		}

		[DisplayName("lblPointId")]
		[Description("ttPointId")]
		[Group("Input")]
		[Order(10)]
		[Cardinality(64, "ascii")]
		public string PointId
		{
			get
			{
				return _profile.SensorInput.PointId;
			}
			set
			{
				_profile.SensorInput.PointId = value;
				RaisePropertyChanged("PointId");
			}
		}

		[DisplayName("lblSensor")]
		[Group("Input")]
		[Order(20)]
		[ReadOnly(true)]
		[ActionHook("sensorBtn", "...", "")]
		public string Sensor
		{
			get
			{
				if (SelectedSensor != null)
				{
					return SelectedSensor.NameNew;
				}
				return "";
			}
		}

		[DisplayName("lblConverter")]
		[Group("Input")]
		[Order(30)]
		[ReadOnly(true)]
		[ActionHook("converterBtn", "...", "")]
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

		public IEnumerable<Evaluation> AvailableEvaluations => _profile.MeasurementViewModel.AvailableEvaluations;

		[CrossCheckMethod]
		public CheckResult CheckSelectedEvaluation()
		{
			// Fails when the selection is not among the available evaluations, and flags the
			// SelectedEvaluation property. A null result means the check passed.
			if (!AvailableEvaluations.Contains(SelectedEvaluation))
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

		[DisplayName("lblEvaluation")]
		[Description("ttEvaluation")]
		[Group("Input")]
		[Order(40)]
		[Selection("AvailableEvaluations", "DisplayName")]
		public Evaluation SelectedEvaluation
		{
			get
			{
				return _profile.MeasurementViewModel.SelectedEvaluation;
			}
			set
			{
				_profile.MeasurementViewModel.SelectedEvaluation = value;
				RaisePropertyChanged("SelectedEvaluation");
			}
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
			// Action keys other than these two are ignored.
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
			// A null result leaves the current sensor unchanged.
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
				// The sensor is stored first. The evaluation is then reset to the first available
				// one, or null when none is available.
				Profile.SensorInput.SelectedSensor = value;
				SelectedEvaluation = AvailableEvaluations.FirstOrDefault();
				RaisePropertyChanged("AvailableEvaluations");
				RaisePropertyChanged("SelectedEvaluation");
				// Eddy-current sensors need a ConverterComponent. Inductive and LVDT sensors need
				// an ICONConverter.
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
			AbstractConverterComponent abstractConverterComponent = null;
			if (SelectedSensor is EddyCurrentSensor)
			{
				// The dialog type follows the sensor family. With no sensor, or another type, no
				// dialog opens and nothing changes.
				abstractConverterComponent = _componentSelectionService.ShowSelectionDialog(SelectedConverter as ConverterComponent, (Func<ConverterComponent, bool>)null);
			}
			if (SelectedSensor is InductiveSensor)
			{
				abstractConverterComponent = _componentSelectionService.ShowSelectionDialog(SelectedConverter as ICONConverter, (Func<ICONConverter, bool>)null);
			}
			if (SelectedSensor is LVDTSensor)
			{
				abstractConverterComponent = _componentSelectionService.ShowSelectionDialog(SelectedConverter as ICONConverter, (Func<ICONConverter, bool>)null);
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
			// The converter is replaced only when it is null or not found in the database as a
			// Tconv. For example, a ConverterComponent kept after switching to an inductive sensor
			// is not found as an ICONConverter and gets replaced.
			if (_componentDatabase != null && (SelectedConverter == null || _componentDatabase.GetComponent((Tconv c) => c.ID == SelectedConverter.ID).FirstOrDefault() == null))
			{
				AbstractConverterComponent abstractConverterComponent = _componentDatabase.DefaultComponent.DefaultConverter;
				// Falls back to DefaultICONConverterStatic when an ICONConverter can be assigned
				// to Tconv, otherwise to DefaultConverter.
				if (typeof(Tconv).IsAssignableFrom(typeof(ICONConverter)))
				{
					abstractConverterComponent = _componentDatabase.DefaultComponent.DefaultICONConverterStatic;
				}
				SelectedConverter = abstractConverterComponent;
			}
		}

		protected virtual void InitDependencies()
		{
			// Lookup failures are swallowed and the fields stay null. UpdateConverter then changes
			// no converter.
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
			// Setting the sensor may already choose a converter. The next line then sets
			// DefaultConverter explicitly.
			SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
			SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
		}

		public bool NextIsActive => true;

		public void Apply()
		{
			// Confirming the page restores the digital output's default limits.
			_profile.DigitalOutputViewModel.SetDefaultLimits();
		}

		public object Content
		{
			get
			{
				// The view is created once and reused, bound to this view model.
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
	}
}
