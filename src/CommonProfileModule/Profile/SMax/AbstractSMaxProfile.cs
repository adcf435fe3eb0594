/*
 * Configuration profile base for a two-channel combined monitor. It builds sub-viewmodels for two
 * sensor inputs, the digital inputs, one measurement, two analog outputs and two digital outputs,
 * and maps them to and from an AtgContainer. The constructor resolves the component database and
 * then builds the sub-viewmodels, calling the abstract factories that a derived profile supplies
 * for the inputs and the measurement. Reading first checks fixed profile and header constants,
 * then lets each child read its part; writing stores those constants, lets each child write, then
 * fills the status metadata document. HasChanges notifications from the children are forwarded, so
 * the profile's aggregated HasChanges raises its own change event.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using WendyProfileModule.BasicMetaData;
using CommonProfileModule.Profile.OPCData;
using CommonServiceLocator;
using CommonUIInterface;
using CommonUIInterface.DateAndTime;
using CommonUIInterface.I18n;
using CommonUIInterface.Properties;
using GenericUIModule.WidgetDescription;
using log4net;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Reflection;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using WendyProfileModule.Output;

namespace CommonProfileModule.Profile.SMax
{
  public abstract class AbstractSMaxProfile : AbstractWendyConfigProfile
  {
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    /// <summary>
    /// Resolved in the constructor before InitSubviewmodels runs, so derived factories can read
    /// defaults from it; it stays null if the lookup throws.
    /// </summary>
    protected CommonDeviceInterfaces.ComponentsDatabase.IDatabase _componentDatabase;
    private WendyOverviewModel _overviewModel;
    private WendyMonitorBasicViewModel _basicModel;
    protected SensorInputViewModel _input1;
    protected SensorInputViewModel _input2;
    private AbstractSMaxMeasurementViewModel _smaxMeasurement;
    private AnalogOutputViewModel _currentOut1;
    private AnalogOutputViewModel _currentOut2;
    private DigitalOutputViewModel _digitalOut1;
    private DigitalOutputViewModel _digitalOut2;
    private AbstractDigitalInViewModel _digitalInPins;
    /// <summary>
    /// Block address passed to StatusHelper when the status metadata is written.
    /// </summary>
    private BlockAddress _ba_systemState = new BlockAddress((byte) 25, (byte) 1, (short) 0);

    public WendyMonitorBasicViewModel BasicSetting => this._basicModel;

    public AnalogOutputViewModel CurrentOut1 => this._currentOut1;

    public AnalogOutputViewModel CurrentOut2 => this._currentOut2;

    /// <summary>
    /// Set by InitDigitalInViewModel, which runs before the measurement and digital outputs are
    /// created; both digital outputs receive this object.
    /// </summary>
    public AbstractDigitalInViewModel DigitalInPins
    {
      get => this._digitalInPins;
      protected set => this._digitalInPins = value;
    }

    /// <summary>
    /// Abstract and virtual members are called from here through InitSubviewmodels, so derived
    /// overrides run before any derived constructor body. A failed database lookup is only logged,
    /// and construction continues.
    /// </summary>
    public AbstractSMaxProfile()
    {
      try
      {
        this._componentDatabase = ServiceLocator.Current.GetInstance<CommonDeviceInterfaces.ComponentsDatabase.IDatabase>();
      }
      catch (Exception ex)
      {
        if (AbstractSMaxProfile.Log.IsErrorEnabled)
          AbstractSMaxProfile.Log.Error("Unable to get dependencies", ex);
      }
      this.InitSubviewmodels();
    }

    protected abstract AbstractSMaxMeasurementViewModel CreateMeasurement(
      ISensorInput input1,
      ISensorInput input2);

    protected abstract SensorInputViewModel CreateSensorInput1();

    protected abstract SensorInputViewModel CreateSensorInput2(SensorInputViewModel firstChannel);

    /// <summary>
    /// Creation order matters: input 2 receives input 1, the measurement receives both inputs, and
    /// the outputs receive the measurement. The digital outputs also take DigitalInPins, so
    /// InitDigitalInViewModel must run before them. Each child created here has its Profile set to
    /// this profile right after creation.
    /// </summary>
    protected virtual void InitSubviewmodels()
    {
      this._overviewModel = new WendyOverviewModel(this);
      this._overviewModel.Profile = (AbstractConfigProfile) this;
      this._basicModel = new WendyMonitorBasicViewModel(((WendyBaseInterface.WendyDeviceType) new WendyBaseInterface.WendyMonitorDeviceType()).DisplayName, "ATG-System for A6500-CC");
      this._basicModel.Profile = (AbstractConfigProfile) this;
      this._input1 = this.CreateSensorInput1();
      this._input1.Profile = (AbstractConfigProfile) this;
      this._input2 = this.CreateSensorInput2(this._input1);
      this._input2.Profile = (AbstractConfigProfile) this;
      this.InitDigitalInViewModel();
      this._smaxMeasurement = this.CreateMeasurement((ISensorInput) this._input1, (ISensorInput) this._input2);
      this._smaxMeasurement.Profile = (AbstractConfigProfile) this;
      this._currentOut1 = new AnalogOutputViewModel(1, (IScalarMeasurement) this._smaxMeasurement);
      this._currentOut1.Profile = (AbstractConfigProfile) this;
      this._currentOut2 = new AnalogOutputViewModel(2, (IScalarMeasurement) this._smaxMeasurement);
      this._currentOut2.Profile = (AbstractConfigProfile) this;
      // Each digital output is bound to its own channel's ok state (Channel1Ok or Channel2Ok) and
      // gets the measurement as its only feeder through the params array.
      this._digitalOut1 = this.CreateMeasurementDigitalOutput(1, this._smaxMeasurement.Channel1Ok, this.DigitalInPins, (IMeasurement) this._smaxMeasurement);
      this._digitalOut1.Profile = (AbstractConfigProfile) this;
      this._digitalOut2 = this.CreateMeasurementDigitalOutput(2, this._smaxMeasurement.Channel2Ok, this.DigitalInPins, (IMeasurement) this._smaxMeasurement);
      this._digitalOut2.Profile = (AbstractConfigProfile) this;
      // The overview model is not subscribed, and it takes no part in HasChanges either.
      this._basicModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.HasChanges_PropertyChanged);
      this._input1.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.HasChanges_PropertyChanged);
      this._input2.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.HasChanges_PropertyChanged);
      this._digitalInPins.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.HasChanges_PropertyChanged);
      this._smaxMeasurement.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.HasChanges_PropertyChanged);
      this._currentOut1.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.HasChanges_PropertyChanged);
      this._currentOut2.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.HasChanges_PropertyChanged);
      this._digitalOut1.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.HasChanges_PropertyChanged);
      this._digitalOut2.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.HasChanges_PropertyChanged);
      // Defaults are applied once all children exist: the measuring range starts at the
      // measurement's maximum, and then each digital output sets its default limits.
      this._smaxMeasurement.MeasuringRange = this._smaxMeasurement.MRangeMax;
      this._digitalOut1.SetDefaultLimits();
      this._digitalOut2.SetDefaultLimits();
    }

    /// <summary>
    /// Only HasChanges notifications are passed on; other property changes of children stay local.
    /// The re-raised HasChanges getter recomputes the OR over the children.
    /// </summary>
    private void HasChanges_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (!(e.PropertyName == "HasChanges"))
        return;
      this.RaisePropertyChanged("HasChanges");
    }

    /// <summary>
    /// Groups are returned in this order, with the overview groups first and the digital-input
    /// groups last, which differs from the read and write order.
    /// </summary>
    protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
    {
      List<ProfileConfigGroup> profileConfigGroupList = new List<ProfileConfigGroup>();
      profileConfigGroupList.AddRange(this._overviewModel.ConfigGroups);
      profileConfigGroupList.AddRange(this._basicModel.ConfigGroups);
      profileConfigGroupList.AddRange(this._input1.ConfigGroups);
      profileConfigGroupList.AddRange(this._input2.ConfigGroups);
      profileConfigGroupList.AddRange(this._smaxMeasurement.ConfigGroups);
      profileConfigGroupList.AddRange(this._currentOut1.ConfigGroups);
      profileConfigGroupList.AddRange(this._currentOut2.ConfigGroups);
      profileConfigGroupList.AddRange(this._digitalOut1.ConfigGroups);
      profileConfigGroupList.AddRange(this._digitalOut2.ConfigGroups);
      profileConfigGroupList.AddRange(this.DigitalInPins.ConfigGroups);
      return profileConfigGroupList;
    }

    /// <summary>
    /// container stays null unless config is an AbstractWendyConfig. Metadata and header are
    /// checked first, so a mismatched profile name, version, application type or output valid time
    /// throws ProfileConstandException before any child reads. The children then read in a fixed
    /// order: basic settings, inputs, digital inputs, measurement, digital outputs, analog outputs.
    /// </summary>
    public override void ReadFromContainer(IDeviceConfig config)
    {
      AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;
      AtgContainer container = (AtgContainer) null;
      if (wendyConfig != null)
        container = wendyConfig.ConfigContainer;
      this.ReadMetaDataFromContainer(container);
      this.ReadHeaderFromContainer(container);
      this.ReadStatusManagerFromContainer(container);
      this._basicModel.ReadFromContainer(container);
      this._input1.ReadFromContainer(container);
      this._input2.ReadFromContainer(container);
      this.DigitalInPins.ReadFromContainer(container);
      this._smaxMeasurement.ReadFromContainer(container);
      this._digitalOut1.ReadFromContainer(container);
      this._digitalOut2.ReadFromContainer(container);
      this._currentOut1.ReadFromContainer(container);
      this._currentOut2.ReadFromContainer(container);
    }

    /// <summary>
    /// Uses the same order as ReadFromContainer for the constants and children, then builds status
    /// metadata: software functions, the status block from WriteStatusMetaDataToContainer, the data
    /// metadata UID, and finally the channel-ok info for channels 1 and 2.
    /// </summary>
    public override void WriteToContainer(IDeviceConfig config)
    {
      AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;
      AtgContainer container = (AtgContainer) null;
      if (wendyConfig != null)
        container = wendyConfig.ConfigContainer;
      this.WriteMetaDataToContainer(container);
      this.WriteHeaderToContainer(container);
      this.WriteStatusManagerToContainer(container);
      this._basicModel.WriteToContainer(container);
      this._input1.WriteToContainer(container);
      this._input2.WriteToContainer(container);
      this.DigitalInPins.WriteToContainer(container);
      this._smaxMeasurement.WriteToContainer(container);
      this._digitalOut1.WriteToContainer(container);
      this._digitalOut2.WriteToContainer(container);
      this._currentOut1.WriteToContainer(container);
      this._currentOut2.WriteToContainer(container);
      this.WriteSwFunctionsToMetaData(container);
      this.WriteStatusMetaDataToContainer(container, (IDeviceConfig) wendyConfig);
      ProfileHelper.UpdateDataMetaDataUid(container);
      // The status metadata is fetched, edited and stored back with SetStatusMetaData, as in
      // WriteStatusMetaDataToContainer and WriteMetaDataToContainer.
      BsonDocument doc = ProfileHelper.GetStatusMetaData(container);
      CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(doc, (byte) 1);
      CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(doc, (byte) 2);
      ProfileHelper.SetStatusMetaData(container, doc);
    }

    /// <summary>
    /// Fills the status metadata with the system-state entry for _ba_systemState (no extra list),
    /// user card info from config, profile id 101 under Data.General, card info and hardware-state
    /// fields under Data, the configuration version, and the physical quantity of each input's unit
    /// under Channel.
    /// </summary>
    private void WriteStatusMetaDataToContainer(
      AtgContainer configContainer,
      IDeviceConfig config)
    {
      BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);
      StatusHelper.WriteStatusMetaDataToContainer(statusMetaData, this._ba_systemState, (List<Tuple<int, string, List<string>>>) null);
      CardInfoMetaData.WriteUserInfoToContainer(statusMetaData, config);
      statusMetaData.SetElement("Data.General.ProfileId1.C", (ushort) 101);
      HardwareState.AddCardInfo(statusMetaData, "Data");
      HardwareState.AddHWStateFields(statusMetaData, "Data");
      this.WriteConfigurationVersion(statusMetaData);
      // Physical quantities are taken from each input's current UnitId, so a unit change on an
      // input reaches the status metadata only when WriteToContainer runs.
      this.WritePhysicalQuantity(statusMetaData, "Channel", (ushort) (byte) Units.GetPhysicalQuantity(this.Input1.UnitId).Id, (ushort) Units.GetPhysicalQuantity(this.Input2.UnitId).Id);
      ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
    }

    /// <summary>
    /// Virtual so a derived profile can change the check. Both stored strings are compared with
    /// this profile's ProfileName and ProfileVersion, so a container holding a different name or
    /// version string is rejected.
    /// </summary>
    protected virtual void ReadMetaDataFromContainer(AtgContainer configContainer)
    {
      BasisInfo block = configContainer.GetBlock<BasisInfo>((byte) 10, (byte) 1);
      if (block.GetValue<string>("Profile.Name") != this.ProfileName)
        throw new ProfileConstandException("Profile.Name");
      if (block.GetValue<string>("Profile.Version") != this.ProfileVersion)
        throw new ProfileConstandException("Profile.Version");
    }

    /// <summary>
    /// Writes name, version and the assembly's informational version into block (10, 1), then sets
    /// translation keys for the combined-channel and per-channel card info fields. The combined
    /// measurement fields use the measurement's MeasurementKey; for the relative shaft vibration
    /// measurement that is lblSMaxRelativeShaftVibration.
    /// </summary>
    private void WriteMetaDataToContainer(AtgContainer configContainer)
    {
      BasisInfo block = configContainer.GetBlock<BasisInfo>((byte) 10, (byte) 1);
      block.SetValue("Profile.Name", ((AbstractConfigProfile) this).ProfileName);
      block.SetValue("Profile.Version", ((AbstractConfigProfile) this).ProfileVersion);
      block.SetValue("Profile.ConfigurationVersion", new MyAssemblyInfo().InformationalVersion);
      BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);
      statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("CC") + ".TT", "lblCombinedChannel");
      statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("CC", "MM") + ".TT", "lblMeasurement");
      statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("CC", "MM") + ".TT", MeasurementViewModel.MeasurementKey);
      statusMetaData.SetElement("GUI.Channels.Combined.Measurement.TT", MeasurementViewModel.MeasurementKey);
      statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C1") + ".TT", "lblChannel1");
      statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C2") + ".TT", "lblChannel2");
      ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
    }

    /// <summary>
    /// Sets the temperature alarm and shutdown values to 70 and 85, and gives entry 15 of
    /// Internalstate the TEMP_ALARM mask with expectation value 0.
    /// </summary>
    private void WriteStatusManagerToContainer(AtgContainer configContainer)
    {
      SystemStateConst systemStateConst = new SystemStateConst();
      StatusManager block = configContainer.GetBlock<StatusManager>((byte) 4, (byte) 1);
      block.Temperaturealarm = 70f;
      block.Temperatureshutdown = 85f;
      block.Internalstate[15].Internalstatusmask = (int) systemStateConst.TEMP_ALARM;
      block.Internalstate[15].Expectationvalue = 0;
    }

    private void ReadStatusManagerFromContainer(AtgContainer configContainer)
    {
      SystemStateConst systemStateConst = new SystemStateConst();
      configContainer.GetBlock<StatusManager>((byte) 4, (byte) 1);
      ProfileHelper.checkInactive();
    }

    /// <summary>
    /// Accepts only the values WriteHeaderToContainer stores, application type 1 and output valid
    /// time 12; any other value throws ProfileConstandException naming the field.
    /// </summary>
    private void ReadHeaderFromContainer(AtgContainer configContainer)
    {
      Header block = configContainer.GetBlock<Header>((byte) 17, (byte) 1);
      if ((int) block.Selectedapplicationtype != 1)
        throw new ProfileConstandException("Header.Applicationtype");
      if ((int) block.Outputvalidtime_Sec != 12)
        throw new ProfileConstandException("Header.Outputvalidtime_Sec");
    }

    private void WriteHeaderToContainer(AtgContainer configContainer)
    {
      Header block = configContainer.GetBlock<Header>((byte) 17, (byte) 1);
      block.Selectedapplicationtype = (ushort) 1;
      block.Outputvalidtime_Sec = (ushort) 12;
    }

    /// <summary>
    /// A new config carries a fresh AtgContainer with Index 1 and nothing else set here; the
    /// profile's values are written into it by WriteToContainer.
    /// </summary>
    public override IDeviceConfig CreateNewDefaultConfig() => (IDeviceConfig) new WendyConfig()
    {
      ConfigContainer = new AtgContainer()
      {
        Index = (ushort) 1
      }
    };

    /// <summary>
    /// True if any of the nine sub-viewmodels reports changes; the overview model is not consulted.
    /// </summary>
    public override bool HasChanges => this._currentOut1.HasChanges || this._currentOut2.HasChanges || this._digitalOut1.HasChanges || this._digitalOut2.HasChanges || this._input1.HasChanges || this._input2.HasChanges || this._digitalInPins.HasChanges || this._smaxMeasurement.HasChanges || this._basicModel.HasChanges;

    public AbstractSMaxMeasurementViewModel MeasurementViewModel => this._smaxMeasurement;

    public DigitalOutputViewModel DigitalOut1 => this._digitalOut1;

    public DigitalOutputViewModel DigitalOut2 => this._digitalOut2;

    /// <summary>
    /// The setter only replaces the field: the handler attached in InitSubviewmodels, and the
    /// objects built from this input there, were given the earlier instance.
    /// </summary>
    public SensorInputViewModel Input1
    {
      get => this._input1;
      set => this._input1 = value;
    }

    public SensorInputViewModel Input2
    {
      get => this._input2;
      set => this._input2 = value;
    }

    /// <summary>
    /// Marks a change by stamping the basic settings' LastChange with the current display date and
    /// time.
    /// </summary>
    public override void SetHasChanges() => this._basicModel.LastChange = DateAndTimeFormater.CurrentDisplayDateTime(DateTimeFormatEnum.DateAndTime);

    /// <summary>
    /// Overridable so a derived profile can supply another digital output; the base passes every
    /// argument unchanged to DigitalOutputViewModel.
    /// </summary>
    protected virtual DigitalOutputViewModel CreateMeasurementDigitalOutput(
      int ChannelNo,
      IChannelOk measurement,
      AbstractDigitalInViewModel _feederDI = null,
      params IMeasurement[] availableFeeder)
    {
      return new DigitalOutputViewModel(ChannelNo, measurement, _feederDI, availableFeeder);
    }

    /// <summary>
    /// An override must set _digitalInPins, because InitSubviewmodels subscribes to it and passes
    /// it to the digital outputs right afterwards.
    /// </summary>
    protected virtual void InitDigitalInViewModel()
    {
      this._digitalInPins = (AbstractDigitalInViewModel) new WendyDigitalInViewModel();
      this._digitalInPins.Profile = (AbstractConfigProfile) this;
    }
  }
}
