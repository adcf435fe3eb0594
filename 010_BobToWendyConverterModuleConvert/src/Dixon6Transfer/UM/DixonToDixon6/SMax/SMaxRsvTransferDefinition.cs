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
        /// <summary>
        /// Steps through each intermediate generation in turn. Each intermediate config is rebuilt
        /// into a profile so the next definition gets the source type it expects, and the same
        /// Dixon6 target device is passed to every step.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, MonitorSMaxRsvProfile source)
        {
            var tempPro = new Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxRsvTransferDefinition();
            var aaa = _configProfileManager.Value.CreateProfileFromConfig(tempPro.Transfer(targetDevice, source));

            var t1 = new Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxRsvTransferDefinition();
            var rst1 = _configProfileManager.Value.CreateProfileFromConfig(t1.Transfer(targetDevice, aaa));

            var t2 = new Dixon6Transfer.UM.Dixon5ToDixon6.SMax.SMaxRsvTransferDefinition();
            return t2.Transfer(targetDevice, rst1);
        }
        /// <summary>
        /// Resolved on first use, so the service locator only has to be ready by the first
        /// transfer, not when the definition is built.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> _configProfileManager = new Lazy<IConfigProfileManager>(() =>
        {
            return ServiceLocator.Current.GetInstance<IConfigProfileManager>();
        });
    }
}
