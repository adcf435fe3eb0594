/*
 * Factory for the SMax Rsv monitor profile. It is exported under both the config-profile and the
 * combined config-profile contracts, so it can appear in either list, including the
 * combined-channel descriptor's factory set.
 */
using System.ComponentModel.Composition;

using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibration;
using Prism.Events;
using BraroTo;

namespace BrinoLia.ProfileDixon.SMax.RelativeShaftVibration
{
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]

    public class MonitorSMaxRsvProfileFactory : DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibration.MonitorSMaxRsvProfileFactory
    {
        [ImportingConstructor]
        public MonitorSMaxRsvProfileFactory(IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
        }

        /// <summary>
        /// Only the 2 monitor card and its HW8 variant qualify. The device-type instances are
        /// rebuilt on every call.
        /// </summary>
        public override bool SupportsDevice(IDevice device)
        {
            var type1 = new Dixon2MonitorCardDeviceType();
            var type2 = new Dixon2MonitorCardHW8DeviceType();

            return type1.DeviceTypeEqual(device?.DeviceType) ||
                   type2.DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// Each call returns a new profile, so separate creations share no state.
        /// </summary>
        public override AbstractConfigProfile CreateNew()
        {
            return new MonitorSMaxRsvProfile();
        }
    }
}
