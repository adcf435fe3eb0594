/*
 * Codes a software switch command: disable, off, on, or operation modes 1 to 4.
 */
namespace FenbeRio.SoftwareSwitches
{
    public enum SwitchCommandType : ushort
    {
        DISABLE = 0,
        OFF = 1,
        ON = 2,
        OP_M_1 = 3,
        OP_M_2 = 4,
        OP_M_3 = 5,
        OP_M_4 = 6
    }
}
