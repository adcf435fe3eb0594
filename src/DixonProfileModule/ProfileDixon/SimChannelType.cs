using WendyBaseInterface.WendyProfile;

namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// The numeric codes are fixed identifiers, and the gap between 8 and 17 is intentional
    /// numbering.
    /// </summary>
    public enum SimChannelType : ushort
    {
        NA = 0,

        /// <summary>
        /// Either Internal Meas Ch 1 or external Ai-Ch 1
        /// </summary>
        Me_Ch_1 = 1,
        /// <summary>
        /// Either Internal Meas Ch 2 or external Ai-Ch 2
        /// </summary>
        Me_Ch_2 = 2,

        /// <summary>
        /// Either Internal Meas Ch 1 or external Ai-Ch 1 for operation mode 2.
        /// </summary>
        Me_Ch_1b = 3,
        /// <summary>
        /// Either Internal Meas Ch 2 or external Ai-Ch 2 for operation mode 2.
        /// </summary>
        Me_Ch_2b = 4,
        /// <summary>
        /// Continuous range measurement at Ai-Ch C (channel C): 0…5 A / 0…20 mA -subpart.
        /// </summary>
        Me_Ch_C = 5,
        /// <summary>
        /// Continuous range measurement at Ai-Ch C2 (channel C 2): 0…5 A / 0…20 mA -subpart.
        /// </summary>
        Me_Ch_C_2 = 6,
        /// <summary>
        /// Either Internal Meas Ch 1 or external Ai-Ch 1 for operation mode 3.
        /// (Not needed in WENDY)
        /// </summary>
        Me_Ch_1c = 7,
        /// <summary>
        /// Either Internal Meas Ch 2 or external Ai-Ch 2 for operation mode 3.
        /// (Not needed in WENDY)
        /// </summary>
        Me_Ch_2c = 8,
        /// <summary>
        /// low byte of operation mode; Reserved for future use
        /// </summary>
        Di_Fct_Operation_Mode_LB = 17,
        /// <summary>
        /// high byte of operation mode; Reserved for future use
        /// </summary>
        Di_Fct_Operation_Mode_HB = 18,
        /// <summary>
        /// Acknowledge of a triggered event
        /// </summary>
        Di_Fct_EventTrigger = 19,
        /// <summary>
        /// Digital_Input_1
        /// </summary>
        Di_Ch_1 = 20,
        /// <summary>
        /// Digital_Input_2
        /// </summary>
        Di_Ch_2 = 21,
        /// <summary>
        /// Digital_Input_3
        /// </summary>
        Di_Ch_3 = 22,
        /// <summary>
        /// Digital_Input_4
        /// </summary>
        Di_Ch_4 = 23,
        /// <summary>
        /// Digital_Input_5
        /// </summary>
        Di_Ch_5 = 24,
        /// <summary>
        /// Combined GapVoltage and Limits Latch Channel 1
        /// </summary>
        Di_Fct_ResetLatch_1 = 25,
        /// <summary>
        /// Combined GapVoltage and Limits Latch Channel 2
        /// </summary>
        Di_Fct_ResetLatch_2 = 26,
        /// <summary>
        /// Shutdown end procedure (e.g. for controlled turbine run-down)
        /// </summary>
        Di_Fct_Authend = 27,
        /// <summary>
        /// This value has no description; use it only by name.
        /// </summary>
        Di_Fct_GWM = 28,
        /// <summary>
        /// Channel 1 bypass (e.g. during start-up time at turbines)
        /// </summary>
        Di_Fct_Bypass_1 = 29,
        /// <summary>
        /// Channel 2 bypass (e.g. during start-up time at turbines)
        /// </summary>
        Di_Fct_Bypass_2 = 30,
        /// <summary>
        /// Wendy: Operation mode
        /// </summary>
        Di_Fct_Operation_Mode = 31,
        /// <summary>
        /// Wendy: Digital Input from Modbus.
        /// </summary>
        Di_Modbus = 32,
        /// <summary>
        /// Wendy:  Shared Reset for latching analyses and for Gap Voltage -analysis Ch. 1
        /// </summary>
        Di_Fct_ResetLatchChannelOk_1 = 33,
        /// <summary>
        /// Wendy:  Shared Reset for latching analyses and for Gap Voltage -analysis Ch. 2
        /// </summary>
        Di_Fct_ResetLatchChannelOk_2 = 34,
    }
}
