/*
 * String constants naming the Bootloader and Firmware target parts.
 */
namespace CommonDeviceInterface.BootLoader
{
    public class ContentDescriptionsConst
    {
        public const string TP_BOOTLOADER = "Bootloader";

        public const string TP_FIRMWARE   = "Firmware";
    }
}
