using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;
using IxveRa.Profile;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;

namespace ValdeVia.Profile
{
    /// <summary>
    /// Configuration of the Dixon com card: the Wendy com card's settings, stored under its own
    /// profile name, and the card's event texts where the card holds them.
    /// </summary>
    public class DixonComCardProfile : WendyComCardProfile
    {
        public const string DIXON_PROFILE_NAME = "DixonComCardProfile";
        public const string DIXON_PROFILE_VERSION = "0.0";

        protected override string DefaultCardName => new DixonComCardDeviceType().DisplayName;

        protected override WendyComCardBasicViewModel CreateBasicViewModel(string displayName)
        {
            var viewModel = new DixonComCardBasicViewModel(displayName, WendyMonitorBasicViewModel.DEFAULT_NAME_FOR_CC_SYSTEMS)
            {
                Profile = this,
                DisplayRackName = true
            };
            viewModel.PropertyChanged += HasChanges_PropertyChanged;
            return viewModel;
        }

        /// <summary>
        /// Writes the settings, then the event texts into the same container.
        /// </summary>
        public override void WriteToContainer(IDeviceConfig config)
        {
            base.WriteToContainer(config);
            if (config is AbstractServiceConfig serviceConfig)
            {
                WriteEventDefinitions(serviceConfig.ConfigContainer);
            }
        }

        /// <summary>
        /// The event texts of the card's log events; the Dixon com card holds none, the ComCard Pro
        /// writes them into its event message block.
        /// </summary>
        protected virtual void WriteEventDefinitions(AtgContainer container)
        {
        }

        /// <summary>
        /// Only a config stored under this profile's name and version is read.
        /// </summary>
        protected override void ReadMetaDataFromContainer(AbstractServiceConfig config)
        {
            if (config.ConfigBson.GetElementValueOrFallback<string>("Profile.Name", "error") != ProfileName)
            {
                throw new ProfileConstandException("Profile.Name");
            }
            if (config.ConfigBson.GetElementValueOrFallback<string>("Profile.Version", "error") != ProfileVersion)
            {
                throw new ProfileConstandException("Profile.Version");
            }
        }

        public override string ProfileName => DIXON_PROFILE_NAME;

        public override string ProfileVersion => DIXON_PROFILE_VERSION;
    }
}
