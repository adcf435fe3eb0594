/*
 * Static helpers that fill a BSON document with relay card data descriptions. Each ".DS" key under
 * the given path holds a BlockDataSource that points at a field of a block at a BlockAddress,
 * sometimes with extra length and bit-mask arguments. ".C" keys hold constants, and the
 * temperature's ".S" and ".O" keys hold 0.1 and 0. AddHWStateFields covers the digital I/O bits.
 * AddCardInfo covers identity, rack and slot, state, temperature, configuration count, serial
 * number, firmware and the last change time.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using System.Linq.Expressions;

namespace JalbeVex.Profile.OPCData
{
    public class HardwareState
    {
        private readonly static ModuleTypes moduleTypes = new ModuleTypes();

        public static void AddHWStateFields(BsonDocument bson, string path)
        {
            // Outputs and inputs both read the BobRelayStatusData block at this one address.
            BlockAddress ioAddr = new(4, 1, 0);
            // Keys take the form "<path>.IO.DigitalOut1.DS".
            path = path + ".IO.";

            //Create DigitalOut NodeElements
            ushort digOutAmount = 16;
            for (int iLoop = 0; iLoop < digOutAmount; iLoop++)
            {
                // Eight outputs per byte: output n reads byte (n-1)/8 of _ro_state with mask 1 <<
                // ((n-1)%8). For example, DigitalOut10 reads byte 1 with mask 2.
                var dataSource = BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(ioAddr, (blk) => blk._ro_state[iLoop / 8], 1, (uint?)1 << (iLoop % 8));
                bson.SetElement(path + "DigitalOut" + (iLoop + 1) + ".DS", dataSource);
            }

            //Create DigitalIn NodeElements
            ushort digInAmount = 66;
            for (int iLoop = 0; iLoop < digInAmount; iLoop++)
            {
                // The 66 inputs use _di_state bytes 0 to 8; DigitalIn66 reads byte 8 with mask 2.
                var dataSource = BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(ioAddr, (blk) => blk._di_state[iLoop / 8], 1, (uint?)1 << (iLoop % 8));
                bson.SetElement(path + "DigitalIn" + (iLoop + 1) + ".DS", dataSource);
            }
        }

        public static void AddCardInfo(BsonDocument bson, string path)
        {
            // All keys below fall under "<path>.General.".
            path += ".General.";
            BlockAddress cardInfoAddress = new(15, 2, 0);
            BlockAddress infoAddress = new(20, 1, 0);

            // Type name and id are fixed constants, not read from the card.
            bson.SetElement(path + "CardTypeName.C", "A6500-RC");
            bson.SetElement(path + "CardTypeId.C", moduleTypes.Relaycard);

            // Rack, slot and online state come from this virtual card info block, which is
            // different from the Info block at (20, 1, 0).
            BlockAddress virtualCardInfoAddr = new(20, 10, 0);
            BlockAddress cardLastUpdateTimeAddr = new(20, 11, 0);
            bson.SetElement(path + "Rack.DS", BlockDataSourceHelper.CreateBlockDataSource<VirtualCardInfoBlock, ushort>(virtualCardInfoAddr, (blk) => blk._Rack));
            bson.SetElement(path + "Slot.DS", BlockDataSourceHelper.CreateBlockDataSource<VirtualCardInfoBlock, ushort>(virtualCardInfoAddr, (blk) => blk._Slot));
            // Unlike Rack and Slot, this source passes the extra arguments 2 and 1.
            bson.SetElement(path + "OnlineState.DS", BlockDataSourceHelper.CreateBlockDataSource<VirtualCardInfoBlock, ushort>(virtualCardInfoAddr, (blk) => blk._OnlineState, 2, 1));

            BlockAddress relStatusAddress = new(4, 1, 0);
            // Bit 6 gives mask 64, which is tested in byte 0 of _sf_state.
            ushort alarmBit = 1 << 6;
            bson.SetElement(path + "CardState.Warning.DS", BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(relStatusAddress, (blk) => blk._sf_state[0], 1, (uint)alarmBit));

            // The raw short comes from the same address as cardInfoAddress. The ".S" and ".O"
            // entries stored with it hold 0.1 and 0.
            BlockDataSource temperature = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, short>(new(15, 2, 0), (s) => s._CurrTemperature);
            bson.SetElement(path + "Temperature.DS", temperature);
            bson.SetElement(path + "Temperature.S", 0.1f);
            bson.SetElement(path + "Temperature.O", 0f);

            //Add further Card Infos
            bson.SetElement(path + "ConfigurationCount.DS", BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, ushort>(cardInfoAddress, (blk) => blk._NofConfigUpdates));

            // The serial number is read as a string, with 22 passed as the extra argument.
            bson.SetElement(path + "SerialNo.DS", BlockDataSourceHelper.CreateBlockDataSource<Info, string>(infoAddress, (blk) => blk._SerialNumber, 22));
            // Major is read as a short, while the other version parts are read as ushort.
            bson.SetElement(path + "Firmware.Major.DS", BlockDataSourceHelper.CreateBlockDataSource<Info, short>(infoAddress, (blk) => blk._SoftwareVersion._Major));
            bson.SetElement(path + "Firmware.Minor.DS", BlockDataSourceHelper.CreateBlockDataSource<Info, ushort>(infoAddress, (blk) => blk._SoftwareVersion._Minor));
            bson.SetElement(path + "Firmware.Patch.DS", BlockDataSourceHelper.CreateBlockDataSource<Info, ushort>(infoAddress, (blk) => blk._SoftwareVersion._Build));
            bson.SetElement(path + "Firmware.Revision.DS", BlockDataSourceHelper.CreateBlockDataSource<Info, ushort>(infoAddress, (blk) => blk._SoftwareVersion._Revision));

            // Each date and time part of the last update is its own node, read from the block at
            // (20, 11, 0). The year is a ushort and the other parts are bytes.
            bson.SetElement(path + "LastDataChange.Year.DS", BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, ushort>(cardLastUpdateTimeAddr, (blk) => blk._LastCardUpdateTime._Year));
            bson.SetElement(path + "LastDataChange.Month.DS", BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(cardLastUpdateTimeAddr, (blk) => blk._LastCardUpdateTime._Month));
            bson.SetElement(path + "LastDataChange.Day.DS", BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(cardLastUpdateTimeAddr, (blk) => blk._LastCardUpdateTime._Day));
            bson.SetElement(path + "LastDataChange.Hour.DS", BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(cardLastUpdateTimeAddr, (blk) => blk._LastCardUpdateTime._Hour));
            bson.SetElement(path + "LastDataChange.Minute.DS", BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(cardLastUpdateTimeAddr, (blk) => blk._LastCardUpdateTime._Min));
            bson.SetElement(path + "LastDataChange.Second.DS", BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(cardLastUpdateTimeAddr, (blk) => blk._LastCardUpdateTime._Sec));
        }
    }
}
