/*
 * Maps a two-channel speed monitoring profile between editable view models and a device
 * configuration container. The constructor builds the two sensor inputs and then has subclasses
 * create the measurements, analog outputs and digital pins. It wires change events so that a
 * HasChanges change in any child is raised again by the profile, and so that each channel's
 * maximum speed sets the input range of its analog output. WriteToContainer pushes the view
 * models, fixed status-manager, header, LED and digital-out settings, metadata and log events into
 * the container. ReadFromContainer first checks the profile name, version and header values, then
 * reads the view models back, using the block addresses set in InitBlockAddresses.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.LogEvent;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using CommonUIInterface.DateAndTime;
using CommonUIInterface.Extensions;
using CommonUIInterface.I18n;
using CommonUIInterface.Properties;
using DixonBaseInterface.Common;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.Output;
using DixonProfileModule.SwFunctions;
using GenericUIModule;
using GenericUIModule.WidgetDescription;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;

namespace DixonProfileModule.ProfileDixon.Speed;

[I18N("DixonProfileModule")]
public abstract partial class AbstractMonitorSpeedProfile : AbstractDixonConfigProfile
{
    /// <summary>
    /// The header block gets this value as a literal 2 in WriteHeaderToContainer, and
    /// ReadFromContainer rejects any other value, so the two places must change together.
    /// </summary>
    private const int APPLICATION_TYPE_SPEED = 2;

    /// <summary>
    /// The header block gets this value as a literal 5 in WriteHeaderToContainer, and
    /// ReadFromContainer throws unless it reads back exactly 5.
    /// </summary>
    private const int OUTPUT_VALID_TIME = 5;

    public const string PROFILE_VERSION_0_0 = "0.0";

    public static BlockAddress BA_TemperaturAlarm = new BlockAddress((byte)4, (byte)1, 32);

    /// <summary>
    /// The status indexes are 1-based: WriteBypassStatusToContainer uses entry IDX_STATUS_BYPASS -
    /// 1 of Internalstate, so the value 3 selects array entry 2.
    /// </summary>
    public static short IDX_STATUS_CH1 = 1;

    public static short IDX_STATUS_CH2 = 2;

    public static short IDX_STATUS_BYPASS = 3;

    public static short IDX_STATUS_DIFF_CH1_CH2 = 4;

    public static short IDX_STATUS_SENS_ERROR = 5;

    public static short IDX_STATUS_SENS_DELAYED_ERROR = 6;

    public static short IDX_STATUS_DELAYED_CH_OFFSET = 6;

    /// <summary>
    /// The logger is named after the declaring type, so subclasses log under this base class name.
    /// </summary>
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// AddDataSources fills this list during construction, and the constructor then hands it to
    /// CreateDigitalOutputViewModel, so it must be filled before that call.
    /// </summary>
    protected List<WendyProfileModule.Interfaces.IScalarMeasurement> DataSources = new List<WendyProfileModule.Interfaces.IScalarMeasurement>();

    /// <summary>
    /// This field is optional: WriteMeasurementToContainer writes it only when a subclass has set
    /// it.
    /// </summary>
    protected DiffScalarMeasurement diff;

    protected RotationalDirectionBinaryMeasurement rotdir;

    protected BlockAddress _ba_BasisInfo;

    protected BlockAddress _ba_Header;

    protected BlockAddress _ba_systemState;

    protected BlockAddress[] _ba_Measurement;

    protected BlockAddress _ba_Led1;

    protected BlockAddress _ba_Led2;

    protected BlockAddress _ba_Led3;

    protected BlockAddress _ba_Led4;

    protected BlockAddress _ba_DigitalOut3;

    protected BlockAddress _ba_DigitalOut6;

    protected BlockAddress[] _ba_DataLogReq;

    /// <summary>
    /// This field is static and is reassigned by every instance's constructor through
    /// InitBlockAddresses, so all instances share the last value computed.
    /// </summary>
    public static BlockAddress _ba_StatusManager_BypassValue;

    private readonly WendyProfileModule.WendyOverviewModel _overviewModel;

    protected CommonDeviceInterfaces.ComponentsDatabase.IDatabase _componentDatabase;

    public WendyProfileModule.WendyMonitorBasicViewModel BasicSetting { get; }

    public SensorInputViewModel Input1 { get; }

    public SensorInputViewModel Input2 { get; }

    public SpeedDigitalInViewModel DigitalInPins { get; }

    /// <summary>
    /// Measurement1, Measurement2 and CurrentOut1 are set only by the subclass overrides of
    /// CreateMeasurement and CreateCurrentOutput. Later code uses them without null checks, while
    /// CurrentOut2 is checked for null everywhere and may stay unset.
    /// </summary>
    public AbstractSpeedMeasurementViewModel Measurement1 { get; protected set; }

    public AbstractSpeedMeasurementViewModel Measurement2 { get; protected set; }

    public AnalogOutputViewModel CurrentOut1 { get; protected set; }

    public AnalogOutputViewModel CurrentOut2 { get; protected set; }

    public SpeedDigitalOutViewModel DigitalOutPins { get; protected set; }

    protected abstract SpeedDigitalOutViewModel CreateDigitalOutputViewModel(SpeedDigitalInViewModel _digitalInPins, List<WendyProfileModule.Interfaces.IScalarMeasurement> DataSources, SensorInputViewModel _input1, SensorInputViewModel _input2);

    protected abstract SensorInputViewModel CreateSensorInputViewModel(int channelNumber, CommonDeviceInterface.Profile.ChannelEnum measureChannel, Func<SensorComponent, bool> sensorFilter, Func<CommonDeviceInterfaces.ComponentsDatabase.SensorComponent, bool> checkLowerSensorLimitEnabled = null, Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null);

    protected abstract void CreateMeasurement();

    protected abstract void CreateCurrentOutput();

    protected abstract void AddDataSources();

    public abstract void WriteProfileSpecificsToContainer(AtgContainer configContainer);

    public abstract void ReadProfileSpecificsFromContainer(AtgContainer configContainer);

    protected abstract SpeedDigitalInViewModel GetDigitalInViewModel();

    protected abstract CommonDeviceInterface.Profile.ChannelEnum GetChannelEnumValue(int chNo);

    protected abstract void WriteDataLogReqToContainer(AtgContainer configContainer);

    protected abstract bool IsValidProfileVersion(string version);

    protected abstract void CheckDataLogReq(AtgContainer configContainer);

    /// <summary>
    /// The base version ignores chNo and accepts eddy-current sensors (any
    /// AbstractEddyCurrentSensor subtype) and Hall sensors on both channels. The constructor calls
    /// it before the subclass constructor body runs.
    /// </summary>
    public virtual Func<SensorComponent, bool> GetSensorFilter(int chNo)
    {
        return (SensorComponent x) => x is AbstractEddyCurrentSensor || x is HallSensor;
    }

    /// <summary>
    /// The lower sensor limit check is enabled only for Hall sensors. Overrides run from the base
    /// constructor, so they must not depend on state set in a derived constructor body.
    /// </summary>
    public virtual Func<SensorComponent, bool> GetCheckLowerSensorLimitEnabled()
    {
        return (SensorComponent x) => x is HallSensor;
    }

    public AbstractMonitorSpeedProfile()
    {
        if (Log.IsDebugEnabled)
        {
            Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);
        }
        // Both the overview model and the basic settings get a back reference to this profile
        // before any child view model is created.
        _overviewModel = new WendyProfileModule.WendyOverviewModel(this)
        {
            Profile = this
        };
        BasicSetting = new WendyProfileModule.WendyMonitorBasicViewModel(new WendyBaseInterface.WendyMonitorDeviceType().DisplayName, "ATG-System for A6500-CC")
        {
            Profile = this
        };
        // The channel enum, sensor filter and lower-limit check come from virtual or abstract
        // members, so subclass overrides run here, during base construction.
        Input1 = CreateSensorInputViewModel(1, GetChannelEnumValue(1), GetSensorFilter(1), GetCheckLowerSensorLimitEnabled());
        Input2 = CreateSensorInputViewModel(2, GetChannelEnumValue(2), GetSensorFilter(2), GetCheckLowerSensorLimitEnabled());
        Input1.Profile = this;
        Input2.Profile = this;
        // If the component database cannot be resolved, the error is logged and construction
        // continues with the inputs left without default components.
        try
        {
            _componentDatabase = ServiceLocator.Current.GetInstance<CommonDeviceInterfaces.ComponentsDatabase.IDatabase>();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex);
        }
        if (_componentDatabase != null)
        {
            Input1.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
            Input1.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
            Input1.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
            Input1.SelectedLoadResistor = _componentDatabase.DefaultComponent.DefaultLoadResistor;
            // SetOriginals runs after the four defaults are assigned, so whatever it records
            // includes these defaults.
            Input1.SetOriginals();
            Input2.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
            Input2.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
            Input2.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
            Input2.SelectedLoadResistor = _componentDatabase.DefaultComponent.DefaultLoadResistor;
            Input2.SetOriginals();
        }
        // The order matters. CreateMeasurement must set Measurement1 and Measurement2, and
        // CreateCurrentOutput must set CurrentOut1 and optionally CurrentOut2, before the handlers
        // below and Measurement1_PropertyChanged use them. AddDataSources fills DataSources before
        // the digital output view model receives it.
        CreateMeasurement();
        AddDataSources();
        CreateCurrentOutput();
        // These handlers listen only to Maximumspeed changes. A value already present when the
        // handler is registered is not copied by this code.
        PropertyChangedEventManager.AddHandler(Measurement1, Measurement1_PropertyChanged, "Maximumspeed");
        PropertyChangedEventManager.AddHandler(Measurement2, Measurement2_PropertyChanged, "Maximumspeed");
        DigitalInPins = GetDigitalInViewModel();
        DigitalOutPins = CreateDigitalOutputViewModel(DigitalInPins, DataSources, Input1, Input2);
        // The block addresses are set only now, after all the subclass factory methods have run,
        // so those methods cannot rely on the _ba_ fields.
        InitBlockAddresses();
        CreateAdditionalViewModels();
        // Registering with an empty property name makes PropertyChangedEventManager deliver every
        // property change. HasChanges_PropertyChanged then forwards only changes to HasChanges.
        PropertyChangedEventManager.AddHandler(BasicSetting, HasChanges_PropertyChanged, "");
        // Input1 goes through the virtual Input1_PropertyChanged, so a subclass can react to
        // channel 1 input changes. Input2 is wired straight to HasChanges_PropertyChanged.
        PropertyChangedEventManager.AddHandler(Input1, Input1_PropertyChanged, "");
        PropertyChangedEventManager.AddHandler(Input2, HasChanges_PropertyChanged, "");
        PropertyChangedEventManager.AddHandler(Measurement1, HasChanges_PropertyChanged, "");
        PropertyChangedEventManager.AddHandler(Measurement2, HasChanges_PropertyChanged, "");
        PropertyChangedEventManager.AddHandler(CurrentOut1, HasChanges_PropertyChanged, "");
        if (CurrentOut2 != null)
        {
            PropertyChangedEventManager.AddHandler(CurrentOut2, HasChanges_PropertyChanged, "");
        }
        PropertyChangedEventManager.AddHandler(DigitalOutPins, HasChanges_PropertyChanged, "");
        PropertyChangedEventManager.AddHandler(DigitalInPins, HasChanges_PropertyChanged, "");
        if (Log.IsDebugEnabled)
        {
            Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
        }
    }

    /// <summary>
    /// The base version only relays HasChanges. Overrides that handle more should still call this
    /// or HasChanges_PropertyChanged to keep the profile's change flag in step.
    /// </summary>
    protected virtual void Input1_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        HasChanges_PropertyChanged(sender, e);
    }

    private void Measurement1_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // This copies the new maximum speed into the channel 1 analog output's input range, so a
        // Maximumspeed of 3000 makes InputRangeMax 3000.
        CurrentOut1.InputRangeMax = Measurement1.Maximumspeed;
    }

    private void Measurement2_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Channel 2 may have no analog output, in which case the change is ignored.
        if (CurrentOut2 != null)
        {
            CurrentOut2.InputRangeMax = Measurement2.Maximumspeed;
        }
    }

    /// <summary>
    /// This is a hook that runs after the digital pins and block addresses exist but before the
    /// change handlers are attached. The base version does nothing.
    /// </summary>
    protected virtual void CreateAdditionalViewModels()
    {
    }

    private void InitBlockAddresses()
    {
        // The third part is the bypass index plus 16: 3 + 16 = 19.
        _ba_StatusManager_BypassValue = new BlockAddress((byte)4, 1, (short)(IDX_STATUS_BYPASS + 16));
        _ba_BasisInfo = new BlockAddress((byte)10, 1, 0);
        _ba_Header = new BlockAddress((byte)17, 1, 0);
        _ba_systemState = new BlockAddress((byte)25, 1, 0);
        _ba_Measurement = new BlockAddress[2];
        _ba_DigitalOut3 = new BlockAddress((byte)8, 3, 0);
        _ba_DigitalOut6 = new BlockAddress((byte)8, 6, 0);
        _ba_Led1 = new BlockAddress((byte)9, 1, 0);
        _ba_Led2 = new BlockAddress((byte)9, 2, 0);
        _ba_Led3 = new BlockAddress((byte)9, 3, 0);
        _ba_Led4 = new BlockAddress((byte)9, 4, 0);
        _ba_DataLogReq = new BlockAddress[2];
        // The loop builds one address per channel: b = 1 gives measurement (3, 1, 0) and data-log
        // request (70, 1, 0) in array slot 0, and b = 2 fills slot 1.
        for (byte b = 1; b <= 2; b++)
        {
            _ba_Measurement[b - 1] = new BlockAddress((byte)3, b, 0);
            _ba_DataLogReq[b - 1] = new BlockAddress((byte)70, b, 0);
        }
    }

    /// <summary>
    /// The groups are returned in display order: overview, basic settings, all of channel 1 (input,
    /// measurement, output), then channel 2, then digital outputs and digital inputs. The channel 2
    /// output is skipped when CurrentOut2 is null.
    /// </summary>
    protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
    {
        if (Log.IsDebugEnabled)
        {
            Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);
        }
        List<ProfileConfigGroup> list = new List<ProfileConfigGroup>();
        list.AddRange(_overviewModel.ConfigGroups);
        list.AddRange(BasicSetting.ConfigGroups);
        list.AddRange(Input1.ConfigGroups);
        list.AddRange(Measurement1.ConfigGroups);
        list.AddRange(CurrentOut1.ConfigGroups);
        list.AddRange(Input2.ConfigGroups);
        list.AddRange(Measurement2.ConfigGroups);
        if (CurrentOut2 != null)
        {
            list.AddRange(CurrentOut2.ConfigGroups);
        }
        list.AddRange(DigitalOutPins.ConfigGroups);
        list.AddRange(DigitalInPins.ConfigGroups);
        // The result of First is discarded. First throws if DigitalInPins has no config groups.
        DigitalInPins.ConfigGroups.First();
        if (Log.IsDebugEnabled)
        {
            Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
        }
        return list;
    }

    /// <summary>
    /// This keeps only the text after the last dot, so "a.b.Reset" becomes "Reset". A name without
    /// a dot is returned unchanged.
    /// </summary>
    private string StripParamName(string paraName)
    {
        string name = paraName;
        if (name.Contains("."))
        {
            name = name.Substring(name.LastIndexOf('.') + 1);
        }
        return name;
    }

    /// <summary>
    /// The value must be a string, or the cast throws. First throws if no function has the stripped
    /// display name. All seven source flags are cleared before one is set, so an unknown source
    /// name throws with every flag already false.
    /// </summary>
    private void SetParameter(string paraName, object value)
    {
        string sourceName = (string)value;
        DixonMonitorFunctionProperty dixonMonitorFunctionProperty = DigitalInPins.AllAvailableFunctions.First((DixonMonitorFunctionProperty x) => x.DisplayName == StripParamName(paraName));
        if (dixonMonitorFunctionProperty != null)
        {
            dixonMonitorFunctionProperty.UseDin1 = false;
            dixonMonitorFunctionProperty.UseDin2 = false;
            dixonMonitorFunctionProperty.UseDin3 = false;
            dixonMonitorFunctionProperty.UseDin4 = false;
            dixonMonitorFunctionProperty.UseDin5 = false;
            dixonMonitorFunctionProperty.UseModbus = false;
            dixonMonitorFunctionProperty.UseOff = false;
            switch (sourceName)
            {
                case "DIn 1":
                    dixonMonitorFunctionProperty.UseDin1 = true;
                    break;
                case "DIn 2":
                    dixonMonitorFunctionProperty.UseDin2 = true;
                    break;
                case "DIn 3":
                    dixonMonitorFunctionProperty.UseDin3 = true;
                    break;
                case "DIn 4":
                    dixonMonitorFunctionProperty.UseDin4 = true;
                    break;
                case "DIn 5":
                    dixonMonitorFunctionProperty.UseDin5 = true;
                    break;
                case "Modbus":
                    dixonMonitorFunctionProperty.UseModbus = true;
                    break;
                case "Unused":
                    dixonMonitorFunctionProperty.UseOff = true;
                    break;
                default:
                    throw new Exception(sourceName + " unknown!");
            }
            return;
        }
        throw new Exception("Function '" + paraName + "' unknown!");
    }

    /// <summary>
    /// This maps the function's flags back to the same strings that SetParameter accepts. If
    /// several flags are set, the first in the order DIn 1 to DIn 5, then Modbus, wins. With no
    /// flag set, it returns "Unused".
    /// </summary>
    private object GetParameter(string paraName)
    {
        string strippedParameterName = StripParamName(paraName);
        DixonMonitorFunctionProperty dixonMonitorFunctionProperty = DigitalInPins.AllAvailableFunctions.First((DixonMonitorFunctionProperty x) => x.DisplayName == strippedParameterName);
        if (dixonMonitorFunctionProperty != null)
        {
            if (dixonMonitorFunctionProperty.UseDin1)
            {
                return "DIn 1";
            }
            if (dixonMonitorFunctionProperty.UseDin2)
            {
                return "DIn 2";
            }
            if (dixonMonitorFunctionProperty.UseDin3)
            {
                return "DIn 3";
            }
            if (dixonMonitorFunctionProperty.UseDin4)
            {
                return "DIn 4";
            }
            if (dixonMonitorFunctionProperty.UseDin5)
            {
                return "DIn 5";
            }
            if (dixonMonitorFunctionProperty.UseModbus)
            {
                return "Modbus";
            }
            return "Unused";
        }
        throw new Exception("Function '" + paraName + "' unknown!");
    }

    /// <summary>
    /// This returns the seven source names accepted by SetParameter, "DIn 1" to "DIn 5", "Modbus"
    /// and "Unused". The list does not depend on paraName.
    /// </summary>
    private List<string> GetParameterValues(string paraName)
    {
        List<string> list = new List<string>();
        for (int i = 1; i <= 5; i++)
        {
            list.Add("DIn " + i);
        }
        list.Add("Modbus");
        list.Add("Unused");
        return list;
    }

    public override void WriteToContainer(CommonDeviceInterfaces.Device.IDeviceConfig config)
    {
        if (Log.IsDebugEnabled)
        {
            Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);
        }
        // If config is not an AbstractWendyConfig, atgContainer stays null and is still passed to
        // every writer below.
        WendyBaseInterface.Config.AbstractWendyConfig abstractWendyConfig = config as WendyBaseInterface.Config.AbstractWendyConfig;
        AtgContainer atgContainer = null;
        if (abstractWendyConfig != null)
        {
            atgContainer = abstractWendyConfig.ConfigContainer;
        }
        // The writers run in this fixed order. Several of them each read the status metadata
        // document, change it and store it back, so the channel-OK updates and log events after
        // WriteSwFunctionsToMetaData run on the document those earlier steps have stored.
        WriteStatusManagerToContainer(atgContainer);
        WriteBypassStatusToContainer(atgContainer);
        DigitalInPins.WriteToContainer(atgContainer);
        WriteBasisInfoToContainer(atgContainer);
        WriteMetaDataToContainer(atgContainer);
        WriteHelperMetaData(atgContainer);
        WriteHeaderToContainer(atgContainer);
        BasicSetting.WriteToContainer(atgContainer);
        WriteMeasurementToContainer(atgContainer);
        WriteProfileSpecificsToContainer(atgContainer);
        WriteInputToContainer(atgContainer);
        WriteDigitalOutputToContainer(atgContainer);
        WriteAnalogOutputToContainer(atgContainer);
        WriteDataLogReqToContainer(atgContainer);
        WriteStatusMetaDataToContainer(atgContainer, abstractWendyConfig);
        // Default widgets are written only after the measurements and outputs have been written
        // into the container.
        Measurement1.WriteDefaultWidgets(atgContainer);
        Measurement2.WriteDefaultWidgets(atgContainer);
        WriteSwFunctionsToMetaData(atgContainer);
        // The metadata UID is updated after all metadata writers above have run.
        WendyProfileModule.ProfileHelper.UpdateDataMetaDataUid(atgContainer);
        BsonParser.BsonDocument statusMetaData = WendyProfileModule.ProfileHelper.GetStatusMetaData(atgContainer);
        // Channels 1 and 2 get their channel-OK info, followed by the application-independent log
        // events and the test-value events, all added to one document that is stored once at the
        // end.
        CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(statusMetaData, 1);
        CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(statusMetaData, 2);
        LogEvtHelper.AddUmApplicationIndependantLogEvents(statusMetaData, true);
        WriteTestValueEvents(statusMetaData);
        WendyProfileModule.ProfileHelper.SetStatusMetaData(atgContainer, statusMetaData);
        if (Log.IsDebugEnabled)
        {
            Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
        }
    }

    /// <summary>
    /// This adds one entered/left pair of test-value log events for each channel. Channel 1 uses 54
    /// and channel 2 uses 55 as the first argument.
    /// </summary>
    protected virtual void WriteTestValueEvents(BsonParser.BsonDocument bson)
    {
        LogEvtHelper.AddProfileIndependEvent(bson, 54, 3, LogChannelType.Channel1, LogEventDefs.UM_TESTVALUE_ACTIVATED.Id, LogEvtState.ENTERED);
        LogEvtHelper.AddProfileIndependEvent(bson, 54, 3, LogChannelType.Channel1, LogEventDefs.UM_TESTVALUE_DEACTIVATED.Id, LogEvtState.LEFT);
        LogEvtHelper.AddProfileIndependEvent(bson, 55, 3, LogChannelType.Channel2, LogEventDefs.UM_TESTVALUE_ACTIVATED.Id, LogEvtState.ENTERED);
        LogEvtHelper.AddProfileIndependEvent(bson, 55, 3, LogChannelType.Channel2, LogEventDefs.UM_TESTVALUE_DEACTIVATED.Id, LogEvtState.LEFT);
    }

    /// <summary>
    /// Adds the speed card's own commands (reset rotation direction, test values) to the card
    /// commands the base writes.
    /// </summary>
    protected override void WriteSwFunctionsToMetaData(AtgContainer configContainer)
    {
        base.WriteSwFunctionsToMetaData(configContainer);
        // This reads the metadata back after the base class has stored its commands, so the
        // additions below extend that document instead of replacing it.
        BsonParser.BsonDocument bson = WendyProfileModule.ProfileHelper.GetStatusMetaData(configContainer);
        WriteSwFunctionResetRotationalDirection(bson);
        AddActivateTestValue1(bson, "GUI.EnhancedCardCommmands");
        AddDeactivateTestValue1(bson, "GUI.EnhancedCardCommmands");
        WendyProfileModule.ProfileHelper.SetStatusMetaData(configContainer, bson);
    }

    /// <summary>
    /// This is a hook with an empty base version, so a profile without rotation direction writes no
    /// reset command.
    /// </summary>
    protected virtual void WriteSwFunctionResetRotationalDirection(BsonParser.BsonDocument bson)
    {
    }

    /// <summary>
    /// This is a hook with an empty base version. Nothing in this class calls it.
    /// </summary>
    protected virtual void AddRotationalDirectionDataSources()
    {
    }

    /// <summary>
    /// This is virtual so a subclass can replace or suppress the activate-test-value command added
    /// by WriteSwFunctionsToMetaData.
    /// </summary>
    protected virtual void AddActivateTestValue1(BsonParser.BsonDocument bson, string path)
    {
        SwFunctionsDescriptions.AddActivateTestValue1(bson, path);
    }

    protected virtual void AddDeactivateTestValue1(BsonParser.BsonDocument bson, string path)
    {
        SwFunctionsDescriptions.AddDeactivateTestValue1(bson, path);
    }

    /// <summary>
    /// This sets the bypass entry (array index IDX_STATUS_BYPASS - 1 = 2) of the status-manager
    /// block at _ba_StatusManager_BypassValue. Its mask is the system-state BYPASS bit and its
    /// expectation value is 0.
    /// </summary>
    private void WriteBypassStatusToContainer(AtgContainer configContainer)
    {
        StatusManager block = configContainer.GetBlock<StatusManager>(_ba_StatusManager_BypassValue);
        SystemStateConst systemStateConst = new SystemStateConst();
        uint bypassMask = systemStateConst.BYPASS;
        block.Internalstate[IDX_STATUS_BYPASS - 1].Expectationvalue = 0;
        block.Internalstate[IDX_STATUS_BYPASS - 1].Internalstatusmask = (int)bypassMask;
    }

    /// <summary>
    /// This fetches the status-manager block (4, 1) and fixes the alarm threshold at 70 and the
    /// shutdown threshold at 85. Internal state entry 15 is tied to the TEMP_ALARM mask with
    /// expectation value 0.
    /// </summary>
    private void WriteStatusManagerToContainer(AtgContainer configContainer)
    {
        SystemStateConst systemStateConst = new SystemStateConst();
        StatusManager block = configContainer.GetBlock<StatusManager>((byte)4, (byte)1);
        block.Temperaturealarm = 70f;
        block.Temperatureshutdown = 85f;
        block.Internalstate[15].Internalstatusmask = (int)systemStateConst.TEMP_ALARM;
        block.Internalstate[15].Expectationvalue = 0;
    }

    /// <summary>
    /// The name and version written here are the two values ReadFromContainer checks first. The
    /// configuration version comes from the assembly's informational version and is not checked
    /// when read.
    /// </summary>
    private void WriteBasisInfoToContainer(AtgContainer configContainer)
    {
        BasisInfo block = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
        block.SetValue("Profile.Name", ProfileName);
        block.SetValue("Profile.Version", ProfileVersion);
        MyAssemblyInfo myAssemblyInfo = new MyAssemblyInfo();
        block.SetValue("Profile.ConfigurationVersion", myAssemblyInfo.InformationalVersion);
    }

    /// <summary>
    /// This adds user card info, the profile id, hardware-state fields, the configuration version
    /// and the physical quantity of each channel. The physical quantity is taken from Input1.UnitId
    /// and Input2.UnitId.
    /// </summary>
    private void WriteStatusMetaDataToContainer(AtgContainer configContainer, CommonDeviceInterfaces.Device.IDeviceConfig config)
    {
        BsonParser.BsonDocument statusMetaData = WendyProfileModule.ProfileHelper.GetStatusMetaData(configContainer);
        WendyProfileModule.BasicMetaData.CardInfoMetaData.WriteUserInfoToContainer(statusMetaData, config);
        statusMetaData.SetElement("Data.General.ProfileId1.C", (ushort)100);
        global::CommonProfileModule.Profile.OPCData.HardwareState.AddCardInfo(statusMetaData, "Data");
        global::CommonProfileModule.Profile.OPCData.HardwareState.AddHWStateFields(statusMetaData, "Data");
        WriteConfigurationVersion(statusMetaData);
        WritePhysicalQuantity(statusMetaData, "Channel", (ushort)Units.GetPhysicalQuantity(Input1.UnitId).Id, (ushort)Units.GetPhysicalQuantity(Input2.UnitId).Id);
        WendyProfileModule.ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
    }

    /// <summary>
    /// These literals must match the checks in ReadFromContainer, which reject any header not
    /// holding 2 and 5.
    /// </summary>
    private void WriteHeaderToContainer(AtgContainer configContainer)
    {
        Header block = configContainer.GetBlock<Header>(_ba_Header);
        block.Selectedapplicationtype = 2;
        block.Outputvalidtime_Sec = 5;
    }

    /// <summary>
    /// The combined-channel label is set to "lblRedundancy" only when Measurement1 is redundant.
    /// Measurement2's flag is not consulted here.
    /// </summary>
    private void WriteMetaDataToContainer(AtgContainer configContainer)
    {
        BsonParser.BsonDocument statusMetaData = WendyProfileModule.ProfileHelper.GetStatusMetaData(configContainer);
        if (Measurement1.IsRedundant)
        {
            statusMetaData.SetElement("GUI.Channels.Combined.Name.TT", "lblRedundancy");
        }
        statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C1") + ".TT", "lblChannel1");
        statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "MM1") + ".TT", "lblMeasurement");
        statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "MM1") + ".TT", Measurement1.MeasurementKey);
        statusMetaData.SetElement("GUI.Channels.1.Measurement.TT", Measurement1.MeasurementKey);
        statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C2") + ".TT", "lblChannel2");
        statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "MM2") + ".TT", "lblMeasurement");
        statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "MM2") + ".TT", Measurement2.MeasurementKey);
        statusMetaData.SetElement("GUI.Channels.2.Measurement.TT", Measurement2.MeasurementKey);
        WendyProfileModule.ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
    }

    /// <summary>
    /// This publishes the SensMax and SensMin fields of the StatusDataSpeedExt blocks (32, 1, 0)
    /// and (32, 2, 0) as data sources for channels 1 and 2 under "Helper.Speed". It is virtual so
    /// subclasses can change or extend these paths.
    /// </summary>
    protected virtual void WriteHelperMetaData(AtgContainer configContainer)
    {
        BsonParser.BsonDocument statusMetaData = WendyProfileModule.ProfileHelper.GetStatusMetaData(configContainer);
        BlockAddress blockAddress = new BlockAddress((byte)32, 1, 0);
        BlockAddress blockAddress2 = new BlockAddress((byte)32, 2, 0);
        statusMetaData.SetElement("Helper.Speed.SensMax.1.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(blockAddress, (StatusDataSpeedExt blk) => blk._SensMax));
        statusMetaData.SetElement("Helper.Speed.SensMin.1.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(blockAddress, (StatusDataSpeedExt blk) => blk._SensMin));
        statusMetaData.SetElement("Helper.Speed.SensMax.2.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(blockAddress2, (StatusDataSpeedExt blk) => blk._SensMax));
        statusMetaData.SetElement("Helper.Speed.SensMin.2.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(blockAddress2, (StatusDataSpeedExt blk) => blk._SensMin));
        WendyProfileModule.ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
    }

    private void WriteInputToContainer(AtgContainer configContainer)
    {
        Input1.WriteToContainer(configContainer);
        Input2.WriteToContainer(configContainer);
    }

    /// <summary>
    /// This is virtual so subclasses can write further measurements. The diff measurement is
    /// written only when a subclass has created it.
    /// </summary>
    protected virtual void WriteMeasurementToContainer(AtgContainer configContainer)
    {
        Measurement1.WriteToContainer(configContainer);
        Measurement2.WriteToContainer(configContainer);
        if (diff != null)
        {
            diff.WriteToContainer(configContainer);
        }
    }

    private void WriteAnalogOutputToContainer(AtgContainer configContainer)
    {
        CurrentOut1.WriteToContainer(configContainer);
        if (CurrentOut2 != null)
        {
            CurrentOut2.WriteToContainer(configContainer);
        }
    }

    /// <summary>
    /// Each channel gets an LED display and a digital output. Channel 1 uses LED 1 and digital out
    /// 3, and channel 2 uses LED 2 and digital out 6. LED entry 0 blinks fast on the temperature
    /// alarm, and LED entry 2 switches off when the measurement is not OK.
    /// </summary>
    protected virtual void WriteDigitalOutputToContainer(AtgContainer configContainer)
    {
        LEDStateConst ledStateConst = new LEDStateConst();
        Display block = configContainer.GetBlock<Display>(_ba_Led1);
        block.Defaultledpattern = ledStateConst._LED_CHAN_ON;
        block.Ledout[0].Datasource = BA_TemperaturAlarm;
        block.Ledout[0].Ledpattern = ledStateConst.LED_CHAN_BLINK_FAST;
        block.Ledout[2].Ledpattern = ledStateConst._LED_CHAN_OFF;
        // For a channel that is switched off, the LED entry and the digital output get the (0, 0,
        // 0) address instead of the measurement's sources.
        block.Ledout[2].Datasource = ((!Measurement1.ChannelOff) ? Measurement1.MeasurementNotOkSource : new BlockAddress(0, 0, 0));
        DigitalOut block2 = configContainer.GetBlock<DigitalOut>(_ba_DigitalOut3);
        block2.Datasource = (Measurement1.ChannelOff ? new BlockAddress(0, 0, 0) : Measurement1.MeasurementOkSource);
        block2.Circuitmode = CircuitMode.OPEN;
        block2.Enableinvertout = false;
        block2.Invertoutfct = SpeedDigitalInViewModel._ba_FunctionOff;
        Display block3 = configContainer.GetBlock<Display>(_ba_Led2);
        block3.Defaultledpattern = ledStateConst._LED_CHAN_ON;
        block3.Ledout[0].Datasource = BA_TemperaturAlarm;
        block3.Ledout[0].Ledpattern = ledStateConst.LED_CHAN_BLINK_FAST;
        block3.Ledout[2].Ledpattern = ledStateConst._LED_CHAN_OFF;
        block3.Ledout[2].Datasource = ((!Measurement2.ChannelOff) ? Measurement2.MeasurementNotOkSource : new BlockAddress(0, 0, 0));
        DigitalOut block4 = configContainer.GetBlock<DigitalOut>(_ba_DigitalOut6);
        block4.Datasource = (Measurement2.ChannelOff ? new BlockAddress(0, 0, 0) : Measurement2.MeasurementOkSource);
        block4.Circuitmode = CircuitMode.OPEN;
        block4.Enableinvertout = false;
        block4.Invertoutfct = SpeedDigitalInViewModel._ba_FunctionOff;
        // OK-state and digital-output log events are added only when the output got a measurement
        // source, which is the case exactly when channel 1 is not switched off.
        if (block2.Datasource != new BlockAddress(0, 0, 0))
        {
            BlockAddress modes = LogEvtHelper.AddLogEvt(configContainer, block2.Datasource);
            LogEvtHelper.AddLogEvt(configContainer, modes, 2, LogChannelType.Channel1, LogEventDefs.UM_ENTERED_CHANNEL_OK.Id, 1);
            LogEvtHelper.AddLogEvt(configContainer, modes, 3, LogChannelType.Channel1, LogEventDefs.UM_LEFT_CHANNEL_OK.Id, 2);
            BlockAddress modes2 = LogEvtHelper.AddLogEvt(configContainer, block2.Datasource);
            // The event ids for the digital output come from the output number, 3 here and 6 for
            // channel 2, so they must match _ba_DigitalOut3 and _ba_DigitalOut6.
            LogEvtHelper.AddLogEvt(configContainer, modes2, 3, LogChannelType.Channel1, LogEvtHelper.GetEventIdDoOn(3), 1);
            LogEvtHelper.AddLogEvt(configContainer, modes2, 3, LogChannelType.Channel1, LogEvtHelper.GetEventIdDoOff(3), 2);
        }
        if (block4.Datasource != new BlockAddress(0, 0, 0))
        {
            BlockAddress modes3 = LogEvtHelper.AddLogEvt(configContainer, block4.Datasource);
            LogEvtHelper.AddLogEvt(configContainer, modes3, 2, LogChannelType.Channel2, LogEventDefs.UM_ENTERED_CHANNEL_OK.Id, 1);
            LogEvtHelper.AddLogEvt(configContainer, modes3, 3, LogChannelType.Channel2, LogEventDefs.UM_LEFT_CHANNEL_OK.Id, 2);
            BlockAddress modes4 = LogEvtHelper.AddLogEvt(configContainer, block4.Datasource);
            LogEvtHelper.AddLogEvt(configContainer, modes4, 3, LogChannelType.Channel2, LogEvtHelper.GetEventIdDoOn(6), 1);
            LogEvtHelper.AddLogEvt(configContainer, modes4, 3, LogChannelType.Channel2, LogEvtHelper.GetEventIdDoOff(6), 2);
        }
        // When limit suppression is enabled, each channel that is not switched off gets active and
        // inactive suppression events on its MeasurementOkSource.
        if (DigitalOutPins.LimitSuppressionEnabled)
        {
            if (!Measurement1.ChannelOff)
            {
                BlockAddress modes5 = LogEvtHelper.AddLogEvt(configContainer, Measurement1.MeasurementOkSource);
                LogEvtHelper.AddLogEvt(configContainer, modes5, 3, LogChannelType.Channel1, LogEventDefs.UM_LIMIT_SUPPRESSION_ACTIVE_MAIN.Id, 2);
                LogEvtHelper.AddLogEvt(configContainer, modes5, 2, LogChannelType.Channel1, LogEventDefs.UM_LIMIT_SUPPRESSION_INACTIVE_MAIN.Id, 1);
            }
            if (!Measurement2.ChannelOff)
            {
                BlockAddress modes6 = LogEvtHelper.AddLogEvt(configContainer, Measurement2.MeasurementOkSource);
                LogEvtHelper.AddLogEvt(configContainer, modes6, 3, LogChannelType.Channel2, LogEventDefs.UM_LIMIT_SUPPRESSION_ACTIVE_MAIN.Id, 2);
                LogEvtHelper.AddLogEvt(configContainer, modes6, 2, LogChannelType.Channel2, LogEventDefs.UM_LIMIT_SUPPRESSION_INACTIVE_MAIN.Id, 1);
            }
        }
        // The digital output view model receives a new list holding all digital input functions,
        // so it can resolve function sources without sharing the original collection.
        DigitalOutPins.WriteToContainer(configContainer, new List<DixonMonitorFunctionProperty>(DigitalInPins.AllAvailableFunctions));
    }

    public override void ReadFromContainer(CommonDeviceInterfaces.Device.IDeviceConfig config)
    {
        if (Log.IsDebugEnabled)
        {
            Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);
        }
        WendyBaseInterface.Config.AbstractWendyConfig abstractWendyConfig = config as WendyBaseInterface.Config.AbstractWendyConfig;
        AtgContainer configContainer = null;
        if (abstractWendyConfig != null)
        {
            configContainer = abstractWendyConfig.ConfigContainer;
        }
        // The checks below run before any view model is touched. A missing name or version throws
        // ProfileLoadException, while a present but different value throws
        // ProfileConstandException. For example, a missing "Profile.Name" fails with a message
        // naming this profile.
        BasisInfo block = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
        if (block.PathExist("Profile.Name"))
        {
            if (block.GetValue<string>("Profile.Name") != ProfileName)
            {
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("Profile.Name");
            }
        }
        else
        {
            throw new WendyBaseInterface.WendyProfile.ProfileLoadException("Profile name missing: " + ProfileName);
        }
        if (block.PathExist("Profile.Version"))
        {
            // Which version strings are accepted is decided by the subclass through
            // IsValidProfileVersion, not by an equality test against ProfileVersion.
            if (!IsValidProfileVersion(block.GetValue<string>("Profile.Version")))
            {
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("Profile.Version");
            }
        }
        else
        {
            throw new WendyBaseInterface.WendyProfile.ProfileLoadException("Profile version missing: " + ProfileVersion);
        }
        Header block2 = configContainer.GetBlock<Header>(_ba_Header);
        if (block2.Selectedapplicationtype != 2)
        {
            throw new WendyBaseInterface.WendyProfile.ProfileConstandException("Header.Applicationtype");
        }
        if (block2.Outputvalidtime_Sec != 5)
        {
            throw new WendyBaseInterface.WendyProfile.ProfileConstandException("Header.Outputvalidtime_Sec");
        }
        // The read order follows the write order for inputs and measurements, and profile-specific
        // data is read after the measurements. CheckDataLogReq runs last, once the outputs and
        // pins are loaded.
        ReadStatusManagerFromContainer(configContainer);
        BasicSetting.ReadFromContainer(configContainer);
        Input1.ReadFromContainer(configContainer);
        Input2.ReadFromContainer(configContainer);
        ReadMeasurementsFromContainer(configContainer);
        ReadProfileSpecificsFromContainer(configContainer);
        CurrentOut1.ReadFromContainer(configContainer);
        if (CurrentOut2 != null)
        {
            CurrentOut2.ReadFromContainer(configContainer);
        }
        DigitalOutPins.ReadFromContainer(configContainer);
        DigitalInPins.ReadFromContainer(configContainer);
        CheckDataLogReq(configContainer);
        if (Log.IsDebugEnabled)
        {
            Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
        }
    }

    /// <summary>
    /// This fetches the status-manager block and calls ProfileHelper.checkInactive. Nothing read
    /// from the block is stored in the profile.
    /// </summary>
    private void ReadStatusManagerFromContainer(AtgContainer configContainer)
    {
        new SystemStateConst();
        configContainer.GetBlock<StatusManager>((byte)4, (byte)1);
        WendyProfileModule.ProfileHelper.checkInactive();
    }

    /// <summary>
    /// This is virtual so subclasses that write extra measurements in WriteMeasurementToContainer
    /// can read them back.
    /// </summary>
    protected virtual void ReadMeasurementsFromContainer(AtgContainer configContainer)
    {
        Measurement1.ReadFromContainer(configContainer);
        Measurement2.ReadFromContainer(configContainer);
    }

    /// <summary>
    /// This creates a WendyConfig whose container has Index 1. The container holds none of this
    /// profile's values until WriteToContainer runs.
    /// </summary>
    public override CommonDeviceInterfaces.Device.IDeviceConfig CreateNewDefaultConfig()
    {
        return new WendyBaseInterface.Config.WendyConfig
        {
            ConfigContainer = new AtgContainer
            {
                Index = 1
            }
        };
    }

    /// <summary>
    /// This is registered for every property of the child view models, but only a HasChanges change
    /// is raised again as the profile's own HasChanges.
    /// </summary>
    protected void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "HasChanges")
        {
            RaisePropertyChanged("HasChanges");
        }
    }

    public override bool HasChanges
    {
        get
        {
            // The profile has changes if any child has changes. CurrentOut2 counts only when it
            // exists, and DigitalOutPins decides the result when every other child reports no
            // changes.
            if (!BasicSetting.HasChanges && !DigitalInPins.HasChanges && !Input1.HasChanges && !Input2.HasChanges && !Measurement1.HasChanges && !Measurement2.HasChanges && !CurrentOut1.HasChanges && (CurrentOut2 == null || !CurrentOut2.HasChanges))
            {
                return DigitalOutPins.HasChanges;
            }
            return true;
        }
    }

    public override void SetHasChanges()
    {
        // This marks a change only by stamping BasicSetting.LastChange with the current display
        // time. It does not set any HasChanges flag itself.
        BasicSetting.LastChange = DateAndTimeFormater.CurrentDisplayDateTime();
    }
}
