/*
 * Static helpers that fill a BsonDocument with hardware-state entries for one card, under a path
 * prefix given by the caller. AddHWStateFields adds per-bit I/O entries, each a BlockDataSource
 * built from one array element of a block together with a single-bit value. AddCardInfo adds
 * general card entries: constants, plus data sources on service, info, card-count, card-state and
 * update-time blocks.
 */
using System.Linq.Expressions;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Device;
using PelraVia.GeneratedCode;
using PelraVia.DefaultDataDescriptions;
using BsonParser;
using CommonDAVFramework.Attributes;
using WendyBaseInterface;
using System.Xml.Serialization;
namespace TalraRa.Profile.OPCData
{
    public class HardwareState
    {
        /// <summary>
        /// Shared instance, used only to read the Relaycard value for CardTypeId.
        /// </summary>
        private static readonly ModuleTypes moduleTypes = new ModuleTypes();

        public static void AddHWStateFields(BsonParser.BsonDocument bson, string path)
        {
            ushort nCount;
            int iLoop;
            BlockAddress statusBlockAddress = new BlockAddress(0x04, 0x01, 0);
            // Keys take the form <path>.IO.<Name><n>.DS, with n counting from 1.
            path += ".IO.";
            nCount = 16;
            for (iLoop = 0; iLoop < nCount; iLoop++)
            {
                // Each output uses element iLoop / 8 of _ro_state and the single-bit value 1 <<
                // (iLoop % 8); for DigitalOut10, iLoop is 9, giving element 1 and value 2.
                bson.SetElement(path + "DigitalOut" + (iLoop + 1) + ".DS",
                    statusBlockAddress.CreateBlockDataSource((BobRelayStatusData blk) =>
                        blk._ro_state[iLoop / 8], 1, (uint)(1 << (iLoop % 8))));
            }
            // 8 * 8 + 1 * 2 gives 66 digital inputs, so _di_state is read at elements 0 to 8, and
            // element 8 uses only bit values 1 and 2.
            nCount = (ushort)(8 * 8 + 1 * 2);
            for (iLoop = 0; iLoop < nCount; iLoop++)
            {
                bson.SetElement(path + "DigitalIn" + (iLoop + 1) + ".DS",
                    statusBlockAddress.CreateBlockDataSource((BobRelayStatusData blk) =>
                        blk._di_state[iLoop / 8], 1, (uint)(1 << (iLoop % 8))));
            }
            // 64 markers span _marker elements 0 to 7.
            nCount = 8 * 8;
            for (iLoop = 0; iLoop < nCount; iLoop++)
            {
                bson.SetElement(path + "Marker" + (iLoop + 1) + ".DS",
                    statusBlockAddress.CreateBlockDataSource((BobRelayStatusData blk) =>
                        blk._marker[iLoop / 8], 1, (uint)(1 << (iLoop % 8))));
            }
            BlockAddress busInputAddress = new BlockAddress(0x43, 0x01, 0);
            // Sixteen software inputs come from a separate block; SoftwareInput and
            // SoftwareInputState get identical data sources, and only SoftwareInput also gets a W
            // entry set to true.
            for (iLoop = 0; iLoop < 16; iLoop++)
            {
                bson.SetElement(path + "SoftwareInput" + (iLoop + 1) + ".DS",
                    busInputAddress.CreateBlockDataSource((BusInput blk) =>
                        blk._BusInput[iLoop / 8], 1, (uint)(1 << (iLoop % 8))));
                bson.SetElement(path + "SoftwareInput" + (iLoop + 1) + ".W", true);
                bson.SetElement(path + "SoftwareInputState" + (iLoop + 1) + ".DS",
                    busInputAddress.CreateBlockDataSource((BusInput blk) =>
                        blk._BusInput[iLoop / 8], 1, (uint)(1 << (iLoop % 8))));
            }
        }






        public static void AddCardInfo(BsonDocument bson, string path)
        {

            // General entries sit under <path>.General.
            path += ".General.";

            BlockAddress service_blk = new BlockAddress(0x0f, 0x02, 0);
            BlockAddress card_info_blk = new BlockAddress(0x14, 0x01, 0);

            // Card type name and ID are written as constants rather than data sources.
            bson.SetElement(path + "CardTypeName.C", "A6500-RC");
            bson.SetElement(path + "CardTypeId.C", (ushort)moduleTypes.Relaycard);

            BlockAddress cardCount_blk = new BlockAddress(0x14, 0x0A, 0);
            BlockAddress lastUpdate_blk = new BlockAddress(0x14, 0x0B, 0);


            
            // Rack, Slot and OnlineState all read VirtualCardInfoBlock through cardCount_blk; only
            // OnlineState passes the extra arguments 2 and 1.
            bson.SetElement(path + "Rack.DS", cardCount_blk.CreateBlockDataSource<VirtualCardInfoBlock, ushort>(
                                blk => blk._Rack));
            bson.SetElement(path + "Slot.DS", cardCount_blk.CreateBlockDataSource<VirtualCardInfoBlock, ushort>(
                    blk => blk._Slot));
            bson.SetElement(path + "OnlineState.DS", cardCount_blk.CreateBlockDataSource<VirtualCardInfoBlock, ushort>(
                    blk => blk._OnlineState, 2, 1));

            // Warning and Danger read the same _CardStatusFlags field and differ only in the last
            // argument, warnValue 2 against alarmValue 4.
            ushort warnValue = 2;
            ushort alarmValue = 4;
            BlockAddress cardState_blk = new BlockAddress(0x04, 0x02, 0);
            bson.SetElement(path + "CardState.Warning.DS", cardState_blk.CreateBlockDataSource<BobRelayServiceData, ushort>(
                        blk => blk._CardStatusFlags, 2, warnValue));
            bson.SetElement(path + "CardState.Danger.DS", cardState_blk.CreateBlockDataSource<BobRelayServiceData, ushort>(
                        blk => blk._CardStatusFlags, 2, alarmValue));

            // The temperature source is kept in a local and gets S and O entries of 0.1 and 0
            // beside it.
            BlockDataSource bds = service_blk.CreateBlockDataSource<ServiceGlobal, short>(
                            blk => blk._CurrTemperature);
            bson.SetElement(path + "Temperature.DS", bds);
            bson.SetElement(path + "Temperature.S", 0.1f);
            bson.SetElement(path + "Temperature.O", 0f);
            bson.SetElement(path + "ConfigurationCount.DS", service_blk.CreateBlockDataSource<ServiceGlobal, ushort>(
                         blk => blk._NofConfigUpdates));

            // SerialNo reads a string from the info block, passing 22 as an extra argument.
            bson.SetElement(path + "SerialNo.DS", card_info_blk.CreateBlockDataSource<Info, string>(
                        blk => blk._SerialNumber, 22));
            

            // Major is read as short, while the other version parts are ushort.
            bson.SetElement(path + "Firmware.Major.DS", card_info_blk.CreateBlockDataSource<Info, short>(
                        blk => blk._SoftwareVersion._Major));
            bson.SetElement(path + "Firmware.Minor.DS", card_info_blk.CreateBlockDataSource<Info, ushort>(
                        blk => blk._SoftwareVersion._Minor));
            bson.SetElement(path + "Firmware.Patch.DS", card_info_blk.CreateBlockDataSource<Info, ushort>(
                        blk => blk._SoftwareVersion._Build));
            bson.SetElement(path + "Firmware.Revision.DS", card_info_blk.CreateBlockDataSource<Info, ushort>(
                        blk => blk._SoftwareVersion._Revision));

            // The last-update timestamp is split into six entries, with the year as ushort and the
            // rest as byte.
            bson.SetElement(path + "LastDataChange.Year.DS", lastUpdate_blk.CreateBlockDataSource<LastCardUpdateTime, ushort>(
                        blk => blk._LastCardUpdateTime._Year));
            bson.SetElement(path + "LastDataChange.Month.DS", lastUpdate_blk.CreateBlockDataSource<LastCardUpdateTime, byte>(
                        blk => blk._LastCardUpdateTime._Month));
            bson.SetElement(path + "LastDataChange.Day.DS", lastUpdate_blk.CreateBlockDataSource<LastCardUpdateTime, byte>(
                        blk => blk._LastCardUpdateTime._Day));
            bson.SetElement(path + "LastDataChange.Hour.DS", lastUpdate_blk.CreateBlockDataSource<LastCardUpdateTime, byte>(
                        blk => blk._LastCardUpdateTime._Hour));
            bson.SetElement(path + "LastDataChange.Minute.DS", lastUpdate_blk.CreateBlockDataSource<LastCardUpdateTime, byte>(
                        blk => blk._LastCardUpdateTime._Min));
            bson.SetElement(path + "LastDataChange.Second.DS", lastUpdate_blk.CreateBlockDataSource<LastCardUpdateTime, byte>(
                        blk => blk._LastCardUpdateTime._Sec));
        }
    }
}
