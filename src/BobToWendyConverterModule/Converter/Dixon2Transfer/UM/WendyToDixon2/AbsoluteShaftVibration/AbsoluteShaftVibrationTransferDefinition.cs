/*
 * Converts a Wendy shaft vibration profile to a Dixon2 config by running three existing
 * definitions in turn with the same target device. Between steps, the config profile manager turns
 * each intermediate config back into a profile so the next step can read it.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.AbsoluteShaftVibration;
using Dixon2MonitorModule;

namespace BobToWendyConverterModule.Converter.Dixon2Transfer.UM.WendyToDixon2.AbsoluteShaftVibration
{
    /// <summary>
    /// Converts a Wendy shaft vibration profile to Dixon2 by chaining three transfers: Wendy to
    /// Zalmevan2, Zalmevan2 to Dixon1, Dixon1 to Dixon2.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class AbsoluteShaftVibrationTransferDefinition : AbstractTransferDefinition<Dixon2MonitorDevice, AbsoluteShaftVibrationProfile>
    {
        /// <summary>
        /// Resolved from the service locator on the first read of Value rather than through an
        /// import. An instance made with new, as the Zalmevan to Dixon2 definition makes one, still
        /// gets a manager.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> configProfileManager =
            new Lazy<IConfigProfileManager>(() => CommonServiceLocator.ServiceLocator.Current.GetInstance<IConfigProfileManager>());

        public AbsoluteShaftVibrationTransferDefinition() : base(45)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon2MonitorDevice targetDevice, AbsoluteShaftVibrationProfile source)
        {
            //WENDY to Zalmevan2
            var firstTransfer = new global::BobToWendyConverterModule.Converter.WendyToZalmevan2.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            // The first step returns a config, but the next Transfer takes a profile as its
            // source, so the config is turned back into a profile here.
            var intermediateZalmevan2 = configProfileManager.Value.CreateProfileFromConfig(firstTransfer.Transfer(targetDevice, source));

            //Zalmevan2 to Dixon1
            var secondTransfer = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            var intermediateDixon1 = configProfileManager.Value.CreateProfileFromConfig(secondTransfer.Transfer(targetDevice, intermediateZalmevan2));

            //Dixon1 to Dixon2
            var thirdTransfer = new global::BobToWendyConverterModule.Converter.Dixon2Transfer.UM.DixonToDixon2.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            // The third step's config is returned as it is, with no conversion back to a profile.
            return thirdTransfer.Transfer(targetDevice, intermediateDixon1);
        }
    }
}
