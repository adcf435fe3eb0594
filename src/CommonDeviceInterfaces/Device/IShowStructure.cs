namespace CommonDeviceInterfaces.Device
{
    using CommonDeviceInterface.Device;

    /// <summary>
    /// Describes an device with an view to show the Structure 
    /// </summary>
    public interface IShowStructure
    {
        /// <summary>
        /// Shows the structure.
        /// </summary>
        void ShowStructure();
    }
}
