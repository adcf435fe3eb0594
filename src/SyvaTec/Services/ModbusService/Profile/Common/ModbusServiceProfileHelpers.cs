/*
 * Fills a BSON document with UI metadata for Modbus services on a communication card. It names
 * three GUI channels (LAN 1, LAN 2 and RS485) and gives each a Modbus service widget whose
 * connection count and active and connected flags are bound to block data sources read from card
 * status blocks. It then sets up the ModbusCPU2State warning notification with two data sources
 * and a label. WriteServiceInfos builds every source locally and passes each channel's three
 * sources to ServiceMetadataHelper.WriteServiceInfo, so calls share only the string constants.
 */
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using RalveZo;
using BsonParser;
using DeviceUtilityConfigureModule.Helper;

namespace SyvaTec.Services.ModbusService.Profile.Common
{
    internal static class ModbusServiceProfileHelpers
    {
        /// <summary>
        /// Shared segment of the warning paths, used both inside ModbusCPU2BsonPath and in the
        /// label key written at the end of WriteServiceInfos.
        /// </summary>
        private const string _modbusCpu2State = "ModbusCPU2State";
        public const string ModbusTcpLan1TabId = "ModbusTcpLan1";
        public const string ModbusTcpLan2TabId = "ModbusTcpLan2";

        /// <summary>
        /// The index {2 - 1} evaluates to 1, so the path reads
        /// GUI.Notification.Warning.ModbusCPU2State.State.1.State; WriteServiceInfos prefixes it
        /// with "UI." when writing.
        /// </summary>
        public static string ModbusCPU2BsonPath => $"GUI.Notification.Warning.{_modbusCpu2State}.State.{2 - 1}.State";
        /// <summary>
        /// Same shape as the path above, giving
        /// GUI.Notification.Warning.Lan2Disabled.State.1.State.
        /// </summary>
        public static string CPLanDisabled2BsonPath => $"GUI.Notification.Warning.{"Lan2Disabled"}.State.{2 - 1}.State";
        /// <summary>
        /// Writes into the given document through SetElement and returns nothing; the three channel
        /// blocks follow one pattern and differ only in channel index, status address, service info
        /// field, label and widget order.
        /// </summary>
        public static void WriteServiceInfos(BsonDocument bson)
        {
            // Channels 1 and 2 carry the TCP widgets, channel 3 the RTU widget.
            var lan1WidgetsPath = $"UI.GUI.Channels.{1}.Widgets";
            var lan2WidgetsPath = $"UI.GUI.Channels.{2}.Widgets";
            var rs485WidgetsPath = $"UI.GUI.Channels.{3}.Widgets";
            // Reassigned before each WriteServiceInfo call, so each widget gets its own subpath,
            // such as UI.GUI.Channels.1.Widgets.ModbusTCPSrv.
            var currentPath = "";

            // Supplies the Service_Active and Service_Connected values used to test single flags
            // in the service flags word.
            var consts = new ServiceInfoConst();
            
            //TCP ETHERNET SERVICE INFO
            bson.SetElement($"UI.GUI.Channels.{1}.Name.TT", $"lblLan1");
            currentPath = $"{lan1WidgetsPath}.ModbusTCPSrv";

            var connCountDataSrc = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan1Status,
                    s => s._ModbusTCPServiceInfo._ConnectionCount
                );
            
            // Reads the same flags field as connectedBitSrc but tests Service_Active; the 2 equals
            // the byte size of the ushort field, as 4 does for the uint status flags and 1 for the
            // byte enabled field further down.
            var activeBitSrc = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                TelterenComCardAddress.Lan1Status,
                s => s._ModbusTCPServiceInfo._Service_Flags,
                2,
                (uint)consts.Service_Active
            );

            var connectedBitSrc = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan1Status,
                    s => s._ModbusTCPServiceInfo._Service_Flags,
                    2,
                    (uint)consts.Service_Connected
                );
            
            //ethernet service
            ServiceMetadataHelper.WriteServiceInfo(bson, currentPath, "lblModbusTCPService", GenericUIModule.WidgetDescription.GuiWidgetOrder.COMCARDPRO_ETHERNET_INTERF,
                connectionCntBDS: connCountDataSrc,
                activeBDS: activeBitSrc,
                connectedBDS: connectedBitSrc
            );

            //TCP ETHERNET SERVICE INFO
            bson.SetElement($"UI.GUI.Channels.{2}.Name.TT", $"lblLan2");
            currentPath = $"{lan2WidgetsPath}.ModbusTCPSrv";

            // The three variables are reused for LAN 2 with Lan2Status as the address; the earlier
            // sources were already handed to the LAN 1 widget.
            connCountDataSrc = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan2Status,
                    s => s._ModbusTCPServiceInfo._ConnectionCount
                );
            
            activeBitSrc = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                TelterenComCardAddress.Lan2Status,
                s => s._ModbusTCPServiceInfo._Service_Flags,
                2,
                (uint)consts.Service_Active
            );

            connectedBitSrc = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan2Status,
                    s => s._ModbusTCPServiceInfo._Service_Flags,
                    2,
                    (uint)consts.Service_Connected
                );
            
            //ethernet service
            ServiceMetadataHelper.WriteServiceInfo(bson, currentPath, "lblModbusTCPService", GenericUIModule.WidgetDescription.GuiWidgetOrder.COMCARDPRO_ETHERNET_INTERF,
                connectionCntBDS: connCountDataSrc,
                activeBDS: activeBitSrc,
                connectedBDS: connectedBitSrc
            );


            bson.SetElement($"UI.GUI.Channels.{3}.Name.TT", $"lblRS485");
            currentPath = $"{rs485WidgetsPath}.ModbusRTUSrv";
            
            // The RTU sources read _ModbusRTUServiceInfo from the Lan1Status block, with the same
            // fields and flag tests as the TCP ones.
            connCountDataSrc = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan1Status,
                    s => s._ModbusRTUServiceInfo._ConnectionCount
                );
            
            activeBitSrc = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                TelterenComCardAddress.Lan1Status,
                s => s._ModbusRTUServiceInfo._Service_Flags,
                2,
                (uint)consts.Service_Active
            );

            connectedBitSrc = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan1Status,
                    s => s._ModbusRTUServiceInfo._Service_Flags,
                    2,
                    (uint)consts.Service_Connected
                );
            
            //RS485 service
            ServiceMetadataHelper.WriteServiceInfo(bson, currentPath, "lblModbusRTUService", GenericUIModule.WidgetDescription.GuiWidgetOrder.COMCARDPRO_RS485_INTERF,
                connectionCntBDS: connCountDataSrc,
                activeBDS: activeBitSrc,
                connectedBDS: connectedBitSrc
            );
        	
            var statusFlagConsts = new ComCardProStatusConst();
            
            // Tests DATA_DIODE_ACTIVE_SYSTEM in the 32-bit status flags word of the LAN 1 status
            // block.
            var diodeIsActiveSrc = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, uint>(
                    TelterenComCardAddress.Lan1Status,
                    blk => blk._StatusFlags,
                    4,
                    statusFlagConsts.DATA_DIODE_ACTIVE_SYSTEM
                );

            // Reads the _Enabled byte of the LAN 2 Modbus TCP configuration block, with 1 as the
            // value to test.
            var lan2IsEnabledSrc = BlockDataSourceHelper.CreateBlockDataSource<NetworkServiceCfg, byte>(
                TelterenComCardAddress.ModbusTcpLan2,
                blk => blk._Enabled,
                1,
                1
            );
        
            // Both sources go onto the same warning state as DS and DS2, with LF set to 1;
            // expanded, the first key is
            // UI.GUI.Notification.Warning.ModbusCPU2State.State.1.State.DS.
            bson.SetElement($"UI.{ModbusCPU2BsonPath}.DS", diodeIsActiveSrc);
            bson.SetElement($"UI.{ModbusCPU2BsonPath}.DS2", lan2IsEnabledSrc);
            bson.SetElement($"UI.{ModbusCPU2BsonPath}.LF", (byte)1);
            
            // The text key sits beside State under the same ModbusCPU2State node, outside the
            // indexed state entry.
            bson.SetElement($"UI.GUI.Notification.Warning.{_modbusCpu2State}.Text.TT", $"lblModbusCPU2State");
        }
    }
}
