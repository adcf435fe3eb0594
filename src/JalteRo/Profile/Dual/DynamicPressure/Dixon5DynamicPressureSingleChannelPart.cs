/*
 * Dixon5 dynamic pressure channel part that writes its metadata as well as reading it back.
 * Writing stores the part name and version under the channel's paths in the basis info block, then
 * sets the channel's profile id in the status metadata. Reading checks the same name and version
 * and throws on mismatch, but skips the check when ProfileHelper reports inactive. Sensor creation
 * limits the choice to ICP piezoelectric sensors and voltage inputs, and when a component database
 * exists it preselects the default pressure sensor.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual.DynamicPressure;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace JalteRo.Profile.Dual.DynamicPressure {
  using CommonDeviceInterface.ComponentsDatabase;


  public class Dixon5DynamicPressureSingleChannelPart : DynamicPressureSingleChannelPart {
    public const string PROFILE_PART_NAME_DIXON5 = "Dixon5DynamicPressure";
    /// <summary>
    /// Both WritePartMetaDataToContainer, through ProfilePartVersion, and IsValidProfileVersion use
    /// this value, so a part's written metadata passes its own read check.
    /// </summary>
    public const string PROFILE_PART_VERSION_DIXON5 = "0.0";

    public Dixon5DynamicPressureSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder)
      : base(channelNo, _feederDI, _basicFeeder) {
    }

    /// <summary>
    /// Liefert die Profile-Part Bezeichnung, wie sie in den ConfigContainer geschrieben wird
    /// </summary>
    protected override string ProfilePartName {
      get {
        return PROFILE_PART_NAME_DIXON5;
      }
    }

    /// <summary>
    /// Liefert die Version des ProfilParts, wie sie in den ConfigContainer geschrieben wird
    /// </summary>
    protected override string ProfilePartVersion {
      get {
        return PROFILE_PART_VERSION_DIXON5;
      }
    }

    /// <summary>
    /// Prüft ob die Version im Anwendungsbereich liegt
    /// </summary>
    /// <param name="version"></param>
    /// <returns></returns>
    public static bool IsValidProfileVersion(string version) {
      // Exact comparison; null, empty or any other version string returns false.
      if (version == PROFILE_PART_VERSION_DIXON5) {
        return true;
      }

      return false;
    }


    protected override SensorInputViewModel CreateSensorInput() {
      BypassAffectsCokViewModel bypassAffect = new BypassAffectsCokViewModel((int)this.ChannelNo, false);

      // Unlike the bearing parts, any VoltageInputComponent qualifies here, custom or not.
      Dixon5SensorInputViewModel sensorInput = new Dixon5SensorInputViewModel(base.ChannelNo, (CommonDeviceInterface.Profile.ChannelEnum)base.ChannelNo, bypassAffect,
                                                                                 (x) => x is PiezoElectricICPSensor || x is VoltageInputComponent);

      if (_componentDatabase != null) {
        // The preselected sensor is the database's default piezoelectric pressure sensor.
        sensorInput.SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricPressureSensor;

        sensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
        sensorInput.SetOriginals();
      }

      return sensorInput;
    }

    #region Serialization

    /// <summary>
    /// Name and version are written under the same per-channel paths that
    /// ReadPartMetaDataFromContainer and the factory's FitsToConfig read.
    /// </summary>
    protected override void WritePartMetaDataToContainer(AtgContainer configContainer) {
      BasisInfo docBasisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
      string profilePartNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
      string profilePartVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);

      docBasisInfo.SetValue(profilePartNamePath, ProfilePartName);
      docBasisInfo.SetValue(profilePartVersionPath, ProfilePartVersion);

      // Set id to profile header
      BsonDocument statData = ProfileHelper.GetStatusMetaData(configContainer);

      // Channel 1 sets ProfileId1 and channel 2 sets ProfileId2, each to the ushort value 1. Any
      // other channel number sets neither, but the status data is still written back.
      if(base.ChannelNo == 1) {
        statData.SetElement("Data.General.ProfileId1.C", (ushort)1);
      } else if(base.ChannelNo == 2) {
        statData.SetElement("Data.General.ProfileId2.C", (ushort)1);
      }
      
      // Writes the modified status document back into the container, so it must come after the
      // SetElement calls.
      ProfileHelper.SetStatusMetaData(configContainer, statData);
    }

    protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer) {
      DravaRia.AtgCommunication.BasisInfo docBasisInfo = configContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>(_ba_BasisInfo);
      string profilePartNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
      string profilePartVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);

      // When inactive, the method returns before reading either value.
      if (ProfileHelper.checkInactive()) {
        return;
      }

      // The name is checked first, so wrong name and version together report "ProfileName".
      if (docBasisInfo.GetValue<string>(profilePartNamePath) != this.ProfilePartName) {
        throw new ProfileConstandException("ProfileName");
      }

      if (!IsValidProfileVersion(docBasisInfo.GetValue<string>(profilePartVersionPath))) {
        // This part reports a version mismatch as "ProfileVersion".
        throw new ProfileConstandException("ProfileVersion");
      }
    }
    #endregion
  }
}
