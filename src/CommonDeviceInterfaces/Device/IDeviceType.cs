namespace CommonDeviceInterfaces.Device
{
    /// <summary>
    /// Describes a device type
    /// </summary>
    public interface IDeviceType
    {
        /// <summary>
        /// DeviceType as string
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Device name of the device type 
        /// </summary>
        string LongDisplayName { get; }

        /// <summary>
        /// Test if two device type are equal 
        /// </summary>
        /// <note>
        /// Compares only the internal device type identifier not the whole superstructure
        /// </note>
        /// <param name="deviceType">The dev type.</param>
        /// <returns></returns>
        bool DeviceTypeEqual(IDeviceType deviceType);

        /// <summary>
        /// Definiert die Sortierreihenfolge bei der Darstellung im User-Interface bzw. im Device Menü.
        /// </summary>
        decimal UIOrder { get; }
    }
}
