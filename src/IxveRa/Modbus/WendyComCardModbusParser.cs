/*
 * Records where each com card status value sits in a Modbus mapping set. Parse gives node.MapUid a
 * status UID and an action; the action takes the ushort MapUid supplies and adds a typed mapping
 * at a register offset in one of the set's ranges. Most values go to BasicCardRange at offsets
 * counted from a base of 30, while current time, system name and structure version go to their own
 * ranges at fixed offsets. MEF exports the class as an IWendyCardModbusParser, and CardType tells
 * which card type it serves.
 */
using PelraVia.GeneratedCode;
using GenericUIModule.ViewModels;
using System;
using WendyBaseInterface.Modbus;
using System.ComponentModel.Composition;

namespace IxveRa.Modbus
{
    /// <summary>
    /// Without this Export attribute, a MEF container importing IWendyCardModbusParser would not
    /// discover this parser.
    /// </summary>
    [Export(typeof(IWendyCardModbusParser))]
    public class WendyComCardModbusParser : IWendyCardModbusParser
    {
        /// <summary>
        /// Protected, with virtual members, so a subclass can reuse this lookup and replace
        /// CardType or Parse for another card type.
        /// </summary>
        protected readonly ModuleTypes moduleTypes = new ModuleTypes();

        public WendyComCardModbusParser()
        {
        }

        public virtual ushort CardType
        {
            get { return moduleTypes.Comcard; }
        }


        // cardOffset points on the beginning of the card
        // If cardOffset changes, please modify all constants below
        // too
        public virtual void Parse(WendyModbusMappingSet set, StatusNodeElement node)
        {
            // Every lambda below captures this local; it is never reassigned, so any mapping added
            // later still uses 30. BasicCardRange offsets are cardOffset plus a delta and move
            // with it, e.g. +5 gives register 35.
            ushort cardOffset = 30; // LS Offset to start mapping card datas is 30

            // Later lines cast to ushort because cardOffset plus an int constant is an int; this
            // first entry uses cardOffset directly, register 30.
            node.MapUid("Info.CPULoad", new Action<ushort>((x) => { set.BasicCardRange.AddUInt16Mapping(cardOffset, x); }));
            node.MapUid("Info.MaxCycleTime", new Action<ushort>((x) => { set.BasicCardRange.AddUInt16Mapping((ushort)(cardOffset + 1), x); }));
            node.MapUid("Info.MemoryUsage", new Action<ushort>((x) => { set.BasicCardRange.AddUInt16Mapping((ushort)(cardOffset + 2), x); }));
            // 3 free
            node.MapUid("General.Temperature", new Action<ushort>((x) => { set.BasicCardRange.AddUInt16Mapping((ushort)(cardOffset + 4), x, 10); }));
            // Four flags share register 35 and differ only in the last argument, 0 to 3, so no two
            // flags may reuse the same register and argument pair.
            node.MapUid("Info.EthernetConnected", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 5), x, 0); }));
            node.MapUid("Info.USBConnected", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 5), x, 1); }));
            node.MapUid("Info.RS485Active", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 5), x, 2); }));
            node.MapUid("Info.RedundancyState", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 5), x, 3); }));
            node.MapUid("General.ChannelOk", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 6), x, 0); }));
            // Registers 37 to 46 repeat one pattern for five services: one register holds the
            // enabled flag (argument 0) and connected flag (argument 1), the next holds the client
            // count, e.g. OPC UA at 41 and 42.
            node.MapUid("Info.MachineStudioEnabled", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 7), x, 0); }));
            node.MapUid("Info.MachineStudioConnected", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 7), x, 1); }));
            node.MapUid("Info.MachineStudioConnectedClients", new Action<ushort>((x) => { set.BasicCardRange.AddUInt16Mapping((ushort)(cardOffset + 8), x); }));
            node.MapUid("Info.MobileAppEnabled", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 9), x, 0); }));
            node.MapUid("Info.MobileAppConnected", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 9), x, 1); }));
            node.MapUid("Info.MobileAppConnectedClients", new Action<ushort>((x) => { set.BasicCardRange.AddUInt16Mapping((ushort)(cardOffset + 10), x); }));
            node.MapUid("Info.OpcUaEnabled", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 11), x, 0); }));
            node.MapUid("Info.OpcUaConnected", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 11), x, 1); }));
            node.MapUid("Info.OpcUaConnectedClients", new Action<ushort>((x) => { set.BasicCardRange.AddUInt16Mapping((ushort)(cardOffset + 12), x); }));
            node.MapUid("Info.ModbusTCPEnabled", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 13), x, 0); }));
            node.MapUid("Info.ModbusTCPConnected", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 13), x, 1); }));
            node.MapUid("Info.ModbusTCPConnectedClients", new Action<ushort>((x) => { set.BasicCardRange.AddUInt16Mapping((ushort)(cardOffset + 14), x); }));
            node.MapUid("Info.ModbusRTUEnabled", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 15), x, 0); }));
            node.MapUid("Info.ModbusRTUConnected", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 15), x, 1); }));
            node.MapUid("Info.ModbusRTUConnectedClients", new Action<ushort>((x) => { set.BasicCardRange.AddUInt16Mapping((ushort)(cardOffset + 16), x); }));
            // Registers 47 and 48 each hold one flag at argument 0; SNTP active and connected then
            // share register 49 as arguments 0 and 1.
            node.MapUid("Info.AutoDiscoveryEnabled", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 17), x, 0); }));
            node.MapUid("Info.LicenseState", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 18), x, 0); }));
            node.MapUid("Info.SNTPActive", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 19), x, 0); }));
            node.MapUid("Info.SNTPConnected", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 19), x, 1); }));

            // The SNTP update time fills registers 50 to 55, year through second, each as a signed
            // 16-bit mapping unlike the unsigned ones around it.
            node.MapUid("Info.SNTPUpdateTime.Year", new Action<ushort>((x) => { set.BasicCardRange.AddInt16Mapping((ushort)(cardOffset + 20), x); }));
            node.MapUid("Info.SNTPUpdateTime.Month", new Action<ushort>((x) => { set.BasicCardRange.AddInt16Mapping((ushort)(cardOffset + 21), x); }));
            node.MapUid("Info.SNTPUpdateTime.Day", new Action<ushort>((x) => { set.BasicCardRange.AddInt16Mapping((ushort)(cardOffset + 22), x); }));
            node.MapUid("Info.SNTPUpdateTime.Hour", new Action<ushort>((x) => { set.BasicCardRange.AddInt16Mapping((ushort)(cardOffset + 23), x); }));
            node.MapUid("Info.SNTPUpdateTime.Minute", new Action<ushort>((x) => { set.BasicCardRange.AddInt16Mapping((ushort)(cardOffset + 24), x); }));
            node.MapUid("Info.SNTPUpdateTime.Second", new Action<ushort>((x) => { set.BasicCardRange.AddInt16Mapping((ushort)(cardOffset + 25), x); }));

            // Configuration version parts take registers 56 to 59 in the order major, minor,
            // build, informational.
            node.MapUid("Info.ConfigurationVersion.Major", new Action<ushort>((x) => { set.BasicCardRange.AddUInt16Mapping((ushort)(cardOffset + 26), x); }));
            node.MapUid("Info.ConfigurationVersion.Minor", new Action<ushort>((x) => { set.BasicCardRange.AddUInt16Mapping((ushort)(cardOffset + 27), x); }));
            node.MapUid("Info.ConfigurationVersion.Build", new Action<ushort>((x) => { set.BasicCardRange.AddUInt16Mapping((ushort)(cardOffset + 28), x); }));
            node.MapUid("Info.ConfigurationVersion.Informational", new Action<ushort>((x) => { set.BasicCardRange.AddUInt16Mapping((ushort)(cardOffset + 29), x); }));

            // Register 60 here belongs to BasicCardRange; the string at offset 60 further down is
            // added to DescriptionRange, a different range object.
            node.MapUid("Info.SwapHoldingRegisterRanges", new Action<ushort>((x) => { set.BasicCardRange.AddBooleanMapping((ushort)(cardOffset + 30), x, 0); }));
            // Major and minor structure version share register 61 as 8-bit values; the minor call
            // adds the arguments 1f, 0f and 8, which the major call leaves out.
            node.MapUid("Info.ModbusStructVersMajor", new Action<ushort>((x) => { set.BasicCardRange.AddUInt8Mapping((ushort)(cardOffset + 31), x); }));
            node.MapUid("Info.ModbusStructVersMinor", new Action<ushort>((x) => { set.BasicCardRange.AddUInt8Mapping((ushort)(cardOffset + 31), x, 1f, 0f, 8); }));

            // From here on offsets are fixed numbers within each named range and ignore
            // cardOffset: the current time takes offsets 0 to 5 of CurrentTimeRange, year first.
            node.MapUid("Info.CurrentTime.Year", new Action<ushort>((x) => { set.CurrentTimeRange.AddInt16Mapping(0, x); }));
            node.MapUid("Info.CurrentTime.Month", new Action<ushort>((x) => { set.CurrentTimeRange.AddInt16Mapping(1, x); }));
            node.MapUid("Info.CurrentTime.Day", new Action<ushort>((x) => { set.CurrentTimeRange.AddInt16Mapping(2, x); }));
            node.MapUid("Info.CurrentTime.Hour", new Action<ushort>((x) => { set.CurrentTimeRange.AddInt16Mapping(3, x); }));
            node.MapUid("Info.CurrentTime.Minute", new Action<ushort>((x) => { set.CurrentTimeRange.AddInt16Mapping(4, x); }));
            node.MapUid("Info.CurrentTime.Second", new Action<ushort>((x) => { set.CurrentTimeRange.AddInt16Mapping(5, x); }));
            // IsActiveCard follows the time fields at offset 6 of the same range, also as a signed
            // 16-bit mapping.
            node.MapUid("Info.IsActiveCard", new Action<ushort>((x) => { set.CurrentTimeRange.AddInt16Mapping(6, x); }));

            // System name goes to DescriptionRange at offset 60 and the structure version to
            // offset 0 of its own range; changing cardOffset moves neither.
            node.MapUid("General.SystemName", new Action<ushort>((x) => { set.DescriptionRange.AddStringMapping(60, x, 30); }));
            node.MapUid("Info.ModbusStructureVersion", new Action<ushort>((x) => { set.ModbusStructureVersionNumberRange.AddUInt16Mapping(0, x); }));

        }
    }
}
