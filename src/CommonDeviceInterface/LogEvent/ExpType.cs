/*
 * Byte-sized expression kinds: the string kinds use low values, and the integer kinds have the
 * high bit 0x80 set.
 */
namespace CommonDeviceInterface.LogEvent
{
    public enum ExpType : byte
    {
        StaticString = 0x01,
        FormatString = 0x02,
        ToString = 0x03,
        Lookup = 0x04,
        GlobalParam = 0x05,

        ToInt = 0x80,
        StaticInt = 0x81,

        ExtendedId = 0x82
    }
}
