/*
 * Groups ushort base offsets spaced 1000 apart, from 0 to 4000.
 */
namespace CommonDeviceInterface.LogEvent;

class LogOffset
{
    public const ushort CC_AND_CP = 0x0000;
    public const ushort UM = 0x3E8;
    public const ushort TP = 0x7D0;
    public const ushort RC = 0xBB8;
    public const ushort SS = 0xFA0;
}
