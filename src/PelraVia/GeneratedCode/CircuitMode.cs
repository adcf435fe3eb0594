/*
 * Two circuit modes, each paired with a label key.
 */
using CommonDAVFramework.Attributes;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// CLOSED is 0, so an unset CircuitMode field reads as CLOSED.
    /// </summary>
    [EnumItemDisplayName(CLOSED, "lblCircuitmodeclosed")]
    [EnumItemDisplayName(OPEN, "lblCircuitmodeopen")]
    public enum CircuitMode
    {
        /// <summary>
        /// = "lblCircuitmodeclosed"
        /// </summary>
        CLOSED = 0,

        /// <summary>
        /// = "lblCircuitmodeopen"
        /// </summary>
        OPEN = 1,
    }
}
