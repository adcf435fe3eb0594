/*
 * Uint codes, numbered 1 to 4, for the kinds of data a notification telegram carries, each mapped
 * to a display-name resource key.
 */
using CommonDAVFramework.Attributes;
using System.Runtime;

namespace SpeedyConverterModule.Protocol
{
    [EnumItemDisplayName(NotificationDataTypes.STATUSDATA, "lblStatusValues")]
    [EnumItemDisplayName(NotificationDataTypes.TIMEDATA, "lblTimeData")]
    [EnumItemDisplayName(NotificationDataTypes.RESET, "lblReset")]
    [EnumItemDisplayName(NotificationDataTypes.CALIBRATIONSTATE, "lblCalibrationState")]
    public enum NotificationDataTypes : uint
    {
        STATUSDATA = 0x01,
        TIMEDATA = 0x02,
        RESET = 0x03,
        CALIBRATIONSTATE = 0x04
    }
}
