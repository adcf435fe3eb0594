using System;
using System.ComponentModel.Composition;

using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2.SMax.AbsoluteBearingVibration;
using CommonServiceLocator;
using Dixon6MonitorModule;
using ElroNor.Profile.SMax.AbsoluteBearingVibration;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Zalmevan2ToDixon6.SMax
{
    /// <summary>
    ///     SMax ABV Transfer Definition
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvTransferDefinition :
        AbstractSmaxTransferDefinition<Zalmevan2MonitorSMaxAbvProfile, Dixon6MonitorSMaxAbvProfile>
    {
        /// <summary>
        /// Resolved through the service locator on first use rather than by import, so the manager
        /// is looked up only when a transfer actually runs.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> _configProfileManager =
            new Lazy<IConfigProfileManager>(() => ServiceLocator.Current.GetInstance<IConfigProfileManager>());

        /// <summary>
        /// Runs the profile through every generation in turn: Zalmevan2 to Dixon, Dixon to Dixon4,
        /// Dixon4 to Dixon5, then Dixon5 to Dixon6. Each step's output config is turned back into a
        /// profile before the next step, because the following definition expects a profile as its
        /// source.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice,
            Zalmevan2MonitorSMaxAbvProfile source)
        {
            // The first hop uses the Zalmevan2-to-Dixon definition, so the variable holds a Dixon
            // profile despite its Dixon5 name.
            var zalmevan2ToDixon5TransferDefinition =
                new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxAbvTransferDefinition();
            var configProfileFromDixon5Transfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    zalmevan2ToDixon5TransferDefinition.Transfer(targetDevice, source));

            // Order matters: each definition accepts only the profile type the previous hop
            // produces, so hops cannot be skipped or reordered.
            var dixonToDixon4TransferDefinition =
                new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxAbvTransferDefinition();
            var configProfileFromDixon4Transfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    dixonToDixon4TransferDefinition.Transfer(targetDevice, configProfileFromDixon5Transfer));

            var dixon4ToDixon5TransferDefinition =
                new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxAbvTransferDefinition();
            var configProfileFromDixon5Transfer1 =
                _configProfileManager.Value.CreateProfileFromConfig(
                    dixon4ToDixon5TransferDefinition.Transfer(targetDevice, configProfileFromDixon4Transfer));

            // The last hop's config is returned as is, with no conversion back to a profile, since
            // it is the final result.
            var sMaxAbvTransferDefinitionDixon5ToDixon6 =
                new global::BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax.SMaxAbvTransferDefinition();
            var sMaxAbvTransferDefinitionDixon5ToDixon61 =
                sMaxAbvTransferDefinitionDixon5ToDixon6.Transfer(targetDevice, configProfileFromDixon5Transfer1);

            return sMaxAbvTransferDefinitionDixon5ToDixon61;
        }
    }
}
