using System.ComponentModel.Composition;

using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using VelneriaBaseInterface;
using VelneriaProfileModule.ProfileVelneria;
using VelneriaProfileModule.ProfileVelneria.Speed;
using Prism.Events;
using BraroTo;
using Velneria4BaseInterface;
using ObriVex;


namespace BrinoLia.ProfileVelneria.Speed
{
    /// <summary>
    /// Exported under both factory types, so it appears among plain profiles and in the two-channel
    /// chooser.
    /// </summary>
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class MonitorSpeedProfileFactory : VelneriaProfileModule.ProfileVelneria.Speed.MonitorSpeedProfileFactory
    {
        [ImportingConstructor]
        public MonitorSpeedProfileFactory(IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
        }

        /// <summary>
        /// Accepts the non-HW8 card types of the 2, 4 and 5 families; a null device yields false
        /// through the null-conditional access.
        /// </summary>
        public override bool SupportsDevice(IDevice device)
        {
            var type1 = new Velneria2MonitorCardDeviceType();
            var type2 = new Velneria4MonitorCardDeviceType();
            var type3 = new Velneria5MonitorCardDeviceType();

            return type1.DeviceTypeEqual(device?.DeviceType) ||
                   type2.DeviceTypeEqual(device?.DeviceType) ||
                   type3.DeviceTypeEqual(device?.DeviceType);
        }


        public override AbstractConfigProfile CreateNew()
        {
            return new MonitorSpeedProfile();
        }
    }
}
