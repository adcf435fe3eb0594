/*
 * Registers with MEF a dynamic-pressure single-channel part factory. It builds one part per
 * channel from the channel number, the feeder digital input and the operation-mode settings.
 * SupportsDevice limits use to four types: the Dixon2 and Dixon4 monitor cards and their HW8
 * variants.
 */
using CommonDeviceInterface.Profile;
using BraroTo;
using Dixon4BaseInterface;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.DynamicPressure;
using Prism.Events;
using System.ComponentModel.Composition;
using WendyBaseInterface;

namespace BrinoLia.ProfileDixon.Dual.DynamicPressure
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class DynamicPressureSingleChannelPartFactory : DixonProfileModule.ProfileDixon.Dual.DynamicPressure.DynamicPressureSingleChannelPartFactory
    {
        /// <summary>
        /// MEF injects the event aggregator through this constructor for use by the base factory.
        /// </summary>
        [ImportingConstructor]
        public DynamicPressureSingleChannelPartFactory(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }

        /// <summary>
        /// Returns a new part per call, passing the channel number and both feeder objects through
        /// unchanged.
        /// </summary>
        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder)
        {
            return new DynamicPressureSingleChannelPart(channelNo, _feederDi, _basicFeeder);
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            // True at the first match among the Dixon2, Dixon2 HW8 and Dixon4 types. Any other
            // device gets the Dixon4 HW8 comparison, so Dixon5 and Dixon6 cards are rejected.
            if (!(new Dixon2MonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType))
            if (!(new Dixon2MonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType))
            if (!(new Dixon4MonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType))
                return (new Dixon4MonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType);
            
            return true;
        }
    }
}
