namespace CommonDeviceInterfaces.Device
{
    /// <summary>
    /// Describes the type and version of a device type it its configuration
    /// </summary>
    /// <note>
    /// Should only used if no other Device type can be used
    /// </note>
    public enum DeviceTypeVersionPriority
    {
        /// <summary>
        /// Config Version 1.0 to 1.1
        /// </summary>
        Bob = 0,

        /// <summary>
        /// Config Version 2.0 to 2.2
        /// </summary>
        Wendy = 100,

        /// <summary>
        /// Config Version 3.0 to 3.3
        /// </summary>
        Zalmevan = 200,

        /// <summary>
        /// Config Version 4.0 to 4.x
        /// </summary>
        Zalmevan2 = 300,

        /// <summary>
        /// Config Version 5.0 to 5.x
        /// </summary>
        Dixon = 400,

        /// <summary>
        /// Config Version 6.0 to 6.x
        /// </summary>
        Brodbent = 500
    }
}
