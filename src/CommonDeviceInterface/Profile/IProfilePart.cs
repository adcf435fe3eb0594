namespace CommonDeviceInterface.Profile
{
    /// <summary>
    /// interface for nested profile parts
    /// most used in the UM 1400 profile
    /// </summary>
    public interface IProfilePart
    {
        /// <summary>
        /// The parent profile this part belongs to.
        /// </summary>
        AbstractConfigProfile Profile { get; set; }
    }
}
