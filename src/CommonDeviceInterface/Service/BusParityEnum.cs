/*
 * Bus parity choices stored in one byte: None is 0, Even is 1 and Odd is 2.
 */
using CommonDAVFramework.Attributes;

namespace CommonDeviceInterface.Service
{
    [EnumItemDisplayName(BusParityEnum.None, "lblNone")]
    [EnumItemDisplayName(BusParityEnum.Even, "lblEven")]
    [EnumItemDisplayName(BusParityEnum.Odd, "lblOdd")]
    public enum BusParityEnum : byte
    {
        None = 0x00,
        Even = 0x01,
        Odd = 0x02
    }
}
