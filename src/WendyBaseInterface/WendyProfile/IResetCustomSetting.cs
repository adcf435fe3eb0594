/*
 * Per-group custom settings: reset a group, ask whether it has custom settings, and get or set its
 * boolean flag.
 */
namespace WendyBaseInterface.WendyProfile {
   public interface IResetCustomSetting {
      void ResetCustomSetting(string groupName);
      bool HasCustomSettings(string groupName);
      bool GetCustomSettings(string groupName);
      void SetCustomSettings(string groupName, bool value);

   }
}
