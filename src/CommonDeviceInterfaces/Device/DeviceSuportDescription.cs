namespace CommonDeviceInterfaces.Device
{
    using System.Windows.Media;
    using CommonUIInterface.GlobalResources;

    /// <summary>
    /// Describes a device type a factory can create: its group in the device menu, its version and
    /// the resource key of its icon.
    /// </summary>
    public class DeviceSuportDescription
    {
        private readonly string _iconKey;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceSuportDescription"/> class.
        /// </summary>
        /// <param name="deviceType">The device type.</param>
        /// <param name="deviceGroup">The group the device is listed in.</param>
        /// <param name="version">The version; of several descriptions of one device type the highest is offered.</param>
        /// <param name="iconKey">The resource key of the icon.</param>
        public DeviceSuportDescription(IDeviceType deviceType, string deviceGroup, int version, string iconKey)
        {
            DeviceType = deviceType;
            DeviceGroup = deviceGroup;
            Version = version;
            _iconKey = iconKey;
        }

        /// <summary>
        /// Gets the device type.
        /// </summary>
        public IDeviceType DeviceType { get; }

        /// <summary>
        /// Gets the group the device is listed in.
        /// </summary>
        public string DeviceGroup { get; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        public int Version { get; }

        /// <summary>
        /// Gets the icon from the global resources.
        /// </summary>
        public ImageSource Icon
        {
            get { return new GlobalResourceDictionary()[_iconKey] as ImageSource; }
        }
    }
}
