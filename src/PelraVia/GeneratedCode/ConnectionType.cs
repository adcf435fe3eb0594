/*
 * Names the connection types with their label keys, stored as a byte.
 */
using CommonDAVFramework.Attributes;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// The byte base type limits values to 0–255; only 0 to 3 have members, and any other cast
    /// value has no display name.
    /// </summary>
    [EnumItemDisplayName(MS, "lblMachinestudio")]
    [EnumItemDisplayName(APP, "lblMobileapp")]
    [EnumItemDisplayName(ADHS, "lblAtgserviceinterface")]
    [EnumItemDisplayName(USB, "lblUSBFTDI")]
    public enum ConnectionType : byte
    {
        /// <summary>
        /// = "lblMachinestudio"
        /// </summary>
        MS = 0,

        /// <summary>
        /// = "lblMobileapp"
        /// </summary>
        APP = 1,

        /// <summary>
        /// = "lblAtgserviceinterface"
        /// </summary>
        ADHS = 2,

        /// <summary>
        /// = "lblUSBFTDI"
        /// </summary>
        USB = 3,
    }
}
