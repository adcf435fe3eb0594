/*
 * Converts a Dixon2 absolute shaft vibration profile into a Dixon6 device config by running three
 * existing transfer definitions in a row: Dixon2 to Dixon4, Dixon4 to Dixon5, then Dixon5 to
 * Dixon6. Each step returns a config, but the next step takes a profile, so the config profile
 * manager turns every config except the last back into a profile. The class is exported as an
 * ITransferDefinition, so composition can find it next to the other transfer definitions.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using Dixon6MonitorModule;
using Dixon2En5TransferDefinition = BobToWendyConverterModule.Converter.Dixon4Transfer.UM.Dixon2ToDixon4.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition;
using Dixon4Asv5TransferDefinition = BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition;
using Dixon5Asv6TransferDefinition = BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon2ToDixon6.AbsoluteShaftVibration
{
    [Export(typeof(ITransferDefinition))]
    public class AbsoluteShaftVibrationTransferDefinition : AbstractTransferDefinition<Dixon6MonitorDevice, BrinoLia.ProfileDixon.AbsoluteShaftVibration.Dixon2AbsoluteShaftVibrationProfile>
    {
        /// <summary>
        /// Lazy defers the service locator lookup until the first transfer reads Value, so the
        /// locator must be set up by then but not when this class is built.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> configProfileManager = new Lazy<IConfigProfileManager>(() => ServiceLocator.Current.GetInstance<IConfigProfileManager>());

        public AbsoluteShaftVibrationTransferDefinition() : base(97) { }

        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice,
            BrinoLia.ProfileDixon.AbsoluteShaftVibration.Dixon2AbsoluteShaftVibrationProfile source)
        {
            var dixon2En5TransferDefinition = new Dixon2En5TransferDefinition();
            // First hop: the aliased Dixon2En5 definition turns the Dixon2 source into a config,
            // which becomes the profile for the Dixon4 to Dixon5 step.
            var en5Config = configProfileManager.Value.CreateProfileFromConfig(dixon2En5TransferDefinition.Transfer(targetDevice, source));

            var asv5TransferDefinition = new Dixon4Asv5TransferDefinition();
            // The Dixon5 step output is also rebuilt as a profile because the final Dixon5 to
            // Dixon6 definition expects a profile as input.
            var asv5Config = configProfileManager.Value.CreateProfileFromConfig(asv5TransferDefinition.Transfer(targetDevice, en5Config));
            
            var asv6TransferDef = new Dixon5Asv6TransferDefinition();
            return asv6TransferDef.Transfer(targetDevice, asv5Config);
        }
    }
}
