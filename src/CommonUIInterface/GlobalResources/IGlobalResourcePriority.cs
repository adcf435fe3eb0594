namespace CommonUIInterface.GlobalResources
{
    /// <summary>
    /// This Interface allows to set the priority of the ressource.
    /// Lowest values are loaded first.
    /// </summary>
    public interface IGlobalResourcePriority
    {
        /// <summary>
        /// Gets the priority-value of the ressource.
        /// Lowest values are loaded first.
        /// </summary>
        int Priority { get; }
    }
}
