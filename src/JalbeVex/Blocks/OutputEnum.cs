/*
 * Declares sixteen output identifiers, O1 to O16, with ushort values 200 to 215, each labelled "DO
 * n" through EnumItemDisplayName.
 */
using CommonDAVFramework.Attributes;

namespace JalbeVex.Blocks
{
    /// <summary>
    /// The label uses the output number, not the stored value, so O1 is shown as "DO 1".
    /// </summary>
    [EnumItemDisplayName(OutputEnum.O1, "DO 1")]
    [EnumItemDisplayName(OutputEnum.O2, "DO 2")]
    [EnumItemDisplayName(OutputEnum.O3, "DO 3")]
    [EnumItemDisplayName(OutputEnum.O4, "DO 4")]
    [EnumItemDisplayName(OutputEnum.O5, "DO 5")]
    [EnumItemDisplayName(OutputEnum.O6, "DO 6")]
    [EnumItemDisplayName(OutputEnum.O7, "DO 7")]
    [EnumItemDisplayName(OutputEnum.O8, "DO 8")]
    [EnumItemDisplayName(OutputEnum.O9, "DO 9")]
    [EnumItemDisplayName(OutputEnum.O10, "DO 10")]
    [EnumItemDisplayName(OutputEnum.O11, "DO 11")]
    [EnumItemDisplayName(OutputEnum.O12, "DO 12")]
    [EnumItemDisplayName(OutputEnum.O13, "DO 13")]
    [EnumItemDisplayName(OutputEnum.O14, "DO 14")]
    [EnumItemDisplayName(OutputEnum.O15, "DO 15")]
    [EnumItemDisplayName(OutputEnum.O16, "DO 16")]
    public enum OutputEnum : ushort
    {
        /// <summary>
        /// Each value is 199 plus the output number, so O1 is 200 and O16 is 215. The 200 block
        /// stays clear of the marker values (100–163) and the timer values (300–331).
        /// </summary>
        O1 = 200,
        O2 = 201,
        O3 = 202,
        O4 = 203,
        O5 = 204,
        O6 = 205,
        O7 = 206,
        O8 = 207,
        O9 = 208,
        O10 = 209,
        O11 = 210,
        O12 = 211,
        O13 = 212,
        O14 = 213,
        O15 = 214,
        O16 = 215,
    }
}
