using CommonDeviceInterface.Profile;
using CommonProfileModule.ProfileZalmevan2.SMax.AbsoluteBearingVibrationLF;
using Dixon6MonitorModule;
using ElroNor.Profile.SMax.AbsoluteBearingVibrationLF;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Zalmevan2ToDixon6.SMax
{
    /// <summary>
    /// [UM] Zalmevan 2 SMax -> Dixon 6 SMax - Abs. BErading LF Vibration Definiton Class
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvLfTransferDefinition : AbstractSmaxTransferDefinition<Zalmevan2MonitorSMaxAbvLfProfile,Dixon6MonitorSMaxAbvLfProfile>
    {
        /// <summary>
        /// This is resolved through the service locator on first use rather than by an import, so
        /// it also works when the class is created with new, as the Zalmevan2 chains here do. It
        /// needs ServiceLocator.Current to be set before the first transfer.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> _configProfileManager = new Lazy<IConfigProfileManager>(() => CommonServiceLocator.ServiceLocator.Current.GetInstance<IConfigProfileManager>());

        protected override CommonDeviceInterfaces.Device.IDeviceConfig TransferImpl(Dixon6MonitorModule.Dixon6MonitorDevice targetDevice, Zalmevan2MonitorSMaxAbvLfProfile source)
        {
            //1. Convert Zalmevan2 To Dixon
            var dixonTransfer = new Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxAbvLfTransferDefinition();
            // The source is already a Zalmevan2 profile, so this chain starts at Zalmevan2 to Dixon
            // and skips the Zalmevan step.
            var dixonProfile = _configProfileManager.Value.CreateProfileFromConfig(dixonTransfer.Transfer(targetDevice, source));

            //2. Convert Dixon To Dixon4
            var dixon4Transfer = new Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxAbvLfTransferDefinition();
            var dixon4Profile = _configProfileManager.Value.CreateProfileFromConfig(dixon4Transfer.Transfer(targetDevice, dixonProfile));

            //3. Convert Dixon4 To Dixon5
            var dixon5Transfer = new Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxAbvLfTransferDefinition();
            var dixon5Profile = _configProfileManager.Value.CreateProfileFromConfig(dixon5Transfer.Transfer(targetDevice, dixon4Profile));

            //4. Convert Dixon 5 To Dixon 6
            var dixon6Transfer = new Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax.SMaxAbvLfTransferDefinition();
            // The Dixon6 step returns a config without building a profile from it, which matches
            // what TransferImpl must return.
            return dixon6Transfer.Transfer(targetDevice, dixon5Profile);
        }
    }
}
