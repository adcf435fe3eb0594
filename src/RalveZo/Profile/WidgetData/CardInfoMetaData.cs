/*
 * Builds four block data sources that each read one member of the InfoComCardPro block at
 * TelterenComCardAddress.Info and stores them in the given BsonDocument under fixed
 * "GUI.CardInfo.*.DS" keys. Those keys cover the module type, serial number, firmware version and
 * hardware version.
 */
using PelraVia.GeneratedCode;
using BsonParser;
using PelraVia.DefaultDataDescriptions;
using GenericUIModule;


namespace RalveZo.Profile.WidgetData
{
    public static class CardInfoMetaData
    {
        public static void WriteToContainer(BsonDocument bson)
        {
            BlockDataSource moduleTypeDataSource = BlockDataSourceHelper.CreateBlockDataSource<InfoComCardPro, ushort>(TelterenComCardAddress.Info, blk => blk._ModuleType);
            // The three string members are created with an explicit len (24, 32 and 8); the ushort
            // module type at the line above is created without one.
            BlockDataSource serialDataSource = BlockDataSourceHelper.CreateBlockDataSource<InfoComCardPro, string>(TelterenComCardAddress.Info, blk => blk._SerialNumber, len: 24);
            BlockDataSource firmwareVersionDataSource = BlockDataSourceHelper.CreateBlockDataSource<InfoComCardPro, string>(TelterenComCardAddress.Info, blk => blk._CPU1Application, len: 32);
            BlockDataSource hardwareVersionDataSource = BlockDataSourceHelper.CreateBlockDataSource<InfoComCardPro, string>(TelterenComCardAddress.Info, blk => blk._HardwareVersion, len: 8);
				
            // The key paths are absolute, so calling this again on the same document writes to the
            // same four keys.
            bson.SetElement("GUI.CardInfo.ModuleType.DS", moduleTypeDataSource);
            bson.SetElement("GUI.CardInfo.Serial.DS", serialDataSource);
            bson.SetElement("GUI.CardInfo.FirmwareVersion.DS", firmwareVersionDataSource);
            bson.SetElement("GUI.CardInfo.HardwareVersion.DS", hardwareVersionDataSource);

        }
    }
}
