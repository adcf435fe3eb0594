/*
 * Numbers the input channels that a simulated item can be bound to, stored as ushort codes.
 */
namespace FenbeRio.Simulation
{
    public enum SimInputChannelType : ushort
    {
        NA = 0x0000,
        Me_Ch_1 = 0x0001,
        Me_Ch_2 = 0x0002,
        Me_Ch_3 = 0x0003,
        Me_Ch_4 = 0x0004,
        Me_Ch_C = 0x0005,
        Me_Ch_C_2 = 0x0006,
        /// <summary>
        /// Codes 0x0007 to 0x0010 have no member, so casting such a number gives an unnamed value.
        /// </summary>
        Di_Fct_Operation_Mode_LB = 0x0011,
        Di_Fct_Operation_Mode_HB = 0x0012,
        Di_Fct_EventTrigger = 0x0013,
        Di_Ch_1 = 0x0014,
        Di_Ch_2 = 0x0015,
        Di_Ch_3 = 0x0016,
        Di_Ch_4 = 0x0017,
        Di_Ch_5 = 0x0018,
        /// <summary>
        /// Codes 0x0019 to 0x001F equal the SwitchChannelType codes of the same names, so a numeric
        /// cast between the two enums keeps the name.
        /// </summary>
        Di_Fct_ResetLatch_1 = 0x0019,
        Di_Fct_ResetLatch_2 = 0x001A,
        Di_Fct_Authend = 0x001B,
        Di_Fct_GWM = 0x001C,
        Di_Fct_Bypass_1 = 0x001D,
        Di_Fct_Bypass_2 = 0x001E,
        Di_Fct_Operation_Mode = 0x001F,

        // Modbus interface
        Di_Modbus = 0x0020,

        Di_Fct_ResetLatchChannelOk_1 = 0x0021,
        Di_Fct_ResetLatchChannelOk_2 = 0x0022,

        /// <summary>
        /// An operation mode that no digital input selects: the profile writes its input as NA.
        /// </summary>
        Di_Auto = NA
    }
}
