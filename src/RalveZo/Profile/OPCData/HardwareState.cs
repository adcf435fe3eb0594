/*
 * Builds a BsonDocument description of a communication card: each key is the caller's path plus a
 * fixed dotted suffix. Most keys hold whatever BlockDataSourceHelper.CreateBlockDataSource
 * returns. That helper is given a TelterenComCardAddress, a lambda selecting one field of a block
 * type, and optionally a width and a constant. The other keys hold plain values: unit ids from an
 * Ii18nManager resolved through ServiceLocator, true flags beside the time keys, the caller's card
 * type name and id, and 0.1f beside the temperature. The three methods share only
 * STATUS_FLAGS_SIZE and write disjoint key sets (path.Info.*, path.Info.CurrentTime.*,
 * path.General.*), so any call order on one document gives the same keys.
 */
using BsonParser;
using PelraVia.GeneratedCode;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;
using PelraVia.DefaultDataDescriptions;

namespace RalveZo.Profile.OPCData
{
    /// <summary>
    /// Static and holds no fields. Each method writes only into the document passed to it, and the
    /// constant holders are created fresh inside each call.
    /// </summary>
    static public class HardwareState
    {
        /// <summary>
        /// Width passed with every 32-bit _StatusFlags selector. Elsewhere ushort flag words pass 2
        /// and byte fields pass 1, so the width argument follows the selected field's type (a uint
        /// is 4 bytes).
        /// </summary>
        const ushort STATUS_FLAGS_SIZE = 4;

        /// <summary>
        /// Adds the runtime status keys under path.Info: CPU and memory for both LAN sides, link
        /// and service flags, voltage, license, audit log storage, syslog and the last SNTP time.
        /// Flag keys pair one flag word with one constant, so many keys share a source field and
        /// differ only in that constant.
        /// </summary>
        static public void AddSWStateFields(BsonDocument bson, string path)
        {
            // Resolved before any key is written and used only for the volt unit id. If the
            // locator or its Ii18nManager registration is missing, the call fails here and leaves
            // the document untouched.
            var i18nService = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // The flag constants are read as instance members (StatusConst._OK_LED and so on), so
            // an instance must be created before they can be passed.
            var StatusConst = new ComCardProStatusConst();
            // Supplies the constants paired with the ushort _Service_Flags word of each nested
            // service info block: discovery, ATGService, MachineStudio, Modbus, OpcUa and
            // WebServer.
            var ServiceInfo = new ServiceInfoConst();
            // Used by the SNTP Enabled key only. The SNTP time keys pass no constant.
            var sntpStatusConst = new SNTPStatusConst();
            // Callers pass the path without a trailing dot, and the dot is added here. For
            // example, "Card3" gives "Card3.Info.ChannelOK.DS". A path that already ends in a dot
            // would produce a double dot in every key.
            path += ".";
            // ChannelOK comes from the Lan1Status block alone. That same _StatusFlags word also
            // feeds the LAN1, USB, data diode, RS485, key switch, redundancy, system program and
            // voltage warning keys, each with its own constant.
            bson.SetElement(path + "Info.ChannelOK.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, uint>(
                    TelterenComCardAddress.Lan1Status, blk => blk._StatusFlags, STATUS_FLAGS_SIZE, StatusConst._OK_LED)
            );
            // (Byte[4]) CPU1 负载状态
            bson.SetElement(path + "Info.CPU1.CPULoad.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, float>(
                    TelterenComCardAddress.Lan1Status, blk => blk._CPULoad)
            );
            // (Byte) CPU内存利用率 0xFF为无效
            bson.SetElement(path + "Info.CPU1.MemoryUsage.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, float>(
                    TelterenComCardAddress.Lan1Status, blk => blk._MemoryUsage)
            );
            
            // (Byte[4]) CPU2 负载状态
            bson.SetElement(path + "Info.CPU2.CPULoad.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, float>(
                     TelterenComCardAddress.Lan2Status, blk => blk._CPULoad)
            );
            // (Byte) CPU内存利用率 0xFF为无效
            bson.SetElement(path + "Info.CPU2.MemoryUsage.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, float>(
                    TelterenComCardAddress.Lan2Status, blk => blk._MemoryUsage)
            );

            // The LAN1 and LAN2 keys pass identical constants but different addresses, so each
            // side's flags come from its own status block. The CPU1/CPU2 pair above is split the
            // same way.
            bson.SetElement(path + "Info.LAN1.Connected.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, uint>(
                    TelterenComCardAddress.Lan1Status, blk => blk._StatusFlags, STATUS_FLAGS_SIZE, StatusConst.ETHERNET_CONNECTED)
            );
            // LAN1 连接状态从网络标志中获取
            bson.SetElement(path + "Info.LAN1.Enabled.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, uint>(
                     TelterenComCardAddress.Lan1Status, blk => blk._StatusFlags, STATUS_FLAGS_SIZE, StatusConst.LAN_ENABLED)
            );
            // Discovery flags are a ushort inside the nested _DiscoveryServiceInfo, hence width 2.
            // Only LAN1 gets this key.
            bson.SetElement(path + "Info.LAN1.AutoDiscoveryEnabled.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan1Status, blk => blk._DiscoveryServiceInfo._Service_Flags, 2, ServiceInfo._Service_Active)
            );

            // Reads Lan2Status. Apart from CPU2, LAN2 and the LAN2 Modbus TCP and OpcUa keys,
            // every ComCardProStatus key in this method reads Lan1Status.
            bson.SetElement(path + "Info.LAN2.Connected.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, uint>(
                        TelterenComCardAddress.Lan2Status, blk => blk._StatusFlags, STATUS_FLAGS_SIZE, StatusConst.ETHERNET_CONNECTED)
            );
            // LAN2 连接状态从网络标志中获取
            bson.SetElement(path + "Info.LAN2.Enabled.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, uint>(
                    TelterenComCardAddress.Lan2Status, blk => blk._StatusFlags, STATUS_FLAGS_SIZE, StatusConst.LAN_ENABLED)
            );

            // USB 连接状态从网络标志中获取
            bson.SetElement(path + "Info.USB.Connected.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, uint>(
                        TelterenComCardAddress.Lan1Status, blk => blk._StatusFlags, STATUS_FLAGS_SIZE, StatusConst.USB_CONNECTED)
            );
            //数据二极管启用状态
            bson.SetElement(path + "Info.DataDiodeEnabled.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, uint>(
                    TelterenComCardAddress.Lan1Status, s => s._StatusFlags, STATUS_FLAGS_SIZE, StatusConst._DATA_DIODE_ACTIVE_CARD)
            );
            // RS485 模糊是否激活
            bson.SetElement(path + "Info.IsActiveCard.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, uint>(
                    TelterenComCardAddress.Lan1Status, blk => blk._StatusFlags, STATUS_FLAGS_SIZE, StatusConst._RS485_BUS_ACTIVE)
            );
            //Key switch 状态Key Switch Status
            bson.SetElement(path + "Info.KeySwitchState.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, uint>(
                    TelterenComCardAddress.Lan1Status, s => s._StatusFlags, STATUS_FLAGS_SIZE, StatusConst._KEY_SWITCH_UNLOCKED)
            );
            // 许可证检测驱动(Byte)
            bson.SetElement(path + "Info.LicenseState.DS",
                BlockDataSourceHelper.CreateBlockDataSource<LicenseStatusBlock, byte>(
                    TelterenComCardAddress.LicenseStatus, s => s._IsValid, 1, 0xFF)
            );
            // 当前冗余状态
            bson.SetElement(path + "Info.RedundancyState.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, uint>(
                    TelterenComCardAddress.Lan1Status, blk => blk._StatusFlags, STATUS_FLAGS_SIZE, StatusConst._REDUNDANCY_ACTIVE)
            );
            //系统程序的状态
            bson.SetElement(path + "Info.SystemProgramState.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, uint>(
                    TelterenComCardAddress.Lan1Status, s => s._StatusFlags, STATUS_FLAGS_SIZE, StatusConst._SYSTEM_PROG_STATE_UNLOCKED)
            );

            // 电压监测状态
            bson.SetElement(path + "Info.SupplyVoltage.Value.DS",
                  BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, float>(
                  TelterenComCardAddress.Lan1Status, blk => blk._SupplyVoltage)
              );
            // .U keys carry a unit id rather than a data source. The value is whatever the i18n
            // manager returns for "unit_volt" at the time of this call.
            bson.SetElement(path + "Info.SupplyVoltage.Value.U",
                i18nService.GetUnitId("unit_volt"));
            // The Warning key reads the _StatusFlags word, not the float _SupplyVoltage selected
            // above. The two keys come from different fields of the same Lan1Status block.
            bson.SetElement(path + "Info.SupplyVoltage.Warning.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, uint>(
                    TelterenComCardAddress.Lan1Status, blk => blk._StatusFlags, STATUS_FLAGS_SIZE, StatusConst._SUPPLY_VOLTAGE_ERROR)
            );

            // Each service block yields up to three keys. Connected and Enabled come from the same
            // _Service_Flags word with different constants, and ConnectedClients comes from
            // _ConnectionCount.
            bson.SetElement(path + "Info.ATGService.LAN1.Connected.DS",
                   BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                       TelterenComCardAddress.Lan1Status, blk => blk._CollectionTaskServiceInfo._Service_Flags, 2, ServiceInfo._Service_Connected)
               );

            // Selects the same flag word as the Connected key above; only the constant passed
            // differs.
            bson.SetElement(path + "Info.ATGService.LAN1.Enabled.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan1Status, blk => blk._CollectionTaskServiceInfo._Service_Flags, 2, ServiceInfo._Service_Active)
            );

            // This is a count, not a flag, so it is called with just an address and a selector,
            // like the float readings.
            bson.SetElement(path + "Info.ATGService.LAN1.ConnectedClients.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan1Status, blk => blk._CollectionTaskServiceInfo._ConnectionCount)
            );

            //flash卡修改状态
            bson.SetElement(path + "Info.AuditLog.Storage.OK.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SyslogFlashCardStatus, byte>(
                        TelterenComCardAddress.FlashCardStatus, s => s._FlashStorageWorkingStatus, 1, 2)
                );
            // Storage OK and Enabled read two separate blocks at separate addresses (flash card
            // status and flash system status). Each passes width 1 with a different trailing
            // value.
            bson.SetElement(path + "Info.AuditLog.Storage.Enabled.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SyslogFlashSystemStatus, byte>(
                        TelterenComCardAddress.FlashSystemStatus, s => s._FlashStorageWorkingStatus, 1, 1)
                );
            //检查Syslog的LAN1状态
            bson.SetElement(path + "Info.AuditLog.Syslog.LAN1.ConnectionOK.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SyslogCardStatus, byte>(
                        TelterenComCardAddress.SyslogCardStatus, s => s._States, 1, 2)
                );
            // Mirrors the flash storage pair: ConnectionOK reads SyslogCardStatus and Enabled
            // reads SyslogSystemStatus. Both select a byte field named _States.
            bson.SetElement(path + "Info.AuditLog.Syslog.LAN1.Enabled.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SyslogSystemStatus, byte>(
                        TelterenComCardAddress.SyslogSystemStatus, s => s._States, 1, 1)
                );


            // 机器工作室检测
            bson.SetElement(path + "Info.MachineStudio.LAN1.Enabled.DS",
                  BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                      TelterenComCardAddress.Lan1Status, blk => blk._MachineStudioServiceInfo._Service_Flags, 2, ServiceInfo.Service_Active)
              );

            // From here on, the service constants come from the Service_Active and
            // Service_Connected members rather than the underscore-prefixed members used for
            // discovery and ATGService.
            bson.SetElement(path + "Info.MachineStudio.LAN1.Connected.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan1Status, blk => blk._MachineStudioServiceInfo._Service_Flags, 2, ServiceInfo.Service_Connected)
            );

            // MachineStudio gets LAN1 keys only. The count passes no width or constant.
            bson.SetElement(path + "Info.MachineStudio.LAN1.ConnectedClients.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan1Status, blk => blk._MachineStudioServiceInfo._ConnectionCount)
            );
            // Modbus TCP
            bson.SetElement(path + "Info.Modbus.TCP.LAN1.Enabled.DS",
                  BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                      TelterenComCardAddress.Lan1Status, blk => blk._ModbusTCPServiceInfo._Service_Flags, 2, ServiceInfo.Service_Active)
              );

            // Modbus TCP is exposed for both LAN sides. The LAN2 entries below repeat these
            // selectors against Lan2Status.
            bson.SetElement(path + "Info.Modbus.TCP.LAN1.Connected.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan1Status, blk => blk._ModbusTCPServiceInfo._Service_Flags, 2, ServiceInfo.Service_Connected)
            );

            bson.SetElement(path + "Info.Modbus.TCP.LAN1.ConnectedClients.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan1Status, blk => blk._ModbusTCPServiceInfo._ConnectionCount)
            );
            // First key of this method that reads the Modbus TCP block from the Lan2Status
            // address.
            bson.SetElement(path + "Info.Modbus.TCP.LAN2.Enabled.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan2Status, blk => blk._ModbusTCPServiceInfo._Service_Flags, 2, ServiceInfo.Service_Active)
            );

            bson.SetElement(path + "Info.Modbus.TCP.LAN2.Connected.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan2Status, blk => blk._ModbusTCPServiceInfo._Service_Flags, 2, ServiceInfo.Service_Connected)
            );

            // Last Modbus TCP key. The OpcUa group below repeats the same LAN1/LAN2 layout.
            bson.SetElement(path + "Info.Modbus.TCP.LAN2.ConnectedClients.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan2Status, blk => blk._ModbusTCPServiceInfo._ConnectionCount)
            );

            // Modbus RTU
            bson.SetElement(path + "Info.Modbus.RTU.Enabled.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan1Status, blk => blk._ModbusRTUServiceInfo._Service_Flags, 2, ServiceInfo.Service_Active)
            );

            // Modbus RTU keys have no LAN segment in their path, but they still read the
            // _ModbusRTUServiceInfo block at the Lan1Status address.
            bson.SetElement(path + "Info.Modbus.RTU.Connected.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan1Status, blk => blk._ModbusRTUServiceInfo._Service_Flags, 2, ServiceInfo.Service_Connected)
            );

            // Follows the ConnectedClients pattern: an address and a selector only.
            bson.SetElement(path + "Info.Modbus.RTU.ConnectedClients.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan1Status, blk => blk._ModbusRTUServiceInfo._ConnectionCount)
            );
            // Modbus Swap HRWordOrder
            bson.SetElement(path + "Info.Modbus.SwapHoldingRegisterRanges.DS",
                BlockDataSourceHelper.CreateBlockDataSource<NetworkServiceCfg, byte>(
                    TelterenComCardAddress.ModbusHolding, s => s._Enabled, 1, 0xFF)
            );

            //opc ua tcp
            bson.SetElement(path + "Info.OpcUa.LAN1.Enabled.DS",
                  BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                      TelterenComCardAddress.Lan1Status, blk => blk._OpcUAServiceInfo._Service_Flags, 2, ServiceInfo.Service_Active)
              );

            // OpcUa repeats the Modbus TCP layout key for key, with _OpcUAServiceInfo in place of
            // _ModbusTCPServiceInfo.
            bson.SetElement(path + "Info.OpcUa.LAN1.Connected.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan1Status, blk => blk._OpcUAServiceInfo._Service_Flags, 2, ServiceInfo.Service_Connected)
            );

            bson.SetElement(path + "Info.OpcUa.LAN1.ConnectedClients.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan1Status, blk => blk._OpcUAServiceInfo._ConnectionCount)
            );
            // The LAN2 OpcUa keys differ from the LAN1 ones only in their address.
            bson.SetElement(path + "Info.OpcUa.LAN2.Enabled.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan2Status, blk => blk._OpcUAServiceInfo._Service_Flags, 2, ServiceInfo.Service_Active)
            );

            bson.SetElement(path + "Info.OpcUa.LAN2.Connected.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan2Status, blk => blk._OpcUAServiceInfo._Service_Flags, 2, ServiceInfo.Service_Connected)
            );

            bson.SetElement(path + "Info.OpcUa.LAN2.ConnectedClients.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                    TelterenComCardAddress.Lan2Status, blk => blk._OpcUAServiceInfo._ConnectionCount)
            );
            // SNTP reads its own SntpStatus block. Its _StatusFlags is a ushort with width 2,
            // unlike the 4-byte flag word of ComCardProStatus.
            bson.SetElement(path + "Info.SNTP.LAN1.Enabled.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, ushort>(
                        TelterenComCardAddress.SntpStatus, s => s._StatusFlags, 2, sntpStatusConst._SNTP_ENABLED)
                );
            //接受成功后时间
            //(Word)
            bson.SetElement(path + "Info.SNTP.LAN1.SNTPUpdateTime.Year.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, ushort>(
                        TelterenComCardAddress.SntpStatus, s => s._LatestServerTime._Year, 2)
                );
            //(Byte) BCD值
            bson.SetElement(path + "Info.SNTP.LAN1.SNTPUpdateTime.Month.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, byte>(
                        TelterenComCardAddress.SntpStatus, s => s._LatestServerTime._Month, 1)
                );

            //(Byte) BCD值
            bson.SetElement(path + "Info.SNTP.LAN1.SNTPUpdateTime.Day.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, byte>(
                        TelterenComCardAddress.SntpStatus, s => s._LatestServerTime._Day, 1)
                );

            //(Byte) BCD值
            bson.SetElement(path + "Info.SNTP.LAN1.SNTPUpdateTime.Hour.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, byte>(
                        TelterenComCardAddress.SntpStatus, s => s._LatestServerTime._Hour, 1)
                );

            //(Byte) BCD值
            bson.SetElement(path + "Info.SNTP.LAN1.SNTPUpdateTime.Minute.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, byte>(
                        TelterenComCardAddress.SntpStatus, s => s._LatestServerTime._Min, 1)
                );

            //(Byte) BCD值
            bson.SetElement(path + "Info.SNTP.LAN1.SNTPUpdateTime.Second.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, byte>(
                        TelterenComCardAddress.SntpStatus, s => s._LatestServerTime._Sec, 1)
                );
            // WebServer contributes only an Enabled key for LAN1. This is the last key this method
            // writes.
            bson.SetElement(path + "Info.WebServer.LAN1.Enabled.DS",
                  BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(
                      TelterenComCardAddress.Lan1Status, blk => blk._WebServerServiceInfo._Service_Flags, 2, ServiceInfo.Service_Active)
              );
        }

        /// <summary>
        /// Adds six time keys under path.Info.CurrentTime and pairs each with a .W key set to true.
        /// Every time source here passes only an address and a selector, with no width, unlike the
        /// SNTP and status keys.
        /// </summary>
        static public void AddCurrentTime(BsonDocument bson, string path)
        {
            // Same path rule as AddSWStateFields: a dot is appended here, so pass the path without
            // one.
            path += ".";
            //root.CurrentTime.Second
            bson.SetElement(path + "Info.CurrentTime.Second.DS",
                BlockDataSourceHelper.CreateBlockDataSource<CurrentTime, byte>(
                    TelterenComCardAddress.CurrentTimeStatus, x => x._CurrentTime._Sec)
            );
            // Each .W key is written right after its .DS key, and all six are true. No other
            // method in this class writes .W keys.
            bson.SetElement(path + "Info.CurrentTime.Second.W", true);

            //root.CurrentTime.Minute
            bson.SetElement(path + "Info.CurrentTime.Minute.DS",
                BlockDataSourceHelper.CreateBlockDataSource<CurrentTime, byte>(
                    TelterenComCardAddress.CurrentTimeStatus, x => x._CurrentTime._Min)
            );
            bson.SetElement(path + "Info.CurrentTime.Minute.W", true);

            //root.CurrentTime.Hour
            bson.SetElement(path + "Info.CurrentTime.Hour.DS",
                BlockDataSourceHelper.CreateBlockDataSource<CurrentTime, byte>(
                    TelterenComCardAddress.CurrentTimeStatus, x => x._CurrentTime._Hour)
            );
            bson.SetElement(path + "Info.CurrentTime.Hour.W", true);

            //root.CurrentTime.Day
            bson.SetElement(path + "Info.CurrentTime.Day.DS",
                BlockDataSourceHelper.CreateBlockDataSource<CurrentTime, byte>(
                    TelterenComCardAddress.CurrentTimeStatus, x => x._CurrentTime._Day)
            );
            bson.SetElement(path + "Info.CurrentTime.Day.W", true);

            //root.CurrentTime.Month
            bson.SetElement(path + "Info.CurrentTime.Month.DS",
                BlockDataSourceHelper.CreateBlockDataSource<CurrentTime, byte>(
                    TelterenComCardAddress.CurrentTimeStatus, x => x._CurrentTime._Month)
            );
            bson.SetElement(path + "Info.CurrentTime.Month.W", true);

            //root.CurrentTime.Year
            bson.SetElement(path + "Info.CurrentTime.Year.DS",
                BlockDataSourceHelper.CreateBlockDataSource<CurrentTime, ushort>(
                    TelterenComCardAddress.CurrentTimeStatus, x => x._CurrentTime._Year)
            );
            // Year is the only ushort part. The other five parts are read as bytes from the same
            // CurrentTimeStatus block.
            bson.SetElement(path + "Info.CurrentTime.Year.W", true);
        }

        /// <summary>
        /// Adds identity and health keys under path.General: the caller's card type name and id,
        /// rack, slot, online state, temperature flags and reading, configuration count, serial
        /// number, firmware version parts and the last data change time.
        /// </summary>
        static public void AddCardInfo(BsonDocument bson, string path, string cardTypeName, ushort cardTypeId)
        {
            // Only the temperature warning and error constants are taken from this instance.
            var StatusConst = new ComCardProStatusConst();
            // Resolved before anything is written and used only for the Celsius unit id. A missing
            // registration stops the call before any key is added.
            var i18nService = ServiceLocator.Current.GetInstance<Ii18nManager>();

            // Unlike the other two methods, this suffix includes "General" and a trailing dot, so
            // the keys below start directly with their names. For example, "Card3" gives
            // "Card3.General.Rack.DS".
            path += ".General.";
            // .C keys hold the caller's arguments directly. Nothing here checks cardTypeName, so
            // whatever is passed goes straight to SetElement.
            bson.SetElement(path + "CardTypeName.C", cardTypeName);
            bson.SetElement(path + "CardTypeId.C", cardTypeId);

            // Rack, slot and online state share the VirtualCardInfo block. Only OnlineState passes
            // a width and a trailing value (2 and 1).
            bson.SetElement(path + "Rack.DS",
                BlockDataSourceHelper.CreateBlockDataSource<VirtualCardInfoBlock, ushort>(
                    TelterenComCardAddress.VirtualCardInfo, blk => blk._Rack)
            );
            bson.SetElement(path + "Slot.DS",
                BlockDataSourceHelper.CreateBlockDataSource<VirtualCardInfoBlock, ushort>(
                    TelterenComCardAddress.VirtualCardInfo, blk => blk._Slot)
            );
            bson.SetElement(path + "OnlineState.DS",
                BlockDataSourceHelper.CreateBlockDataSource<VirtualCardInfoBlock, ushort>(
                    TelterenComCardAddress.VirtualCardInfo, blk => blk._OnlineState, 2, 1)
            );

            //卡件状态
            //温度过高
            bson.SetElement(path + "CardState.Warning.DS",
                 BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, uint>(
                    TelterenComCardAddress.Lan1Status, blk => blk._StatusFlags, STATUS_FLAGS_SIZE, StatusConst._TEMPERATURE_WARN)
            );
            // Warning and Danger read the same Lan1Status flag word and differ only in the
            // temperature constant. This is the same pattern as the flag keys in AddSWStateFields.
            bson.SetElement(path + "CardState.Danger.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, uint>(
                    TelterenComCardAddress.Lan1Status, blk => blk._StatusFlags, STATUS_FLAGS_SIZE, StatusConst._TEMPERATURE_ERROR)
            );

            //温度状态
            bson.SetElement(path + "Temperature.DS",
                  BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, short>(
                      TelterenComCardAddress.ServiceGlobal, blk => blk._CurrTemperature)
              );
            // Unit id for the raw short selected from ServiceGlobal._CurrTemperature, resolved
            // through the i18n manager fetched at the start of this call.
            bson.SetElement(path + "Temperature.U", i18nService.GetUnitId("unit_degree_celsius"));
            // Stores the fixed value 0.1f beside the reading under .S. It is not applied here; the
            // data source still selects the raw short.
            bson.SetElement(path + "Temperature.S", 0.1f);
            // 配置更改状态
            bson.SetElement(path + "ConfigurationCount.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, ushort>(
                    TelterenComCardAddress.ServiceGlobal, blk => blk._NofConfigUpdates)
            );

            // The only string source in this class. Its width is given as 24, not derived from a
            // numeric type's size as the other widths are.
            bson.SetElement(path + "SerialNo.DS",
                BlockDataSourceHelper.CreateBlockDataSource<InfoComCardPro, string>(
                    TelterenComCardAddress.Info, blk => blk._SerialNumber, 24)
            );
            //芯片固件-主板-主固件版本
            bson.SetElement(path + "Firmware.Major.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProVersionOnly, short>(
                    TelterenComCardAddress.VersionOnly, blk => blk._Version._Major)
            );

            //芯片固件-主板-次固件版本
            bson.SetElement(path + "Firmware.Minor.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProVersionOnly, ushort>(
                   TelterenComCardAddress.VersionOnly, blk => blk._Version._Minor)
            );

            //芯片固件-主板-小开发次版本
            bson.SetElement(path + "Firmware.Patch.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProVersionOnly, ushort>(
                    TelterenComCardAddress.VersionOnly, blk => blk._Version._Build)
            );

            //芯片固件-主板-小版本
            bson.SetElement(path + "Firmware.Revision.DS",
                BlockDataSourceHelper.CreateBlockDataSource<ComCardProVersionOnly, ushort>(
                    TelterenComCardAddress.VersionOnly, blk => blk._Version._Revision)
            );

            //最后修改时间，(Word) 年 YYYY
            bson.SetElement(path + "LastDataChange.Year.DS",
                 BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, ushort>(
                     TelterenComCardAddress.LastCardUpdateTime, blk => blk._LastCardUpdateTime._Year)
             );
            // (Byte) 月 MM
            bson.SetElement(path + "LastDataChange.Month.DS",
                BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(
                    TelterenComCardAddress.LastCardUpdateTime, blk => blk._LastCardUpdateTime._Month)
            );
            // (Byte) 日 DD
            bson.SetElement(path + "LastDataChange.Day.DS",
                BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(
                    TelterenComCardAddress.LastCardUpdateTime, blk => blk._LastCardUpdateTime._Day)
            );
            // (Byte) 小时 hh
            bson.SetElement(path + "LastDataChange.Hour.DS",
                BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(
                    TelterenComCardAddress.LastCardUpdateTime, blk => blk._LastCardUpdateTime._Hour)
            );
            // (Byte) 分钟 mm
            bson.SetElement(path + "LastDataChange.Minute.DS",
                BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(
                    TelterenComCardAddress.LastCardUpdateTime, blk => blk._LastCardUpdateTime._Min)
            );
            // (Byte) 秒钟 ss
            bson.SetElement(path + "LastDataChange.Second.DS",
                BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(
                    TelterenComCardAddress.LastCardUpdateTime, blk => blk._LastCardUpdateTime._Sec)
            );
        }
    }
}
