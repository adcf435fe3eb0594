namespace CommonDeviceInterface.Profile
{
    /// <summary>
    /// independent columns provided in the overview of the TP cockpit
    /// </summary>
    public enum OverviewColumn
    {
        /// <summary>
        /// None is 0 and means no overview column.
        /// </summary>
        None,
        Input,
        Processing,
        Output
    }
}
