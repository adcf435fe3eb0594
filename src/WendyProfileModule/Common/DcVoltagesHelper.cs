/*
 * Adds two metadata entries to a BSON document, each a block data source that reads the float
 * _VoltageDC field from a StatusDataStatic block.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;

namespace WendyProfileModule.Common
{
	public class DcVoltagesHelper
	{
		public static void WriteMetaDataDcVoltagesToContainer(BsonDocument bson, byte staticStatusAddress = 38)
		{
			// Both addresses share the caller's status address and differ only in the second
			// argument, 1 versus 2, which lines up with the .1 and .2 keys written below.
			BlockAddress blockAddress1 = new BlockAddress(staticStatusAddress, 1, 0);
			BlockAddress blockAddress2 = new BlockAddress(staticStatusAddress, 2, 0);
			BlockDataSource VoltageDC_1_BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStatic, float>(blockAddress1, (StatusDataStatic blk) => blk._VoltageDC, null, null);
			BlockDataSource VoltageDC_2_BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStatic, float>(blockAddress2, (StatusDataStatic blk) => blk._VoltageDC, null, null);
			bson.SetElement("Helper.VoltageDC.1.DS", VoltageDC_1_BlockDataSource);
			bson.SetElement("Helper.VoltageDC.2.DS", VoltageDC_2_BlockDataSource);
		}
	}
}
