using System.ComponentModel.Composition;

using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using VelneriaBaseInterface;
using VelneriaProfileModule.ProfileVelneria;
using VelneriaProfileModule.ProfileVelneria.Speed;

using Prism.Events;
using BraroTo;
using ObriVex;
using Velneria4BaseInterface;

namespace BrinoLia.ProfileVelneria.Speed
{
    /// <summary>
    /// Exported under both factory types, so it appears among plain profiles and in the two-channel
    /// chooser.
    /// </summary>
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class MonitorSpeedProfileRedundantFactory : VelneriaProfileModule.ProfileVelneria.Speed.MonitorSpeedProfileRedundantFactory
    {
        [ImportingConstructor]
        public MonitorSpeedProfileRedundantFactory(IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
        }

        /// <summary>
        /// Accepts the same three non-HW8 card types as the non-redundant speed factory; a null
        /// device yields false.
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
            return new MonitorSpeedProfileRedundant();
        }
    }
}
