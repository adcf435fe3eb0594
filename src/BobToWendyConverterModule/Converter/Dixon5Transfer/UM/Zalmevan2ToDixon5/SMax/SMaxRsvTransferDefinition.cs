/*
 * Converts a Zalmevan2 SMax relative shaft vibration profile into a Dixon5 config by running the
 * Zalmevan2-to-Dixon, Dixon-to-Dixon4 and Dixon4-to-Dixon5 SMax RSV definitions in turn. Between
 * stages the imported profile manager turns each returned config into a profile, which becomes the
 * next stage's source.
 */
using System;
using CommonDeviceInterface.Profile;
using System.ComponentModel.Composition;
using BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax;
using BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax;
using BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2.SMax.RelativShaftVibration;
using Dixon5MonitorModule;
using JalteRo.Profile.SMax.RelativeShaftVibration;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Zalmevan2ToDixon5.SMax
{
    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvTransferDefinition : AbstractSmaxTransferDefinition<Zalmevan2MonitorSMaxRsvProfile, Dixon5MonitorSMaxRsvProfile>
    {
        [Import] private Lazy<IConfigProfileManager> _configProfileManager;


        /// <summary>
        /// Calls the parameterless base constructor of AbstractSmaxTransferDefinition, so no number
        /// is passed here, unlike the absolute shaft vibration and dual definitions.
        /// </summary>
        public SMaxRsvTransferDefinition()
        {
        }


        protected override IDeviceConfig TransferImpl(Dixon5MonitorDevice targetDevice, Zalmevan2MonitorSMaxRsvProfile source)
        {
            var transfer = new Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxRsvTransferDefinition();
            var dixonProfile = _configProfileManager.Value.CreateProfileFromConfig(transfer.Transfer(targetDevice, source));

            var dixon4Transfer = new Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxRsvTransferDefinition();
            var dixon4Profile = _configProfileManager.Value.CreateProfileFromConfig(dixon4Transfer.Transfer(targetDevice, dixonProfile));

            var dixon5Transfer = new Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxRsvTransferDefinition();
            // Only the final stage's config is returned, and the intermediate configs and profiles
            // are discarded after use.
            return dixon5Transfer.Transfer(targetDevice, dixon4Profile);
        }
    }
}
