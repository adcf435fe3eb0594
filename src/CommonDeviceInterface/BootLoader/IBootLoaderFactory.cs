using CommonDeviceInterfaces.Device;

namespace CommonDeviceInterface.BootLoader
{
    public interface IBootLoaderFactory
    {
        /// <summary>
        /// Determines whether the specified device can host a boot loader.
        /// </summary>
        /// <param name="dev">The device.</param>
        bool CanCreateBootLoader(IDevice dev);

        /// <summary>
        /// Creates the boot loader.
        /// </summary>
        /// <param name="dev">The device.</param>
        /// <returns>A boot loader</returns>
        IBootLoader CreateBootLoader(IDevice dev);

        /// <summary>
        /// Determines whether can create a downgrade boot loader.
        /// </summary>
        /// <param name="dev">The device.</param>
        /// <returns>
        ///   <c>true</c> if can create a downgrade boot loader; otherwise, <c>false</c>.
        /// </returns>
        bool CanCreateDowngradeBootLoader(IDevice dev);
    }
}
