using System;
using System.Collections.Generic;

namespace CommonDeviceInterface.Device
{
    /// <summary>
    /// Device can provide information, if it is connected via FTDI.
    /// </summary>
    public interface IIpConnectable
    {
        /// <summary>
        /// All URIs the device can be reached at.
        /// </summary>
        IEnumerable<Uri> Addresses { get; }

        bool IsConnectedViaFtdi();
    }
}
