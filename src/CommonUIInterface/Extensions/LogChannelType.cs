/*
 * Byte-sized channel identifiers: 1 and 2 are whole channels, 12 to 19 are A/B pairs for channels
 * one to four, and 0, 20 and 21 are special values.
 */
namespace CommonUIInterface.Extensions
{
    // Channel 1 A,B : 12,13
    // Channel 2 A,B : 14,15
    // Channel 3 A,B : 16,17
    // Channel 4 A,B : 18,19
    public enum LogChannelType : byte
    {
        NA = 0,
        Channel1 = 1,
        Channel2 = 2,
        Channel1A = 12,
        Channel1B = 13,
        Channel2A = 14,
        Channel2B = 15,
        Channel3A = 16,
        Channel3B = 17,
        Channel4A = 18,
        Channel4B = 19,
        ChannelVarious = 20,
        ChannelCombined = 21
    }
}
