/*
 * Creates custom Speedy profiles and is exported through MEF as an AbstractConfigProfileFactory.
 * CreateFromConfig accepts only an AbstractSpeedyConfig whose configuration type is Custom, builds
 * a SpeedyCustomConfigProfile and reads the config into it, while every other config yields null.
 * Profiles of this kind come only from existing configs, since CreateNew throws
 * NotImplementedException.
 */
namespace SpeedyConverterModule.Profile.CustomProfile
{
    using System;
    using System.ComponentModel.Composition;
    using CommonDeviceInterfaces.Device;
    using CommonDeviceInterface.Profile;

    using Prism.Events;

    [Export(typeof(AbstractConfigProfileFactory))]
    public class SpeedyCustomConfigProfileFactory : AbstractSimpleConfigProfileFactory
    {
        #region Overrides of AbstractConfigProfileFactory

        [ImportingConstructor]
        public SpeedyCustomConfigProfileFactory(IEventAggregator eventAggregator)
            : base("SpeedyConverterModule", "lblSpeedyCustomProfile")
        {
            SupportedEvaluations = "";
        }

        public override string ProfileName4Remoting
        {
            get { return "Speedy Custom Profile"; }
        }

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            // Both the type check and the Custom check must pass; on either failure the method
            // falls through to return null.
            if ((config is AbstractSpeedyConfig) == true)
            {
                AbstractSpeedyConfig speedyConfig = (config as AbstractSpeedyConfig);
                if (speedyConfig.GetConfigurationType() == ConfigurationType.Custom)
                {
                    SpeedyCustomConfigProfile profile =
                        new SpeedyCustomConfigProfile();

                    profile.ReadFromContainer(speedyConfig);

                    return profile;
                }
            }

            return null;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // Matches by runtime type, so subclasses of SpeedyDevice are supported as well.
            return (device is SpeedyDevice);
        }

        public override CommonDeviceInterface.Profile.AbstractConfigProfile CreateNew()
        {
            throw new NotImplementedException("Custom Speedy profile was not supposed to be created via that menu");
        }

        public override uint ProfileVersionPriority
        {
            get { return 1; }
        }

        #endregion
    }
}
