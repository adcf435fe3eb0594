/*
 * Factory for the HW8 speed monitor profile. It is exported under the combined and plain
 * config-profile contracts and offered only for the HW8 variants of the 2, 4 and 5 monitor cards.
 */
using System.ComponentModel.Composition;

using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.SpeedHW8;
using BraroTo;
using ObriVex;
using Dixon4BaseInterface;
using Prism.Events;

namespace BrinoLia.ProfileDixon.SpeedHW8
{
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]

    public class MonitorSpeedHW8ProfileFactory : DixonProfileModule.ProfileDixon.SpeedHW8.MonitorSpeedHW8ProfileFactory
    {
        [ImportingConstructor]
        public MonitorSpeedHW8ProfileFactory(IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
        }

        /// <summary>
        /// Non-HW8 cards do not match here; MonitorSpeedProfileFactory covers those. Evaluation
        /// stops at the first match, and a null device passes null to DeviceTypeEqual.
        /// </summary>
        public override bool SupportsDevice(IDevice device)
        {
            var type1 = new Dixon2MonitorCardHW8DeviceType();
            var type2 = new Dixon4MonitorCardHW8DeviceType();
            var type3 = new Dixon5MonitorCardHW8DeviceType();

            return type1.DeviceTypeEqual(device?.DeviceType) || 
                type2.DeviceTypeEqual(device?.DeviceType) || 
                type3.DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// Returns a new profile on each call.
        /// </summary>
        public override AbstractConfigProfile CreateNew()
        {
            return new MonitorSpeedHW8Profile();
        }
    }
}
