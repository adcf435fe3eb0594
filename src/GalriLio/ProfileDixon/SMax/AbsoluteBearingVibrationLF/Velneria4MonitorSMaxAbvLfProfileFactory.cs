/*
 * MEF-exported factory that makes the low-frequency absolute bearing vibration SMax profile for
 * the standard and HW8 monitor card device types. CreateFromConfig walks a chain of checks (Wendy
 * config, BasisInfo block present, both profile paths present, name equal, version accepted) and
 * returns null at the first one that fails. Only when all of them pass does it create the profile
 * and fill it from the config. CreateNew gives an unconfigured profile.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using Dixon4BaseInterface;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibrationLF;
using Prism.Events;
using WendyBaseInterface.Config;

namespace GalriLio.ProfileDixon.SMax.AbsoluteBearingVibrationLF
{
  [Export(typeof(AbstractConfigProfileFactory))]
  [Export(typeof(AbstractCombinedConfigProfileFactory))]
  public class Dixon4MonitorSMaxAbvLfProfileFactory : MonitorSMaxAbvLfProfileFactory
  {
    public override uint ProfileVersionPriority => 7;


    [ImportingConstructor]
    public Dixon4MonitorSMaxAbvLfProfileFactory(IEventAggregator eventAggregator) : base(eventAggregator)
    {
    }

    public override AbstractConfigProfile CreateFromConfig(CommonDeviceInterfaces.Device.IDeviceConfig config)    
    {
      Dixon4MonitorSMaxAbvLfProfile profile = null;
      var wendy = config as AbstractWendyConfig;
      if (wendy != null)
      {
        // A null block skips every later check and leaves the result null.
        var basisInfo = wendy.ConfigContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>(10, 1);
        if (basisInfo != null)
        {
          if (basisInfo.PathExist("Profile.Name") && basisInfo.PathExist("Profile.Version"))
          {
            // The name must equal PROFILE_NAME exactly, so a config made for any other profile
            // yields null here.
            if (basisInfo.GetValue<string>("Profile.Name") == Dixon4MonitorSMaxAbvLfProfile.PROFILE_NAME)
            {
              if (Dixon4MonitorSMaxAbvLfProfile.IsValidProfileVersionStatic(basisInfo.GetValue<string>("Profile.Version")))
              {
                profile = new Dixon4MonitorSMaxAbvLfProfile();
                profile.ReadFromContainer(wendy);
              }
            }
          }
        }
      }
      return profile;
    }

    public override bool SupportsDevice(IDevice device)
    {
      // This is true when the device type equals either monitor card type; a null device passes
      // null through the null-conditional operator.
      return new Dixon4MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) ||
             new Dixon4MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
    }

    /// <summary>
    /// Create a new Profile
    /// </summary>
    /// <returns>AbstractConfigProfile</returns>
    public override AbstractConfigProfile CreateNew()
    {
      return new Dixon4MonitorSMaxAbvLfProfile();
    }
  }
}
