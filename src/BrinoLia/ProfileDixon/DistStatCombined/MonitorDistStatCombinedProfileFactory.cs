/*
 * Publishes the shared distance/static combined factory to MEF under both factory contracts,
 * limited to the Dixon2 monitor card and its HW8 variant. CreateNew here returns the tandem cone
 * profile. The constructor only forwards the injected event aggregator to the base factory.
 */
using CommonDeviceInterface.Profile;
using BraroTo;
using Dixon4BaseInterface;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.DistStatCombined;
using DixonProfileModule.ProfileDixon.DistStatCombined.Cone;
using Prism.Events;
using System.ComponentModel.Composition;
using ObriVex;
using Dixon6BaseInterface;

namespace BrinoLia.ProfileDixon.DistStatCombined
{
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class MonitorDistStatCombinedProfileFactory : DixonProfileModule.ProfileDixon.DistStatCombined.MonitorDistStatCombinedProfileFactory
    {
        /// <summary>
        /// MEF builds the factory through this constructor and supplies the event aggregator.
        /// </summary>
        [ImportingConstructor]
        public MonitorDistStatCombinedProfileFactory(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }

        public override bool SupportsDevice(IDevice device)
        {
            // The first comparison that matches returns true. Otherwise the result is the HW8
            // comparison, for example false for a Dixon4 card.
            if (!(new Dixon2MonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType))
                return (new Dixon2MonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType);
            
            return true;
        }
        /// <summary>
        /// Returns a new tandem cone profile on every call, so callers never share one instance.
        /// </summary>
        public override AbstractConfigProfile CreateNew()
        {
            return new MonitorTandemConeProfile();
        }
    }
}
