/*
 * Defines named ushort constants 0 to 5 that identify the com card's containers, so callers avoid
 * bare numbers.
 */
namespace IxveRa
{
    public static class ComCardContainerIDs
    {
        public const ushort InfoContainer = 0;
        public const ushort ConfigContainer = 1;
        public const ushort RackStatusContainer = 2;
        public const ushort AdvancedConfigContainer = 3;

        // Other shared containers
        public const ushort StatusDataContainer = 4;
        public const ushort ThreadInfoContainer = 5;
    }
}
