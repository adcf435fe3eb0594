/*
 * Defines the redundant and non-redundant speed-monitoring profiles for the Dixon6 monitor card,
 * along with one MEF-exported factory for each. Each profile builds its sensor inputs with glitch
 * suppression turned off. It links measurement 2 to measurement 1 and picks its own digital-input
 * view model. It also reports a current version while still accepting older ones. Each factory
 * accepts the same device type and either creates a blank profile or rebuilds one from a stored
 * configuration. In the redundant profile, the channel 1 ChannelOkLatchingEnabled value is copied
 * to channel 2, so the two channels always share one latching setting.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;

using DravaRia.AtgCommunication;

using BsonParser;

using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;

using CommonDAVFramework.Attributes;

using CommonDeviceInterface.Profile;

using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
// ReSharper disable RedundantUsingDirective

using Dixon6BaseInterface;

using DixonBaseInterface;
using DixonProfileModule;
using DixonProfileModule.Common;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Speed;

using ElroNor.Common;

using Prism.Events;

using WendyBaseInterface.Config;
// ReSharper restore RedundantUsingDirective

namespace ElroNor.Profile.Speed
{
  /// <summary>
  /// Redundant variant: both channels feed one speed measurement, and channel-OK latching is set
  /// once for both of them.
  /// </summary>
  public class Dixon6MonitorSpeedRedundantProfile : MonitorSpeedProfileRedundant
  {
    #region fields and properties

    /// <summary>
    /// The factory compares this exact string with the "Profile.Name" entry of a stored
    /// configuration to decide whether the configuration belongs to this profile.
    /// </summary>
    public const string PROFILE_NAME = "Dixon6MonitorSpeedProfileRedundant";
    public const string PROFILE_VERSION = "0.0";
    public const string PROFILE_VERSION_0_1 = "0.1";

    #endregion

    #region item creation methods

    /// <summary>
    /// Passes true to BypassAffectsCokViewModel, where the non-redundant profile passes false.
    /// Latching is left editable only on channel 1, because Input1_PropertyChanged pushes the
    /// channel 1 value onto channel 2.
    /// </summary>
    protected override SensorInputViewModel CreateSensorInputViewModel(int channelNumber,
      ChannelEnum measureChannel, Func<SensorComponent, bool> sensorFilter,
      Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null,
      Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null)
    {
      BypassAffectsCokViewModel bypassCokViewModel = new BypassAffectsCokViewModel(channelNumber, true);
      return new Dixon6SensorInputViewModel(channelNumber, measureChannel, bypassCokViewModel, sensorFilter,
        checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled)
      {
        GlitchSuppressionAvailable = false,
        ChannelOkLatchingEnabledActive = channelNumber == 1, // exclude channel 2, because this is also changes via channel 1
      };
    }

    /// <summary>
    /// When ChannelOkLatchingEnabled changes on Input1, its value is copied to Input2 so both
    /// channels stay equal. If either input does not implement IChannelOkLatchableInput, the copy
    /// is silently skipped.
    /// </summary>
    protected override void Input1_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "ChannelOkLatchingEnabled")
      {
        var channelOkLatch1 = Input1 as IChannelOkLatchableInput;
        if (channelOkLatch1 != null)
        {
          var channelOkLatch2 = Input2 as IChannelOkLatchableInput;
          if (channelOkLatch2 != null)
          {
            channelOkLatch2.ChannelOkLatchingEnabled = channelOkLatch1.ChannelOkLatchingEnabled;
          }
        }
      }

      // This runs for every property name, including the latching one, so the profile's change
      // tracking sees each edit on Input1.
      base.HasChanges_PropertyChanged(sender, e);
    }

    /// <summary>
    /// Measurement1 must be created first, because Measurement2 receives it as its partner. If the
    /// order were swapped, Measurement2 would be handed the old Measurement1 or null.
    /// </summary>
    protected override void CreateMeasurement()
    {
      Measurement1 = new Dixon6SpeedMeasurementViewModel(1, this, Input1, null);
      Measurement2 = new Dixon6SpeedMeasurementViewModel(2, this, Input2, Measurement1 as Dixon6SpeedMeasurementViewModel);
    }

    protected override SpeedDigitalInViewModel GetDigitalInViewModel()
    {
      return new Dixon6SpeedDigitalInRedundantViewModel();
    }

    #endregion

    #region BaseClass overrides

    public override string ProfileName { get { return PROFILE_NAME; } }
    /// <summary>
    /// New configurations are stamped with 0.1, while IsValidProfileVersion still accepts 0.0. For
    /// example, a stored "0.0" config is read back in, and "0.2" is rejected.
    /// </summary>
    public override string ProfileVersion { get { return PROFILE_VERSION_0_1; } }
    protected override bool IsValidProfileVersion(string version)
    {
      return IsValidProfileVersionStatic(version);
    }

    /// <summary>
    /// Static so the factory can check a version before building a profile. This is an exact,
    /// case-sensitive string comparison, and a null version matches neither constant.
    /// </summary>
    public static bool IsValidProfileVersionStatic(string version)
    {
      return (version == PROFILE_VERSION) || (version == PROFILE_VERSION_0_1);
    }

    #endregion // BaseClass overrides
  }


  /// <summary>
  /// Non-redundant variant: each channel has its own measurement, and no latching value is copied
  /// between the inputs.
  /// </summary>
  public class Dixon6MonitorSpeedProfile : MonitorSpeedProfile
  {
    #region fields and properties

    public const string PROFILE_NAME = "Dixon6MonitorSpeedProfile";
    public const string PROFILE_VERSION = "0.0";
    public const string PROFILE_VERSION_0_1 = "0.1";
    /// <summary>
    /// Newest version of this profile. IsValidProfileVersionStatic accepts it together with 0.0 and
    /// 0.1.
    /// </summary>
    public const string PROFILE_VERSION_0_2 = "0.2"; 

    #endregion

    #region item creation methods

    /// <summary>
    /// Same as the redundant version, except that BypassAffectsCokViewModel gets false and
    /// ChannelOkLatchingEnabledActive keeps its default.
    /// </summary>
    protected override SensorInputViewModel CreateSensorInputViewModel(int channelNumber,
      ChannelEnum measureChannel, Func<SensorComponent, bool> sensorFilter,
      Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null,
      Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null)
    {
      BypassAffectsCokViewModel bypassCokViewModel = new BypassAffectsCokViewModel(channelNumber, false);
      return new Dixon6SensorInputViewModel(channelNumber, measureChannel, bypassCokViewModel, sensorFilter,
        checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled)
      {
        GlitchSuppressionAvailable = false
      };
    }

    protected override void CreateMeasurement()
    {
      Measurement1 = new Dixon6SpeedMeasurementViewModel(1, this, Input1, null);
      Measurement2 = new Dixon6SpeedMeasurementViewModel(2, this, Input2, Measurement1 as Dixon6SpeedMeasurementViewModel);
    }

    protected override SpeedDigitalInViewModel GetDigitalInViewModel()
    {
      return new Dixon6SpeedDigitalInNonRedundantViewModel();
    }

    #endregion

    #region BaseClass overrides

    public override string ProfileName { get { return PROFILE_NAME; } }
    /// <summary>
    /// Writes 0.2 as the current version, but reads any of "0.0", "0.1" or "0.2".
    /// </summary>
    public override string ProfileVersion { get { return PROFILE_VERSION_0_2; } }
    protected override bool IsValidProfileVersion(string version)
    {
      return IsValidProfileVersionStatic(version);
    }

    public static bool IsValidProfileVersionStatic(string version)
    {
      return (version == PROFILE_VERSION) || (version == PROFILE_VERSION_0_1) || (version == PROFILE_VERSION_0_2);
    }

    #endregion // BaseClass overrides
  }

  /// <summary>
  /// Exported under both factory contracts. MEF builds it through the importing constructor and
  /// supplies the IEventAggregator.
  /// </summary>
  [Export(typeof(AbstractConfigProfileFactory))]
  [Export(typeof(AbstractCombinedConfigProfileFactory))]
  public class Dixon6MonitorSpeedProfileFactory : BrinoLia.ProfileDixon.Speed.MonitorSpeedProfileFactory
  {
    [ImportingConstructor]
    public Dixon6MonitorSpeedProfileFactory(IEventAggregator eventAggregator)
      : base(eventAggregator)
    {
    }

    #region implementation of AbstractConfigProfileFactory

    /// <summary>
    /// Builds a new Dixon6MonitorCardDeviceType for every call and compares device types. A null
    /// device is passed on to DeviceTypeEqual as a null type.
    /// </summary>
    public override bool SupportsDevice(IDevice device)
    {
      return (new Dixon6MonitorCardDeviceType()).DeviceTypeEqual((device != null) ? device.DeviceType : null);
    }

    public override AbstractConfigProfile CreateNew()
    {
      return new Dixon6MonitorSpeedProfile();
    }

    /// <summary>
    /// Returns null when the config is not an AbstractWendyConfig, has no BasisInfo block at (10,
    /// 1), or lacks either profile path. For example, Name "Dixon6MonitorSpeedProfile" with Version
    /// "0.1" builds a profile, while Version "0.3" or the redundant profile's name gives null.
    /// </summary>
    public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
    {
      //consider profile version upwards compatibility
      AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;

      if (wendyConfig != null)
      {
        var basisInfo = wendyConfig.ConfigContainer.GetBlock<BasisInfo>(10, 1);
        if ((basisInfo != null) && basisInfo.PathExist("Profile.Name") && basisInfo.PathExist("Profile.Version"))
        {
          if ((basisInfo.GetValue<string>("Profile.Name") == Dixon6MonitorSpeedProfile.PROFILE_NAME)
            && (Dixon6MonitorSpeedProfile.IsValidProfileVersionStatic(basisInfo.GetValue<string>("Profile.Version"))))
          {
            Dixon6MonitorSpeedProfile profile = new Dixon6MonitorSpeedProfile();
            // The new profile loads its settings from the container only after the name and
            // version have passed.
            profile.ReadFromContainer(wendyConfig);
            return profile;
          }
        }
      }
      return null; //not an Dixon6MonitorSpeedProfile profile.
    }

    #endregion // implementation of AbstractConfigProfileFactory
  }

  /// <summary>
  /// Claims the same device type as the non-redundant factory. For a stored config, only the stored
  /// profile name decides which of the two factories rebuilds it.
  /// </summary>
  [Export(typeof(AbstractConfigProfileFactory))]
  [Export(typeof(AbstractCombinedConfigProfileFactory))]
  public class Dixon6MonitorSpeedRedundantProfileFactory : MonitorSpeedProfileRedundantFactory
  {
    [ImportingConstructor]
    public Dixon6MonitorSpeedRedundantProfileFactory(IEventAggregator eventAggregator)
      : base(eventAggregator)
    {
    }

    #region implementation of AbstractConfigProfileFactory

    public override bool SupportsDevice(IDevice device)
    {
      return (new Dixon6MonitorCardDeviceType()).DeviceTypeEqual((device != null) ? device.DeviceType : null);
    }

    public override AbstractConfigProfile CreateNew()
    {
      return new Dixon6MonitorSpeedRedundantProfile();
    }

    public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
    {
      //consider profile version upwards compatibility
      AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;

      if (wendyConfig != null)
      {
        // Same basis-info lookup and checks as the non-redundant factory, but compared against the
        // redundant profile's name and version set.
        var basisInfo = wendyConfig.ConfigContainer.GetBlock<BasisInfo>(10, 1);
        if ((basisInfo != null) && basisInfo.PathExist("Profile.Name") && basisInfo.PathExist("Profile.Version"))
        {
          if ((basisInfo.GetValue<string>("Profile.Name") == Dixon6MonitorSpeedRedundantProfile.PROFILE_NAME)
            && (Dixon6MonitorSpeedRedundantProfile.IsValidProfileVersionStatic(basisInfo.GetValue<string>("Profile.Version"))))
          {
            Dixon6MonitorSpeedRedundantProfile profile = new Dixon6MonitorSpeedRedundantProfile();
            profile.ReadFromContainer(wendyConfig);
            return profile;
          }
        }
      }
      return null; //not an Dixon6MonitorSpeedRedundantProfile profile.
    }

    #endregion // implementation of AbstractConfigProfileFactory
  }
}
