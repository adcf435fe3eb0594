using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;

namespace RalveZo
{
    /// <summary>
    /// Addresses of the ComCard Pro's blocks, each with its block type. The numbers are those of
    /// BlockAddress' COMPONENT_*/INDEX_* constants and of the com card's blocks that the Wendy
    /// com card profile reads at the same places (status 4.1, info 20.1, service data 15.2).
    /// </summary>
    public static class TelterenComCardAddress
    {
        // status component (COMPONENT_CP_STATUS)
        public static readonly BlockAddress<ComCardProStatus> Lan1Status = new BlockAddress<ComCardProStatus>(BlockAddress.COMPONENT_CP_STATUS, 1);
        public static readonly BlockAddress<LicenseStatusBlock> LicenseStatus = new BlockAddress<LicenseStatusBlock>(BlockAddress.COMPONENT_CP_STATUS, 3);
        public static readonly BlockAddress<CurrentTime> CurrentTimeStatus = new BlockAddress<CurrentTime>(BlockAddress.COMPONENT_CP_STATUS, 5);
        public static readonly BlockAddress<SNTPStatus> SntpStatus = new BlockAddress<SNTPStatus>(BlockAddress.COMPONENT_CP_STATUS, 6);
        public static readonly BlockAddress<SyslogCardStatus> SyslogCardStatus = new BlockAddress<SyslogCardStatus>(BlockAddress.COMPONENT_CP_STATUS, BlockAddress.INDEX_AUDITLOG_SYSLOG_CARD_STATUS);
        public static readonly BlockAddress<SyslogSystemStatus> SyslogSystemStatus = new BlockAddress<SyslogSystemStatus>(BlockAddress.COMPONENT_CP_STATUS, BlockAddress.INDEX_AUDITLOG_SYSLOG_SYSTEM_STATUS);
        public static readonly BlockAddress<SyslogFlashCardStatus> FlashCardStatus = new BlockAddress<SyslogFlashCardStatus>(BlockAddress.COMPONENT_CP_STATUS, BlockAddress.INDEX_AUDITLOG_FLASH_CARD_STATUS);
        public static readonly BlockAddress<SyslogFlashSystemStatus> FlashSystemStatus = new BlockAddress<SyslogFlashSystemStatus>(BlockAddress.COMPONENT_CP_STATUS, BlockAddress.INDEX_AUDITLOG_FLASH_SYSTEM_STATUS);
        public static readonly BlockAddress<ComCardProStatus> Lan2Status = new BlockAddress<ComCardProStatus>(BlockAddress.COMPONENT_CP_STATUS, BlockAddress.INDEX_COM_CARD_PRO_LAN2_STATUS);

        // network configuration component (COMPONENT_CC_NETWORK_CONF)
        public static readonly BlockAddress<ComCardProIPConfig> IpConfigLan1 = new BlockAddress<ComCardProIPConfig>(BlockAddress.COMPONENT_CC_NETWORK_CONF, BlockAddress.INDEX_IP_CONFIG);
        public static readonly BlockAddress<NetworkServiceCfg> ModbusHolding = new BlockAddress<NetworkServiceCfg>(BlockAddress.COMPONENT_CC_NETWORK_CONF, BlockAddress.INDEX_MODBUS_HOLDING_SETTINGS);
        public static readonly BlockAddress<ComCardProIPConfig> IpConfigLan2 = new BlockAddress<ComCardProIPConfig>(BlockAddress.COMPONENT_CC_NETWORK_CONF, BlockAddress.INDEX_COM_CARD_PRO_IP_CONFIG_LAN_2);
        public static readonly BlockAddress<NetworkServiceCfg> ModbusTcpLan1 = new BlockAddress<NetworkServiceCfg>(BlockAddress.COMPONENT_CC_NETWORK_CONF, BlockAddress.INDEX_MODBUS_TCP_SETTINGS);
        public static readonly BlockAddress<NetworkServiceCfg> ModbusTcpLan2 = new BlockAddress<NetworkServiceCfg>(BlockAddress.COMPONENT_CC_NETWORK_CONF, BlockAddress.INDEX_MODBUS_TCP_SETTINGS_LAN_2);
        public static readonly BlockAddress<NetworkServiceCfg> OpcUaNetworkConfigLan1 = new BlockAddress<NetworkServiceCfg>(BlockAddress.COMPONENT_CC_NETWORK_CONF, BlockAddress.INDEX_OPC_UA_NETWORK_SETTINGS_LAN1);
        public static readonly BlockAddress<NetworkServiceCfg> OpcUaNetworkConfigLan2 = new BlockAddress<NetworkServiceCfg>(BlockAddress.COMPONENT_CC_NETWORK_CONF, BlockAddress.INDEX_OPC_UA_NETWORK_SETTINGS_LAN2);
        public static readonly BlockAddress<ComCardProOpcConfiguration> OpcUaSecurityConfigLan1 = new BlockAddress<ComCardProOpcConfiguration>(BlockAddress.COMPONENT_CC_NETWORK_CONF, BlockAddress.INDEX_OPC_UA_SECURITY_SETTINGS_LAN1);
        public static readonly BlockAddress<ComCardProOpcConfiguration> OpcUaSecurityConfigLan2 = new BlockAddress<ComCardProOpcConfiguration>(BlockAddress.COMPONENT_CC_NETWORK_CONF, BlockAddress.INDEX_OPC_UA_SECURITY_SETTINGS_LAN2);
        public static readonly BlockAddress<WebServerCfg> WebServerConfig = new BlockAddress<WebServerCfg>(BlockAddress.COMPONENT_CC_NETWORK_CONF, BlockAddress.INDEX_WEB_SERVER_SETTINGS);

        // service data, info and event texts
        public static readonly BlockAddress<ServiceGlobal> ServiceGlobal = new BlockAddress<ServiceGlobal>(BlockAddress.COMPONENT_SERVICE, 2);
        public static readonly BlockAddress<InfoComCardPro> Info = new BlockAddress<InfoComCardPro>(BlockAddress.COMPONENT_INFO, 1);
        public static readonly BlockAddress<ComCardProVersionOnly> VersionOnly = new BlockAddress<ComCardProVersionOnly>(BlockAddress.COMPONENT_INFO, 2);
        public static readonly BlockAddress<VirtualCardInfoBlock> VirtualCardInfo = new BlockAddress<VirtualCardInfoBlock>(BlockAddress.COMPONENT_VIRTUAL_CARDINFO, BlockAddress.INDEX_VIRTUAL_CARD_INFO);
        public static readonly BlockAddress<LastCardUpdateTime> LastCardUpdateTime = new BlockAddress<LastCardUpdateTime>(BlockAddress.COMPONENT_VIRTUAL_CARDINFO, BlockAddress.INDEX_VIRTUAL_UPDATE_TIME);
        public static readonly BlockAddress<EventMessages12k> EventMessages = new BlockAddress<EventMessages12k>(BlockAddress.COMPONENT_EVENT_MESSAGES, 1);

        // the notice of system use that the login shows (admin-written container 7)
        public static readonly BlockAddress<SystemUseNotification> SystemUseNotification = new BlockAddress<SystemUseNotification>(BlockAddress.COMPONENT_CP_SYSTEM_USE_NOTIFICATION, BlockAddress.INDEX_CP_SYSTEM_USE_NOTIFICATION);
    }
}
