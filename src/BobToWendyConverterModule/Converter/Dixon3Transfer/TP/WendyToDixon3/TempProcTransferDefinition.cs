/*
 * Converts a Wendy temperature-processing profile into a config for a Dixon3 device by chaining
 * two existing converters: Wendy to Dixon, then Dixon to Dixon3. Between the steps, the profile
 * manager imported through MEF turns the first step's config back into a profile that the second
 * converter can read.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using GalveTo.Profile;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon3Transfer.TP.WendyToDixon3
{
    [Export(typeof(ITransferDefinition))]
    public class TempProcTransferDefinition : AbstractTransferDefinition<QuariLix.Dixon3TempProcDevice, LanviVia.Profile.WendyTempProcProfile>
    {
        [Import]
        private Lazy<IConfigProfileManager> configProfileManager;

        public TempProcTransferDefinition() 
            : base(40) 
        { 
        }

        protected override IDeviceConfig TransferImpl(QuariLix.Dixon3TempProcDevice targetDevice, LanviVia.Profile.WendyTempProcProfile source)
        {
            var intermediate = new DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition();
            // Reading Value resolves the Lazy import on first use. This works only after MEF has
            // composed the instance; otherwise the field is still null.
            var dixonProfile = configProfileManager.Value.CreateProfileFromConfig(intermediate.Transfer(targetDevice, source));

            var final = new Dixon3Transfer.TP.DixonToDixon3.TempProcTransferDefinition();
            // The same target device is passed to both steps.
            return final.Transfer(targetDevice, dixonProfile);
        }
    }
}
