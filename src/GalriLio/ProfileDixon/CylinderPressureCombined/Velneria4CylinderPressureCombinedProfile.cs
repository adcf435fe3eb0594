/*
 * Defines the combined cylinder pressure profile for Dixon4 monitor cards, its measurement view
 * model and a MEF-exported factory built on CylinderPressureCombinedProfileFactory. The factory
 * recognises a config by the profile name and version in its metadata block, then creates the
 * profile and lets it read the config. The profile creates the Dixon4 view model through
 * CreateMeasurementViewModel. Its metadata checks are skipped when ProfileHelper.checkInactive
 * returns true. The view model's fault mask covers shared error bits, an optional bypass bit, and
 * per-channel sensor and DC signal bits only.
 */
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.CylinderPressureCombined;
using Prism.Events;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonUIInterfaces.I18n;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;
using System.ComponentModel.Composition;
using Dixon4BaseInterface;
using ObriVex;
using DixonProfileModule.ProfileDixon;
using WendyProfileModule;

namespace GalriLio.ProfileDixon.CylinderPressureCombined
{
  public class Dixon4CylinderPressureCombinedProfile : CylinderPressureCombinedProfile
  {
    /// <summary>
    /// These hide the base constants. The overriding properties return them, so base code using
    /// ProfileName and ProfileVersion sees these values.
    /// </summary>
    public new const string PROFILE_NAME = "Velneria4CylinderPressureCombined";
    public new const string PROFILE_VERSION = "0.0";

    public override string ProfileName
    {
      get { return PROFILE_NAME; }
    }

    public override string ProfileVersion
    {
      get { return PROFILE_VERSION; }
    }

    /// <summary>
    /// Exact string match against PROFILE_VERSION; null or any other text fails.
    /// </summary>
    public static bool IsValidProfileVersion(string version)
    {
      if (version == PROFILE_VERSION)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Hands both sensor inputs to the Dixon4 view model, which supplies the mask defined below.
    /// </summary>
    protected override CylinderPressureMeasurementViewModel CreateMeasurementViewModel(ISensorInputExt _sensorInput1, ISensorInputExt _sensorInput2)
    {
      return new Dixon4CylinderPressureMeasurementViewModel(_sensorInput1, _sensorInput2);
    }

    protected override void ReadMetaDataFromContainer(AtgContainer configContainer)
    {
      BasisInfo profileMetaData = configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);
      // When checkInactive returns true the method leaves before either check, so no
      // ProfileConstandException is raised. The block is still fetched first.
      if (ProfileHelper.checkInactive())
      {
        return;
      }
      // Otherwise a mismatched name or version throws, passing the failing metadata path.
      if (profileMetaData.GetValue<string>("Profile.Name") != ProfileName)
        throw new ProfileConstandException("Profile.Name");
      if (!IsValidProfileVersion(profileMetaData.GetValue<string>("Profile.Version")))
        throw new ProfileConstandException("Profile.Version");
    }
  }

  [I18N("GalriLio")]
  public class Dixon4CylinderPressureMeasurementViewModel : CylinderPressureMeasurementViewModel
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="Velneria4CylinderPressureMeasurementViewModel" /> class.
    /// </summary>
    /// <param name="feeder1">The feeder1.</param>
    /// <param name="feeder2">The feeder2.</param>
    public Dixon4CylinderPressureMeasurementViewModel(ISensorInputExt feeder1, ISensorInputExt feeder2)
        : base(feeder1, feeder2)
    {
    }

    /// <summary>
    /// ORs the shared error bits onto zero and adds BYPASS only when the selected channel's feeder
    /// reports BypassAffectsCok. It then adds that channel's sensor and DC signal bits in immediate
    /// and delayed form. There are no AC bits here, and channel numbers other than 1 or 2 get the
    /// shared bits alone.
    /// </summary>
    public override uint GetChannelNOkDelayedMask(byte channelNo)
    {
      SystemStateConst state = new SystemStateConst();
      uint resultValue = 0;
      resultValue |= state.SW_ERR;
      resultValue |= state.HW_ERR;
      resultValue |= state.TEMP_SHUTDOWN;
      resultValue |= state.STATUS_NOT_OPERATIONAL;
      resultValue |= state.ERR_DELAYED;

      if (channelNo == 1 && _feeder1.BypassAffectsCokViewModel.BypassAffectsCok || channelNo == 2 && _feeder2.BypassAffectsCokViewModel.BypassAffectsCok)
      {
        resultValue |= state.BYPASS;
      }

      if (channelNo == 1)
      {
        resultValue |= state.SENSOR_IDX1_NOK;
        resultValue |= state.SENSOR_IDX1_NOK_DELAYED;

        resultValue |= state.SIGNAL_DC_IDX1_NOK;
        resultValue |= state.SIGNAL_DC_IDX1_NOK_DELAYED;
      }
      if (channelNo == 2)
      {
        resultValue |= state.SENSOR_IDX2_NOK;
        resultValue |= state.SENSOR_IDX2_NOK_DELAYED;

        resultValue |= state.SIGNAL_DC_IDX2_NOK;
        resultValue |= state.SIGNAL_DC_IDX2_NOK_DELAYED;
      }

      return resultValue;
    }
  }

  [Export(typeof(AbstractConfigProfileFactory))]
  [Export(typeof(AbstractCombinedConfigProfileFactory))]
  public class Dixon4CylinderPressureCombinedProfileFactory : CylinderPressureCombinedProfileFactory
  {
#pragma warning disable 1591
    /// <summary>
    /// Fixed at 7, the same value as the shaft vibration factory.
    /// </summary>
    public override uint ProfileVersionPriority
    {
      get { return 7; }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="eventAggregator">eventAggregator</param>
    /// <param name="i18nManager">i18nManager</param>
    [ImportingConstructor]
    public Dixon4CylinderPressureCombinedProfileFactory(IEventAggregator eventAggregator, Ii18nManager i18nManager)
        : base(eventAggregator, i18nManager)
    {
    }

    /// <summary>
    /// Retrieve an instance of a specific profile from a given configuration.
    /// </summary>
    /// <param name="config">Device configuration</param>
    /// <returns>Configuration profile instance.</returns>
    public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
    {
      // The combined condition short-circuits left to right, so name and version are read only
      // after the block is known to be non-null and both paths exist. Any failed test falls
      // through to the null return.
      Dixon4CylinderPressureCombinedProfile profile;
      AbstractWendyConfig wc = config as AbstractWendyConfig;
      if (wc != null)
      {
        BasisInfo profileMetaData = wc.ConfigContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);

        if (profileMetaData != null && 
          profileMetaData.PathExist("Profile.Name") && profileMetaData.PathExist("Profile.Version") &&
          profileMetaData.GetValue<string>("Profile.Name") == Dixon4CylinderPressureCombinedProfile.PROFILE_NAME &&
          Dixon4CylinderPressureCombinedProfile.IsValidProfileVersion(profileMetaData.GetValue<string>("Profile.Version")))
        {
          profile = new Dixon4CylinderPressureCombinedProfile();
          // The new profile loads itself from the matched config before it is returned.
          profile.ReadFromContainer(wc);
          return profile;
        }
      }
      return null;
    }

    public override bool SupportsDevice(IDevice device)
    {
      // Accepts Dixon4 and Dixon5 cards in both the standard and HW8 types. When device is null,
      // device?. passes a null DeviceType and the outcome rests on DeviceTypeEqual.
      return new Dixon4MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType)
        || new Dixon4MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType)
        || new Dixon5MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType)
        || new Dixon5MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
    }

    /// <summary>
    /// Creates a new profile config.
    /// </summary>
    /// <returns>The new profile config.</returns>
    public override AbstractConfigProfile CreateNew()
    {
      // Returns a blank profile; no container is read.
      return new Dixon4CylinderPressureCombinedProfile();
    }
#pragma warning restore 1591
  }

}
