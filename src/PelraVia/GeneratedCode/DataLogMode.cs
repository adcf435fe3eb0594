/*
 * Single or continuous data logging mode, each paired with a label key.
 */
using CommonDAVFramework.Attributes;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 matches no member.
    /// </summary>
    [EnumItemDisplayName(SINGLE, "lblSinglelogmode")]
    [EnumItemDisplayName(CONTINUOUS, "lblContinuouslogmode")]
    public enum DataLogMode
    {
        /// <summary>
        /// = "lblSinglelogmode"
        /// </summary>
        SINGLE = 1,

        /// <summary>
        /// = "lblContinuouslogmode"
        /// </summary>
        CONTINUOUS = 2,
    }
}
