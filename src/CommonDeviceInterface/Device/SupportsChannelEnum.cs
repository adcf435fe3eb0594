using System;

namespace CommonDeviceInterface.Device
{
    /// <summary>
    /// This enum should contain all possible numbers of channels
    ///
    /// If device supports something put it here to make it bitmask-safe
    /// </summary>
    [Flags]
    public enum SupportsChannelEnum
    {
        /// <summary>
        /// Values are powers of two so several channels can be combined in one bitmask. NONE is 0
        /// and therefore matches every HasFlag test.
        /// </summary>
        NONE = 0x00,
        CHANNEL_1 = 0x01,
        CHANNEL_2 = 0x02,
        CHANNEL_3 = 0x04,
        CHANNEL_4 = 0x08,
        CHANNEL_5 = 0x10,
        /// <summary>
        /// CHANNEL_6 is 0x20, the sixth bit; the next single-channel flag would be 0x80 because
        /// 0x40 is taken by CHANNEL_ALL.
        /// </summary>
        CHANNEL_6 = 0x20,

        // All all channels or all bits makes no sense, implemented now specifically
        CHANNEL_ALL = 0x40
    }
}
