/*
 * MEF-exported factory that accepts any device implementing IWendyDevice and returns a new
 * SystemFirmwareDowngradeImpl for it, both for normal and for downgrade boot-loader requests.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface;

namespace SystemBootLoaderModule
{
    [Export(typeof(IBootLoaderFactory))]
    public class SystemFirmwareDowngradeFactory : IBootLoaderFactory
    {
        public bool CanCreateBootLoader(IDevice dev)
        {
            if ((dev as IWendyDevice) == null)
                return false;
            return true;
        }

        /// <summary>
        /// The device argument is not used; each call builds a fresh instance.
        /// </summary>
        public IBootLoader CreateBootLoader(IDevice dev)
        {
            return new SystemFirmwareDowngradeImpl();
        }

        public bool CanCreateDowngradeBootLoader(IDevice dev)
        {
            return CanCreateBootLoader(dev);
        }
    }
}
