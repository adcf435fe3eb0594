/*
 * Converts a Dixon4 absolute shaft vibration profile into a Dixon6 device config in two hops,
 * Dixon4 to Dixon5 and then Dixon5 to Dixon6, by reusing the existing transfer definitions.
 * Between the hops, the config profile manager turns the intermediate config back into a profile,
 * because the second definition takes a profile as its source.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using Dixon6MonitorModule;
using Dixon4Asv5TransferDefinition = BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition;
using Dixon5Asv6TransferDefinition = BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon4ToDixon6.AbsoluteShaftVibration
{
    [Export(typeof(ITransferDefinition))]
    public class AbsoluteShaftVibrationTransferDefinition : AbstractTransferDefinition<Dixon6MonitorDevice, GalriLio.ProfileDixon.AbsoluteShaftVibration.Dixon4AbsoluteShaftVibrationProfile>
    {
        /// <summary>
        /// The manager comes from the service locator on first use of Value, not when the class is
        /// built.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> _configProfileManager = new Lazy<IConfigProfileManager>(() => ServiceLocator.Current.GetInstance<IConfigProfileManager>());
        public AbsoluteShaftVibrationTransferDefinition() : base(98) {}

        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice,
            GalriLio.ProfileDixon.AbsoluteShaftVibration.Dixon4AbsoluteShaftVibrationProfile source)
        {
            var asv5TransferDefinition = new Dixon4Asv5TransferDefinition();
            // The same target device goes to both hops, so the Dixon5 step already shapes its
            // output for the Dixon6 device.
            var asv5Config = _configProfileManager.Value.CreateProfileFromConfig(asv5TransferDefinition.Transfer(targetDevice, source));
            var asv6TransferDef = new Dixon5Asv6TransferDefinition();
            return asv6TransferDef.Transfer(targetDevice, asv5Config);
        }
    }
}
