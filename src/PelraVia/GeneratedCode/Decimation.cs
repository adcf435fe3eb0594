/*
 * Lists the selectable decimation frequencies, where each member's numeric value is the frequency
 * in hertz named in the member, so (int)Decimation.FREQ_6857HZ is 6857 and the value itself is the
 * rate. Each member is also paired with a label key through EnumItemDisplayName, and both the
 * attributes and the members are ordered from highest to lowest frequency.
 */
using CommonDAVFramework.Attributes;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// The values are not consecutive, so stepping through the list by incrementing does not work:
    /// FREQ_96000HZ + 1 is 96001, which has no member, while Enum.GetValues returns the members in
    /// ascending order, 1 to 96000, the reverse of the declaration order here. The default value 0
    /// also has no member, and casting any rate not listed, such as (Decimation)500, gives a value
    /// with no name and no label key. A new frequency needs both a member whose value equals its
    /// rate and a matching EnumItemDisplayName attribute, or it will have no label.
    /// </summary>
    [EnumItemDisplayName(FREQ_96000HZ, "lblDecimationfrequency96000hz")]
    [EnumItemDisplayName(FREQ_48000HZ, "lblDecimationfrequency48000hz")]
    [EnumItemDisplayName(FREQ_24000HZ, "lblDecimationfrequency24000hz")]
    [EnumItemDisplayName(FREQ_12000HZ, "lblDecimationfrequency12000hz")]
    [EnumItemDisplayName(FREQ_8000HZ, "lblDecimationfrequency8000hz")]
    [EnumItemDisplayName(FREQ_6857HZ, "lblDecimationfrequency6857hz")]
    [EnumItemDisplayName(FREQ_6000HZ, "lblDecimationfrequency6000hz")]
    [EnumItemDisplayName(FREQ_5333HZ, "lblDecimationfrequency5333hz")]
    [EnumItemDisplayName(FREQ_4363HZ, "lblDecimationfrequency4363hz")]
    [EnumItemDisplayName(FREQ_4000HZ, "lblDecimationfrequency4000hz")]
    [EnumItemDisplayName(FREQ_3692HZ, "lblDecimationfrequency3692hz")]
    [EnumItemDisplayName(FREQ_3000HZ, "lblDecimationfrequency3000hz")]
    [EnumItemDisplayName(FREQ_2526HZ, "lblDecimationfrequency2526hz")]
    [EnumItemDisplayName(FREQ_2000HZ, "lblDecimationfrequency2000hz")]
    [EnumItemDisplayName(FREQ_1000HZ, "lblDecimationfrequency1000hz")]
    [EnumItemDisplayName(FREQ_941HZ, "lblDecimationfrequency941hz")]
    [EnumItemDisplayName(FREQ_510HZ, "lblDecimationfrequency510hz")]
    [EnumItemDisplayName(FREQ_100HZ, "lblDecimationfrequency100hz")]
    [EnumItemDisplayName(FREQ_93HZ, "lblDecimationfrequency93hz")]
    [EnumItemDisplayName(FREQ_10HZ, "lblDecimationfrequency10hz")]
    [EnumItemDisplayName(FREQ_1HZ, "lblDecimationfrequency1hz")]
    public enum Decimation
    {
        /// <summary>
        /// = "lblDecimationfrequency96000hz"
        /// </summary>
        FREQ_96000HZ = 96000,

        /// <summary>
        /// = "lblDecimationfrequency48000hz"
        /// </summary>
        FREQ_48000HZ = 48000,

        /// <summary>
        /// = "lblDecimationfrequency24000hz"
        /// </summary>
        FREQ_24000HZ = 24000,

        /// <summary>
        /// = "lblDecimationfrequency12000hz"
        /// </summary>
        FREQ_12000HZ = 12000,

        /// <summary>
        /// = "lblDecimationfrequency8000hz"
        /// </summary>
        FREQ_8000HZ = 8000,

        /// <summary>
        /// = "lblDecimationfrequency6857hz"
        /// </summary>
        FREQ_6857HZ = 6857,

        /// <summary>
        /// = "lblDecimationfrequency6000hz"
        /// </summary>
        FREQ_6000HZ = 6000,

        /// <summary>
        /// = "lblDecimationfrequency5333hz"
        /// </summary>
        FREQ_5333HZ = 5333,

        /// <summary>
        /// = "lblDecimationfrequency4363hz"
        /// </summary>
        FREQ_4363HZ = 4363,

        /// <summary>
        /// = "lblDecimationfrequency4000hz"
        /// </summary>
        FREQ_4000HZ = 4000,

        /// <summary>
        /// = "lblDecimationfrequency3692hz"
        /// </summary>
        FREQ_3692HZ = 3692,

        /// <summary>
        /// = "lblDecimationfrequency3000hz"
        /// </summary>
        FREQ_3000HZ = 3000,

        /// <summary>
        /// = "lblDecimationfrequency2526hz"
        /// </summary>
        FREQ_2526HZ = 2526,

        /// <summary>
        /// = "lblDecimationfrequency2000hz"
        /// </summary>
        FREQ_2000HZ = 2000,

        /// <summary>
        /// = "lblDecimationfrequency1000hz"
        /// </summary>
        FREQ_1000HZ = 1000,

        /// <summary>
        /// = "lblDecimationfrequency941hz"
        /// </summary>
        FREQ_941HZ = 941,

        /// <summary>
        /// = "lblDecimationfrequency510hz"
        /// </summary>
        FREQ_510HZ = 510,

        /// <summary>
        /// = "lblDecimationfrequency100hz"
        /// </summary>
        FREQ_100HZ = 100,

        /// <summary>
        /// = "lblDecimationfrequency93hz"
        /// </summary>
        FREQ_93HZ = 93,

        /// <summary>
        /// = "lblDecimationfrequency10hz"
        /// </summary>
        FREQ_10HZ = 10,

        /// <summary>
        /// = "lblDecimationfrequency1hz"
        /// </summary>
        FREQ_1HZ = 1,
    }
}
