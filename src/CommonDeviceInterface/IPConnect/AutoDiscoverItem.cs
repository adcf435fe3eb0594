using System;

namespace CommonDeviceInterface.IPConnect
{
    /// <summary>
    /// A device found on the network by an auto discover service.
    /// </summary>
    public class AutoDiscoverItem
    {
        /// <summary>
        /// Address to connect to.
        /// </summary>
        public Uri Url { get; set; }

        /// <summary>
        /// Name shown to the user.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Identifies the device independent of its address.
        /// </summary>
        public string UniqueID { get; set; }

        /// <summary>
        /// Time the device was last heard of.
        /// </summary>
        public DateTime LastContact { get; set; }
    }
}
