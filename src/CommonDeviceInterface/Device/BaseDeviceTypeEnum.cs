/*
 * Base device types, each with the short display name its attribute attaches. The values run from
 * 0 to 5.
 */
using CommonDAVFramework.Attributes;

namespace CommonDeviceInterface.Device
{
    [EnumItemDisplayName(BaseDeviceTypeEnum.NO_CARD_DEVICETYPE, "")]
    [EnumItemDisplayName(BaseDeviceTypeEnum.DEVICETYPE_UM, "UM")]
    [EnumItemDisplayName(BaseDeviceTypeEnum.DEVICETYPE_TP, "TP")]
    [EnumItemDisplayName(BaseDeviceTypeEnum.DEVICETYPE_RC, "RC")]
    [EnumItemDisplayName(BaseDeviceTypeEnum.DEVICETYPE_CC, "CC")]
    [EnumItemDisplayName(BaseDeviceTypeEnum.DEVICETYPE_CP, "CP")]
    public enum BaseDeviceTypeEnum
    {
        /// <summary>
        /// Zero, the enum's default value, means no card and displays as an empty name.
        /// </summary>
        NO_CARD_DEVICETYPE = 0,
        DEVICETYPE_UM = 1,
        DEVICETYPE_TP = 2,
        DEVICETYPE_RC = 3,
        DEVICETYPE_CC = 4,
        DEVICETYPE_CP = 5
    }
}
