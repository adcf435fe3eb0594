/*
 * Selects the current output range, numbered 0 to 4, and pairs each range with a label key.
 */
using CommonDAVFramework.Attributes;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// Label keys drop the underscores between the range numbers, so MODE_4_20MA maps to
    /// "lbl420Ma"; the default value 0 is MODE_0_20MA.
    /// </summary>
    [EnumItemDisplayName(MODE_0_20MA, "lbl020Ma")]
    [EnumItemDisplayName(MODE_4_20MA, "lbl420Ma")]
    [EnumItemDisplayName(MODE_20_0MA, "lbl200Ma")]
    [EnumItemDisplayName(MODE_20_4MA, "lbl204Ma")]
    [EnumItemDisplayName(MODE_0_21MA, "lbl021Ma")]
    public enum CurrentOutMode
    {
        /// <summary>
        /// = "lbl020Ma"
        /// </summary>
        MODE_0_20MA = 0,

        /// <summary>
        /// = "lbl420Ma"
        /// </summary>
        MODE_4_20MA = 1,

        /// <summary>
        /// = "lbl200Ma"
        /// </summary>
        MODE_20_0MA = 2,

        /// <summary>
        /// = "lbl204Ma"
        /// </summary>
        MODE_20_4MA = 3,

        /// <summary>
        /// = "lbl021Ma"
        /// </summary>
        MODE_0_21MA = 4,
    }
}
