/*
 * RTU response modes in a byte: 0 lets only the active card respond, and 1 lets both cards
 * respond.
 */
using CommonDAVFramework.Attributes;

namespace CommonDeviceInterface.Service
{
    [EnumItemDisplayName(RtuModeEnum.OnlyActiveCardResponses, "lblOnlyActiveCardResponses")]
    [EnumItemDisplayName(RtuModeEnum.BothCardResponses, "lblBothCardResponses")]
    public enum RtuModeEnum : byte
    {
        OnlyActiveCardResponses = 0x00,
        BothCardResponses = 0x01,
    }
}
