/*
 * Relay card container numbers: 1 for configuration, 3 for metadata.
 */
namespace WendyBaseInterface.Config {
    public class RelayCardContainerIDs {
      public const ushort ConfigContainer = 1;
      public const ushort MetaContainer = 3;
   }
}
