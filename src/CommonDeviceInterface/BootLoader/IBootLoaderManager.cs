using System.Collections.Generic;
using System.Reflection;

using CommonDeviceInterfaces.Device;

namespace CommonDeviceInterface.BootLoader
{
    /// <summary>
    /// Entry point that selects a boot loader for a device; CreateBootLoader may return null when
    /// none fits.
    /// </summary>
    public interface IBootLoaderManager
    {
        /// <summary>
        /// Determines whether the specified device can host a boot loader.
        /// </summary>
        /// <param name="dev">The device.</param>
        /// <returns>
        ///   <c>true</c> if a boot loader can be created; otherwise, <c>false</c>.
        /// </returns>
        bool CanCreateBootLoader(IDevice dev);

        /// <summary>
        /// Creates the boot loader.
        /// </summary>
        /// <param name="dev">The device.</param>
        /// <returns>
        /// A boot loader or null
        /// </returns>
        IBootLoader CreateBootLoader(IDevice dev);

        /// <summary>
        /// Loads the firmware packages.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        IEnumerable<IFirmwarePackage> LoadFirmwarePackages(string filePath);

        /// <summary>
        /// Gets the firmware package.
        /// </summary>
        IEnumerable<IFirmwarePackage> GetFirmwarePackage(string filePath, Assembly assembly);

        /// <summary>
        /// Returns a downgrade boot loader for the device; check CanCreateDowngradeBootLoader on
        /// the factory first.
        /// </summary>
        IDowngradeBootloader CreateDowngradeBootLoader(IDevice dev);
    }
}
