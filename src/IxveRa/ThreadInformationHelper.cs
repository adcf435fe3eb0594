using BsonParser;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;

namespace IxveRa
{
    /// <summary>
    /// Debug status of the card's threads: name, flags and value of each ThreadInfo block of the
    /// thread info container, whose blocks stand at the component of that container's number
    /// (as the status blocks of container 4 stand at component 4).
    /// </summary>
    public static class ThreadInformationHelper
    {
        /// <summary>
        /// Number of ThreadInfo blocks described (indices 1 to 16).
        /// </summary>
        public const int MaxThreads = 16;

        public static void AddThreadInformation(BsonDocument bson)
        {
            for (byte index = 1; index <= MaxThreads; index++)
            {
                var address = new BlockAddress((byte)ComCardContainerIDs.ThreadInfoContainer, index, 0);
                var path = "Debug.Threads." + index;
                bson.SetElement(path + ".Name.DS", BlockDataSourceHelper.CreateBlockDataSource<ThreadInfo, string>(address, blk => blk._Name, 20));
                bson.SetElement(path + ".Flags.DS", BlockDataSourceHelper.CreateBlockDataSource<ThreadInfo, uint>(address, blk => blk._Flags));
                bson.SetElement(path + ".Value.DS", BlockDataSourceHelper.CreateBlockDataSource<ThreadInfo, float>(address, blk => blk._Value));
            }
        }
    }
}
