/*
 * Registers nine data sources for each of two channels of a StatusDataStaticExt block, one loop
 * pass per channel. Each pass builds a block address whose second part is the channel number and a
 * path prefix naming that channel. It then keys every selector under that prefix in the BSON
 * document.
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
        public static void AddStatusDataDistStatCh1AndCh2(BsonDocument bsonDoc, string pathPrefix = "") 
        {
            // STATUS_DATA_DIST_STAT 
            for (int z = 1; z <= 2; z++)
            {
                // Only the second address part varies: z = 1 gives (49, 1, 0) and z = 2 gives (49,
                // 2, 0); the byte cast cannot overflow for these values.
                BlockAddress addrDs = new BlockAddress(49, (byte)z, 0);

                // With an empty pathPrefix and z = 2 this yields
                // "Developer.Status.DistStatChannel2.", so the RestartTime entry lands at
                // "Developer.Status.DistStatChannel2.RestartTime.DS".
                string p = pathPrefix + "Developer.Status.DistStatChannel" + z.ToString() + ".";

                bsonDoc.SetElement(p + "CurrTime.DS", BlockDataSourceHelper.CreateBlockDataSource
                    <GeneratedCode.StatusDataStaticExt, Int32>(addrDs, blk => blk._CurrTime));
                bsonDoc.SetElement(p + "Displacement.DS", BlockDataSourceHelper.CreateBlockDataSource
                    <GeneratedCode.StatusDataStaticExt, Single>(addrDs, blk => blk._Displacement));
                // Key and field names differ here: DisplacementMin reads _DispMin and
                // DisplacementMax reads _DispMax, so lookups go by the key.
                bsonDoc.SetElement(p + "DisplacementMin.DS", BlockDataSourceHelper.CreateBlockDataSource
                    <GeneratedCode.StatusDataStaticExt, Single>(addrDs, blk => blk._DispMin));
                bsonDoc.SetElement(p + "DisplacementMax.DS", BlockDataSourceHelper.CreateBlockDataSource
                    <GeneratedCode.StatusDataStaticExt, Single>(addrDs, blk => blk._DispMax));
                bsonDoc.SetElement(p + "Peak2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource
                    <GeneratedCode.StatusDataStaticExt, Single>(addrDs, blk => blk._Peak2Peak));
                bsonDoc.SetElement(p + "Zero2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource
                    <GeneratedCode.StatusDataStaticExt, Single>(addrDs, blk => blk._Zero2Peak));
                bsonDoc.SetElement(p + "TachoFrequency.DS", BlockDataSourceHelper.CreateBlockDataSource
                    <GeneratedCode.StatusDataStaticExt, Single>(addrDs, blk => blk._TachoFrequency));
                // RestartTime is the one UInt32 value; the time stamp is Int32 and the rest are
                // Single.
                bsonDoc.SetElement(p + "RestartTime.DS", BlockDataSourceHelper.CreateBlockDataSource
                    <GeneratedCode.StatusDataStaticExt, UInt32>(addrDs, blk => blk._RestartTime));
                bsonDoc.SetElement(p + "VoltageDC.DS", BlockDataSourceHelper.CreateBlockDataSource
                    <GeneratedCode.StatusDataStaticExt, Single>(addrDs, blk => blk._VoltageDC));
            }
            
        }

        
    }
}
