namespace CommonDeviceInterface.Profile

{
    /// <summary>
    /// These values may not be changed,
    /// Because this enum is in the profile system
    /// It will break the compatibility.
    /// </summary>
    public enum ChannelEnum : ushort
    {
        /// <summary>
        /// These numeric values are stored by the profile system, so renumbering an entry breaks
        /// compatibility with stored profiles.
        /// </summary>
        Common = 0,

        Channel1 = 1,

        Channel2 = 2,

        Channel3 = 3,

        Channel4 = 4,

        // Please note, that this is not always reasonable and does not represent on which channels a signal is based.
        // Please use the methods from the profile system.
        ChannelComb = 100,

        /// <summary>
        /// NoChannel is 101, apart from the channel numbers and ChannelComb.
        /// </summary>
        NoChannel = 101,
    }
}
