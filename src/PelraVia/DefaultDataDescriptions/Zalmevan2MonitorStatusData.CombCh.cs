/*
 * Fills a BSON document with five data-source entries for the block at address (33, 1, 0). Each
 * entry is keyed by a dotted path under the caller's prefix and reads one field of a
 * StatusDataCombVib block through a selector lambda.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using ByteSerializer;
using System;

namespace PelraVia.DefaultDataDescriptions
{
    public partial class Zalmevan2MonitorStatusData
    {
        
        /// <summary>
        /// pathPrefix is joined with no separator, so "Dev." yields
        /// "Dev.Developer.Status.ChannelComb.CurrTime.DS"; the default empty prefix leaves keys
        /// starting at "Developer.".
        /// </summary>
        public static void AddStatusDataCombCh(BsonDocument doc, string pathPrefix = "")
        {
            // All five entries share this one address, so changing it moves every source to
            // another block.
            BlockAddress addrCombCh = new BlockAddress(33, 1, 0);

            doc.SetElement(pathPrefix + "Developer.Status.ChannelComb.CurrTime.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVib, Int32>(addrCombCh, blk => blk._CurrTime));
            doc.SetElement(pathPrefix + "Developer.Status.ChannelComb.Peak2PeakAbsMax.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVib, Single>(addrCombCh, blk => blk._Peak2PeakAbsMax));
            doc.SetElement(pathPrefix + "Developer.Status.ChannelComb.Peak2PeakSqrtMax.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVib, Single>(addrCombCh, blk => blk._Peak2PeakSqrtMax));
            doc.SetElement(pathPrefix + "Developer.Status.ChannelComb.SZeroPeakVectMax.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVib, Single>(addrCombCh, blk => blk._Zero2PeakVectMax)); 
            doc.SetElement(pathPrefix + "Developer.Status.ChannelComb.Zero2PeakAdd.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVib, Single>(addrCombCh, blk => blk._Zero2PeakAdd));
        }
    }




}
