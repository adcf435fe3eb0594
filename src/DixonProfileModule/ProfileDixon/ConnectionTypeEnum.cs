/*
 * Two-wire or four-wire connection, values 0 and 1, with display labels.
 */
using CommonDAVFramework.Attributes;

namespace DixonProfileModule.ProfileDixon
{
    [EnumItemDisplayName(ConnectionTypeEnum.TwoWire, "lblTwoWire")]
    [EnumItemDisplayName(ConnectionTypeEnum.FourWire, "lblFourWire")]
    public enum ConnectionTypeEnum
    {
        TwoWire = 0,
        FourWire = 1
    }
}
