/*
 * Dixon5 variant of the low-frequency absolute bearing vibration part, with its own name and
 * version for the container metadata. When stored metadata is read it is compared against these
 * values, and a mismatch throws unless ProfileHelper reports inactive. The sensor input accepts a
 * wider component set than the plain absolute bearing part, adding low-frequency seismic, IVP and
 * low-frequency electrodynamic sensors.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibrationLF;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;

namespace JalteRo.Profile.Dual.AbsoluteBearingVibrationLF {
  using CommonDeviceInterface.ComponentsDatabase;


  public class Dixon5AbsoluteBearingVibrationLFSingleChannelPart : AbsoluteBearingVibrationLFSingleChannelPart {
    /// <summary>
    /// Differs from the plain part's name only by the "LF" suffix, and this is the value a stored
    /// channel name must equal exactly.
    /// </summary>
    public const string PROFILE_PART_NAME_DIXON5 = "Dixon5AbsoluteBearingVibrationLF";
    public const string PROFILE_PART_VERSION_DIXON5 = "0.0";

    public Dixon5AbsoluteBearingVibrationLFSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder)
          : base(channelNo, _feederDi, _basicFeeder) {
      // Runs in the constructor body, after the base constructor has completed.
      InitSubviewmodels(_feederDi, _basicFeeder);
    }

    protected override string ProfilePartName {
      get {
        return PROFILE_PART_NAME_DIXON5;
      }
    }

    protected override string ProfilePartVersion {
      get {
        return PROFILE_PART_VERSION_DIXON5;
      }
    }

    /// <summary>
    /// Prüft ob die Version im Anwendungsbereich liegt
    /// </summary>
    public static bool IsValidProfileVersion(string version) {
      // Only the exact string "0.0" passes; null or any other spelling returns false.
      if (version == PROFILE_PART_VERSION_DIXON5) {
        return true;
      }

      return false;
    }


    #region Serialization

    /// <summary>
    /// The paths are resolved per channel, so channel 1 and channel 2 are checked against separate
    /// entries in the same basis info block.
    /// </summary>
    protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer) {
      BasisInfo docBasisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
      string profilePartNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
      string profilePartVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);

      // When inactive, the method returns without checking either value.
      if (ProfileHelper.checkInactive()) {
        return;
      }

      if (docBasisInfo.GetValue<string>(profilePartNamePath) != ProfilePartName) {
        throw new ProfileConstandException("ProfileName");
      }

      // A version that passes the name check but differs from "0.0" throws with
      // "ProfilePartVersion".
      if (!IsValidProfileVersion(docBasisInfo.GetValue<string>(profilePartVersionPath))) {
        throw new ProfileConstandException("ProfilePartVersion");
      }
    }
    #endregion

    #region Public Methods
    protected override SensorInputViewModel CreateSensorInput() {
      BypassAffectsCokViewModel bypassAffect = new BypassAffectsCokViewModel((int)this.ChannelNo, false);

      // A voltage input qualifies only as a custom component; the other six sensor types qualify
      // by type alone.
      Dixon5SensorInputViewModel sensorInput = new Dixon5SensorInputViewModel(base.ChannelNo, (CommonDeviceInterface.Profile.ChannelEnum)base.ChannelNo, bypassAffect,
                                                                                 x => x is VoltageDrivenPiezoElectricSensor || x is PiezoElectricSensor || x is SeismicSensor 
                                                                                      || x is LowFreqSeismicSensor || x is IvpSensor|| x is LowFreqElectrodynamicSensor || (x.IsCustomComponent && x is VoltageInputComponent));

      if (_componentDatabase != null) {
        // The default is the piezoelectric sensor, although the filter also admits the
        // low-frequency types.
        sensorInput.SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
        sensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
        // Called only after both defaults are assigned, and only when a component database exists.
        sensorInput.SetOriginals();
      }

      return sensorInput;
    }

    #endregion Public Methods    
  }
}
