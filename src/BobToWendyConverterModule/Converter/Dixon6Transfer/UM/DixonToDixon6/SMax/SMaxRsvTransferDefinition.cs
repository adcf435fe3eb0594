/*
 * Converts a base SMax Rsv profile to Dixon6 in three hops: Dixon4, then Dixon5, then Dixon6. It
 * turns each intermediate config back into a profile before the next transfer. It overrides
 * TransferImpl of the shared SMax base, so that base's direct section copying is not used for this
 * pair.
 */
using System;
using System.ComponentModel.Composition;
using BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using Dixon6MonitorModule;
using ElroNor.Profile.SMax.RelativeShaftVibration;
using DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibration;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.DixonToDixon6.SMax
{
    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvTransferDefinition :
        AbstractSmaxTransferDefinition<MonitorSMaxRsvProfile, Dixon6MonitorSMaxRsvProfile>
    {
        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, MonitorSMaxRsvProfile source)
        {
            var dixon4Transfer = new Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxRsvTransferDefinition();
            var dixon4Profile = _configProfileManager.Value.CreateProfileFromConfig(dixon4Transfer.Transfer(targetDevice, source));

            var dixon5Transfer = new Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxRsvTransferDefinition();
            // Each hop takes the profile rebuilt from the previous hop's config, not the original
            // source.
            var dixon5Profile = _configProfileManager.Value.CreateProfileFromConfig(dixon5Transfer.Transfer(targetDevice, dixon4Profile));

            var dixon6Transfer = new Dixon6Transfer.UM.Dixon5ToDixon6.SMax.SMaxRsvTransferDefinition();
            return dixon6Transfer.Transfer(targetDevice, dixon5Profile);
        }
        /// <summary>
        /// Looked up lazily, once per instance, on first use.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> _configProfileManager = new Lazy<IConfigProfileManager>(() =>
        {
            return ServiceLocator.Current.GetInstance<IConfigProfileManager>();
        });
    }
}
