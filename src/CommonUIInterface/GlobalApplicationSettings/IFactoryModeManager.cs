namespace CommonUIInterface.GlobalApplicationSettings
{
    /// <summary>
    /// Manages the factorymode.
    /// </summary>
    /// <remarks>
    /// Devices in Factorymode has got a factory reset. A user can't use this devices by USB at the beginning. 
    /// </remarks>
    /// <see cref="IDeveloperModeManager"/>
    public interface IFactoryModeManager
    {
        /// <summary>
        /// Gets the value that indicates if this database is opend in factory mode.
        /// </summary>
        bool FactoryModeActive { get; }
    }
}
