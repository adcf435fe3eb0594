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
    ///     Redundant Speed Transfer Definition
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    internal class RedundantSpeedTransferDefinition : AbstractTransferDefinition<Dixon6MonitorDevice,
        Zalmevan2MonitorSpeedProfileRedundant>
    {
        /// <summary>
        /// Set by MEF import; stays null unless the instance comes from the container.
        /// </summary>
        [Import] private Lazy<IConfigProfileManager> _configProfileManager = null!;

        /// <inheritdoc />
        public RedundantSpeedTransferDefinition() : base(76)
        {
        }

        /// <summary>
        /// Only two hops here: Zalmevan2 to Dixon, then directly Dixon to Dixon6. The intermediate
        /// config is rebuilt into a profile, because the Dixon6 definition takes a profile as
        /// input.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice,
            Zalmevan2MonitorSpeedProfileRedundant source)
        {
            var zalmevan2ToDixonTransferDefinition =
                new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Speed.RedundantSpeedTransferDefinition();
            var configProfileFromDixonTransfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    zalmevan2ToDixonTransferDefinition.Transfer(targetDevice, source));

            // The Dixon-to-Dixon6 definition skips the Dixon4 and Dixon5 steps that other profile
            // types go through.
            var redundantSpeedTransferDefinitionDixonToDixon6 =
                new global::BobToWendyConverterModule.Converter.Dixon6Transfer.UM.DixonToDixon6.Speed.RedundantSpeedTransferDefinition();
            var redundantSpeedTransferDefinitionDixonToDixon61 =
                redundantSpeedTransferDefinitionDixonToDixon6.Transfer(targetDevice, configProfileFromDixonTransfer);
            return redundantSpeedTransferDefinitionDixonToDixon61;
        }
    }
}
