/*
 * Builds the combined cylinder-pressure profile for Dixon6 monitor cards and is exported through
 * MEF under both abstract factory types. CreateFromConfig looks at the basis info block of a
 * stored Wendy config and builds a profile only when that block names
 * "Dixon6CylinderPressureCombined" with a version the profile accepts. The new profile then loads
 * its state through ReadFromContainer. Any other config gives null. CreateNew returns an empty
 * profile, and SupportsDevice accepts two device types.
 */
using System;
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonUIInterfaces.I18n;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.CylinderPressureCombined;
using Dixon6BaseInterface;
using Prism.Events;
using WendyBaseInterface.Config;
using GalriLio.ProfileDixon.CylinderPressureCombined;

namespace ElroNor.Profile.CylinderPressureCombined
{
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class Dixon6CylinderPressureCombinedProfileFactory : Dixon4CylinderPressureCombinedProfileFactory
    {
        public override uint ProfileVersionPriority
        {
            get { return 9; }
        }


        #region Constructors

        [ImportingConstructor]
        public Dixon6CylinderPressureCombinedProfileFactory(IEventAggregator eventAggregator, Ii18nManager i18nManager
            )
            : base(eventAggregator, i18nManager)
        {
        }

        #endregion

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            AbstractWendyConfig wConfig = config as AbstractWendyConfig;
            if (wConfig != null)
            {
                // The basis info is read from block component 10, index 1; if that block is
                // missing, basisInfo is null and the method falls through to return null.
                BasisInfo basisInfo = wConfig.ConfigContainer.GetBlock<BasisInfo>(10, 1);

                // The && chain short-circuits, so GetValue is only reached after PathExist has
                // confirmed both the name and version paths.
                if (basisInfo != null && basisInfo.PathExist("Profile.Name") && basisInfo.PathExist("Profile.Version") && (basisInfo.GetValue<String>("Profile.Name") == "Dixon6CylinderPressureCombined") && Dixon6CylinderPressureCombinedProfile.IsValidProfileVersion(basisInfo.GetValue<string>("Profile.Version")))
                {
                    var profile = new Dixon6CylinderPressureCombinedProfile();
                    profile.ReadFromContainer(wConfig);
                    return profile;
                }
            }
            // Null means "not this profile": this also covers configs that are not
            // AbstractWendyConfig, wrong names and rejected versions.
            return null;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // A null device passes a null type to both DeviceTypeEqual checks; true means either
            // the standard or the HW8 Dixon6 monitor card type matched.
            return new Dixon6MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new Dixon6MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new Dixon6CylinderPressureCombinedProfile();
        }
    }
}
