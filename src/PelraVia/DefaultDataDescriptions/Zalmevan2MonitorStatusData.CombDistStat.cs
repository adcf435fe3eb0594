/*
 * Adds four entries for the block at (39, 1, 0) to a BSON document: a time stamp read as Int32,
 * and the current, minimum and maximum displacement read as Single from a StatusDataCombStatic
 * block.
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
        /// Keys take the form pathPrefix + "Developer.Status.ChannelCombDistStat." + name + ".DS";
        /// the prefix needs its own trailing dot if one is wanted.
        /// </summary>
        public static void AddStatusDataCombDistStatCh(BsonDocument doc, string pathPrefix = "")
        {
            BlockAddress addrCombDistStatCh = new BlockAddress(39, 1, 0);

            doc.SetElement(pathPrefix + "Developer.Status.ChannelCombDistStat.CurrTime.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombStatic, Int32>(addrCombDistStatCh, blk => blk._CurrTime));
            doc.SetElement(pathPrefix + "Developer.Status.ChannelCombDistStat.Displacement.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombStatic, Single>(addrCombDistStatCh, blk => blk._Displacement));
            doc.SetElement(pathPrefix + "Developer.Status.ChannelCombDistStat.DisplacementMin.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombStatic, Single>(addrCombDistStatCh, blk => blk._DisplacementMin));
            doc.SetElement(pathPrefix + "Developer.Status.ChannelCombDistStat.DisplacementMax.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombStatic, Single>(addrCombDistStatCh, blk => blk._DisplacementMax));
        }
    }



}
