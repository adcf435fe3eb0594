/*
 * Holds the Modbus service's configuration profile, built from three sub view models: general
 * Modbus settings, service settings and holding-register settings. ReadFromContainer loads each of
 * them from an AbstractServiceConfig and clears the profile-level change flag. WriteToContainer
 * writes them back, adds the profile name and version, the TCP and RTU status widget descriptions,
 * and a service header to the config BSON. HasChanges combines the sub view models' own flags with
 * that profile-level flag. Any property change in a sub view model is passed on as a HasChanges
 * notification.
 */
using System;
using System.Collections.Generic;
using SeldaRen.Services.ModbusService.Profile.Common;
using SeldaRen.Services.ModbusService.Profile.Standard.Groups;
using CommonDeviceInterface.Profile;
using DeviceUtilityConfigureModule.Helper;
using CommonDeviceInterfaces.Device;
using GenericUIModule.WidgetDescription;
using WendyBaseInterface.Config;
using DefaultDataDescriptions = PelraVia.DefaultDataDescriptions;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;

namespace SeldaRen.Services.ModbusService.Profile.Standard
{
  /// <summary>
  /// Config profile for the Modbus service, made up of three settings view models whose changes
  /// show through HasChanges.
  /// </summary>
  public class ModbusServiceProfile : AbstractConfigProfile
  {
    /// <summary>
    /// Written to "Info.Profile.Name" in the config BSON by WriteToContainer.
    /// </summary>
    public const string ModbusProfileName = "ModbusServiceProfile";
    public const string PROFILE_VERSION_0_0 = "0.0";
    public const string PROFILE_VERSION_0_1 = "0.1";

    /// <summary>
    /// Profile-level change flag: SetHasChanges sets it and ReadFromContainer clears it.
    /// </summary>
    private bool _innerChange = false;

    private ProfileConfigGroup _selectedGroup;

    /// <summary>
    /// Profile constructor
    /// </summary>
    /// <seealso cref="InitSubparts"/>
    public ModbusServiceProfile()
    {
      // The sub view models are created here; HasChanges, the read and write methods and
      // CreateInitialConfigGroups all dereference them.
      InitSubparts();
    }

    protected override IEnumerable<ProfileConfigGroup> CreateInitialConfigGroups()
    {
      var groups = new List<ProfileConfigGroup>();

      // The order here sets the group order: general settings, then service settings, then holding
      // registers.
      groups.AddRange(ModbusSettings.ConfigGroups);
      groups.AddRange(ModbusServiceSettings.ConfigGroups);
      groups.AddRange(ModbusHoldingRegisterSettings.ConfigGroups);

      return groups;
    }


    private bool InnerChange
    {
      get => _innerChange;
      // The setter notifies on every assignment, even when the value is the same, and also raises
      // HasChanges because that property is derived from this flag.
      set
      {
        _innerChange = value;
        RaisePropertyChanged("InnerChange");
        RaisePropertyChanged("HasChanges");
      }
    }

    public override bool HasChanges
    {
      // Combines changes in the sub view models with profile-level changes that only SetHasChanges
      // records.
      get => ModbusServiceSettings.HasChanges || ModbusSettings.HasChanges || ModbusHoldingRegisterSettings.HasChanges || InnerChange;
    }

    public override ProfileConfigGroup SelectedGroup
    {
      get { return _selectedGroup; }
      // Raises the notification on every set, without comparing against the old value.
      set { _selectedGroup = value; RaisePropertyChanged("SelectedGroup"); }
    }

    public override IDeviceConfig CreateNewDefaultConfig()
    {
      // The new config is empty; WriteToContainer fills its container and BSON.
      return new AbstractServiceConfig("ModbusService");
    }

    public override void ReadFromContainer(IDeviceConfig config)
    {
      // Any other config type reads nothing, yet the change flag below is still cleared.
      if (config is AbstractServiceConfig svrConfig)
      {
        ModbusSettings.ReadFromContainer(svrConfig.ConfigContainer);
        ModbusServiceSettings.ReadFromContainer(svrConfig.ConfigContainer);
        // ModbusServiceSettings also reads from the BSON config, unlike the other groups.
        ModbusServiceSettings.ReadFromBsonConfig(svrConfig.ConfigBson);
        ModbusHoldingRegisterSettings.ReadFromContainer(svrConfig.ConfigContainer);
      }

      // A freshly loaded config counts as unchanged.
      InnerChange = false;
    }

    public override void SetHasChanges()
    {
      InnerChange = true;
    }

    public override void WriteToContainer(IDeviceConfig config)
    {
      // Any other config type is left untouched.
      if (config is AbstractServiceConfig svrConfig)
      {
        // The factory uses this name and version to recognise the config when it is loaded again.
        svrConfig.ConfigBson.SetElement("Info.Profile.Name", ModbusProfileName);
        // ProfileVersion is fixed, so every written config carries the same version.
        svrConfig.ConfigBson.SetElement("Info.Profile.Version", ProfileVersion);

        ModbusSettings.WriteToContainer(svrConfig.ConfigContainer);
        ModbusServiceSettings.WriteToContainer(svrConfig.ConfigContainer);
        ModbusServiceSettings.WriteToBsonConfig(svrConfig.ConfigBson);
        ModbusHoldingRegisterSettings.WriteToContainer(svrConfig.ConfigContainer);

        // Status widgets are written into the config BSON, so the UI can show the card status from
        // the config alone.
        this.WriteServiceInfos(svrConfig.ConfigBson);

        // Written last, after all settings; the header's profile name is taken from the service
        // settings, and the change date and author come from the config passed in.
        ServiceMetadataHelper.WriteServiceHeader(
                                        bson: svrConfig.ConfigBson,
                                        serviceNameId: "lblModbusService",
                                        profileName: ModbusServiceSettings.ProfileName,
                                        lastChange: config.LastChangeDate,
                                        lastChangeBy: config.LastChangeBy);
      }
    }
    /// <summary>
    /// Writes two widget entries under channel 1, one for Modbus TCP and one for Modbus RTU. Each
    /// entry gets three data sources read from status block (4,1,0): a connection count, an active
    /// flag and a connected flag.
    /// </summary>
    private void WriteServiceInfos(BsonDocument bson)
    {

      // Both widget entries are placed under this path; only their last key differs.
      string rootpath = "UI.GUI.Channels.1.Widgets";
      string path;
      ServiceInfoConst serviceInfoConst = new();
      ComCardStatusConst comCardStatusConst = new();

      // Sets the channel's title text key.
      bson.SetElement(path: $"UI.GUI.Channels.1.Name.TT", value: $"lblStates");
      path = $"{rootpath}.ModbusTCPSrv";
      // The connection count is read unmasked from status block (4,1,0).
      var count = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(
        ba: new BlockAddress(4, 1, 0),
        exp: x => x._ModbusTCPServiceInfo._ConnectionCount,
        len: null,
        bitMask: null);

      // Active and Connected both test bit 0x0002 of the service flags, each paired with a
      // different constant.
      var state = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(
       ba: new BlockAddress(4, 1, 0),
       exp: x => x._ModbusTCPServiceInfo._Service_Flags,
        len: 0x0002,
        bitMask: serviceInfoConst.Service_Active);

      var connected = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(
        ba: new BlockAddress(4, 1, 0),
        exp: x => x._ModbusTCPServiceInfo._Service_Flags,
        len: 0x0002,
        bitMask: serviceInfoConst.Service_Connected);

      // count, state and connected are passed by position after the named arguments, so their
      // order must match the parameter order of WriteServiceInfo.
      ServiceMetadataHelper.WriteServiceInfo(bson: bson,
                                                  serviceDataPath: path,
                                                  name: "lblModbusTCPService",
                                                  widgetOrder: GuiWidgetOrder.COMCARD_MODBUS_TCP,
                                                  count,
                                                  state,
                                                  connected);

      // The RTU entry reuses the same three variables and the same block address, reading the RTU
      // service info instead of the TCP one.
      path = $"{rootpath}.ModbusRTUSrv";
      count = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(
        ba: new BlockAddress(4, 1, 0),
        exp: x => x._ModbusRTUServiceInfo._ConnectionCount,
        len: null,
        bitMask: null);

      state = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(
       ba: new BlockAddress(4, 1, 0),
       exp: x => x._ModbusRTUServiceInfo._Service_Flags,
        len: 0x0002,
        bitMask: serviceInfoConst.Service_Active);


      connected = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(
        ba: new BlockAddress(4, 1, 0),
        exp: x => x._ModbusRTUServiceInfo._Service_Flags,
        len: 0x0002,
        bitMask: serviceInfoConst.Service_Connected);

      ServiceMetadataHelper.WriteServiceInfo(bson: bson,
                             serviceDataPath: path,
                             name: "lblModbusRTUService",
                             widgetOrder: GuiWidgetOrder.COMCARD_MODBUS_RTU,
                             count,
                             state,
                             connected);

    }

    /// <summary>
    /// Each sub view model is created and given the change handler. The service settings and
    /// holding-register view models also get a back-reference to this profile; ModbusSettings does
    /// not.
    /// </summary>
    private void InitSubparts()
    {
      ModbusSettings = new ModbusSettingsViewModel();
      // Any property change in a sub view model is passed on as HasChanges.
      ModbusSettings.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(HasChanges_PropertyChanged);

      ModbusServiceSettings = new ModbusServiceSettingsViewModel();
      ModbusServiceSettings.Profile = this;
      ModbusServiceSettings.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(HasChanges_PropertyChanged);

      ModbusHoldingRegisterSettings = new ModbusHoldingRegisterViewModel();
      ModbusHoldingRegisterSettings.Profile = this;
      ModbusHoldingRegisterSettings.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(HasChanges_PropertyChanged);
    }

    private void HasChanges_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // The property name is ignored, so every change in any sub view model raises HasChanges,
      // including changes that do not affect it.
      RaisePropertyChanged("HasChanges");
    }

    #region Properties

    /// <summary>
    /// The setter is private, and InitSubparts assigns each of these properties once, in the
    /// constructor.
    /// </summary>
    public ModbusSettingsViewModel ModbusSettings
    {
      get; private set;
    }

    public ModbusServiceSettingsViewModel ModbusServiceSettings
    {
      get; private set;
    }

    public ModbusHoldingRegisterViewModel ModbusHoldingRegisterSettings
    {
      get; private set;
    }

    public override string ProfileVersion
    {
      // Always writes 0.1; the factory still accepts 0.0 on load.
      get { return ModbusServiceProfile.PROFILE_VERSION_0_1; }
    }
    #endregion

  }
}
