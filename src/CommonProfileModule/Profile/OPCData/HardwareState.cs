/*
 * Fills a BsonDocument with entries keyed by dotted paths that describe one card's inputs, outputs
 * and general information. Most values are not stored directly: each key ending in ".DS" holds a
 * data source built from a block address and a lambda that picks a field from the block read at
 * that address. A few keys hold fixed values or unit ids looked up through the i18n manager.
 * AddHWStateFields and AddEventTriggerToDigitalIn both write under "<path>.IO." with different key
 * endings, while AddCardInfo writes under "<path>.General.".
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonServiceLocator;
using Prism.Events;
using static PelraVia.DefaultDataDescriptions.BlockDataSourceHelper;
using CommonUIInterfaces.I18n;

namespace CommonProfileModule.Profile.OPCData
{
    /// <summary>
    /// Stateless apart from the shared moduleTypes instance; every member is static and only writes
    /// into the document passed in.
    /// </summary>
    public class HardwareState
    {
        /// <summary>
        /// Shared by all calls and read only for the Monitorcard id in AddCardInfo.
        /// </summary>
        private static readonly ModuleTypes moduleTypes = new ModuleTypes();
        /// <summary>
        /// Writes the analog output, digital output and digital input entries for the card rooted
        /// at path. A path of "Card" yields keys such as "Card.IO.AnalogOut1.DS" and
        /// "Card.IO.DigitalIn5.DS".
        /// </summary>
        public static void AddHWStateFields(BsonDocument bson, string path)
        {
            // Resolved through the service locator on every call, so a locator must be set up
            // before this method runs.
            var i18CProvider = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // AddCardInfo builds the same address for its card state and temperature entries. The
            // two must stay equal, or the IO entries and the card state would be read from
            // different blocks.
            BlockAddress systemStatusAddress = new BlockAddress(25, 1, 0);
            // The reassignment only changes the local copy, because strings are immutable, so the
            // caller's path is unchanged.
            path += ".IO.";

            // Each analog output reads its own element of _CurrentOut: output 1 reads index 0 and
            // output 2 reads index 1.
            bson.SetElement($"{path}AnalogOut1.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(systemStatusAddress, blk => blk._CurrentOut[0]));
            // The ".S" and ".U" keys hold the fixed 0.001f and the milliampere unit id next to the
            // raw ushort source; both outputs get identical values.
            bson.SetElement($"{path}AnalogOut1.S", 0.001f);
            bson.SetElement($"{path}AnalogOut1.U", i18CProvider.GetUnitId("unit_milliampere"));

            bson.SetElement($"{path}AnalogOut2.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(systemStatusAddress, blk => blk._CurrentOut[1]));
            bson.SetElement($"{path}AnalogOut2.S", 0.001f);
            bson.SetElement($"{path}AnalogOut2.U", i18CProvider.GetUnitId("unit_milliampere"));

            // Its STATUS_DIG_OUT_LOGIC_ON value is passed to all six digital output sources below.
            DigitalOutStateConst digoutConst = new DigitalOutStateConst();

            // Uses the overload imported by the static using, which takes two extra arguments.
            // Across this file the count is 2 for ushort fields and 4 for the uint status word,
            // and the second value is a constant or combined flags. Output n reads
            // _DigitalOutStatus[n-1].
            bson.SetElement($"{path}DigitalOut1.DS", CreateBlockDataSource<SystemStatus, ushort>(systemStatusAddress, 
                                                                                                blk => blk._DigitalOutStatus[0], 
                                                                                                2, 
                                                                                                digoutConst.STATUS_DIG_OUT_LOGIC_ON));
            bson.SetElement($"{path}DigitalOut2.DS", CreateBlockDataSource<SystemStatus, ushort>(systemStatusAddress, 
                                                                                                blk => blk._DigitalOutStatus[1], 
                                                                                                2, 
                                                                                                digoutConst.STATUS_DIG_OUT_LOGIC_ON));
            bson.SetElement($"{path}DigitalOut3.DS", CreateBlockDataSource<SystemStatus, ushort>(systemStatusAddress, 
                                                                                                blk => blk._DigitalOutStatus[2],
                                                                                                2,
                                                                                                digoutConst.STATUS_DIG_OUT_LOGIC_ON));
            bson.SetElement($"{path}DigitalOut4.DS", CreateBlockDataSource<SystemStatus, ushort>(systemStatusAddress, 
                                                                                                blk => blk._DigitalOutStatus[3], 
                                                                                                2, 
                                                                                                digoutConst.STATUS_DIG_OUT_LOGIC_ON));
            bson.SetElement($"{path}DigitalOut5.DS", CreateBlockDataSource<SystemStatus, ushort>(systemStatusAddress, 
                                                                                                blk => blk._DigitalOutStatus[4], 
                                                                                                2, 
                                                                                                digoutConst.STATUS_DIG_OUT_LOGIC_ON));
            bson.SetElement($"{path}DigitalOut6.DS", CreateBlockDataSource<SystemStatus, ushort>(systemStatusAddress, 
                                                                                                blk => blk._DigitalOutStatus[5], 
                                                                                                2, 
                                                                                                digoutConst.STATUS_DIG_OUT_LOGIC_ON));
            // One instance supplies both the enabled and the active constants. Both are cast to
            // uint to match the parameter type used with the other overload calls.
            DigitalInStateConst diginConst = new DigitalInStateConst();
            // Only inputs 1 and 2 get a Mode entry. DigitalIn1Mode and DigitalIn1 read the same
            // element, _DigitalInStatus[0], and differ only in the constant passed.
            bson.SetElement($"{path}DigitalIn1Mode.DS", CreateBlockDataSource<SystemStatus, ushort>(systemStatusAddress, 
                                                                                                blk => blk._DigitalInStatus[0], 
                                                                                                2, 
                                                                                                (uint)diginConst._STATUS_DIG_IN_ENABLED));
            bson.SetElement($"{path}DigitalIn2Mode.DS", CreateBlockDataSource<SystemStatus, ushort>(systemStatusAddress, 
                                                                                                blk => blk._DigitalInStatus[1], 
                                                                                                2, 
                                                                                                (uint)diginConst._STATUS_DIG_IN_ENABLED));
            // The state entries cover inputs 1 to 5, each reading _DigitalInStatus[n-1] with the
            // active constant.
            bson.SetElement($"{path}DigitalIn1.DS", CreateBlockDataSource<SystemStatus, ushort>(systemStatusAddress, 
                                                                                                blk => blk._DigitalInStatus[0], 
                                                                                                2, 
                                                                                                (uint)diginConst._STATUS_DIG_IN_ACTIVE));
            bson.SetElement($"{path}DigitalIn2.DS", CreateBlockDataSource<SystemStatus, ushort>(systemStatusAddress, 
                                                                                                blk => blk._DigitalInStatus[1], 
                                                                                                2, 
                                                                                                (uint)diginConst._STATUS_DIG_IN_ACTIVE));
            bson.SetElement($"{path}DigitalIn3.DS", CreateBlockDataSource<SystemStatus, ushort>(systemStatusAddress, 
                                                                                                blk => blk._DigitalInStatus[2],
                                                                                                2,
                                                                                                (uint)diginConst._STATUS_DIG_IN_ACTIVE));
            bson.SetElement($"{path}DigitalIn4.DS", CreateBlockDataSource<SystemStatus, ushort>(systemStatusAddress, 
                                                                                                blk => blk._DigitalInStatus[3], 
                                                                                                2, 
                                                                                                (uint)diginConst._STATUS_DIG_IN_ACTIVE));
            bson.SetElement($"{path}DigitalIn5.DS", CreateBlockDataSource<SystemStatus, ushort>(systemStatusAddress, 
                                                                                                blk => blk._DigitalInStatus[4], 
                                                                                                2, 
                                                                                                (uint)diginConst._STATUS_DIG_IN_ACTIVE));
        }

        /// <summary>
        /// Attaches an event id to one digital input under the same "&lt;path&gt;.IO." prefix that
        /// AddHWStateFields uses. It writes the ".EVT" key, so it does not touch the ".DS" keys
        /// written there.
        /// </summary>
        public static void AddEventTriggerToDigitalIn(BsonDocument bson, string path, byte digitalIn, byte EventId)
        {
            path += ".IO.";
            // For path "Card", digitalIn 3 and EventId 7, the key is "Card.IO.DigitalIn3.EVT" with
            // value 7. digitalIn is not range-checked, and AddHWStateFields only writes DigitalIn1
            // to DigitalIn5.
            bson.SetElement( path + "DigitalIn" + digitalIn.ToString() + ".EVT", EventId);
        }
        /// <summary>
        /// Writes the general card entries under "&lt;path&gt;.General.". These are fixed identity
        /// values plus sources for position, state, temperature, configuration count, serial
        /// number, firmware version and last change time, read from five block addresses.
        /// </summary>
        public static void AddCardInfo(BsonDocument bson, string path)
        {
            SystemStateConst systemStateConst = new SystemStateConst();
            // Same address as in AddHWStateFields, so the warning, danger and temperature entries
            // read the same status block as the IO entries.
            BlockAddress systemStatusAddress = new BlockAddress(25, 1, 0);
            BlockAddress serviceGlobalAddress = new BlockAddress(15, 2, 0);
            BlockAddress infoAddress = new BlockAddress(20, 1, 0);
            BlockAddress cardInfoAddress = new BlockAddress(20, 10, 0);
            BlockAddress lastCardUpdateTimeAddress = new BlockAddress(20, 11, 0);
            var i18CProvider = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // For path "Card" the keys become, for example, "Card.General.Rack.DS".
            path += ".General.";

            // The ".C" keys store fixed values directly instead of a data source.
            bson.SetElement(path + "CardTypeName.C", "A6500-UM");
            // The cast stores the module type as a ushort.
            bson.SetElement(path + "CardTypeId.C", (ushort)moduleTypes.Monitorcard);
            bson.SetElement(path + "Rack.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<VirtualCardInfoBlock, ushort>(cardInfoAddress, blk => blk._Rack));
            bson.SetElement(path + "Slot.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<VirtualCardInfoBlock, ushort>(cardInfoAddress, blk => blk._Slot));
            // Same overload as the digital entries, with count 2 and the value 1u against the
            // _OnlineState field.
            bson.SetElement(path + "OnlineState.DS", CreateBlockDataSource<VirtualCardInfoBlock, ushort>(cardInfoAddress, 
                                                                                                            blk => blk._OnlineState, 
                                                                                                            2,
                                                                                                            1u));

            // Warning and Danger both read the uint _SystemStatus with count 4. Warning uses only
            // TEMP_ALARM.
            bson.SetElement(path + "CardState.Warning.DS", CreateBlockDataSource<SystemStatus, uint>(systemStatusAddress,
                                                                                        blk => blk._SystemStatus,                                                                  
                                                                                        4,
                                                                                        systemStateConst.TEMP_ALARM));
            // The four flags are ORed into one value before the call, so a single source serves
            // all four conditions for Danger.
            bson.SetElement(path + "CardState.Danger.DS", CreateBlockDataSource<SystemStatus, uint>(systemStatusAddress,
                                                                            blk => blk._SystemStatus,                                                                  
                                                                            4,
                                                                            systemStateConst.SW_ERR |
                                                                            systemStateConst.HW_ERR |
                                                                            systemStateConst.TEMP_SHUTDOWN |
                                                                            systemStateConst.STATUS_NOT_OPERATIONAL));
            // Read as a float field, with the Celsius unit id stored under the matching ".U" key.
            bson.SetElement(path + "Temperature.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, float>(systemStatusAddress, blk => blk._AmbienteTemperature));
            bson.SetElement(path + "Temperature.U", i18CProvider.GetUnitId("unit_degree_celsius"));

            bson.SetElement(path + "ConfigurationCount.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, ushort>(serviceGlobalAddress, blk => blk._NofConfigUpdates));
            // The only string source in this file; it takes an extra argument of 22 with the
            // serial number field.
            bson.SetElement(path + "SerialNo.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Info, string>(infoAddress, blk => blk._SerialNumber, 22));
            // Major is read as short, while Minor, Patch and Revision are read as ushort.
            bson.SetElement(path + "Firmware.Major.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Info, short>(infoAddress, blk => blk._SoftwareVersion._Major));
            bson.SetElement(path + "Firmware.Minor.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Info, ushort>(infoAddress, blk => blk._SoftwareVersion._Minor));
            // The Patch key is fed from the _Build field of the software version.
            bson.SetElement(path + "Firmware.Patch.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Info, ushort>(infoAddress, blk => blk._SoftwareVersion._Build));
            bson.SetElement(path + "Firmware.Revision.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Info, ushort>(infoAddress, blk => blk._SoftwareVersion._Revision));

            // The six LastDataChange parts come from one nested _LastCardUpdateTime structure.
            // Year is read as ushort and the others as byte; Minute and Second map to _Min and
            // _Sec.
            bson.SetElement(path + "LastDataChange.Year.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, ushort>(lastCardUpdateTimeAddress, blk => blk._LastCardUpdateTime._Year));
            bson.SetElement(path + "LastDataChange.Month.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(lastCardUpdateTimeAddress, blk => blk._LastCardUpdateTime._Month));
            bson.SetElement(path + "LastDataChange.Day.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(lastCardUpdateTimeAddress, blk => blk._LastCardUpdateTime._Day));
            bson.SetElement(path + "LastDataChange.Hour.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(lastCardUpdateTimeAddress, blk => blk._LastCardUpdateTime._Hour));
            bson.SetElement(path + "LastDataChange.Minute.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(lastCardUpdateTimeAddress, blk => blk._LastCardUpdateTime._Min));
            bson.SetElement(path + "LastDataChange.Second.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(lastCardUpdateTimeAddress, blk => blk._LastCardUpdateTime._Sec));
        }
    }
}
