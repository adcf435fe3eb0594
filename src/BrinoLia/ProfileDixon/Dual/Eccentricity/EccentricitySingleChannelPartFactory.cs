/*
 * Registers with MEF an eccentricity single-channel part factory that builds a part per channel
 * from the channel number and the two feeder objects. Its device check accepts only the Dixon2
 * monitor card and its HW8 variant.
 */
using CommonDeviceInterface.Profile;
using CommonUIInterfaces.I18n;
using BraroTo;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.Eccentricity;
using Prism.Events;
using System.ComponentModel.Composition;
using WendyBaseInterface;


namespace BrinoLia.ProfileDixon.Dual.Eccentricity
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class EccentricitySingleChannelPartFactory : DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPartFactory
    {
        /// <summary>
        /// MEF builds the factory here and supplies the event aggregator for the base factory.
        /// </summary>
        [ImportingConstructor]
        public EccentricitySingleChannelPartFactory(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }

        /// <summary>
        /// Each call returns a new part for the given channel, carrying the caller's feeder input
        /// and settings.
        /// </summary>
        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder)
        {
            return new EccentricitySingleChannelPart(channelNo, _feederDi, _basicFeeder);
        }
        public override bool SupportsDevice(IWendyDevice device)
        {
            // Unlike the other dual factories here, only two types pass: the Dixon2 card returns
            // true at once, and any other device gets the HW8 comparison, so a Dixon4 card returns
            // false.
            if (!(new Dixon2MonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType))
                return (new Dixon2MonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType);
            
            return true;
        }
    }
}
