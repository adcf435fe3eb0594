/*
 * Registers with MEF the factory for the channel option that has no function. It accepts the
 * widest set of device types in these files: eight types, namely the Dixon2, Dixon4, Dixon5 and
 * Dixon6 monitor cards and their HW8 variants. No importing constructor is declared, so MEF builds
 * it through the parameterless constructor.
 */
using CommonDeviceInterface.Profile;
using BraroTo;
using Dixon4BaseInterface;
using ObriVex;
using Dixon6BaseInterface;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.NoFunction;
using System.ComponentModel.Composition;
using WendyBaseInterface;

namespace BrinoLia.ProfileDixon.Dual.NoFunction
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class NoFunctionSingleChannelPartFactory : DixonProfileModule.ProfileDixon.Dual.NoFunction.NoFunctionSingleChannelPartFactory
    {
        /// <summary>
        /// Only the channel number reaches the part; the feeder digital input and operation-mode
        /// settings are accepted to fit the override and then ignored, so they may be null.
        /// </summary>
        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder)
        {
            return new NoFunctionSingleChannelPart(channelNo);
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            // Walks all eight types and returns true at the first match. If the first seven fail,
            // the Dixon6 HW8 comparison decides, so any type outside these eight returns false.
            if (!(new Dixon2MonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType))
            if (!(new Dixon2MonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType))
            if (!(new Dixon4MonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType))
            if (!(new Dixon4MonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType))
            if (!(new Dixon5MonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType))
            if (!(new Dixon5MonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType))
            if (!(new Dixon6MonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType))
                return (new Dixon6MonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType);
            
            return true;
        }
    }
}
