/*
 * Type numbers that the device types assign to TypeNo; these byte constants widen to short.
 */
namespace ZalmevanBaseInterface
{
    public class ZalmevanDeviceTypes
    {
        public const byte ComCard = 96;
        public const byte RelayCard = 97;
        public const byte MonitorCard = 98;
        public const byte TempProcCard = 99;
    }
}
