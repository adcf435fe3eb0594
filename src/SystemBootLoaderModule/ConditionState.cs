namespace SystemBootLoaderModule
{
    /// <summary>
    /// Result of one precondition of the system update: not yet checked, met or not met.
    /// </summary>
    public enum ConditionState
    {
        NA,
        Ok,
        Failed
    }
}
