namespace CommonUIInterface.GlobalApplicationSettings
{
    /// <summary>
    /// Manages the developermode.
    /// </summary>
    /// <remarks>
    /// Developers have additional views to see into code in runtimee.
    /// </remarks>
    /// <see cref="IFactoryModeManager"/>
    public interface IDeveloperModeManager
    {
        /// <summary>
        /// Gets or sets the value that indicates if this database is opend in developmere mode.
        /// </summary>
        bool DeveloperModeActive { get; set; }
        /// <summary>
        /// Read-only, unlike DeveloperModeActive; the token value comes from the implementing
        /// manager.
        /// </summary>
        string DeveloperModeCultureToken { get; }
    }
}
