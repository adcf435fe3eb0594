/*
 * Lists the kinds of digital output, and the EnumItemDisplayName attributes give each kind the
 * label key it is displayed under, with COK shown under lblChannelOk.
 */
using CommonDAVFramework.Attributes;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;

namespace DixonProfileModule.ProfileDixon.DigitalOutputMapping
{
    /// <summary>
    /// Values 0 to 2 are stored; keep them fixed.
    /// </summary>
    [EnumItemDisplayName(DigitalOutputType.Alert, "lblAlert")]
    [EnumItemDisplayName(DigitalOutputType.Danger, "lblDanger")]
    [EnumItemDisplayName(DigitalOutputType.COK, "lblChannelOk")]
    public enum DigitalOutputType
    {
        Alert = 0,
        Danger = 1,
        COK = 2
    }
}
