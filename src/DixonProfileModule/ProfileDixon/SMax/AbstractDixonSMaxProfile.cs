/*
 * Abstract base for a two-channel device configuration profile. Its constructor builds a fixed set
 * of sub view models and joins their HasChanges notifications into one profile-level flag.
 * ReadFromContainer and WriteToContainer move the configuration between those view models and an
 * AtgContainer. Reading first checks the profile name, profile version and header values, and
 * throws ProfileConstandException on a mismatch, unless ProfileHelper.checkInactive() returns
 * true. Writing sets the same constants and hands the analog output sources to the measurement's
 * simulation manager. It then builds the status metadata through repeated get, modify and set
 * calls. Subclasses supply the measurement view model, both sensor input view models and the
 * version check.
 */
#region Using Directives

using BsonParser;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.DateAndTime;
using CommonUIInterface.I18n;
using CommonUIInterface.Properties;
using DixonBaseInterface.Common;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.Output;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using CommonProfileModule.Profile.OPCData;
using GenericUIModule.WidgetDescription;
using System.Collections.Generic;
using DravaRia.AtgCommunication;
using CommonServiceLocator;
using DixonBaseInterface;
using log4net;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.BasicMetaData;
using WendyProfileModule.Interfaces;

#endregion

namespace DixonProfileModule.ProfileDixon.SMax
{
	public abstract class AbstractDixonSMaxProfile : AbstractDixonConfigProfile
	{
		/// <summary>
		/// Resolved through the service locator in the constructor. If resolution throws, the
		/// exception is only logged, so this field stays null and construction continues.
		/// </summary>
		protected IDatabase _componentDatabase;

		/// <summary>
		/// Created in InitSubviewmodels. Its config groups come first in CreateConfigGroups.
		/// </summary>
		private WendyOverviewModel _overviewModel;
		private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		protected BlockAddress _ba_systemState = new BlockAddress(25, 1, 0);

		/// <summary>
		/// The abstract and virtual factory methods run from here, inside the base constructor.
		/// Overrides therefore run before any derived constructor body and must not rely on state
		/// that body sets.
		/// </summary>
		public AbstractDixonSMaxProfile()
		{
			try
			{
				_componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
			}
			catch (System.Exception ex)
			{
				if (Log.IsErrorEnabled)
					Log.Error("Unable to get dependencies", ex);
			}
			InitSubviewmodels();
		}


		/// <summary>
		/// The construction order matters. Input2 is built from Input1, and the measurement needs
		/// both inputs. The analog and digital outputs need the measurement. The mapping needs
		/// DigitalInPins, both digital outputs and both inputs' bypass view models, so it must be
		/// created last.
		/// </summary>
		protected void InitSubviewmodels()
		{
			_overviewModel = new WendyOverviewModel(this);
			_overviewModel.Profile = this;

			BasicSetting = new DixonMonitorBasicViewModel(new DixonMonitorCardDeviceType().DisplayName);
			BasicSetting.Profile = this;

			Input1 = CreateSensorInput1();
			Input1.Profile = this;

			Input2 = CreateSensorInput2(Input1);
			Input2.Profile = this;
			// Input2's bypass setting is read-only. The handler on the next line copies Input1's
			// value into it whenever it changes, so both channels always carry Input1's choice.
			Input2.BypassAffectsCokViewModel.IsEditable = false;
			Input1.BypassAffectsCokViewModel.BypassAffectsChanged += () => Input2.BypassAffectsCokViewModel.BypassAffectsCok = Input1.BypassAffectsCokViewModel.BypassAffectsCok;


			DigitalInPins = CreateDigitalInViewModel();
			DigitalInPins.Profile = this;

			MeasurementViewModel = CreateMeasurement(Input1, Input2);
			MeasurementViewModel.Profile = this;

			CurrentOut1 = new AnalogOutputViewModel(1, MeasurementViewModel);
			CurrentOut1.Profile = this;

			CurrentOut2 = new AnalogOutputViewModel(2, MeasurementViewModel);
			CurrentOut2.Profile = this;

			DigitalOut1 = CreateDigitalOutputViewModel(1, MeasurementViewModel.Channel1Ok, Input1, BasicSetting,
				DigitalInPins, MeasurementViewModel.Channel1Parts);
			DigitalOut1.Profile = this;

			DigitalOut2 = CreateDigitalOutputViewModel(2, MeasurementViewModel.Channel2Ok, Input2, BasicSetting,
				DigitalInPins, MeasurementViewModel.Channel2Parts);
			DigitalOut2.Profile = this;

			DigitalOutputMapping = CreateDigitalOutputMappingViewModel();
			DigitalOutputMapping.Profile = this;

			// Every sub view model gets the same forwarder, so a HasChanges change in any of them
			// is re-raised on the profile.
			BasicSetting.PropertyChanged += HasChanges_PropertyChanged;
			Input1.PropertyChanged += HasChanges_PropertyChanged;
			Input2.PropertyChanged += HasChanges_PropertyChanged;
			DigitalInPins.PropertyChanged += HasChanges_PropertyChanged;
			MeasurementViewModel.PropertyChanged += HasChanges_PropertyChanged;
			CurrentOut1.PropertyChanged += HasChanges_PropertyChanged;
			CurrentOut2.PropertyChanged += HasChanges_PropertyChanged;
			DigitalOut1.PropertyChanged += HasChanges_PropertyChanged;
			DigitalOut2.PropertyChanged += HasChanges_PropertyChanged;
			DigitalOutputMapping.PropertyChanged += HasChanges_PropertyChanged;

			// These defaults are applied after the handlers are attached, so any HasChanges
			// notification they cause is forwarded.
			MeasurementViewModel.MeasuringRange = MeasurementViewModel.MRangeMax;

			DigitalOut1.SetDefaultLimits();
			DigitalOut2.SetDefaultLimits();
		}



		/// <summary>
		/// Only "HasChanges" is re-raised, and under the same name. Bindings then re-read the
		/// aggregated HasChanges getter, which ORs all ten sub view models. Other property names
		/// are ignored.
		/// </summary>
		private void HasChanges_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "HasChanges")
			{
				RaisePropertyChanged("HasChanges");
			}
		}

		/// <summary>
		/// True if any sub View Model has changes
		/// </summary>
		public override bool HasChanges => this.BasicSetting.HasChanges || this.Input1.HasChanges 
		                                                                 || this.Input2.HasChanges 
		                                                                 || this.DigitalInPins.HasChanges 
		                                                                 || this.MeasurementViewModel.HasChanges 
		                                                                 || this.CurrentOut1.HasChanges 
		                                                                 || this.CurrentOut2.HasChanges 
		                                                                 || this.DigitalOut1.HasChanges 
		                                                                 || this.DigitalOut2.HasChanges 
		                                                                 || this.DigitalOutputMapping.HasChanges			;

		/// <summary>
		/// The order of the AddRange calls sets the order of the groups. The overview comes first
		/// and DigitalInPins comes last, even though DigitalInPins is created early.
		/// </summary>
		protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
		{
			var result = new List<ProfileConfigGroup>();
			result.AddRange(_overviewModel.ConfigGroups);
			result.AddRange(BasicSetting.ConfigGroups);
			result.AddRange(Input1.ConfigGroups);
			result.AddRange(Input2.ConfigGroups);
			result.AddRange(MeasurementViewModel.ConfigGroups);
			result.AddRange(CurrentOut1.ConfigGroups);
			result.AddRange(CurrentOut2.ConfigGroups);
			result.AddRange(DigitalOut1.ConfigGroups);
			result.AddRange(DigitalOut2.ConfigGroups);
			result.AddRange(DigitalOutputMapping.ConfigGroups);
			result.AddRange(DigitalInPins.ConfigGroups);
			return result;
		}

		/// <summary>
		/// When config is not an AbstractWendyConfig, container stays null and that null is passed
		/// unchanged to every reader. Metadata and header are read first, so a name, version or
		/// header mismatch throws before any sub view model is read.
		/// </summary>
		public override void ReadFromContainer(IDeviceConfig config)
		{
			var wendyConfig = config as AbstractWendyConfig;
			AtgContainer container = null;
			if (wendyConfig != null)
				container = wendyConfig.ConfigContainer;

			ReadMetaDataFromContainer(container);
			ReadHeaderFromContainer(container);
			ReadStatusManagerFromContainer(container);
			BasicSetting.ReadFromContainer(container);
			Input1.ReadFromContainer(container);
			Input2.ReadFromContainer(container);
			DigitalInPins.ReadFromContainer(container);
			MeasurementViewModel.ReadFromContainer(container);
			DigitalOut1.ReadFromContainer(container);
			DigitalOut2.ReadFromContainer(container);
			DigitalOutputMapping.ReadFromContainer(container);
			CurrentOut1.ReadFromContainer(container);
			CurrentOut2.ReadFromContainer(container);
		}

		/// <summary>
		/// The writers share one container, and the status metadata steps at the end build on what
		/// the earlier steps stored.
		/// </summary>
		public override void WriteToContainer(IDeviceConfig config)
		{
			var wendyConfig = config as AbstractWendyConfig;
			AtgContainer container = null;
			if (wendyConfig != null)
				container = wendyConfig.ConfigContainer;

			WriteMetaDataToContainer(container);
			WriteHeaderToContainer(container);
			WriteStatusManagerToContainer(container);
			BasicSetting.WriteToContainer(container);
			Input1.WriteToContainer(container);
			Input2.WriteToContainer(container);
			DigitalInPins.WriteToContainer(container);

			// Both analog outputs need a selected source. If either one is null, the simulation
			// manager's selection is left as it was.
			if (CurrentOut1.SelectedSource != null && CurrentOut2.SelectedSource != null)
			{
				// The list order is CurrentOut1 then CurrentOut2. This call comes before
				// MeasurementViewModel.WriteToContainer, so that write sees the new selection.
				MeasurementViewModel.SimManager.SetSelectedSources(new List<AbstractScalarSource>()
				{
					CurrentOut1.SelectedSource,
					CurrentOut2.SelectedSource
				});
			}
			MeasurementViewModel.WriteToContainer(container);
			DigitalOut1.WriteToContainer(container);
			DigitalOut2.WriteToContainer(container);
			// The mapping receives a new list built from DigitalInPins.AllAvailableFunctions, not
			// the collection itself.
			DigitalOutputMapping.WriteToContainer(container, new List<DixonMonitorFunctionProperty>(DigitalInPins.AllAvailableFunctions));

			CurrentOut1.WriteToContainer(container);
			CurrentOut2.WriteToContainer(container);

			WriteSwFunctionsToMetaData(container);
			WriteStatusMetaDataToContainer(container, wendyConfig);
			ProfileHelper.UpdateDataMetaDataUid(container);

			// Setzen der initialen ChannelInfo.ChannelOk.Uid am Wizard File
			var metaData = ProfileHelper.GetStatusMetaData(container);
			// This metadata is fetched after WriteStatusMetaDataToContainer has stored its
			// version, so channels 1 and 2 and the log events are added on top of it. The result
			// is stored back by the SetStatusMetaData call below.
			CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(metaData, 1);
			CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(metaData, 2);
			LogEvtHelper.AddUmApplicationIndependantLogEvents(metaData, false);


			ProfileHelper.SetStatusMetaData(container, metaData);
		}

		/// <summary>
		/// Follows the same pattern as the other metadata helpers: fetch the status metadata, edit
		/// it, and store it back with SetStatusMetaData. Edits that are not stored back are lost.
		/// </summary>
		protected virtual void WriteStatusMetaDataToContainer(AtgContainer configContainer, IDeviceConfig config)
		{
			var metaData = ProfileHelper.GetStatusMetaData(configContainer);
			CardInfoMetaData.WriteUserInfoToContainer(metaData, config);
			metaData.SetElement("Data.General.ProfileId1.C", (ushort)101);

			HardwareState.AddCardInfo(metaData, "Data");
			HardwareState.AddHWStateFields(metaData, "Data");

			WriteConfigurationVersion(metaData);

			// Each channel's physical quantity ID is looked up from that input's UnitId and
			// narrowed to ushort.
			WritePhysicalQuantity(metaData, "Channel", (ushort)Units.GetPhysicalQuantity(this.Input1.UnitId).Id,
				(ushort)Units.GetPhysicalQuantity(this.Input2.UnitId).Id);

			ProfileHelper.SetStatusMetaData(configContainer, metaData);
		}



		/// <summary>
		/// The BasisInfo block at (10, 1) is fetched before the inactive check. The name must equal
		/// ProfileName exactly under string !=. Acceptance of the version is left to the subclass's
		/// IsValidProfileVersion. The exception message names the field that failed.
		/// </summary>
		private void ReadMetaDataFromContainer(AtgContainer configContainer)
		{
			var basis = configContainer.GetBlock<BasisInfo>(10, 1);
			if (ProfileHelper.checkInactive()) return;
			if (basis.GetValue<string>("Profile.Name") != ProfileName)
			{
				throw new ProfileConstandException("Profile.Name");
			}
            if (!IsValidProfileVersion(basis.GetValue<string>("Profile.Version")))
			{
				throw new ProfileConstandException("Profile.Version");
			}
		}

		/// <summary>
		/// Writes the values that ReadMetaDataFromContainer later checks, plus ConfigurationVersion
		/// taken from the assembly's informational version.
		/// </summary>
		private void WriteMetaDataToContainer(AtgContainer configContainer)
		{
			var basis = configContainer.GetBlock<BasisInfo>(10, 1);
			basis.SetValue("Profile.Name", ProfileName);
			basis.SetValue("Profile.Version", ProfileVersion);
			var ass = new MyAssemblyInfo();
			basis.SetValue("Profile.ConfigurationVersion", ass.InformationalVersion);


		    var wendyOverview = ProfileHelper.GetStatusMetaData(configContainer);
			// The keys "CC", "MM", "C1" and "C2" build card-info paths through UIMetaDataPaths.
			// The measurement value and the combined-channel entry both receive
			// MeasurementViewModel.MeasurementKey.
			wendyOverview.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("CC") + ".TT", "lblCombinedChannel");
			wendyOverview.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("CC", "MM") + ".TT", "lblMeasurement");
			wendyOverview.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("CC", "MM") + ".TT", MeasurementViewModel.MeasurementKey);
			wendyOverview.SetElement("GUI.Channels.Combined.Measurement.TT", MeasurementViewModel.MeasurementKey);

			wendyOverview.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C1") + ".TT", "lblChannel1");
			wendyOverview.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C2") + ".TT", "lblChannel2");

			// An OrderDummy entry is added only when the channel path is missing, so existing
			// channel entries are never overwritten. All three paths end up present, created in
			// the order Combined, 1, 2.
			if (!wendyOverview.PathExist("GUI.Channels.Combined"))
				wendyOverview.SetElement("GUI.Channels.Combined.OrderDummy", "");
			if (!wendyOverview.PathExist("GUI.Channels.1"))
				wendyOverview.SetElement("GUI.Channels.1.OrderDummy", "");
			if (!wendyOverview.PathExist("GUI.Channels.2"))
				wendyOverview.SetElement("GUI.Channels.2.OrderDummy", "");


			ProfileHelper.SetStatusMetaData(configContainer, wendyOverview);
		}



		/// <summary>
		/// Sets the alarm at 70.0 and shutdown at 85.0. Internal state slot 15 gets the TEMP_ALARM
		/// mask with expected value 0.
		/// </summary>
		private void WriteStatusManagerToContainer(AtgContainer configContainer)
		{
		    var state = new SystemStateConst();
			var statusManager = configContainer.GetBlock<StatusManager>(4, 1);
			statusManager.Temperaturealarm = 70.0f;
			statusManager.Temperatureshutdown = 85.0f;
			statusManager.Internalstate[15].Internalstatusmask = (int)state.TEMP_ALARM;
			statusManager.Internalstate[15].Expectationvalue = 0;
		}



		private void ReadStatusManagerFromContainer(AtgContainer configContainer)
		{
		    var state = new SystemStateConst();
			var statusManager = configContainer.GetBlock<StatusManager>(4, 1);
			if (ProfileHelper.checkInactive()) return;
		}

		/// <summary>
		/// The header must hold Selectedapplicationtype 1 and Outputvalidtime_Sec 12. These are the
		/// values WriteHeaderToContainer writes, so a container this class wrote passes the check.
		/// </summary>
		private void ReadHeaderFromContainer(AtgContainer configContainer)
		{
			var headerBlock = configContainer.GetBlock<Header>(17, 1);
		    if (ProfileHelper.checkInactive()) return;
		    if(headerBlock.Selectedapplicationtype != 1)
			{
				throw new ProfileConstandException("Header.Applicationtype");
			}
			if (headerBlock.Outputvalidtime_Sec != 12)
			{
				throw new ProfileConstandException("Header.Outputvalidtime_Sec");
			}
		}

		private void WriteHeaderToContainer(AtgContainer configContainer)
		{
			var headerBlock = configContainer.GetBlock<Header>(17, 1);
			headerBlock.Selectedapplicationtype = 1;
			headerBlock.Outputvalidtime_Sec = 12;
		}

        /// <summary>
        /// Called from the base constructor with Input1 and Input2 already built.
        /// </summary>
        protected abstract AbstractSMaxMeasurementViewModel CreateMeasurement(ISensorInputExt input1, ISensorInputExt input2);
        protected abstract SensorInputViewModel CreateSensorInput1();
        /// <summary>
        /// Receives the already constructed first channel.
        /// </summary>
        protected abstract SensorInputViewModel CreateSensorInput2(SensorInputViewModel firstChannel);

        /// <summary>
        /// The default config has an empty container with Index 1. It has no blocks until
        /// WriteToContainer fills them.
        /// </summary>
        public override IDeviceConfig CreateNewDefaultConfig()
		{
			var wendyConfig = new WendyConfig();
			wendyConfig.ConfigContainer = new AtgContainer {Index = 1};
			return wendyConfig;
		}



		public DixonMonitorBasicViewModel BasicSetting { get; private set; }
		public AbstractSMaxMeasurementViewModel MeasurementViewModel { get; private set; }
		public SensorInputViewModel Input1 { get; private set; }
		public SensorInputViewModel Input2 { get; private set; }

		public DigitalOutputViewModel DigitalOut1 { get; private set; }
		public DigitalOutputViewModel DigitalOut2 { get; private set; }

		public global::DixonProfileModule.ProfileDixon.DigitalOutputMapping.DigitalOutputMappingViewModel DigitalOutputMapping { get; private set; }

		/// <summary>
		/// The setter is protected, so a subclass can replace this instance. A replacement made
		/// after construction does not get the HasChanges forwarder, and the mapping and digital
		/// outputs keep their reference to the old instance.
		/// </summary>
		public DigitalInViewModel DigitalInPins { get; protected set; }

		public AnalogOutputViewModel CurrentOut1 { get; private set; }

		public AnalogOutputViewModel CurrentOut2 { get; private set; }

		/// <summary>
		/// Only BasicSetting.LastChange is stamped, using the current display date and time.
		/// </summary>
		public override void SetHasChanges()
		{
			this.BasicSetting.LastChange = DateAndTimeFormater.CurrentDisplayDateTime();
		}


		/// <summary>
		/// All nine OutputSettings flags are turned on, and the settings are passed as a
		/// one-element array. Note the argument order: _feederDI is passed before _basicFeeder to
		/// the constructor. availableFeeder receives the channel's measurement parts from
		/// InitSubviewmodels.
		/// </summary>
		protected virtual DigitalOutputViewModel CreateDigitalOutputViewModel(int ChannelNo, IChannelOk measurement,
			SensorInputViewModel sensorInput, IBasicOperationModeSettings _basicFeeder,
			AbstractDigitalInViewModel _feederDI = null, params IMeasurement[] availableFeeder)
		{
			OutputSettings settings = new OutputSettings()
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
			var o = new OutputSettings[] { settings };
			return new DigitalOutputViewModel(ChannelNo, o, measurement, sensorInput, _feederDI, _basicFeeder,
				availableFeeder);
		}

		/// <summary>
		/// Virtual. It needs DigitalInPins, both digital outputs and both inputs already created,
		/// which InitSubviewmodels guarantees by calling it last.
		/// </summary>
		protected virtual DigitalOutputMappingViewModel CreateDigitalOutputMappingViewModel()
		{
			return new DigitalOutputMappingViewModel(DigitalInPins, DigitalOut1, DigitalOut2, Input1.BypassAffectsCokViewModel, Input2.BypassAffectsCokViewModel);
		}

		/// <summary>
		/// Virtual. It uses BasicSetting, which InitSubviewmodels creates before calling this.
		/// </summary>
		protected virtual DigitalInViewModel CreateDigitalInViewModel()
		{
			return new DigitalInViewModel(BasicSetting, true);
		}

		public override IConfigurableDevice EditorDeviceContext
		{
			get => base.EditorDeviceContext;
			// The value is pushed to both digital outputs before the base context is set. The
			// getter reads only the base value.
			set
			{
				DigitalOut1.EditorDeviceContext = value;
				DigitalOut2.EditorDeviceContext = value;
				base.EditorDeviceContext = value;
			}
		}

        /// <summary>
        /// Called by ReadMetaDataFromContainer with the stored Profile.Version string. Returning
        /// false makes reading throw ProfileConstandException.
        /// </summary>
        protected abstract bool IsValidProfileVersion(string version);
    }
}
