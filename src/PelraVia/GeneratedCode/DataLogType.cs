/*
 * Holds one data log type, TACH, numbered 1; the default value 0 has no member.
 */
using CommonDAVFramework.Attributes;

namespace PelraVia.GeneratedCode
{
    [EnumItemDisplayName(TACH, "lblLogtypetacho")]
    public enum DataLogType
    {
        /// <summary>
        /// = "lblLogtypetacho"
        /// </summary>
        TACH = 1,
    }
}
