/*
 * Two lookups that each map a message string to another string.
 */
namespace WendyBaseInterface.LogMessages {
   public interface ILogMessageManager {
      string GetMessage(string msg);
   }

   public interface ILogMessageTable {
      string GetMessage(string msg);
   }
}
