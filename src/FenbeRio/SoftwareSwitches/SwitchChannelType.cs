/*
 * Lists the channels a software switch can drive, using the SimInputChannelType codes for the same
 * names.
 */
namespace FenbeRio.SoftwareSwitches
{
    public enum SwitchChannelType : ushort
    {
        NA = 0x0000,
        Di_Fct_ResetLatch_1 = 0x0019,
        Di_Fct_ResetLatch_2 = 0x001A,
        Di_Fct_Authend = 0x001B,
        Di_Fct_GWM = 0x001C,
        Di_Fct_Bypass_1 = 0x001D,
        Di_Fct_Bypass_2 = 0x001E,
        Di_Fct_Operation_Mode = 0x001F
    }
}
