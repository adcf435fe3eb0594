/*
 * Converts a first-generation absolute shaft vibration profile to Dixon4 in two hops. The
 * Dixon-to-Dixon2 definition produces a config. The imported profile manager rebuilds a profile
 * from that config, and the Dixon2-to-Dixon4 definition turns that profile into the final config.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using Dixon4MonitorModule;
using DixonProfileModule.ProfileDixon.AbsoluteShaftVibration;
using DixonToDixon2AbsoluteShaftVibrationTransferDefinition = BobToWendyConverterModule.Converter.Dixon2Transfer.UM.DixonToDixon2.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition;
using Dixon2ToDixon4AbsoluteShaftVibrationTransferDefinition = BobToWendyConverterModule.Converter.Dixon4Transfer.UM.Dixon2ToDixon4.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.AbsoluteShaftVibration
{
    [Export(typeof(ITransferDefinition))]
    public class AbsoluteShaftVibrationTransferDefinition :
        AbstractTransferDefinition<Dixon4MonitorDevice, AbsoluteShaftVibrationProfile>
    {
        /// <summary>
        /// The profile manager is filled in by composition and resolved lazily, on the first
        /// `.Value` access inside TransferImpl.
        /// </summary>
        [Import] private Lazy<IConfigProfileManager> _configProfileManager;


        public AbsoluteShaftVibrationTransferDefinition()
            : base(51)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon4MonitorDevice targetDevice,
            AbsoluteShaftVibrationProfile source)
        {
            // Both intermediate definitions are created with `new`, not through composition, so
            // they receive no imports of their own.
            var dixon2Transfer = new DixonToDixon2AbsoluteShaftVibrationTransferDefinition();
            var transferredConfig = dixon2Transfer.Transfer(targetDevice, source);
            // The intermediate config is turned back into a profile because the second definition
            // takes a profile as its source, not a config.
            var dixon2Profile = _configProfileManager.Value.CreateProfileFromConfig(transferredConfig);
            var dixon4AbsoluteShaftVibrationTransferDefinition =
                new Dixon2ToDixon4AbsoluteShaftVibrationTransferDefinition();
            return dixon4AbsoluteShaftVibrationTransferDefinition.Transfer(targetDevice, dixon2Profile);
        }
    }
}
