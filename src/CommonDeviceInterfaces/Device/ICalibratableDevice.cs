namespace CommonDeviceInterfaces.Device
{
    using System.ComponentModel;
    using CommonAdministrativeInterface.Reporting;

    /// <summary>
    /// Describes an device class that has the ability to be calibrated by cvu
    /// </summary>
    public interface ICalibratableDevice : IDevice, INotifyPropertyChanged
    {
        /// <summary>
        /// Returns a new measured value through the device in the device base unit
        /// </summary>
        /// <returns>the measured value</returns>
        double MeasureValue();

        /// <summary>
        /// Generates the header information 
        /// </summary>
        /// <returns>the header info of the device</returns>
        CaliVeriHeaderInformation GetHeader();

        /// <summary>
        /// Gets the requested config version
        /// </summary>
        /// <remarks>
        /// that these following value overwrites one ore more value from the running config without overwriting the running config
        /// </remarks>
        ushort ReqConfigVersion { get; }

        /// <summary>
        /// Sends a device config to a device and overwrites specified configuration values
        /// </summary>
        /// <param name="config">The configuration.</param>
        /// <param name="ManualOverwriteConfigSettings">if set to <c>true</c> [manual overwrite config settings].</param>
        void SendConfig(IDeviceConfig config,  bool ManualOverwriteConfigSettings = true);
    }
}
