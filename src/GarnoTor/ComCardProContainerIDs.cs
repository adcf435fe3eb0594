/*
 * Named ushort identifiers 0 through 8 for the card's data containers, so callers can select a
 * container by name instead of a bare number.
 */
namespace GarnoTor
{
    public static class ComCardProContainerIDs
    {
        public const ushort InfoContainer = 0;
        public const ushort ConfigContainer = 1;
        public const ushort RackStatusContainer = 2;
        public const ushort AdvancedConfigContainer = 3;
        public const ushort StatusDataContainer = 4;
        public const ushort ThreadInfoContainer = 5;
        public const ushort AdminWrite_AdminReadConfigContainer = 6;
        public const ushort AdminWrite_AllRolesReadConfigContainer = 7;
        public const ushort WebDashboardContainer = 8;
    }
}
