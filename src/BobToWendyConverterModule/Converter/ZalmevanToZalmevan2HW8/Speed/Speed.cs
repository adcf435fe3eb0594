/*
 * Exports two transfer definitions that turn Zalmevan speed profiles, plain and redundant, into
 * configurations for a Zalmevan2 HW8 monitor device. Each one chains two existing transfers. The
 * Zalmevan to Zalmevan2 transfer produces a device config, the config profile manager rebuilds a
 * profile object from that config, and the Zalmevan2 to Zalmevan2 HW8 transfer turns the profile
 * into the final config. Both definitions pass the same target device to both steps and the value
 * 24 to the base constructor.
 */
namespace BobToWendyConverterModule.Converter.ZalmevanToZalmevan2HW8.Speed
{
    using System;
    using System.ComponentModel.Composition;

    using CommonDeviceInterface.Profile;

    using CommonDeviceInterfaces.Device;

    using CommonProfileModule.ProfileZalmevan.Speed;

    using Zalmevan2MonitorModule;

    /// <summary>
    /// Converter from <see cref="ZalmevanMonitorSpeedProfile"/> to the Zalmevan2 HW8 speed profile,
    /// in two steps: Zalmevan to Zalmevan2, then Zalmevan2 to Zalmevan2 HW8.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SpeedTransferDefinition : AbstractTransferDefinition<Zalmevan2HW8MonitorDevice, ZalmevanMonitorSpeedProfile>
    {
        /// <summary>
        /// The manager is looked up in the service locator only when the first transfer runs, so
        /// constructing the definition does not touch the locator.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> _configProfileManager =
            new Lazy<IConfigProfileManager>(() => CommonServiceLocator.ServiceLocator.Current.GetInstance<IConfigProfileManager>());

        public SpeedTransferDefinition()
            : base(24)
        {
        }

        protected override IDeviceConfig TransferImpl(Zalmevan2HW8MonitorDevice targetDevice, ZalmevanMonitorSpeedProfile source)
        {
            var transferZalmevanToZalmevan2 = new Converter.ZalmevanToZalmevan2.Speed.SpeedTransferDefinition();
            // The intermediate config has to become a profile again because the second transfer
            // takes a source profile, not a config.
            var zalmevan2Profile =
                _configProfileManager.Value.CreateProfileFromConfig(transferZalmevanToZalmevan2.Transfer(targetDevice, source));

            var transferZalmevan2ToHW8 = new Converter.Zalmevan2ToZalmevan2HW8.Speed.SpeedTransferDefinition();
            return transferZalmevan2ToHW8.Transfer(targetDevice, zalmevan2Profile);
        }
    }

    /// <summary>
    /// Converter from <see cref="ZalmevanMonitorSpeedProfileRedundant"/> to the redundant Zalmevan2
    /// HW8 speed profile, through the redundant Zalmevan2 profile.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class RedundantSpeedTransferDefinition : AbstractTransferDefinition<Zalmevan2HW8MonitorDevice, ZalmevanMonitorSpeedProfileRedundant>
    {
        private readonly Lazy<IConfigProfileManager> _configProfileManager =
            new Lazy<IConfigProfileManager>(() => CommonServiceLocator.ServiceLocator.Current.GetInstance<IConfigProfileManager>());

        public RedundantSpeedTransferDefinition()
            : base(24)
        {
        }

        protected override IDeviceConfig TransferImpl(Zalmevan2HW8MonitorDevice targetDevice, ZalmevanMonitorSpeedProfileRedundant source)
        {
            var transferZalmevanToZalmevan2 = new Converter.ZalmevanToZalmevan2.Speed.RedundantSpeedTransferDefinition();
            // Follows the same two-step path as the plain speed transfer, using the redundant
            // variant of each step.
            var zalmevan2Profile =
                _configProfileManager.Value.CreateProfileFromConfig(transferZalmevanToZalmevan2.Transfer(targetDevice, source));

            var transferZalmevan2ToHW8 = new Converter.Zalmevan2ToZalmevan2HW8.Speed.RedundantSpeedTransferDefinition();
            return transferZalmevan2ToHW8.Transfer(targetDevice, zalmevan2Profile);
        }
    }
}
