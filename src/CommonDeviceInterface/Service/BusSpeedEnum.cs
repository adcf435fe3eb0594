/*
 * Bus speeds whose values are the baud rates themselves, written in hex. For example, 0x2580 is
 * 9600, 0x4B00 is 19200 and 0x9600 is 38400.
 */
using CommonDAVFramework.Attributes;

namespace CommonDeviceInterface.Service
{
    [EnumItemDisplayName(BusSpeedEnum.B9600, "lbl9600Baud")]
    [EnumItemDisplayName(BusSpeedEnum.B19200, "lbl19200Baud")]
    [EnumItemDisplayName(BusSpeedEnum.B38400, "lbl38400Baud")]
    public enum BusSpeedEnum : uint
    {
        B9600 = 0x2580,
        B19200 = 0x4B00,
        B38400 = 0x9600,
    }
}
