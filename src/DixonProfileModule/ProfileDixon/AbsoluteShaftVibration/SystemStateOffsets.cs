namespace DixonProfileModule.ProfileDixon.AbsoluteShaftVibration
{
    /// <summary>
    /// Length in bytes of the system state word (_SystemStatus, uint) that the channel-OK data
    /// sources read from the system status block.
    /// </summary>
    public static class SystemStateOffsets
    {
        public const ushort ME_SYSTEM_STATE = 4;
    }
}
