/*
 * Registers with MEF a single-channel part factory for the low-frequency variant of absolute
 * bearing vibration. Create builds one part per channel from the channel number, the feeder
 * digital input and the operation-mode settings. SupportsDevice accepts four device types: the
 * Dixon2 and Dixon4 monitor cards and their HW8 variants.
 */
using CommonDeviceInterface.Profile;
using BraroTo;
using Dixon4BaseInterface;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibrationLF;
using Prism.Events;
using System.ComponentModel.Composition;
using WendyBaseInterface;
using DixonProfileModule.Interfaces;

namespace BrinoLia.ProfileDixon.Dual.AbsoluteBearingVibrationLF
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class AbsoluteBearingVibrationLFSingleChannelPartFactory : DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibrationLF.AbsoluteBearingVibrationLFSingleChannelPartFactory
    {
        /// <summary>
        /// MEF calls this constructor and supplies the event aggregator for the base factory.
        /// </summary>
        [ImportingConstructor]
        public AbsoluteBearingVibrationLFSingleChannelPartFactory(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }

        /// <summary>
        /// Every call yields a new part bound to the given channel number and feeder objects, which
        /// are passed through unchanged.
        /// </summary>
        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder)
        {
            return new AbsoluteBearingVibrationLFSingleChannelPart(channelNo, _feederDI, _basicFeeder);
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            // The first three comparisons fall through only when they fail, so a matching Dixon2,
            // Dixon2 HW8 or Dixon4 card returns true. Any other device gets the Dixon4 HW8
            // comparison, which is false for a Dixon6 card.
            if (!(new Dixon2MonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType))
            if (!(new Dixon2MonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType))
            if (!(new Dixon4MonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType))
                return (new Dixon4MonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType);
            
            return true;
        }
    }
}
