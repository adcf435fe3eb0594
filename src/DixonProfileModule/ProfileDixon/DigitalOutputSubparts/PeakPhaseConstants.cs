namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    /// <summary>
    /// Tags of the blocks that the peak/phase outputs 1 and 2 allocate; the other outputs use
    /// 16 * n + 1 and 16 * n + 2, and 17/18 is the pair no other output takes.
    /// </summary>
    public enum TagEnum : ushort
    {
        PeakPhaseDigOutput1 = 17,
        PeakPhaseDigOutput2 = 18,
    }

    /// <summary>
    /// Order of an info notification, as the other measurements write it (600).
    /// </summary>
    public enum NotificationInfoOrder
    {
        UMDixonWearLevel = 600,
    }

    /// <summary>
    /// Ids of the orders Na to Ne that the peak/phase output offers.
    /// </summary>
    public enum SourceId : ushort
    {
        NA = 1,
        NB = 2,
        NC = 3,
        ND = 4,
        NE = 5,
    }
}
