/*
 * Assigns each status value of a communication card a Modbus register address and encoding. Parse
 * builds each data path from the constants of TelterenComCardDataSourcePaths and calls node.MapUid
 * with a callback that adds one mapping to a range of the WendyModbusMappingSet it is given. Most
 * entries go to BasicCardRange at addresses relative to a base of 30. The clock, the system name
 * and the structure version go to their own ranges at fixed indexes.
 */
using GenericUIModule.ViewModels;
using System.ComponentModel.Composition;
using WendyBaseInterface.Modbus;
using IxveRa.Modbus;
using static RalveZo.TelterenComCardDataSourcePaths;

namespace RalveZo.Modbus
{
    /// <summary>
    /// The export under IWendyCardModbusParser lets MEF composition pick this parser up by that
    /// contract, and CardType tells which card it serves.
    /// </summary>
    [Export(typeof(IWendyCardModbusParser))]
    public class TelterenComCardModbusParser : WendyComCardModbusParser
    {
        public override ushort CardType => moduleTypes.Comcardpro;

        public override void Parse(WendyModbusMappingSet mappingSet, StatusNodeElement node)
        {
            // Base address of the card block in BasicCardRange. Changing it shifts every
            // BasicCardRange entry, for example CPU1 load sits at 30 and memory usage at 32. It
            // does not move the other three ranges.
            ushort offset = 30;

            node.MapUid(CPU1State + CPULoad, x => mappingSet.BasicCardRange.AddUInt16Mapping(offset, x));
            node.MapUid(CPU1State + MemoryUsage, x => mappingSet.BasicCardRange.AddUInt16Mapping((ushort)(offset + 2), x));
            // The path is written out literally under General instead of coming from the
            // constants, and 10.0f is passed as an extra factor.
            node.MapUid("General.Temperature", x => mappingSet.BasicCardRange.AddUInt16Mapping((ushort)(offset + 4), x, 10.0f));

            // The third argument picks a bit, so flags share one register: address 35 holds LAN1
            // in bit 0, USB in 1, active card in 2, redundancy in 3 and LAN2 in 4.
            node.MapUid(LAN1State + Connected, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 5), x, 0));
            node.MapUid(USBState + Connected, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 5), x, 1));
            node.MapUid(IsActiveCard, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 5), x, 2));
            node.MapUid(RedundancyState, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 5), x, 3));
            node.MapUid(LAN2State + Connected, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 5), x, 4));
            node.MapUid(ChannelOK, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 6), x, 0));

            // Each service has Enabled in bit 0 and Connected in bit 1 of one register, followed
            // by a client count: Machine Studio uses 37 and 38.
            node.MapUid(MachineStudioLan1 + Enabled, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 7), x, 0));
            node.MapUid(MachineStudioLan1 + Connected, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 7), x, 1));
            node.MapUid(MachineStudioLan1 + ConnectedClients, x => mappingSet.BasicCardRange.AddUInt16Mapping((ushort)(offset + 8), x));

            // OPC UA on LAN1 takes 41 and 42, Modbus TCP 43 and 44, and Modbus RTU 45 and 46.
            node.MapUid(OpcUaLan1 + Enabled, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 11), x, 0));
            node.MapUid(OpcUaLan1 + Connected, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 11), x, 1));
            node.MapUid(OpcUaLan1 + ConnectedClients, x => mappingSet.BasicCardRange.AddUInt16Mapping((ushort)(offset + 12), x));

            node.MapUid(ModbusTcpLan1 + Enabled, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 13), x, 0));
            node.MapUid(ModbusTcpLan1 + Connected, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 13), x, 1));
            node.MapUid(ModbusTcpLan1 + ConnectedClients, x => mappingSet.BasicCardRange.AddUInt16Mapping((ushort)(offset + 14), x));

            node.MapUid(ModbusRtu + Enabled, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 15), x, 0));
            node.MapUid(ModbusRtu + Connected, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 15), x, 1));
            node.MapUid(ModbusRtu + ConnectedClients, x => mappingSet.BasicCardRange.AddUInt16Mapping((ushort)(offset + 16), x));

            node.MapUid(LAN1State + AutoDiscoveryEnabled, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 17), x, 0));
            node.MapUid(LicenseState, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 18), x, 0));

            node.MapUid(SntpLan1 + Enabled, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 19), x, 0));
            // The SNTP update time fields are signed 16-bit values, Year at 50 through Second at
            // 55.
            node.MapUid(SntpLan1SntpUpdateTime + Year, x => mappingSet.BasicCardRange.AddInt16Mapping((ushort)(offset + 20), x));
            node.MapUid(SntpLan1SntpUpdateTime + Month, x => mappingSet.BasicCardRange.AddInt16Mapping((ushort)(offset + 21), x));
            node.MapUid(SntpLan1SntpUpdateTime + Day, x => mappingSet.BasicCardRange.AddInt16Mapping((ushort)(offset + 22), x));
            node.MapUid(SntpLan1SntpUpdateTime + Hour, x => mappingSet.BasicCardRange.AddInt16Mapping((ushort)(offset + 23), x));
            node.MapUid(SntpLan1SntpUpdateTime + Minute, x => mappingSet.BasicCardRange.AddInt16Mapping((ushort)(offset + 24), x));
            node.MapUid(SntpLan1SntpUpdateTime + Second, x => mappingSet.BasicCardRange.AddInt16Mapping((ushort)(offset + 25), x));

            node.MapUid(ConfigurationVersion + Major, x => mappingSet.BasicCardRange.AddUInt16Mapping((ushort)(offset + 26), x));
            node.MapUid(ConfigurationVersion + Minor, x => mappingSet.BasicCardRange.AddUInt16Mapping((ushort)(offset + 27), x));
            node.MapUid(ConfigurationVersion + Build, x => mappingSet.BasicCardRange.AddUInt16Mapping((ushort)(offset + 28), x));

            // The name is qualified because inside namespace RalveZo.Modbus a bare Modbus resolves
            // to that namespace rather than to the imported constant.
            node.MapUid(TelterenComCardDataSourcePaths.Modbus + SwapHoldingRegisterRanges, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 30), x, 0));

            // Both structure version parts are 8-bit values in register 61. The minor part passes
            // 1f, 0f and 8, which separates it from the major part in the same register.
            node.MapUid(TelterenComCardDataSourcePaths.Modbus + StructVersMajor, x => mappingSet.BasicCardRange.AddUInt8Mapping((ushort)(offset + 31), x));
            node.MapUid(TelterenComCardDataSourcePaths.Modbus + StructVersMinor, x => mappingSet.BasicCardRange.AddUInt8Mapping((ushort)(offset + 31), x, 1f, 0f, 8));

            node.MapUid(KeySwitchState, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 32), x, 0));
            node.MapUid(SystemProgramState, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 32), x, 1));
            node.MapUid(DataDiodeEnabled, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 33), x, 0));
            node.MapUid(AuditLogSyslogLan1 + Enabled, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 34), x, 0));
            node.MapUid(AuditLogSyslogLan1 + ConnectionOK, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 34), x, 1));
            node.MapUid(AuditLogLocalStorage + Enabled, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 34), x, 2));
            node.MapUid(AuditLogLocalStorage + OK, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 34), x, 3));

            // A 32-bit float takes two 16-bit registers, 65 and 66, so the warning flag follows at
            // 67.
            node.MapUid(SupplyVoltage + Value, x => mappingSet.BasicCardRange.AddFloat32Mapping((ushort)(offset + 35), x));
            node.MapUid(SupplyVoltage + Warning, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 37), x, 0));
            // CPU2 values and the LAN2 services repeat the same layout up to address 73.
            node.MapUid(CPU2State + CPULoad, x => mappingSet.BasicCardRange.AddUInt16Mapping((ushort)(offset + 38), x));
            node.MapUid(CPU2State + MemoryUsage, x => mappingSet.BasicCardRange.AddUInt16Mapping((ushort)(offset + 39), x));
            node.MapUid(OpcUaLan2 + Enabled, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 40), x, 0));
            node.MapUid(OpcUaLan2 + Connected, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 40), x, 1));
            node.MapUid(OpcUaLan2 + ConnectedClients, x => mappingSet.BasicCardRange.AddUInt16Mapping((ushort)(offset + 41), x));
            node.MapUid(ModbusTcpLan2 + Enabled, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 42), x, 0));
            node.MapUid(ModbusTcpLan2 + Connected, x => mappingSet.BasicCardRange.AddBooleanMapping((ushort)(offset + 42), x, 1));
            node.MapUid(ModbusTcpLan2 + ConnectedClients, x => mappingSet.BasicCardRange.AddUInt16Mapping((ushort)(offset + 43), x));

            // The clock uses CurrentTimeRange indexes 0 to 5, which do not depend on offset.
            node.MapUid(CurrentTime + Year, x => mappingSet.CurrentTimeRange.AddInt16Mapping(0, x));
            node.MapUid(CurrentTime + Month, x => mappingSet.CurrentTimeRange.AddInt16Mapping(1, x));
            node.MapUid(CurrentTime + Day, x => mappingSet.CurrentTimeRange.AddInt16Mapping(2, x));
            node.MapUid(CurrentTime + Hour, x => mappingSet.CurrentTimeRange.AddInt16Mapping(3, x));
            node.MapUid(CurrentTime + Minute, x => mappingSet.CurrentTimeRange.AddInt16Mapping(4, x));
            node.MapUid(CurrentTime + Second, x => mappingSet.CurrentTimeRange.AddInt16Mapping(5, x));

            // IsActiveCard is mapped a second time here, as a 16-bit value at index 6, in addition
            // to its bit at address 35.
            node.MapUid(IsActiveCard, x => mappingSet.CurrentTimeRange.AddInt16Mapping(6, x));
            // The system name is a string at index 60 of DescriptionRange, with 30 as its length
            // argument.
            node.MapUid("General.SystemName", x => mappingSet.DescriptionRange.AddStringMapping(60, x, 30));
            node.MapUid(TelterenComCardDataSourcePaths.Modbus + StructureVersion, x => mappingSet.ModbusStructureVersionNumberRange.AddUInt16Mapping(0, x));
        }
    }
}
