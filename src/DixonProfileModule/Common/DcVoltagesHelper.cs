/*
 * Adds two block data source entries to a BSON meta-data document, each pointing at the _VoltageDC
 * field of the StatusDataStaticExt block for channel 1 and channel 2.
 */
using System.Linq.Expressions;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;

namespace DixonProfileModule.Common
{
    public class DcVoltagesHelper
    {
        //Make helper method for DC Voltages for new Meta Data group
        public static void WriteMetaDataDcVoltagesToContainer(BsonDocument bson, byte staticStatusAddress = 38)
        {
            // Both addresses share the block number staticStatusAddress (38 unless given) and
            // differ only in the second part, 1 or 2, which also appears in the element key.
            BlockAddress blockAddress1 = new BlockAddress(staticStatusAddress, 1, 0);
            BlockAddress blockAddress2 = new BlockAddress(staticStatusAddress, 2, 0);
            BlockDataSource bsonTagStatusDataStaticExt1 = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(blockAddress1, blk => blk._VoltageDC, null, null);
            BlockDataSource bsonTagStatusDataStaticExt2 = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(blockAddress2, blk => blk._VoltageDC, null, null);
            bson.SetElement("Helper.VoltageDC.1.DS", bsonTagStatusDataStaticExt1);
            bson.SetElement("Helper.VoltageDC.2.DS", bsonTagStatusDataStaticExt2);
        }
    }
}
