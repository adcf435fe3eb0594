/*
 * Holds two float temperature limits: shutdown at 85 and alarm at 70.
 */
using BsonParser;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using WendyProfileModule;

namespace GalveTo
{
    public class HardwareLimits
    {
        public const float TEMPERATURE_SHUTDOWN = 85;
        public const float TEMPERATURE_ALARM = 70;
    }
}
