/*
 * Fixed field lengths: 64 for card name, machine, area, plant and point ID; 20 for OPC user name
 * and password; 30 for snap group.
 */
namespace WendyBaseInterface.WendyProfil {
   public static class MiscellaneousConstants {
      public const int CARD_NAME_LENGTH = 64;

      public const int MASCHINE_LENGTH = 64;
      public const int AREA_LENGTH = 64;
      public const int PLANT_LENGTH = 64;
      public const int POINT_ID_LENGTH = 64;

      public const int OPC_USERNAME_LENGTH = 20;
      public const int OPC_PASSWORD_LENGTH = 20;

      public const int SNAP_GROUP_LENGTH = 30;
   }
}
