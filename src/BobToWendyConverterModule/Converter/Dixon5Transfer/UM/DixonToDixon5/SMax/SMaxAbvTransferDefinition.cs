/*
 * Turns an older SMax absolute bearing vibration profile into a Dixon5 monitor config by chaining
 * the Dixon-to-Dixon4 and Dixon4-to-Dixon5 transfer definitions. The Dixon4 step returns a config,
 * which the imported config profile manager converts back into a profile before the Dixon5 step
 * runs.
 */
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using Dixon5MonitorModule;
using JalteRo.Profile.SMax.AbsoluteBearingVibration;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.DixonToDixon5.SMax
{
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvTransferDefinition : AbstractSmaxTransferDefinition<DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibration.MonitorSMaxAbvProfile, Dixon5MonitorSMaxAbvProfile>
    {
        /// <summary>
        /// Lazy import: the manager is created when Value is first read.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        protected override IDeviceConfig TransferImpl(Dixon5MonitorDevice targetDevice, DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibration.MonitorSMaxAbvProfile source)
        {
            var smaxAbvTransferDefinitionToDixon4 = new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxAbvTransferDefinition();
            AbstractConfigProfile profileToDixon4 =
                _configProfileManager.Value.CreateProfileFromConfig(smaxAbvTransferDefinitionToDixon4.Transfer(targetDevice, source));

            // Fully qualified, since an unqualified SMaxAbvTransferDefinition would resolve to
            // this class.
            var smaxAbvTransferDefinitionToDixon5 = new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxAbvTransferDefinition();

            return smaxAbvTransferDefinitionToDixon5.Transfer(targetDevice, profileToDixon4);
        }
    }
}
