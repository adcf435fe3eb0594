/*
 * Converts a Zalmevan2 speed profile into a Dixon6 monitor config in two hops, going through the
 * Dixon generation. The MEF-imported config profile manager turns the first hop's config into the
 * profile that the second hop reads, and the second hop's config is returned.
 */
using System;
using System.ComponentModel.Composition;

using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2.Speed;
using CommonServiceLocator;
using Dixon6MonitorModule;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Zalmevan2ToDixon6.Speed
{
    /// <summary>
    ///     Speed Transfer Definition
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    internal class SpeedTransferDefinition : AbstractTransferDefinition<Dixon6MonitorDevice,
        Zalmevan2MonitorSpeedProfile>
    {
        /// <summary>
        /// MEF injects this field; it stays null on an instance that was never composed.
        /// </summary>
        [Import] private Lazy<IConfigProfileManager> _configProfileManager = null!;

        /// <inheritdoc />
        public SpeedTransferDefinition() : base(76)
        {
        }

        /// <summary>
        /// Two hops: Zalmevan2 to Dixon, then Dixon straight to Dixon6. The config in between is
        /// turned back into a profile so the second definition can read it.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice,
            Zalmevan2MonitorSpeedProfile source)
        {
            // The global:: prefix is needed because the hop class shares the name
            // SpeedTransferDefinition with this class.
            var zalmevan2ToDixonTransferDefinition =
                new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Speed.SpeedTransferDefinition();
            var configProfileFromDixonTransfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    zalmevan2ToDixonTransferDefinition.Transfer(targetDevice, source));

            var speedTransferDefinitionDixonToDixon6 =
                new global::BobToWendyConverterModule.Converter.Dixon6Transfer.UM.DixonToDixon6.Speed.SpeedTransferDefinition();
            // The Dixon6 config from this hop is returned as is.
            var speedTransferDefinitionDixonToDixon61 =
                speedTransferDefinitionDixonToDixon6.Transfer(targetDevice, configProfileFromDixonTransfer);
            return speedTransferDefinitionDixonToDixon61;
        }
    }
}
