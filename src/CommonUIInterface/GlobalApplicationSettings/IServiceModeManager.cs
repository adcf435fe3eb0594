namespace CommonUIInterface.GlobalApplicationSettings
{
    /// <summary>
    /// Manages the servicemode.
    /// </summary>
    /// <remarks>
    /// Service nonnal Mode = all false, Extended Service Mode = ServiceModeActive=true,
    /// Emergency FW Update mode = ServiceModeActive=true, EmergencyFwUpdateActive=true, Emergency Mode = ServiceModeActive=true, EmergencyModeActive= true;
    /// Telnet Mode = ServiceModeActive=true, TelnetModeActive=true.
    /// </remarks>
    /// <see cref="IDeveloperModeManager"/>
    public interface IServiceModeManager
    {
        /// <summary>
        /// Gets or sets the value that indicates if this device is opend in service mode.
        /// </summary>
        bool ServiceModeActive { get; set; }

        /// <summary>
        /// Gets or sets  FW Update mode.
        /// </summary>
        bool EmergencyFwUpdateActive { get; set; }

        /// <summary>
        /// Gets or sets Emergency Mode.
        /// </summary>
        bool EmergencyModeActive { get; set; }

        /// <summary>
        /// Gets or sets Telnet Mode.
        /// </summary>
        bool TelnetModeActive { get; set; }
    }
}
