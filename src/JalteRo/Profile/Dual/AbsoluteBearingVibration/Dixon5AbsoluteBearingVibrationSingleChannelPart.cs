/*
 * Defines the Dixon5 absolute bearing vibration channel part on top of
 * AbsoluteBearingVibrationSingleChannelPart, overriding only its identity, the metadata check and
 * sensor creation. Its name and version constants are shared with the matching factory, which
 * calls IsValidProfileVersion to decide whether a stored configuration belongs to this part. When
 * metadata is read back, the channel's stored name and version must equal these constants or
 * loading stops with an exception.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibration;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;

namespace JalteRo.Profile.Dual.AbsoluteBearingVibration {
  using CommonDeviceInterface.ComponentsDatabase;


  public class Dixon5AbsoluteBearingVibrationSingleChannelPart : AbsoluteBearingVibrationSingleChannelPart {
    /// <summary>
    /// Compared against the per-channel name entry in the basis info block, so renaming it makes
    /// existing configurations fail the name check.
    /// </summary>
    public const string PROFILE_PART_NAME_DIXON5 = "Dixon5AbsoluteBearingVibration";
    public const string PROFILE_PART_VERSION_DIXON5 = "0.0";

    public Dixon5AbsoluteBearingVibrationSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder)
      : base(channelNo, _feederDi, _basicFeeder) {
      InitSubviewmodels(base._feederDI, _basicFeeder);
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
      // Exact, case-sensitive string equality: null, an empty string or "0.00" return false, and
      // only "0.0" returns true.
      if (version == PROFILE_PART_VERSION_DIXON5) {
        return true;
      }

      return false;
    }

    #region Serialization

    /// <summary>
    /// Both per-channel paths come from the same factory helpers that FitsToConfig uses, so reading
    /// and matching look at the same keys.
    /// </summary>
    protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer) {
      BasisInfo docBasisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
      string profilePartNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
      string profilePartVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);

      // When ProfileHelper reports inactive, the method returns before any comparison, so nothing
      // is validated.
      if (ProfileHelper.checkInactive()) {
        return;
      }

      // The name is checked before the version, so a container where both are wrong reports
      // "ProfileName".
      if (docBasisInfo.GetValue<string>(profilePartNamePath) != ProfilePartName) {
        throw new ProfileConstandException("ProfileName");
      }

      if (!IsValidProfileVersion(docBasisInfo.GetValue<string>(profilePartVersionPath))) {
        throw new ProfileConstandException("ProfilePartVersion");
      }
    }
    #endregion

    #region Public Methods
    protected override SensorInputViewModel CreateSensorInput() {
      BypassAffectsCokViewModel bypassAffect = new BypassAffectsCokViewModel((int)this.ChannelNo, false);

      // The lambda limits which components can be selected: the three listed sensor types, plus a
      // voltage input only when it is a custom component.
      Dixon5SensorInputViewModel sensorInput = new Dixon5SensorInputViewModel(base.ChannelNo, (CommonDeviceInterface.Profile.ChannelEnum)base.ChannelNo, bypassAffect,
                                                                                 x => x is VoltageDrivenPiezoElectricSensor || x is PiezoElectricSensor || x is SeismicSensor || (x.IsCustomComponent && x is VoltageInputComponent));

      // Without a component database no defaults are preselected, and SetOriginals is not called
      // here.
      if (_componentDatabase != null) {
        sensorInput.SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
        sensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
        sensorInput.SetOriginals();
      }

      return sensorInput;
    }
    #endregion Public Methods

  }
}
