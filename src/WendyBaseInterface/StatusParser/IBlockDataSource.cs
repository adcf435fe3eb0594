/*
 * Names the block address whose data this source needs.
 */
using DravaRia.AtgCommunication;

namespace WendyBaseInterface.StatusParser {
   public interface IBlockDataSource {
      BlockAddress NeededBlock { get; }
   }
}
