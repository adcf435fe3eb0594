using CommonDAVFramework.Attributes;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// This enum should contain all possible values for the sensor supply/supply type vSD configuration element
    /// </summary>
    [EnumItemDisplayName(SupplyType.Disabled_Supply, "lblDisabled")]
    [EnumItemDisplayName(SupplyType.Negativ_Supply_Voltage, "lblNegativVoltage")]
    [EnumItemDisplayName(SupplyType.Positve_Supply_Voltage, "lblPositveVoltage")]
    [EnumItemDisplayName(SupplyType.PlusMinus15_Supply_Voltage, "lblPlusMinus15Volt")]
    [EnumItemDisplayName(SupplyType.Supply_Current, "lblConstantCurrent")]
    public enum SupplyType : byte
    {
        /// <summary>
        /// Byte-sized codes for the supply type. The display attributes above must list every
        /// value, or that value gets no label.
        /// </summary>
        Disabled_Supply = 0x00,

        Negativ_Supply_Voltage = 0x01,

        Positve_Supply_Voltage = 0x02,

        PlusMinus15_Supply_Voltage = 0x03,

        Supply_Current = 0x04,
    }
}
