/*
 * Builds the card-information entries of the GUI metadata in a BSON document. WriteToContainer
 * creates block data sources that share one block address, with each one selecting a different
 * field of an Info block, and stores them under "GUI.CardInfo" paths. WriteUserInfoToContainer
 * separately writes the author and last-change date taken from a device config. InitCardInfo calls
 * WriteToContainer only when "GUI.CardInfo" does not exist yet, so calling it again leaves
 * existing entries alone.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterfaces.Device;

namespace WendyProfileModule.BasicMetaData
{
    public class CardInfoMetaData
    {
        public static void WriteToContainer(BsonDocument bson)
        {
            // All seven data sources below read from this one address; only the lambda passed to
            // each decides which Info field it exposes.
            BlockAddress ba = new BlockAddress((byte)20, 1, 0);

            // The string serial number is the only field given an extra argument; the numeric
            // fields use the overload without it.
            BlockDataSource serialBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<Info, string>(ba, blk => blk._SerialNumber, 22);
            BlockDataSource moduleTypeBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<Info, ushort>(ba, blk => blk._ModuleType);
            // The whole uint hardware version is read as one value and later published under
            // HardwareVersion.Major.
            BlockDataSource hardwareMajorBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<Info, uint>(ba, blk => blk._HardwareVersion);

            BlockDataSource firmwareMajorBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<Info, short>(ba, blk => blk._SoftwareVersion._Major);
            BlockDataSource firmwareMinorBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<Info, ushort>(ba, blk => blk._SoftwareVersion._Minor);
            BlockDataSource FirmwareBuildDataSource = BlockDataSourceHelper.CreateBlockDataSource<Info, ushort>(ba, blk => blk._SoftwareVersion._Build);
            BlockDataSource firmwareRevisionBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<Info, ushort>(ba, blk => blk._SoftwareVersion._Revision);

            bson.SetElement("GUI.CardInfo.Serial.DS", serialBlockDataSource);
            bson.SetElement("GUI.CardInfo.FirmwareVersion.Major.DS", firmwareMajorBlockDataSource);
            bson.SetElement("GUI.CardInfo.FirmwareVersion.Minor.DS", firmwareMinorBlockDataSource);
            bson.SetElement("GUI.CardInfo.FirmwareVersion.Build.DS", FirmwareBuildDataSource);
            bson.SetElement("GUI.CardInfo.FirmwareVersion.Revision.DS", firmwareRevisionBlockDataSource);
            // Only the hardware Major entry is a data source; Minor, Build and Revision are fixed
            // ushort zeros under ".C" paths.
            bson.SetElement("GUI.CardInfo.HardwareVersion.Major.DS", hardwareMajorBlockDataSource);
            bson.SetElement("GUI.CardInfo.HardwareVersion.Minor.C", (ushort)0);
            bson.SetElement("GUI.CardInfo.HardwareVersion.Build.C", (ushort)0);
            bson.SetElement("GUI.CardInfo.HardwareVersion.Revision.C", (ushort)0);
            bson.SetElement("GUI.CardInfo.ModuleType.DS", moduleTypeBlockDataSource);
        }

        /// <summary>
        /// Writes plain values rather than data sources, so they reflect the config only at the
        /// time of the call.
        /// </summary>
        public static void WriteUserInfoToContainer(BsonDocument bson, IDeviceConfig config)
        {
            //CardInfo-Segment setzen
            bson.SetElement("GUI.CardInfo.Author.C", config.LastChangeBy);
            bson.SetElement("GUI.CardInfo.LastChange.C", config.LastChangeDate);
        }

        public static void InitCardInfo(BsonDocument bson)
        {
            // Only the parent path is tested, so a partly filled CardInfo segment is not
            // completed, and user info is never written from here.
            if (!bson.PathExist("GUI.CardInfo"))
            {
                WriteToContainer(bson);
            }
        }
    }
}
