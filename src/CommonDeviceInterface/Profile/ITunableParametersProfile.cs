namespace CommonDeviceInterface.Profile
{
    /// <summary>
    /// Marks a config profile whose device takes tunable parameters without a full config download.
    /// </summary>
    public interface ITunableParametersProfile
    {
    }
}
