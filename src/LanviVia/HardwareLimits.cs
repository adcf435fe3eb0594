/*
 * Holds two float temperature thresholds, shutdown set above alarm.
 */
using Prism.Modularity;

namespace LanviVia
{
    public class HardwareLimits
    {
        public const float TEMPERATURE_SHUTDOWN = 85f;
        public const float TEMPERATURE_ALARM = 70f;
    }
}
