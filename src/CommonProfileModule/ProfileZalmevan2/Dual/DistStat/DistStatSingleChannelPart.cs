/*
 * Builds one channel of a static distance profile out of five child view models (sensor input,
 * linearization, measurement, analog output and digital output) and stands in front of them for
 * the profile framework. The constructor wires the children in dependency order: the sensor input
 * feeds linearization, both feed the measurement, and the measurement is the single source for
 * both outputs. Reads, writes, config groups, the profile and the editor context are passed down
 * to the children, and their HasChanges flags are folded back into the part's own flag. A
 * container read needs a matching name and version stamp, which a write puts in before the
 * children write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile;
using CommonProfileModule.ProfileZalmevan2.Linearization;
using CommonUIInterface.Wizard;
using Prism.Commands;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using WendyProfileModule.Output;
using log4net;

namespace CommonProfileModule.ProfileZalmevan2.Dual.DistStat
{
	[I18N("CommonProfileModule")]
	public class DistStatSingleChannelPart : AbstractCommonSingleChannelPart
	{
		/// <summary>
		/// Same value that ProfilePartName returns and that the factory's FitsToConfig compares
		/// against.
		/// </summary>
		public const string PROFILE_PART_NAME = "Zalmevan2DistanceStatic";

		public const string PROFILE_PART_VERSION = "0.0";

		private SensorInputStaticViewModel _sensorInputViewModel;

		private LinearizationViewModel _linearizationInputViewModel;

		private DistStatMeasurementViewModel _distStatMeasurementViewModel;

		private DistStatDigitalOutputViewModel _digitalOutputViewModel;

		private AbstractConfigProfile _profile;

		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public LinearizationViewModel Linearization => _linearizationInputViewModel;

		public DistStatDigitalOutputViewModel DigitalOutput => _digitalOutputViewModel;

		public DistStatSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDi)
			: base(channelNo)
		{
			InitDependencies();
			// The filter admits only AbstractEddyCurrentSensor, InductiveSensor and LVDTSensor
			// components. The channel number goes in both as a byte and cast to ChannelEnum.
			_sensorInputViewModel = new SensorInputStaticViewModel(base.ChannelNo, (CommonDeviceInterface.Profile.ChannelEnum)base.ChannelNo, (Func<SensorComponent, bool>)((SensorComponent x) => x is AbstractEddyCurrentSensor || x is InductiveSensor || x is LVDTSensor), null, null);
			// Without a component database the sensor input keeps what it was built with. With
			// one, SetOriginals runs after all three defaults are assigned, so it sees the full
			// seeded selection.
			if (_componentDatabase != null)
			{
				_sensorInputViewModel.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
				_sensorInputViewModel.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
				_sensorInputViewModel.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
				_sensorInputViewModel.SetOriginals();
			}
			// The order of construction matters: linearization takes the sensor input, the
			// measurement takes both, and each output gets the measurement as its one source.
			_linearizationInputViewModel = new LinearizationViewModel(base.ChannelNo, (CommonDeviceInterface.Profile.ChannelEnum)(int)base.ChannelNo, _sensorInputViewModel);
			_distStatMeasurementViewModel = new DistStatMeasurementViewModel(this, _sensorInputViewModel, base.ChannelNo, _linearizationInputViewModel);
			_analogOutputViewModel = new AnalogOutputViewModel(base.ChannelNo, new IScalarMeasurement[1] { _distStatMeasurementViewModel });
			_digitalOutputViewModel = new DistStatDigitalOutputViewModel(base.ChannelNo, WendyMonitorDualProfile.BA_TemperaturAlarm, _feederDi, new IMeasurement[1] { _distStatMeasurementViewModel });
			// All five children report to the same handler, so a change in any of them can set the
			// part's HasChanges.
			_sensorInputViewModel.PropertyChanged += HasChanges_PropertyChanged;
			_linearizationInputViewModel.PropertyChanged += HasChanges_PropertyChanged;
			_distStatMeasurementViewModel.PropertyChanged += HasChanges_PropertyChanged;
			_analogOutputViewModel.PropertyChanged += HasChanges_PropertyChanged;
			_digitalOutputViewModel.PropertyChanged += HasChanges_PropertyChanged;
			InitBlockAddress();
			// Runs after the handlers are attached, so any HasChanges notification it raises
			// reaches the part.
			_digitalOutputViewModel.SetDefaultLimits();
		}

		private void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only HasChanges notifications trigger a recompute. The part's flag is the OR of all
			// five children and clears only when every child is clean. For example, a dirty
			// measurement with four clean children gives true.
			if (e.PropertyName == "HasChanges")
			{
				base.HasChanges = _sensorInputViewModel.HasChanges || _linearizationInputViewModel.HasChanges || _distStatMeasurementViewModel.HasChanges || _analogOutputViewModel.HasChanges || _digitalOutputViewModel.HasChanges;
			}
		}

		public SensorInputStaticViewModel SensorInput => _sensorInputViewModel;

		public DistStatMeasurementViewModel MeasurementViewModel => _distStatMeasurementViewModel;

		public DistStatDigitalOutputViewModel DigitalOutputViewModel => _digitalOutputViewModel;

		protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
		{
			// Groups come in a fixed order: sensor, linearization, measurement, analog output,
			// digital output.
			List<ProfileConfigGroup> list = new List<ProfileConfigGroup>();
			list.AddRange(_sensorInputViewModel.ConfigGroups);
			list.AddRange(_linearizationInputViewModel.ConfigGroups);
			list.AddRange(_distStatMeasurementViewModel.ConfigGroups);
			list.AddRange(_analogOutputViewModel.ConfigGroups);
			list.AddRange(_digitalOutputViewModel.ConfigGroups);
			return list;
		}

		public override void ReadFromContainer(AtgContainer configContainer)
		{
			BasisInfo block = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
			string profilePartNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(base.ChannelNo);
			string profilePartVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(base.ChannelNo);
			// Accepts the current name or the older class-name form. Anything else throws before
			// any child reads, so the children are left untouched on a mismatch.
			if (block.GetValue<string>(profilePartNamePath) != ProfilePartName && block.GetValue<string>(profilePartNamePath) != "DistStatSingleChannelPart")
			{
				throw new ProfileConstandException("ProfileName");
			}
			// The version must match exactly. For example, a stored "0.1" against "0.0" throws
			// with "ProfileVersion".
			if (block.GetValue<string>(profilePartVersionPath) != ProfilePartVersion)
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
			BasisInfo block = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
			block.SetValue(AbstractSingleChannelPartFactory.GetProfilePartNamePath(base.ChannelNo), ProfilePartName);
			block.SetValue(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(base.ChannelNo), ProfilePartVersion);
			BsonParser.BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);
			// Only channels 1 and 2 have a ProfileId key. For any other channel number the
			// metadata is read and written back unchanged.
			if (base.ChannelNo == 1)
			{
				statusMetaData.SetElement("Data.General.ProfileId1.C", (ushort)2);
			}
			else if (base.ChannelNo == 2)
			{
				statusMetaData.SetElement("Data.General.ProfileId2.C", (ushort)2);
			}
			ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
			// The children write only after the name, version and metadata are stamped.
			_sensorInputViewModel.WriteToContainer(configContainer);
			_linearizationInputViewModel.WriteToContainer(configContainer);
			_distStatMeasurementViewModel.WriteToContainer(configContainer);
			_digitalOutputViewModel.WriteToContainer(configContainer);
			_analogOutputViewModel.WriteToContainer(configContainer);
		}

		public override string MeasurementKey => "lblDistStat";

		public override CommonDeviceInterfaces.Device.IConfigurableDevice EditorDeviceContext
		{
			get
			{
				return base.EditorDeviceContext;
			}
			set
			{
				// Only linearization and measurement receive the device context. The base stores
				// it, and the getter returns it from there.
				_linearizationInputViewModel.EditorDeviceContext = value;
				_distStatMeasurementViewModel.EditorDeviceContext = value;
				base.EditorDeviceContext = value;
			}
		}

		protected override IWizardSubPage CreateSetupSubPage()
		{
			return new DistStatSingleChannelSetupViewModel(this);
		}

		protected override string ProfilePartName => "Zalmevan2DistanceStatic";

		protected override string ProfilePartVersion => "0.0";

		public override bool ShowLimitLevelMultiplier => false;

		public override AbstractConfigProfile Profile
		{
			get
			{
				return _profile;
			}
			set
			{
				// The profile is kept here and assigned to all five children, so they all hold the
				// same profile object.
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
