/*
 * Maps the four simulated digital-input function channels to software input indexes 1 to 4 and
 * back, and picks each channel's value type. Any other channel maps to index 0. Index 0 or an
 * index above 4 maps to NA. Unknown channels default to the digital value type.
 */
using ValueIds = PelraVia.GeneratedCode.SoftwareInput.ValueIds;
using DixonProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon
{
    public static class SimChannelConverter
    {
        /// <summary>
        /// Example: Di_Fct_Bypass_2 gives 3, and GetChannelFromIndex(3) gives it back, so the two
        /// methods must change together.
        /// </summary>
        public static byte SimChannelToSoftwareInputIndex(SimChannelType simChannel)
        {
            switch(simChannel)
            {
                case SimChannelType.Di_Fct_GWM:
                    return 1;
                case SimChannelType.Di_Fct_Bypass_1:
                    return (byte)2;
                case SimChannelType.Di_Fct_Bypass_2:
                    return (byte)3;
                case SimChannelType.Di_Fct_Operation_Mode:
                    return (byte)4;
                default: return 0;
            }
        }

        public static SimChannelType GetChannelFromIndex(byte index)
        {
            switch (index)
            {
                case 1:
                    return SimChannelType.Di_Fct_GWM;
                case 2:
                    return SimChannelType.Di_Fct_Bypass_1;
                case 3:
                    return SimChannelType.Di_Fct_Bypass_2;
                case 4:
                    return SimChannelType.Di_Fct_Operation_Mode;
            }
            return SimChannelType.NA;
        }

        public static ValueIds SimChannelToSoftwareInputValueType(SimChannelType simChannel)
        {
            switch (simChannel)
            {
                case SimChannelType.Di_Fct_GWM:
                    return ValueIds.DIGITAL_VALUE;
                case SimChannelType.Di_Fct_Bypass_1:
                    return ValueIds.DIGITAL_VALUE;
                case SimChannelType.Di_Fct_Bypass_2:
                    return ValueIds.DIGITAL_VALUE;
                case SimChannelType.Di_Fct_Operation_Mode:
                    // Operation mode is the only channel carried as an integer value.
                    return ValueIds.INTERGER_VALUE;
                default: return ValueIds.DIGITAL_VALUE;
            }
        }
    }
}
