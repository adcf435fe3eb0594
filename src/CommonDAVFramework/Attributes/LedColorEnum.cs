/*
 * Lists the colors an LED can take. Each member has a LedColor attribute that names the color it
 * shows. The enum also has one display-name entry per member, each with empty text and 0.
 */
namespace CommonDAVFramework.Attributes
{
    /// <summary>
    /// LedColorEnum Ableitung
    /// </summary>
    [EnumItemDisplayName(LedColorEnum.RED, "", 0)]
    [EnumItemDisplayName(LedColorEnum.GREEN, "", 0)]
    [EnumItemDisplayName(LedColorEnum.BLUE, "", 0)]
    [EnumItemDisplayName(LedColorEnum.YELLOW, "", 0)]
    [EnumItemDisplayName(LedColorEnum.CYAN, "", 0)]
    [EnumItemDisplayName(LedColorEnum.MAGENTA, "", 0)]
    [EnumItemDisplayName(LedColorEnum.WHITE, "", 0)]
    [EnumItemDisplayName(LedColorEnum.GRAY, "", 0)]
    [EnumItemDisplayName(LedColorEnum.BLACK, "", 0)]
    [EnumItemDisplayName(LedColorEnum.UNDEF, "", 0)]
    [EnumItemDisplayName(LedColorEnum.ORANGE, "", 0)]
    public enum LedColorEnum
    {
        [LedColor(LedColorEnum.RED)]
        RED,
        [LedColor(LedColorEnum.GREEN)]
        GREEN,
        [LedColor(LedColorEnum.BLUE)]
        BLUE,
        [LedColor(LedColorEnum.YELLOW)]
        YELLOW,
        [LedColor(LedColorEnum.CYAN)]
        CYAN,
        [LedColor(LedColorEnum.MAGENTA)]
        MAGENTA,
        [LedColor(LedColorEnum.WHITE)]
        WHITE,
        [LedColor(LedColorEnum.GRAY)]
        GRAY,
        [LedColor(LedColorEnum.BLACK)]
        BLACK,
        /// <summary>
        /// UNDEF has no color of its own and is shown as BLACK.
        /// </summary>
        [LedColor(LedColorEnum.BLACK)]
        UNDEF,
        /// <summary>
        /// The members are numbered in order from RED as 0 to ORANGE as 10. Adding a member
        /// anywhere but the end shifts the values of the members after it.
        /// </summary>
        [LedColor(LedColorEnum.ORANGE)]
        ORANGE
    }
}
