/*
 * Holds three LED priority levels as unsigned constants, with high as the largest value.
 */
namespace WendyProfileModule.Common
{
    public class LedHelper
    {
        public const uint LED_PRIORITY_HIGH = 2u;
        public const uint LED_PRIORITY_MID = 1u;
        public const uint LED_PRIORITY_LOW = 0u;
    }
}
