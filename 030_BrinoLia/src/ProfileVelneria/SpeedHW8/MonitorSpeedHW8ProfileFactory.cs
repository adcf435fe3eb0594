using System.ComponentModel.Composition;

using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using VelneriaBaseInterface;
using VelneriaProfileModule.ProfileVelneria;
using VelneriaProfileModule.ProfileVelneria.SpeedHW8;
using BraroTo;
using ObriVex;
using Velneria4BaseInterface;
using Prism.Events;

namespace BrinoLia.ProfileVelneria.SpeedHW8
{
    /// <summary>
    /// Exported under both factory types, so it appears among plain profiles and in the two-channel
    /// chooser.
    /// </summary>
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]

    public class MonitorSpeedHW8ProfileFactory : VelneriaProfileModule.ProfileVelneria.SpeedHW8.MonitorSpeedHW8ProfileFactory
    {
        [ImportingConstructor]
        public MonitorSpeedHW8ProfileFactory(IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
        }

        /// <summary>
        /// Accepts only the HW8 variants of the 2, 4 and 5 families; a null device yields false
        /// through the null-conditional access.
        /// </summary>
        public override bool SupportsDevice(IDevice device)
        {
            var type1 = new Velneria2MonitorCardHW8DeviceType();
            var type2 = new Velneria4MonitorCardHW8DeviceType();
            var type3 = new Velneria5MonitorCardHW8DeviceType();

            return type1.DeviceTypeEqual(device?.DeviceType) || 
                type2.DeviceTypeEqual(device?.DeviceType) || 
                type3.DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new MonitorSpeedHW8Profile();
        }
    }
}
