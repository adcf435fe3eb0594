/*
 * Holds two temperature limits in degrees Celsius: alarm at 70 and shutdown at 85.
 */
namespace CommonProfileModule
{
    public class HardwareLimits
    {
        public HardwareLimits()
        {
        }

        public const float TEMPERATURE_SHUTDOWN = 85; // degree celsius

        public const float TEMPERATURE_ALARM = 70; // degree celsius

    }
}
