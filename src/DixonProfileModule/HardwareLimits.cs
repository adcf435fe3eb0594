/*
 * Holds two fixed temperature limits: alarm at 70.0, shutdown at 85.0.
 */
namespace DixonProfileModule
{
 
    public class HardwareLimits
    {
 
        //see ticket #35612 
        public const float TEMPERATURE_SHUTDOWN = 85.0f;
        public const float TEMPERATURE_ALARM = 70.0f;
         
    } 
}
