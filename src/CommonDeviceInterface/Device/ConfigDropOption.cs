namespace CommonDeviceInterface.Device
{
    public enum ConfigDropOption
    {
        /// <summary>
        /// Choice made when a configuration is dropped onto a device.
        /// </summary>
        Send,
        PasteAndEdit,
        Paste,
        Cancel,

        /// <summary>
        /// No choice made.
        /// </summary>
        none
    }
}
