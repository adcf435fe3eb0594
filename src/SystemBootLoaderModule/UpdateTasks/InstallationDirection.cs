namespace SystemBootLoaderModule.UpdateTasks
{
    /// <summary>
    /// Whether a package's version lies above, at or below the version on the card.
    /// </summary>
    public enum InstallationDirection
    {
        UNKNOWN,
        UP,
        EQUAL,
        DOWN
    }
}
