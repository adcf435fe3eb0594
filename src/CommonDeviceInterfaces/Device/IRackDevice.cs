namespace CommonDeviceInterfaces.Device
{
    using CommonDeviceInterface.Device;

    /// <summary>
    /// Describes a rack device with an ability to hold other devices and to expand the device list with these devices
    /// </summary>
    public interface IRackDevice : IDeviceContainer, ICleanUp, IDevice
    {
        /// <summary>
        /// Gibt den Steckplatz, in dem ein primäres Kommunikationsmodul steckt, an.
        /// </summary>
        byte? GetPrimaryComCardSlot();

        /// <summary>
        /// Gibt den Steckplatz, in dem ein sekundäres Kommunikationsmodul steckt, an.
        /// </summary>
        byte? GetSecondaryComCardSlot();
    }
}
