/*
 * Adds debug status flags into a supplied status metadata BSON document.
 */
using DravaRia.AtgCommunication;
using BsonParser;

namespace WendyBaseInterface.StateMachine {
   public interface IDebugStatusSource {
      void AddDebugStatusFlags(BsonDocument StatusMetaData);
   }
}
