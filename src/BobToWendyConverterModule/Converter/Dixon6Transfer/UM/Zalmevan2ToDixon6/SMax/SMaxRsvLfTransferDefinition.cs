/*
 * Converts a Zalmevan2 SMax relative shaft vibration LF profile into a Dixon6 monitor config by
 * chaining four existing transfer definitions. Between hops, a config profile manager rebuilds
 * each config into the source profile of the next hop. The manager is obtained through the service
 * locator instead of MEF. Every hop gets the same Dixon6 target device, and only the last hop's
 * output is returned.
 */
using System;
using System.ComponentModel.Composition;

using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2.SMax.RelativShaftVibrationLF;
using CommonServiceLocator;
using Dixon6MonitorModule;
using ElroNor.Profile.SMax.RelativeShaftVibrationLF;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Zalmevan2ToDixon6.SMax
{
    /// <summary>
    ///     SMax Rsv LF Transfer Definition
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvLfTransferDefinition :
        AbstractSmaxTransferDefinition<Zalmevan2MonitorSMaxRsvLfProfile, Dixon6MonitorSMaxRsvLfProfile>
    {
        /// <summary>
        /// The service locator is not queried at construction but at the first .Value read, which
        /// happens during the first hop of the first TransferImpl call. ServiceLocator.Current must
        /// be set up by then.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> _configProfileManager =
            new Lazy<IConfigProfileManager>(() => ServiceLocator.Current.GetInstance<IConfigProfileManager>());

        /// <summary>
        /// Chains Zalmevan2 to Dixon, Dixon to Dixon4, Dixon4 to Dixon5 and Dixon5 to Dixon6.
        /// Between hops the config is rebuilt into a profile, because each next definition takes a
        /// profile as input.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice,
            Zalmevan2MonitorSMaxRsvLfProfile source)
        {
            // The full global:: name is needed because the hop class shares the simple name
            // SMaxRsvLfTransferDefinition with this class.
            var zalmevan2ToDixon5TransferDefinition =
                new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxRsvLfTransferDefinition();
            var configProfileFromDixon5Transfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    zalmevan2ToDixon5TransferDefinition.Transfer(targetDevice, source));

            var dixonToDixon4TransferDefinition =
                new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxRsvLfTransferDefinition();
            var configProfileFromDixon4Transfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    dixonToDixon4TransferDefinition.Transfer(targetDevice, configProfileFromDixon5Transfer));

            // This hop depends on the profile rebuilt from the Dixon4 config, so it cannot run
            // before the Dixon-to-Dixon4 step.
            var dixon4ToDixon5TransferDefinition =
                new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxRsvLfTransferDefinition();
            var configProfileFromDixon5Transfer1 =
                _configProfileManager.Value.CreateProfileFromConfig(
                    dixon4ToDixon5TransferDefinition.Transfer(targetDevice, configProfileFromDixon4Transfer));

            var sMaxAbvTransferDefinitionDixon5ToDixon6 =
                new global::BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax.SMaxRsvLfTransferDefinition();
            // The Dixon6 config is returned straight from this hop without going through
            // CreateProfileFromConfig.
            var sMaxAbvTransferDefinitionDixon5ToDixon61 =
                sMaxAbvTransferDefinitionDixon5ToDixon6.Transfer(targetDevice, configProfileFromDixon5Transfer1);

            return sMaxAbvTransferDefinitionDixon5ToDixon61;
        }
    }
}
