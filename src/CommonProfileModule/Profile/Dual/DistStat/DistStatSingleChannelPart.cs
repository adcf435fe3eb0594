/*
 * Builds one static distance channel from five child view models: sensor input, linearization,
 * measurement, analog output and digital output. The constructor creates them in dependency order
 * and rolls their HasChanges flags into the part's own flag. Config groups, container reads and
 * container writes are delegated to each child in turn, after the part checks or stamps its name
 * and version in the BasisInfo block. Assigning Profile or EditorDeviceContext on the part
 * forwards the value to the children.
 */
using System.Collections.Generic;
using System.Reflection;
using DravaRia.AtgCommunication;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.Linearization;
using CommonUIInterface.Wizard;
using log4net;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Output;

namespace CommonProfileModule.Profile.Dual.DistStat
{
	[I18N("CommonProfileModule")]
	public class DistStatSingleChannelPart : AbstractCommonSingleChannelPart
	{
		public const string PROFILE_PART_NAME = "WendyDistanceStatic";

		public const string PROFILE_PART_VERSION = "0.0";

		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private SensorInputStaticViewModel _sensorInputViewModel;

		private LinearizationViewModel _linearizationInputViewModel;

		public LinearizationViewModel Linearization => _linearizationInputViewModel;

		private DistStatMeasurementViewModel _distStatMeasurementViewModel;

		public DistStatDigitalOutputViewModel DigitalOutput => _digitalOutputViewModel;

		private DistStatDigitalOutputViewModel _digitalOutputViewModel;

		private AbstractConfigProfile _profile;

		/// <summary>
		/// Only sets channel 1; none of the child view models owned by this class are created here.
		/// </summary>
		public DistStatSingleChannelPart()
			: base(1)
		{
		}

		public DistStatSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDi)
			: base(channelNo)
		{
			InitDependencies();
			// Only eddy-current, inductive and LVDT sensors pass this filter.
			_sensorInputViewModel = new SensorInputStaticViewModel(base.ChannelNo, (ChannelEnum)base.ChannelNo, (SensorComponent x) => x is AbstractEddyCurrentSensor || x is InductiveSensor || x is LVDTSensor);
			// Without a component database, the sensor input keeps no preset sensor, converter or
			// Ex protection.
			if (_componentDatabase != null)
			{
				_sensorInputViewModel.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
				_sensorInputViewModel.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
				_sensorInputViewModel.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
				_sensorInputViewModel.SetOriginals();
			}
			// Order matters: linearization reads the sensor input, measurement uses both, and both
			// output view models are built on the measurement.
			_linearizationInputViewModel = new LinearizationViewModel(base.ChannelNo, (ChannelEnum)base.ChannelNo, _sensorInputViewModel);
			_distStatMeasurementViewModel = new DistStatMeasurementViewModel(this, _sensorInputViewModel, base.ChannelNo, _linearizationInputViewModel);
			_analogOutputViewModel = new AnalogOutputViewModel(base.ChannelNo, _distStatMeasurementViewModel);
			_digitalOutputViewModel = new DistStatDigitalOutputViewModel(base.ChannelNo, WendyMonitorDualProfile.BA_TemperaturAlarm, _feederDi, _distStatMeasurementViewModel);
			// Handlers are attached only after all five children exist, because the handler reads
			// every child's HasChanges.
			_sensorInputViewModel.PropertyChanged += HasChanges_PropertyChanged;
			_linearizationInputViewModel.PropertyChanged += HasChanges_PropertyChanged;
			_distStatMeasurementViewModel.PropertyChanged += HasChanges_PropertyChanged;
			_analogOutputViewModel.PropertyChanged += HasChanges_PropertyChanged;
			_digitalOutputViewModel.PropertyChanged += HasChanges_PropertyChanged;
			InitBlockAddress();
			// Runs after the handlers are attached, so any HasChanges raised while setting limits
			// reaches this part.
			_digitalOutputViewModel.SetDefaultLimits();
		}

		private void HasChanges_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "HasChanges")
			{
				// The part counts as changed while any child is, e.g. only the digital output
				// edited gives true; it drops to false only when all five are clean.
				base.HasChanges = _sensorInputViewModel.HasChanges || _linearizationInputViewModel.HasChanges || _distStatMeasurementViewModel.HasChanges || _analogOutputViewModel.HasChanges || _digitalOutputViewModel.HasChanges;
			}
		}

		public SensorInputStaticViewModel SensorInput => _sensorInputViewModel;

		public DistStatMeasurementViewModel MeasurementViewModel => _distStatMeasurementViewModel;

		public DistStatDigitalOutputViewModel DigitalOutputViewModel => _digitalOutputViewModel;

		protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
		{
			// Groups are listed in the same child order as construction: input, linearization,
			// measurement, analog out, digital out.
			List<ProfileConfigGroup> configGroups = new List<ProfileConfigGroup>();
			configGroups.AddRange(_sensorInputViewModel.ConfigGroups);
			configGroups.AddRange(_linearizationInputViewModel.ConfigGroups);
			configGroups.AddRange(_distStatMeasurementViewModel.ConfigGroups);
			configGroups.AddRange(_analogOutputViewModel.ConfigGroups);
			configGroups.AddRange(_digitalOutputViewModel.ConfigGroups);
			return configGroups;
		}

		public override void ReadFromContainer(AtgContainer configContainer)
		{
			BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
			string profilePartNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(base.ChannelNo);
			string profilePartVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(base.ChannelNo);
			// The stored name may be either the part name or the class name; anything else throws
			// before any child reads from the container.
			if (basisInfo.GetValue<string>(profilePartNamePath) != ProfilePartName && basisInfo.GetValue<string>(profilePartNamePath) != "DistStatSingleChannelPart")
			{
				throw new ProfileConstandException("ProfileName");
			}
			// The version must match exactly, so "0.0" is the only accepted value.
			if (basisInfo.GetValue<string>(profilePartVersionPath) != ProfilePartVersion)
			{
				throw new ProfileConstandException("ProfileVersion");
			}
			_sensorInputViewModel.ReadFromContainer(configContainer);
			_linearizationInputViewModel.ReadFromContainer(configContainer);
			_distStatMeasurementViewModel.ReadFromContainer(configContainer);
			_analogOutputViewModel.ReadFromContainer(configContainer);
			_digitalOutputViewModel.ReadFromContainer(configContainer);
		}

		public override void WriteToContainer(AtgContainer configContainer)
		{
			BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
			basisInfo.SetValue(AbstractSingleChannelPartFactory.GetProfilePartNamePath(base.ChannelNo), ProfilePartName);
			basisInfo.SetValue(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(base.ChannelNo), ProfilePartVersion);
			// Status metadata is read, changed and written back as a whole document.
			BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);
			// Channels 1 and 2 get a profile id of 2 at their own path; any other channel number
			// writes no profile id.
			if (base.ChannelNo == 1)
			{
				statusMetaData.SetElement("Data.General.ProfileId1.C", (ushort)2);
			}
			else if (base.ChannelNo == 2)
			{
				statusMetaData.SetElement("Data.General.ProfileId2.C", (ushort)2);
			}
			ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
			_sensorInputViewModel.WriteToContainer(configContainer);
			_linearizationInputViewModel.WriteToContainer(configContainer);
			_distStatMeasurementViewModel.WriteToContainer(configContainer);
			_digitalOutputViewModel.WriteToContainer(configContainer);
			_analogOutputViewModel.WriteToContainer(configContainer);
		}

		public override string MeasurementKey => "lblDistStat";

		public override IConfigurableDevice EditorDeviceContext
		{
			get
			{
				return base.EditorDeviceContext;
			}
			set
			{
				// Only linearization and measurement receive the device context besides the base.
				_linearizationInputViewModel.EditorDeviceContext = value;
				_distStatMeasurementViewModel.EditorDeviceContext = value;
				base.EditorDeviceContext = value;
			}
		}

		protected override IWizardSubPage CreateSetupSubPage()
		{
			return new DistStatSingleChannelSetupViewModel(this);
		}

		protected override string ProfilePartName => PROFILE_PART_NAME;

		protected override string ProfilePartVersion => PROFILE_PART_VERSION;

		public override bool ShowLimitLevelMultiplier => false;

		public override AbstractConfigProfile Profile
		{
			get
			{
				return _profile;
			}
			set
			{
				// The part keeps its own copy and passes the same profile to all five children.
				_profile = value;
				_sensorInputViewModel.Profile = value;
				_linearizationInputViewModel.Profile = value;
				_distStatMeasurementViewModel.Profile = value;
				_digitalOutputViewModel.Profile = value;
				_analogOutputViewModel.Profile = value;
			}
		}
	}
}
