/*
 * Builds and persists a two-input monitoring configuration. Input 1 is limited to sensors measured
 * in millimetres per second and input 2 to sensors measured in micrometres, and both inputs feed
 * one combined measurement that drives two analog outputs and two digital outputs. The constructor
 * resolves the component database first, then creates the sub-view-models in dependency order.
 * Each sub-view-model gets this profile as its Profile, and its HasChanges notifications are
 * re-raised here. WriteToContainer and ReadFromContainer take an AtgContainer from an
 * AbstractWendyConfig and walk the same sub-models in a fixed order. The header, metadata and
 * status-manager blocks are written and checked by this class itself.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.DateAndTime;
using CommonUIInterface.Properties;
using DixonBaseInterface;
using DixonBaseInterface.Common;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.Output;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using CommonProfileModule.Profile.OPCData;
using GenericUIModule.WidgetDescription;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.BasicMetaData;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.AbsoluteShaftVibration
{
	public class AbsoluteShaftVibrationProfile : AbstractDixonConfigProfile
	{
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public const string PROFILE_NAME = "DixonAbsoluteShaftVibration";

		/// <summary>
		/// These two version literals are exactly the ones IsValidProfileVersion accepts. Writes
		/// always stamp "0.1" through ProfileVersion, while reads also accept "0.0".
		/// </summary>
		public const string PROFILE_VERSION = "0.0";

		public const string PROFILE_VERSION_0_1 = "0.1";

		/// <summary>
		/// Used only to contribute configuration groups in CreateConfigGroups, and it is left out
		/// of HasChanges.
		/// </summary>
		private WendyOverviewModel _overviewModel;

		/// <summary>
		/// Stays null if the service lookup in InitDependencies threw. Both sensor factories read
		/// DefaultComponent entries from it.
		/// </summary>
		protected IDatabase _componentDatabase;

		/// <summary>
		/// Must equal the stored "Profile.Name" exactly, or ReadMetaDataFromContainer throws.
		/// </summary>
		public override string ProfileName => "DixonAbsoluteShaftVibration";

		public override string ProfileVersion => "0.1";

		public DixonMonitorBasicViewModel BasicModel { get; private set; }

		public AnalogOutputViewModel CurrentOut1 { get; private set; }

		public AnalogOutputViewModel CurrentOut2 { get; private set; }

		public SensorInputViewModel Input1 { get; private set; }

		public SensorInputViewModel Input2 { get; private set; }

		public DigitalOutputViewModel DigitalOut1 { get; private set; }

		public DigitalOutputViewModel DigitalOut2 { get; private set; }

		public DigitalOutputMappingViewModel DigitalOutputMapping { get; private set; }

		public DigitalInViewModel DigitalInPins { get; protected set; }

		public AbsoluteShaftVibrationMeasurementViewModel Measurement { get; private set; }

		public AbsoluteShaftVibrationProfile()
		{
			// Must run before InitSubviewmodels, because CreateSensorInput1 and CreateSensorInput2
			// take their default sensor, converter and protection from _componentDatabase.
			InitDependencies();
			InitSubviewmodels();
		}

		/// <summary>
		/// A failed lookup is logged and swallowed, so construction goes on with _componentDatabase
		/// unset.
		/// </summary>
		private void InitDependencies()
		{
			try
			{
				_componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
			}
			catch (Exception ex)
			{
				if (Log.IsErrorEnabled)
				{
					Log.Error("Unable to get dependencies", ex);
				}
			}
		}

		/// <summary>
		/// Order matters here. Measurement needs both inputs, the current and digital outputs need
		/// Measurement, and CreateDigitalOutputMapping reads DigitalInPins, DigitalOut1 and
		/// DigitalOut2, so each must already exist when used.
		/// </summary>
		protected virtual void InitSubviewmodels()
		{
			_overviewModel = new WendyOverviewModel(this)
			{
				Profile = this
			};
			BasicModel = new DixonMonitorBasicViewModel(((DixonDeviceType)new DixonMonitorCardDeviceType()).DisplayName)
			{
				Profile = this
			};
			Input1 = CreateSensorInput1();
			Input1.Profile = this;
			Input2 = CreateSensorInput2();
			Input2.Profile = this;
			// The bypass flag syncs one way only, from input 1 to input 2. Input 2's bypass
			// view-model is created non-editable, so channel 2 always mirrors channel 1.
			Input1.BypassAffectsCokViewModel.BypassAffectsChanged += delegate
			{
				Input2.BypassAffectsCokViewModel.BypassAffectsCok = Input1.BypassAffectsCokViewModel.BypassAffectsCok;
			};
			DigitalInPins = CreateDigitalInViewModel();
			DigitalInPins.Profile = this;
			Measurement = CreateMeasurement(Input1, Input2);
			Measurement.Profile = this;
			CurrentOut1 = new AnalogOutputViewModel(1, Measurement)
			{
				Profile = this
			};
			CurrentOut2 = new AnalogOutputViewModel(2, Measurement)
			{
				Profile = this
			};
			DigitalOut1 = CreateMeasurementDigitalOutput(1, Measurement.Channel1Ok, Input1, BasicModel, DigitalInPins, Measurement.Channel1Parts);
			DigitalOut1.Profile = this;
			DigitalOut2 = CreateMeasurementDigitalOutput(2, Measurement.Channel2Ok, Input2, BasicModel, DigitalInPins, Measurement.Channel2Parts);
			DigitalOut2.Profile = this;
			DigitalOutputMapping = CreateDigitalOutputMapping();
			DigitalOutputMapping.Profile = this;
			// Event wiring starts only after every sub-model exists. All handlers end in
			// HasChanges_PropertyChanged, and input 1 reaches it through the overridable
			// Input1_PropertyChanged.
			BasicModel.PropertyChanged += HasChanges_PropertyChanged;
			Input1.PropertyChanged += Input1_PropertyChanged;
			Input2.PropertyChanged += HasChanges_PropertyChanged;
			DigitalInPins.PropertyChanged += HasChanges_PropertyChanged;
			Measurement.PropertyChanged += HasChanges_PropertyChanged;
			CurrentOut1.PropertyChanged += HasChanges_PropertyChanged;
			CurrentOut2.PropertyChanged += HasChanges_PropertyChanged;
			DigitalOut1.PropertyChanged += HasChanges_PropertyChanged;
			DigitalOut2.PropertyChanged += HasChanges_PropertyChanged;
			DigitalOutputMapping.PropertyChanged += HasChanges_PropertyChanged;
			// Defaults are applied after the wiring, so any HasChanges notification they raise
			// reaches this profile's listeners. The measuring range is set to its maximum before
			// the digital output limits.
			Measurement.MeasuringRange = Measurement.MRangeMax;
			DigitalOut1.SetDefaultLimits();
			DigitalOut2.SetDefaultLimits();
		}

		/// <summary>
		/// Exact string match: "0.0" and "0.1" return true, while "0.2", "" and null return false.
		/// </summary>
		public static bool IsValidProfileVersion(string version)
		{
			if (version == "0.0" || version == "0.1")
			{
				return true;
			}
			return false;
		}

		protected virtual SensorInputViewModel CreateSensorInput1()
		{
			BypassAffectsCokViewModel bypassAffectsCokViewModel = new BypassAffectsCokViewModel(1, true);
			// Only sensors whose MeasuringUnitId is millimetre per second can be chosen.
			// SetOriginals runs after the default sensor and protection are assigned, so it sees
			// them.
			SensorInputViewModel sensorInputViewModel = new SensorInputViewModel(1, ChannelEnum.ChannelComb, bypassAffectsCokViewModel, (SensorComponent s) => s.MeasuringUnitId == "unit_millimeter_per_second")
			{
				SelectedSensor = _componentDatabase.DefaultComponent.DefaultSeismicSensor,
				SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection
			};
			sensorInputViewModel.SetOriginals();
			return sensorInputViewModel;
		}

		protected virtual SensorInputViewModel CreateSensorInput2()
		{
			BypassAffectsCokViewModel bypassAffectsCokViewModel = new BypassAffectsCokViewModel(2, true);
			bypassAffectsCokViewModel.IsEditable = false;
			// Input 2 differs from input 1 in its micrometre filter and in also preselecting a
			// default converter.
			SensorInputViewModel sensorInputViewModel = new SensorInputViewModel(2, ChannelEnum.ChannelComb, bypassAffectsCokViewModel, (SensorComponent s) => s.MeasuringUnitId == "unit_micrometer")
			{
				SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic,
				SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter,
				SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection
			};
			sensorInputViewModel.SetOriginals();
			return sensorInputViewModel;
		}

		protected virtual void Input1_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			HasChanges_PropertyChanged(sender, e);
		}

		protected virtual AbsoluteShaftVibrationMeasurementViewModel CreateMeasurement(SensorInputViewModel input1, SensorInputViewModel input2)
		{
			return new AbsoluteShaftVibrationMeasurementViewModel(input1, input2);
		}

		protected virtual DigitalOutputMappingViewModel CreateDigitalOutputMapping()
		{
			// Called only after DigitalOut1 and DigitalOut2 are built; called earlier, it would
			// receive null outputs.
			return new DigitalOutputMappingViewModel(DigitalInPins, DigitalOut1, DigitalOut2, Input1.BypassAffectsCokViewModel, Input2.BypassAffectsCokViewModel);
		}

		/// <summary>
		/// Only "HasChanges" notifications are passed on, re-raised under the profile's own name;
		/// other property changes from sub-models are dropped here.
		/// </summary>
		protected void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "HasChanges")
			{
				RaisePropertyChanged("HasChanges");
			}
		}

		/// <summary>
		/// The group order here puts DigitalInPins last, unlike the write order, where it comes
		/// right after the inputs.
		/// </summary>
		protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
		{
			List<ProfileConfigGroup> list = new List<ProfileConfigGroup>();
			list.AddRange(_overviewModel.ConfigGroups);
			list.AddRange(BasicModel.ConfigGroups);
			list.AddRange(Input1.ConfigGroups);
			list.AddRange(Input2.ConfigGroups);
			list.AddRange(Measurement.ConfigGroups);
			list.AddRange(CurrentOut1.ConfigGroups);
			list.AddRange(CurrentOut2.ConfigGroups);
			list.AddRange(DigitalOut1.ConfigGroups);
			list.AddRange(DigitalOut2.ConfigGroups);
			list.AddRange(DigitalOutputMapping.ConfigGroups);
			list.AddRange(DigitalInPins.ConfigGroups);
			return list;
		}

		public override void WriteToContainer(IDeviceConfig config)
		{
			// When config is not an AbstractWendyConfig, configContainer stays null and is passed
			// unchanged to every writer below.
			AbstractWendyConfig abstractWendyConfig = config as AbstractWendyConfig;
			AtgContainer configContainer = null;
			if (abstractWendyConfig != null)
			{
				configContainer = abstractWendyConfig.ConfigContainer;
			}
			WriteHeaderToContainer(configContainer);
			WriteMetaDataToContainer(configContainer);
			WriteStatusManagerToContainer(configContainer);
			BasicModel.WriteToContainer(configContainer);
			Input1.WriteToContainer(configContainer);
			Input2.WriteToContainer(configContainer);
			DigitalInPins.WriteToContainer(configContainer);
			// The measurement's SimManager receives the sources selected on current outputs 1 and
			// 2, in that order. This must happen before Measurement.WriteToContainer.
			Measurement.SimManager.SetSelectedSources(new List<AbstractScalarSource>
			{
				CurrentOut1.SelectedSource,
				CurrentOut2.SelectedSource
			});
			Measurement.WriteToContainer(configContainer);
			DigitalOut1.WriteToContainer(configContainer);
			DigitalOut2.WriteToContainer(configContainer);
			// The mapping receives a new list built from the digital-in functions rather than the
			// DigitalInPins collection itself.
			DigitalOutputMapping.WriteToContainer(configContainer, new List<DixonMonitorFunctionProperty>(DigitalInPins.AllAvailableFunctions));
			CurrentOut1.WriteToContainer(configContainer);
			CurrentOut2.WriteToContainer(configContainer);
			// The trailing status-metadata steps each fetch the status document, modify it (user
			// info, data UID, channel-ok info for channels 1 and 2, log events) and store it back
			// with SetStatusMetaData.
			WriteStatusMetaDataToContainer(configContainer, abstractWendyConfig);
			WriteSwFunctionsToMetaData(configContainer);
			ProfileHelper.UpdateDataMetaDataUid(configContainer);
			BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);
			CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(statusMetaData, 1);
			CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(statusMetaData, 2);
			LogEvtHelper.AddUmApplicationIndependantLogEvents(statusMetaData, false);
			ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
		}

		public override void ReadFromContainer(IDeviceConfig config)
		{
			AbstractWendyConfig abstractWendyConfig = config as AbstractWendyConfig;
			AtgContainer configContainer = null;
			if (abstractWendyConfig != null)
			{
				configContainer = abstractWendyConfig.ConfigContainer;
			}
			// Header and metadata are checked first, so a wrong application type, output time,
			// profile name or version throws ProfileConstandException before any sub-model is
			// read. The mapping is read last, whereas on write it comes before the current
			// outputs.
			ReadHeaderFromContainer(configContainer);
			ReadMetaDataFromContainer(configContainer);
			ReadStatusManagerFromContainer(configContainer);
			BasicModel.ReadFromContainer(configContainer);
			Input1.ReadFromContainer(configContainer);
			Input2.ReadFromContainer(configContainer);
			DigitalInPins.ReadFromContainer(configContainer);
			Measurement.ReadFromContainer(configContainer);
			DigitalOut1.ReadFromContainer(configContainer);
			DigitalOut2.ReadFromContainer(configContainer);
			CurrentOut1.ReadFromContainer(configContainer);
			CurrentOut2.ReadFromContainer(configContainer);
			DigitalOutputMapping.ReadFromContainer(configContainer);
		}

		public override IDeviceConfig CreateNewDefaultConfig()
		{
			// A fresh config holds an empty container with Index 1, to be filled by
			// WriteToContainer.
			return new WendyConfig
			{
				ConfigContainer = new AtgContainer
				{
					Index = 1
				}
			};
		}

		public override bool HasChanges
		{
			get
			{
				// True as soon as any of the ten sub-models reports changes; the overview model is
				// not consulted.
				if (!BasicModel.HasChanges && !Input1.HasChanges && !Input2.HasChanges && !DigitalInPins.HasChanges && !Measurement.HasChanges && !CurrentOut1.HasChanges && !CurrentOut2.HasChanges && !DigitalOut1.HasChanges && !DigitalOut2.HasChanges)
				{
					return DigitalOutputMapping.HasChanges;
				}
				return true;
			}
		}

		/// <summary>
		/// Status-manager block (4, 1) receives fixed temperature alarm and shutdown thresholds,
		/// and internal state entry 15 masks TEMP_ALARM with expectation value 0.
		/// </summary>
		private void WriteStatusManagerToContainer(AtgContainer configContainer)
		{
			SystemStateConst systemStateConst = new SystemStateConst();
			StatusManager block = configContainer.GetBlock<StatusManager>(4, 1);
			block.Temperaturealarm = 70f;
			block.Temperatureshutdown = 85f;
			block.Internalstate[15].Internalstatusmask = (int)systemStateConst.TEMP_ALARM;
			block.Internalstate[15].Expectationvalue = 0;
		}

		/// <summary>
		/// Unlike its writer, this compares none of the status-manager values.
		/// </summary>
		private void ReadStatusManagerFromContainer(AtgContainer configContainer)
		{
			new SystemStateConst();
			configContainer.GetBlock<StatusManager>(4, 1);
			ProfileHelper.checkInactive();
		}

		/// <summary>
		/// Basis-info block (10, 1) records name, version and the assembly's informational version.
		/// The status document then gets label keys for the combined group "CC" and channel groups
		/// "C1" and "C2", plus the measurement key in two places.
		/// </summary>
		private void WriteMetaDataToContainer(AtgContainer configContainer)
		{
			DravaRia.AtgCommunication.BasisInfo block = configContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>(10, 1);
			block.SetValue("Profile.Name", ProfileName);
			block.SetValue("Profile.Version", ProfileVersion);
			MyAssemblyInfo myAssemblyInfo = new MyAssemblyInfo();
			block.SetValue("Profile.ConfigurationVersion", myAssemblyInfo.InformationalVersion);
			BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);
			statusMetaData.SetElement($"{UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("CC")}.TT", "lblCombinedChannel");
			statusMetaData.SetElement($"{UIMetaDataPaths.CARD_INFO_FIELD_NAME("CC", "MM")}.TT", "lblMeasurement");
			statusMetaData.SetElement($"{UIMetaDataPaths.CARD_INFO_FIELD_VALUE("CC", "MM")}.TT", Measurement.MeasurementKey);
			statusMetaData.SetElement("GUI.Channels.Combined.Measurement.TT", Measurement.MeasurementKey);
			statusMetaData.SetElement($"{UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C1")}.TT", "lblChannel1");
			statusMetaData.SetElement($"{UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C2")}.TT", "lblChannel2");
			// An OrderDummy entry is added only when a channel group path is missing, so the three
			// groups always exist without overwriting existing content.
			if (!statusMetaData.PathExist("GUI.Channels.Combined"))
			{
				statusMetaData.SetElement("GUI.Channels.Combined.OrderDummy", "");
			}
			if (!statusMetaData.PathExist("GUI.Channels.1"))
			{
				statusMetaData.SetElement("GUI.Channels.1.OrderDummy", "");
			}
			if (!statusMetaData.PathExist("GUI.Channels.2"))
			{
				statusMetaData.SetElement("GUI.Channels.2.OrderDummy", "");
			}
			ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
		}

		/// <summary>
		/// Each mismatch throws ProfileConstandException naming the failed field: first the profile
		/// name, then the version.
		/// </summary>
		protected virtual void ReadMetaDataFromContainer(AtgContainer configContainer)
		{
			DravaRia.AtgCommunication.BasisInfo block = configContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>(10, 1);
			if (block.GetValue<string>("Profile.Name") != ProfileName)
			{
				throw new ProfileConstandException("Profile.Name");
			}
			if (!IsValidProfileVersion(block.GetValue<string>("Profile.Version")))
			{
				throw new ProfileConstandException("Profile.Version");
			}
		}

		private void WriteStatusMetaDataToContainer(AtgContainer configContainer, IDeviceConfig config)
		{
			new BlockAddress(25, 1, 0);
			// Writes user info, ProfileId1 as ushort 101, card and hardware-state fields under
			// "Data", the configuration version, and physical-quantity ids taken from each input's
			// UnitId, channel 1 first.
			BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);
			CardInfoMetaData.WriteUserInfoToContainer(statusMetaData, config);
			statusMetaData.SetElement("Data.General.ProfileId1.C", (ushort)101);
			HardwareState.AddCardInfo(statusMetaData, "Data");
			HardwareState.AddHWStateFields(statusMetaData, "Data");
			WriteConfigurationVersion(statusMetaData);
			WritePhysicalQuantity(statusMetaData, "Channel", (ushort)(byte)CommonUIInterface.I18n.Units.GetPhysicalQuantity(Input1.UnitId).Id, (ushort)CommonUIInterface.I18n.Units.GetPhysicalQuantity(Input2.UnitId).Id);
			ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
		}

		private void WriteHeaderToContainer(AtgContainer configContainer)
		{
			// Application type 1 and output valid time 12 are fixed. ReadHeaderFromContainer
			// rejects a container holding any other values.
			Header block = configContainer.GetBlock<Header>(17, 1);
			block.Selectedapplicationtype = 1;
			block.Outputvalidtime_Sec = 12;
		}

		private void ReadHeaderFromContainer(AtgContainer configContainer)
		{
			Header block = configContainer.GetBlock<Header>(17, 1);
			if (block.Selectedapplicationtype != 1)
			{
				throw new ProfileConstandException("Header.Applicationtype");
			}
			if (block.Outputvalidtime_Sec != 12)
			{
				throw new ProfileConstandException("Header.Outputvalidtime_Sec");
			}
		}

		public override void SetHasChanges()
		{
			// Stamps BasicModel.LastChange with the current display date and time.
			BasicModel.LastChange = DateAndTimeFormater.CurrentDisplayDateTime(DateTimeFormatEnum.DateAndTime);
		}

		protected override string GetReportProfileNames()
		{
			// Yields null if the dictionary entry is not a string.
			return i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblAbsoluteShaftVibration"] as string;
		}

		protected override string GetReportProfileId()
		{
			return "lblRptProfile";
		}

		protected virtual DigitalOutputViewModel CreateMeasurementDigitalOutput(int ChannelNo, IChannelOk measurement, SensorInputViewModel sensorInput, IBasicOperationModeSettings _basicFeeder, AbstractDigitalInViewModel _feederDI = null, params IMeasurement[] availableFeeder)
		{
			// All nine flags are enabled, and this single settings object is the only entry in the
			// array handed to the view-model.
			OutputSettings outputSettings = new OutputSettings
			{
				EnableBandLimitsDigitalOutput = true,
				EnableEnergyInBandLimitsDigitalOutput = true,
				EnableGapVoltageDigitalOutput = true,
				EnableMultiThresholdDigitalOutput = true,
				EnablePeakPhaseDigitalOutput = true,
				EnablePeakVueDigitalOutput = true,
				ShowMultipleThresholds = true,
				EnableNotFirstOrderDigitalOutput = true,
				EnableEnergyInBandByOrdersLimitsDigitalOutput = true
			};
			IOutputSettings[] outputSettings2 = new OutputSettings[1]
			{
				outputSettings
			};
			// Both calls in InitSubviewmodels pass DigitalInPins, so the null default of _feederDI
			// is not used there. availableFeeder carries the channel's measurement parts.
			return new DigitalOutputViewModel(ChannelNo, outputSettings2, measurement, sensorInput, _feederDI, _basicFeeder, availableFeeder);
		}

		protected virtual DigitalInViewModel CreateDigitalInViewModel()
		{
			// Depends on BasicModel, which InitSubviewmodels creates before calling this.
			return new DigitalInViewModel(BasicModel, true);
		}

		public override IConfigurableDevice EditorDeviceContext
		{
			get
			{
				return base.EditorDeviceContext;
			}
			// The context is pushed to both digital outputs before the base setter, while the
			// getter reads only the base value.
			set
			{
				DigitalOut1.EditorDeviceContext = value;
				DigitalOut2.EditorDeviceContext = value;
				base.EditorDeviceContext = value;
			}
		}
	}
}
