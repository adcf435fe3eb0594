/*
 * Numeric type codes that the Dixon card types store into TypeNo.
 */
namespace DixonBaseInterface
{
    public class DixonDeviceTypes
    {
        public const byte ComCard = 112;
        public const byte RelayCard = 113;
        public const byte MonitorCard = 114;
        public const byte TempProcCard = 115;
    }
}
