/*
 * Adds one metadata entry to a BSON document: a block data source that reads the float
 * _IntersectionPoint field of a ServiceExtra block at a fixed address, stored under
 * "Helper.IntersectionPoint.DS".
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;

namespace WendyProfileModule.Common
{
	public class IntersectionPointHelper
	{
		public static void WriteMetaDataIntersectionPointToContainer(BsonDocument bson)
		{
			BlockAddress blockAddress = new BlockAddress(15, 1, 0);
			BlockDataSource IntersectionPoint_BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<ServiceExtra, float>(blockAddress, (ServiceExtra blk) => blk._IntersectionPoint, null, null);
			bson.SetElement("Helper.IntersectionPoint.DS", IntersectionPoint_BlockDataSource);
		}
	}
}
