/*
 * Exports through MEF the factory for the Wendy monitor's relative shaft vibration SMax profile.
 * CreateNew returns a blank WendyMonitorSMaxRsvProfile. CreateFromConfig rebuilds one only from a
 * Wendy config whose basis block names exactly that profile's name and version constants. The
 * factory also keeps a comma-joined pair of localized displacement evaluation names, rebuilt on
 * the UI thread on every culture change.
 */
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.SMax;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using DravaRia.AtgCommunication;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using WendyBaseInterface;
using WendyBaseInterface.Config;

namespace CommonProfileModule.Profile.SMax.RelativShaftVibration
{
  /// <summary>
  /// Creates and reads back the WendyMonitorSMaxRsvProfile; a config with another profile name or version is left
  /// to the other factories.
  /// </summary>
  [Export(typeof(AbstractConfigProfileFactory))]
  [Export(typeof(AbstractCombinedConfigProfileFactory))]
  public class WendyMonitorSMaxRsvProfileFactory : AbstractCombinedConfigProfileFactory
  {
    [ImportingConstructor]
    public WendyMonitorSMaxRsvProfileFactory(IEventAggregator eventAggregator)
      : base("CommonProfileModule", "lblSMaxRelativeShaftVibration")
    {
      // A culture change re-runs SetSupportedEvaluations on the UI thread. The call below fills
      // the list for the current culture at construction.
      eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(new Action<string>(this.OnCurrentCultureChanged), ThreadOption.UIThread);
      this.SetSupportedEvaluations();
    }

    private void OnCurrentCultureChanged(string culture) => this.SetSupportedEvaluations();

    public override string ProfileName4Remoting => "Relative Shaft Vibration";

    /// <summary>
    /// This factory returns 1, the same as the other Wendy SMax factories, while the Zalmevan
    /// factories return 2.
    /// </summary>
    public override uint ProfileVersionPriority => 1;

    public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
    {
      if (config is AbstractWendyConfig wendyConfig)
      {
        // Block 10/1 carries Profile.Name and Profile.Version. If it is absent, the method falls
        // through to null.
        BasisInfo block = wendyConfig.ConfigContainer.GetBlock<BasisInfo>((byte) 10, (byte) 1);
        // Both paths must exist before GetValue is read, and both values must equal the profile's
        // constants exactly under ordinal string comparison.
        if (block != null && block.PathExist("Profile.Name") && block.PathExist("Profile.Version") && block.GetValue<string>("Profile.Name") == WendyMonitorSMaxRsvProfile.PROFILE_NAME && block.GetValue<string>("Profile.Version") == WendyMonitorSMaxRsvProfile.PROFILE_VERSION)
        {
          WendyMonitorSMaxRsvProfile profile = new WendyMonitorSMaxRsvProfile();
          // The profile is filled from the same config whose header just matched.
          profile.ReadFromContainer((IDeviceConfig) wendyConfig);
          return (AbstractConfigProfile) profile;
        }
      }
      return (AbstractConfigProfile) null;
    }

    /// <summary>
    /// Joins the localized evaluation names with ", ".
    /// </summary>
    public void SetSupportedEvaluations()
    {
      ResourceDictionary resourceDictionary = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("CommonProfileModule");
      List<string> evaluations = new List<string>();
      // Only the two displacement evaluations are listed, giving for example "d0P, dPP". A missing
      // key becomes an empty entry.
      evaluations.Add(resourceDictionary["lblSmaxDisplacement0P"] as string);
      evaluations.Add(resourceDictionary["lblSmaxDisplacementPP"] as string);
      this.SupportedEvaluations = string.Join(", ", evaluations);
    }

    public override bool SupportsDevice(IDevice device)
    {
      // A null device yields a null device type here rather than an exception.
      return new WendyMonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
    }

    public override AbstractConfigProfile CreateNew() => (AbstractConfigProfile) new WendyMonitorSMaxRsvProfile();
  }
}
