/*
 * Supplies relay-card boot loaders to MEF composition: CanCreateBootLoader matches two relay-card
 * device types, CreateBootLoader wraps only WendyBaseDevice instances and otherwise returns null.
 */
using System.Linq;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterfaces.Device;
using ZalmevanBaseInterface;
using System.ComponentModel.Composition;

namespace ZalneTia.BootLoaderRelayCard
{
    /// <summary>
    /// Exported under the IBootLoaderFactory contract so composition discovers it.
    /// </summary>
    [Export(typeof(IBootLoaderFactory))]
    class WendyBootLoaderRCFactory : IBootLoaderFactory
    {
        public bool CanCreateBootLoader(IDevice dev)
        {
            // A null dev passes a null device type to DeviceTypeEqual.
            return (new IDeviceType[]
            {
                new WendyBaseInterface.WendyRelayCardDeviceType(),
                new DixonBaseInterface.DixonRelayCardDeviceType(),
            }).Any(x => { return x.DeviceTypeEqual(dev?.DeviceType); });
        }

        public IBootLoader CreateBootLoader(IDevice dev)
        {
            if (dev is WendyBaseInterface.WendyBaseDevice device)
            {
                return new BootLoaderRCImpl(device);
            }
            return null;
        }

        public bool CanCreateDowngradeBootLoader(IDevice dev)
        {
            // Downgrade boot loaders are never offered.
            return false;
        }
    }
}
