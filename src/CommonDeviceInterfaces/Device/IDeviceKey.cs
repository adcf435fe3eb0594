namespace CommonDeviceInterfaces.Device
{
    /// <summary>
    /// Describes a Device key to identifie a single device
    /// </summary>
    public interface IDeviceKey
    {
        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether this instance is virtual.
        /// </summary>
        bool IsVirtual { get; }

        /// <summary>
        /// Gets a display name in the format DeviceType - SerialNumber
        /// </summary>
        string DisplayName { get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Determines whether the specified <paramref name="key" /> is equal to this instance.
        /// </summary>
        /// <param name="key">The <see cref="IDeviceKey"/> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="IDeviceKey" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        bool Equals(IDeviceKey key);

        #endregion
    }
}
