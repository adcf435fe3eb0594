using System.Collections.Generic;
using System.Windows.Media;

using CommonDeviceInterfaces.Device;

namespace CommonDeviceInterface.Device
{
    /// <summary>
    /// Modells the possibility to group device types into proper groups and subgroups.
    /// </summary>
    public interface IDeviceTypeGroup
    {
        /// <summary>
        /// Display name and icon shown for the group in the UI.
        /// </summary>
        string DisplayName { get; }

        ImageSource Icon { get; }

        IEnumerable<IDeviceTypeGroup> Subgroups { get; }

        /// <summary>
        /// Gets the device support descriptions, which are subject to forming this group.
        /// This highest parent have to provide all possible descriptions.
        /// </summary>
        IEnumerable<DeviceSuportDescription> DeviceSuportDescriptions { get; }

        /// <summary>
        /// Gets the order, defining which item is shown first.
        /// </summary>
        int Order { get; }
    }
}
