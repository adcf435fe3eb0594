/*
 * Registers with MEF a distance/static single-channel part factory that creates one part per
 * channel. Its device check accepts six monitor card types: the Dixon2, Dixon4 and Dixon5 cards
 * and their HW8 variants. The constructor only forwards the injected event aggregator to the base
 * factory.
 */
using CommonDeviceInterface.Profile;
using BraroTo;
using Dixon4BaseInterface;
using ObriVex;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.DistStat;
using Prism.Events;
using System.ComponentModel.Composition;
using WendyBaseInterface;

namespace BrinoLia.ProfileDixon.Dual.DistStat
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class DistStatSingleChannelPartFactory : DixonProfileModule.ProfileDixon.Dual.DistStat.DistStatSingleChannelPartFactory
    {
        /// <summary>
        /// MEF constructs the factory here and supplies the event aggregator.
        /// </summary>
        [ImportingConstructor]
        public DistStatSingleChannelPartFactory(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }

        /// <summary>
        /// The new part receives the channel number, feeder digital input and operation-mode
        /// settings exactly as passed.
        /// </summary>
        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder)
        {
            return new DistStatSingleChannelPart(channelNo, _feederDI, _basicFeeder);
        }
        public override bool SupportsDevice(IWendyDevice device)
        {
            // The chain returns true as soon as one of the first five types matches. Otherwise it
            // returns the Dixon5 HW8 comparison, so a Dixon6 card or a null device type falls
            // through to that last check.
            if (!(new Dixon2MonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType))
            if (!(new Dixon2MonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType))
            if (!(new Dixon4MonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType))
            if (!(new Dixon4MonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType))
            if (!(new Dixon5MonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType))
                return (new Dixon5MonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType);
            
            return true;
        }
    }
}
