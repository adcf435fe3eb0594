/*
 * Builds dual-channel monitor profiles from two single-channel part factories, one for each
 * channel. The constructor narrows the supplied factories through the derived class's filter, and
 * every later lookup uses only that narrowed set. Loading from a stored config first checks the
 * profile name and version in the config's info block. It then picks a factory for each channel,
 * builds the profile and lets it read its settings from the same config. Creating a new profile
 * instead takes two factories chosen by the caller.
 */
namespace CommonProfileModule.Common
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using DravaRia.AtgCommunication;

  using CommonDeviceInterface.Profile;

  using CommonDeviceInterfaces.Device;

  using global::CommonProfileModule.Profile;
  using global::CommonProfileModule.Profile.Dual;

  using WendyBaseInterface;
  using WendyBaseInterface.Config;

  public abstract class AbstractMonitorDualProfileFactory : AbstractConfigProfileFactory
  {
    #region Fields and Properties

    public IEnumerable<AbstractCommonSingleChannelPartFactory> AvailablePartFactories { get; }

    protected abstract IEnumerable<AbstractCommonSingleChannelPartFactory> FilterPartFactories(IEnumerable<AbstractCommonSingleChannelPartFactory> factories);
    #endregion Fields and Properties

    #region Constructor

    public AbstractMonitorDualProfileFactory(IEnumerable<AbstractCommonSingleChannelPartFactory> availablePartFactories) : base("CommonProfileModule", "lblDualChannel")
    {
      // The abstract filter runs from the base constructor, before any derived constructor body,
      // so an override can rely only on its argument and on state set by field initializers.
      AvailablePartFactories = FilterPartFactories(availablePartFactories);
    }

    #endregion Constructor

    #region Implementation of IConfigProfileFactory

    public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
    {
      WendyMonitorDualProfile result = null;
      if(config is AbstractWendyConfig wendyConfig)
      {
        var block = wendyConfig.ConfigContainer;
        var tuple = GetSingelChannelParts(config, block, "WendyMonitorDualProfile", "0.0");
        // Any failed check leaves result null, so callers get null both for other config types and
        // for configs with no fitting pair of factories.
        if(tuple is not null && tuple.Item1 is not null && tuple.Item2 is not null)
        {
          result = new WendyMonitorDualProfile(tuple.Item1, tuple.Item2);
          (result as AbstractConfigProfile).ReadFromContainer(wendyConfig);
        }
      }

      return result;
    }

    protected Tuple<AbstractCommonSingleChannelPartFactory, AbstractCommonSingleChannelPartFactory> GetSingelChannelParts(IDeviceConfig config, AtgContainer configContainer, string profileName, string profileVersion)
    {
      var profileInfo = configContainer.GetBlock<BasisInfo>(10, 1);

      // Both paths are checked for existence before their values are compared. A missing block, a
      // missing path, or a different name or version all end in null.
      if(profileInfo is not null && profileInfo.PathExist("Profile.Name") && profileInfo.PathExist("Profile.Version") && profileInfo.GetValue<string>("Profile.Name") == profileName && profileInfo.GetValue<string>("Profile.Version") == profileVersion)
      {
        AbstractCommonSingleChannelPartFactory factoryCh1 = null;
        AbstractCommonSingleChannelPartFactory factoryCh2 = null;
        // The first factory in enumeration order that fits a channel is kept for that channel. One
        // factory may be taken for both channels if it fits both.
        foreach(var factory in AvailablePartFactories)
        {
          if(factoryCh1 is null && factory.FitsToConfig(1, configContainer))
          {
            factoryCh1 = factory;
          }
       
          if(factoryCh2 is null && factory.FitsToConfig(2, configContainer))
          {
            factoryCh2 = factory;
          }
        }

        if(factoryCh1 is not null && factoryCh2 is not null)
        {
          return new Tuple<AbstractCommonSingleChannelPartFactory, AbstractCommonSingleChannelPartFactory>(factoryCh1, factoryCh2);
        }
      }

      return null;
    }
    #endregion Implementation of IConfigProfileFactory

    #region Overrides of AbstractProfileFactory

    public override bool SupportsDevice(IDevice device)
    {
      // Because of &&, the part factories are asked only when the device type matches, and Any
      // stops at the first factory that accepts the device.
      return new WendyMonitorDeviceType().DeviceTypeEqual(device?.DeviceType) &&
             AvailablePartFactories.Any(x => x.SupportsDevice(device as IWendyDevice));
    }

    #endregion Overrides of AbstractProfileFactory

    public virtual AbstractConfigProfile CreateNew(AbstractCommonSingleChannelPartFactory _selectedFactoryCh1, AbstractCommonSingleChannelPartFactory _selectedFactoryCh2)
    {
      // Both factories must come from the filtered set, and they may be the same instance. Unlike
      // loading from config, the new profile reads no stored settings.
      if(_selectedFactoryCh1 is not null && _selectedFactoryCh2 is not null && AvailablePartFactories.Contains(_selectedFactoryCh1) && AvailablePartFactories.Contains(_selectedFactoryCh2))
      {
        return new WendyMonitorDualProfile(_selectedFactoryCh1, _selectedFactoryCh2);
      }
  
      return null;
    }
  }
}
