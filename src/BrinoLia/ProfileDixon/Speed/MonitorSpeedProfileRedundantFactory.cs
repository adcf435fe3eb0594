/*
 * Factory for the MonitorSpeedProfileRedundant profile. It is exported under the combined and
 * plain config-profile contracts and offered for the 2, 4 and 5 monitor card types.
 */
using System.ComponentModel.Composition;

using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Speed;

using Prism.Events;
using BraroTo;
using ObriVex;
using Dixon4BaseInterface;

namespace BrinoLia.ProfileDixon.Speed
{
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class MonitorSpeedProfileRedundantFactory : DixonProfileModule.ProfileDixon.Speed.MonitorSpeedProfileRedundantFactory
    {
        [ImportingConstructor]
        public MonitorSpeedProfileRedundantFactory(IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
        }

        /// <summary>
        /// No HW8 card type matches here; MonitorSpeedHW8ProfileRedundantFactory covers those.
        /// Evaluation stops at the first match, and a null device passes null to DeviceTypeEqual.
        /// </summary>
        public override bool SupportsDevice(IDevice device)
        {
            var type1 = new Dixon2MonitorCardDeviceType();
            var type2 = new Dixon4MonitorCardDeviceType();
            var type3 = new Dixon5MonitorCardDeviceType();

            return type1.DeviceTypeEqual(device?.DeviceType) ||
                   type2.DeviceTypeEqual(device?.DeviceType) ||
                   type3.DeviceTypeEqual(device?.DeviceType);
        }



        /// <summary>
        /// Returns a new profile on each call.
        /// </summary>
        public override AbstractConfigProfile CreateNew()
        {
            return new MonitorSpeedProfileRedundant();
        }
    }
}
