/*
 * Lists the check methods selectable for a value, and pairs each member with a label key through
 * EnumItemDisplayName.
 */
using CommonDAVFramework.Attributes;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// The non-zero values are 1, 2, 4 and 8, one bit each, but no combined value such as 3 has a
    /// member or a label; OFF is 0, the default.
    /// </summary>
    [EnumItemDisplayName(OFF, "lblNocheck")]
    [EnumItemDisplayName(UPPER, "lblUpper")]
    [EnumItemDisplayName(LOWER, "lblLower")]
    [EnumItemDisplayName(WINDOW_INSIDE, "lblWindowinside")]
    [EnumItemDisplayName(WINDOW_OUTSIDE, "lblWindowoutside")]
    public enum CheckMethod
    {
        /// <summary>
        /// = "lblNocheck"
        /// </summary>
        OFF = 0,

        /// <summary>
        /// = "lblUpper"
        /// </summary>
        UPPER = 1,

        /// <summary>
        /// = "lblLower"
        /// </summary>
        LOWER = 2,

        /// <summary>
        /// = "lblWindowinside"
        /// </summary>
        WINDOW_INSIDE = 4,

        /// <summary>
        /// = "lblWindowoutside"
        /// </summary>
        WINDOW_OUTSIDE = 8,
    }
}
