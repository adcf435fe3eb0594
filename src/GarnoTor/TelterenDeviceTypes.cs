/*
 * Byte type numbers for the card kinds; the communication card type stores ComCard, 0x80, in
 * TypeNo.
 */
namespace GarnoTor
{
    public class TelterenDeviceTypes
    {
        public const byte ComCard = 0x80;
        public const byte RelayCard = 0x81;
        public const byte MonitorCard = 0x82;
        public const byte TempProcCard = 0x83;
    }
}
