/*
 * Exported through MEF as an IBootLoaderFactory, it offers a SpeedyBootLoaderImpl only for a
 * SpeedyDevice whose Key is not virtual, and never offers a downgrade boot loader.
 */
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterfaces.Device;
using System.ComponentModel.Composition;

namespace SpeedyConverterModule.Bootloader
{
    [Export(typeof(IBootLoaderFactory))]
    public class SpeedyBootLoaderFactory : IBootLoaderFactory
    {
        public bool CanCreateBootLoader(IDevice dev)
        {
            if (dev == null)
            {
                return false;
            }

            if (!(dev is SpeedyDevice speedyDev))
            {
                return false;
            }

            return !speedyDev.Key.IsVirtual;
        }

        /// <summary>
        /// This method checks only the type; the IsVirtual filter lives in CanCreateBootLoader. Any
        /// other device gets null.
        /// </summary>
        public IBootLoader CreateBootLoader(IDevice dev)
        {
            if (dev is SpeedyDevice speedyDev)
            {
                return new SpeedyBootLoaderImpl { SpeedyDevice = speedyDev };
            }

            return null;
        }

        public bool CanCreateDowngradeBootLoader(IDevice dev)
        {
            return false;
        }
    }
}
