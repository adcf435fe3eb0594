/*
 * Adapts the Wendy speed profile and its factory to the Zalmevan card. The profile keeps all
 * inherited behaviour, but swaps in Zalmevan speed measurements and reports its own name and
 * version. The factory is exported through MEF under both factory base types. It reuses the Wendy
 * factory's construction and overrides only the priority, the config match, the device check and
 * the profile it creates.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DravaRia.AtgCommunication;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Speed;
using WendyBaseInterface.Config;
using ZalmevanBaseInterface;

namespace CommonProfileModule.ProfileZalmevan.Speed
{
    /// <summary>
    /// Speed profile of the Zalmevan card: the Wendy speed profile with the Zalmevan speed
    /// measurements (transmission ratio).
    /// </summary>
    public class ZalmevanMonitorSpeedProfile : WendyMonitorSpeedProfile
    {
        /// <summary>
        /// CreateFromConfig below matches configs against these constants, not against the Wendy
        /// speed profile's values.
        /// </summary>
        public const string PROFILE_NAME_ZALMEVAN = "ZalmevanMonitorSpeedProfile";
        public const string PROFILE_VERSION_ZALMEVAN = "0.0";

        public ZalmevanMonitorSpeedProfile() : base()
        {
        }

        /// <summary>
        /// Each measurement gets its channel number 1 or 2, this profile, and the input with the
        /// same number.
        /// </summary>
        protected override void CreateMeasurement()
        {
            Measurement1 = new ZalmevanSpeedMeasurementViewModel(1, this, Input1);
            Measurement2 = new ZalmevanSpeedMeasurementViewModel(2, this, Input2);
        }

        public override string ProfileName => PROFILE_NAME_ZALMEVAN;

        public override string ProfileVersion => PROFILE_VERSION_ZALMEVAN;
    }

    /// <summary>
    /// Factory of the Zalmevan speed profile; it differs from the Wendy factory only in the
    /// profile it creates and the card it supports.
    /// </summary>
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class ZalmevanMonitorSpeedProfileFactory : WendyMonitorSpeedProfileFactory
    {
        /// <summary>
        /// This factory returns 2, while the Wendy SMax factories in this module return 1.
        /// </summary>
        public override uint ProfileVersionPriority => 2;

        /// <summary>
        /// The event aggregator is passed straight to the Wendy speed factory's constructor, and
        /// nothing is added here.
        /// </summary>
        [ImportingConstructor]
        public ZalmevanMonitorSpeedProfileFactory(Prism.Events.IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
        }

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            // The result stays null unless the config is a Wendy config and its header matches
            // exactly.
            ZalmevanMonitorSpeedProfile monitorSpeedProfile = null;
            AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;

            if (wendyConfig != null)
            {
                // This reads the same basis block, ids 10 and 1, that the Wendy factories read.
                BasisInfo basisInfo = wendyConfig.ConfigContainer.GetBlock<BasisInfo>(10, 1);
                // The checks short-circuit left to right, so GetValue runs only after both paths
                // are known to exist. The name and version are compared ordinally against the
                // Zalmevan constants.
                if (basisInfo != null
                    && basisInfo.PathExist("Profile.Name")
                    && basisInfo.PathExist("Profile.Version")
                    && (basisInfo.GetValue<string>("Profile.Name") == ZalmevanMonitorSpeedProfile.PROFILE_NAME_ZALMEVAN)
                    && (basisInfo.GetValue<string>("Profile.Version") == ZalmevanMonitorSpeedProfile.PROFILE_VERSION_ZALMEVAN))
                {
                    monitorSpeedProfile = new ZalmevanMonitorSpeedProfile();
                    // The new profile is filled from the config whose header just matched.
                    monitorSpeedProfile.ReadFromContainer(wendyConfig);
                }
            }

            return monitorSpeedProfile;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // A null device gives a null device type rather than an exception, and the result is
            // left to DeviceTypeEqual.
            return new ZalmevanMonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new ZalmevanMonitorSpeedProfile();
        }
    }
}
