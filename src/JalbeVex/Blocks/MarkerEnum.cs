/*
 * Defines 64 marker identifiers as consecutive ushort values from 100 to 163. Each one is paired
 * through an EnumItemDisplayName attribute with a label of the form "M n". A (ushort) cast yields
 * these numbers, not the member names. They sit in their own hundred block, apart from the output
 * values (200–215) and timer values (300–331) declared beside them, so a raw number alone tells
 * these three kinds apart.
 */
using CommonDAVFramework.Attributes;

namespace JalbeVex.Blocks
{
    // Each attribute ties one member to the text shown for it, and all 64 members M1 through M64
    // have one here. The label carries the member number, not the stored value, so M1 is shown as
    // "M 1" although it holds 100. A member added without a matching attribute gets no display
    // name from this list.
    [EnumItemDisplayName(MarkerEnum.M1, "M 1")]
    [EnumItemDisplayName(MarkerEnum.M2, "M 2")]
    [EnumItemDisplayName(MarkerEnum.M3, "M 3")]
    [EnumItemDisplayName(MarkerEnum.M4, "M 4")]
    [EnumItemDisplayName(MarkerEnum.M5, "M 5")]
    [EnumItemDisplayName(MarkerEnum.M6, "M 6")]
    [EnumItemDisplayName(MarkerEnum.M7, "M 7")]
    [EnumItemDisplayName(MarkerEnum.M8, "M 8")]
    [EnumItemDisplayName(MarkerEnum.M9, "M 9")]
    [EnumItemDisplayName(MarkerEnum.M10, "M 10")]
    [EnumItemDisplayName(MarkerEnum.M11, "M 11")]
    [EnumItemDisplayName(MarkerEnum.M12, "M 12")]
    [EnumItemDisplayName(MarkerEnum.M13, "M 13")]
    [EnumItemDisplayName(MarkerEnum.M14, "M 14")]
    [EnumItemDisplayName(MarkerEnum.M15, "M 15")]
    [EnumItemDisplayName(MarkerEnum.M16, "M 16")]
    [EnumItemDisplayName(MarkerEnum.M17, "M 17")]
    [EnumItemDisplayName(MarkerEnum.M18, "M 18")]
    [EnumItemDisplayName(MarkerEnum.M19, "M 19")]
    [EnumItemDisplayName(MarkerEnum.M20, "M 20")]
    [EnumItemDisplayName(MarkerEnum.M21, "M 21")]
    [EnumItemDisplayName(MarkerEnum.M22, "M 22")]
    [EnumItemDisplayName(MarkerEnum.M23, "M 23")]
    [EnumItemDisplayName(MarkerEnum.M24, "M 24")]
    [EnumItemDisplayName(MarkerEnum.M25, "M 25")]
    [EnumItemDisplayName(MarkerEnum.M26, "M 26")]
    [EnumItemDisplayName(MarkerEnum.M27, "M 27")]
    [EnumItemDisplayName(MarkerEnum.M28, "M 28")]
    [EnumItemDisplayName(MarkerEnum.M29, "M 29")]
    [EnumItemDisplayName(MarkerEnum.M30, "M 30")]
    [EnumItemDisplayName(MarkerEnum.M31, "M 31")]
    [EnumItemDisplayName(MarkerEnum.M32, "M 32")]
    [EnumItemDisplayName(MarkerEnum.M33, "M 33")]
    [EnumItemDisplayName(MarkerEnum.M34, "M 34")]
    [EnumItemDisplayName(MarkerEnum.M35, "M 35")]
    [EnumItemDisplayName(MarkerEnum.M36, "M 36")]
    [EnumItemDisplayName(MarkerEnum.M37, "M 37")]
    [EnumItemDisplayName(MarkerEnum.M38, "M 38")]
    [EnumItemDisplayName(MarkerEnum.M39, "M 39")]
    [EnumItemDisplayName(MarkerEnum.M40, "M 40")]
    [EnumItemDisplayName(MarkerEnum.M41, "M 41")]
    [EnumItemDisplayName(MarkerEnum.M42, "M 42")]
    [EnumItemDisplayName(MarkerEnum.M43, "M 43")]
    [EnumItemDisplayName(MarkerEnum.M44, "M 44")]
    [EnumItemDisplayName(MarkerEnum.M45, "M 45")]
    [EnumItemDisplayName(MarkerEnum.M46, "M 46")]
    [EnumItemDisplayName(MarkerEnum.M47, "M 47")]
    [EnumItemDisplayName(MarkerEnum.M48, "M 48")]
    [EnumItemDisplayName(MarkerEnum.M49, "M 49")]
    [EnumItemDisplayName(MarkerEnum.M50, "M 50")]
    [EnumItemDisplayName(MarkerEnum.M51, "M 51")]
    [EnumItemDisplayName(MarkerEnum.M52, "M 52")]
    [EnumItemDisplayName(MarkerEnum.M53, "M 53")]
    [EnumItemDisplayName(MarkerEnum.M54, "M 54")]
    [EnumItemDisplayName(MarkerEnum.M55, "M 55")]
    [EnumItemDisplayName(MarkerEnum.M56, "M 56")]
    [EnumItemDisplayName(MarkerEnum.M57, "M 57")]
    [EnumItemDisplayName(MarkerEnum.M58, "M 58")]
    [EnumItemDisplayName(MarkerEnum.M59, "M 59")]
    [EnumItemDisplayName(MarkerEnum.M60, "M 60")]
    [EnumItemDisplayName(MarkerEnum.M61, "M 61")]
    [EnumItemDisplayName(MarkerEnum.M62, "M 62")]
    [EnumItemDisplayName(MarkerEnum.M63, "M 63")]
    [EnumItemDisplayName(MarkerEnum.M64, "M 64")]
    public enum MarkerEnum : ushort
    {
        // Values rise by exactly one from 100, so a marker's value is 99 plus its number: M17 is
        // 116 and M64 is 163. The blank lines split the members into four blocks of sixteen and do
        // not affect any value. Renumbering a member changes what its ushort cast produces, so any
        // stored number would then point at a different marker.
        M1 = 100,
        M2 = 101,
        M3 = 102,
        M4 = 103,
        M5 = 104,
        M6 = 105,
        M7 = 106,
        M8 = 107,
        M9 = 108,
        M10 = 109,
        M11 = 110,
        M12 = 111,
        M13 = 112,
        M14 = 113,
        M15 = 114,
        M16 = 115,

        M17 = 116,
        M18 = 117,
        M19 = 118,
        M20 = 119,
        M21 = 120,
        M22 = 121,
        M23 = 122,
        M24 = 123,
        M25 = 124,
        M26 = 125,
        M27 = 126,
        M28 = 127,
        M29 = 128,
        M30 = 129,
        M31 = 130,
        M32 = 131,

        M33 = 132,
        M34 = 133,
        M35 = 134,
        M36 = 135,
        M37 = 136,
        M38 = 137,
        M39 = 138,
        M40 = 139,
        M41 = 140,
        M42 = 141,
        M43 = 142,
        M44 = 143,
        M45 = 144,
        M46 = 145,
        M47 = 146,
        M48 = 147,

        M49 = 148,
        M50 = 149,
        M51 = 150,
        M52 = 151,
        M53 = 152,
        M54 = 153,
        M55 = 154,
        M56 = 155,
        M57 = 156,
        M58 = 157,
        M59 = 158,
        M60 = 159,
        M61 = 160,
        M62 = 161,
        M63 = 162,
        M64 = 163,
    }
}
