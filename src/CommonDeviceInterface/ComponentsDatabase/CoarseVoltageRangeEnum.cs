using CommonDAVFramework.Attributes;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// This enum should contain all possible values for the coarse voltage range selector
    /// </summary>
    [EnumItemDisplayName(CoarseVoltageRangeEnum._0To30Volt, "lbl0To30Volt")]
    [EnumItemDisplayName(CoarseVoltageRangeEnum._minus15To15Volt, "lblminus15To15Volt")]
    [EnumItemDisplayName(CoarseVoltageRangeEnum._minus30To0Volt, "lblminus30To0Volt")]
    public enum CoarseVoltageRangeEnum : byte
    {
        /// <summary>
        /// Each value is a byte-sized selector code; the display attributes map it to a resource
        /// label.
        /// </summary>
        _0To30Volt = 0x00,

        _minus15To15Volt = 0x01,

        _minus30To0Volt = 0x02
    }
}
