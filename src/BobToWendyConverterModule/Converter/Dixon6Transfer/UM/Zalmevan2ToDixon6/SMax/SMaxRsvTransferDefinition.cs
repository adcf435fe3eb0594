/*
 * Converts a Zalmevan2 SMax relative shaft vibration profile into a Dixon6 monitor config by
 * running four existing transfer definitions one after another. A config profile manager, looked
 * up through the service locator, turns each intermediate config into the source profile for the
 * next hop. The same Dixon6 target device goes to every hop, and only the final config is
 * returned.
 */
using System;
using System.ComponentModel.Composition;

using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2.SMax.RelativShaftVibration;
using CommonServiceLocator;
using Dixon6MonitorModule;
using ElroNor.Profile.SMax.RelativeShaftVibration;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Zalmevan2ToDixon6.SMax
{
    /// <summary>
    ///     SMax Rsv Transfer Definition
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvTransferDefinition :
        AbstractSmaxTransferDefinition<Zalmevan2MonitorSMaxRsvProfile, Dixon6MonitorSMaxRsvProfile>
    {
        /// <summary>
        /// This Lazy calls ServiceLocator.Current on the first .Value access, not when the object
        /// is built. After that, the same manager instance is reused for every later hop and call
        /// on this object.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> _configProfileManager =
            new Lazy<IConfigProfileManager>(() => ServiceLocator.Current.GetInstance<IConfigProfileManager>());

        /// <summary>
        /// Same four-hop chain as the other SMax types: Zalmevan2 to Dixon to Dixon4 to Dixon5 to
        /// Dixon6. Each intermediate config is turned back into a profile because the next
        /// definition expects a profile.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice,
            Zalmevan2MonitorSMaxRsvProfile source)
        {
            // Each hop's class is named with global:: and its full namespace because it is also
            // called SMaxRsvTransferDefinition, the same as this class.
            var zalmevan2ToDixon5TransferDefinition =
                new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxRsvTransferDefinition();
            var configProfileFromDixon5Transfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    zalmevan2ToDixon5TransferDefinition.Transfer(targetDevice, source));

            var dixonToDixon4TransferDefinition =
                new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxRsvTransferDefinition();
            var configProfileFromDixon4Transfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    dixonToDixon4TransferDefinition.Transfer(targetDevice, configProfileFromDixon5Transfer));

            // This hop reads the profile built from the Dixon4 output, so the order of these steps
            // cannot change.
            var dixon4ToDixon5TransferDefinition =
                new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxRsvTransferDefinition();
            var configProfileFromDixon5Transfer1 =
                _configProfileManager.Value.CreateProfileFromConfig(
                    dixon4ToDixon5TransferDefinition.Transfer(targetDevice, configProfileFromDixon4Transfer));

            var sMaxAbvTransferDefinitionDixon5ToDixon6 =
                new global::BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax.SMaxRsvTransferDefinition();
            // The final hop's config is returned without being rebuilt, since no hop follows it.
            var sMaxAbvTransferDefinitionDixon5ToDixon61 =
                sMaxAbvTransferDefinitionDixon5ToDixon6.Transfer(targetDevice, configProfileFromDixon5Transfer1);
            return sMaxAbvTransferDefinitionDixon5ToDixon61;
        }
    }
}
