/*
 * Fills a BsonDocument with data-point declarations for a card profile. Each entry is keyed by a
 * dotted path, and most entries hold a block data source: a block address, a generated block type
 * and a lambda that picks one field of that block. The three static methods each add their own
 * segment to the caller's path, ".Info." for the software state and current time and ".General."
 * for the common card info, so the document can be filled by any of them in any order. No state is
 * kept between calls; each method builds its own block addresses and constant holders. Besides
 * data sources, some keys hold a fixed value, a unit id or a true marker, told apart by their
 * suffix.
 */
using System.Linq.Expressions;

using BsonParser;

using PelraVia;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;

using DravaRia.AtgCommunication;

using CommonUIInterfaces.I18n;

using CommonServiceLocator;
namespace IxveRa.Profile.OPCData
{
    /// <summary>
    /// Holds static helpers only; every method writes into the document it is given and returns
    /// nothing.
    /// </summary>
    public class HardwareState
    {
        /// <summary>
        /// Declares all data points of the Info.SWState.
        /// </summary>
        public static void AddSWStateFields(BsonParser.BsonDocument bson, string path)
        {
            // These constant holders are built on each call and only supply the flag values passed
            // as the last argument of the flag-style points below.
            var ComCardstatusConst = new ComCardStatusConst();
            var ServiceInfoConst = new ServiceInfoConst();
            // Every point read through the WendyComCardStatus type shares this one address, so
            // changing it moves the CPU, memory, status-flag and service points together.
            var blockAddressSWState = new BlockAddress(4, 1, 0);                        //GalvetoComCard
            // License validity is read from its own block, typed as LicenseStatusBlock.
            var blockAddressLicenseState = new BlockAddress(4, 3, 0);
            var blockAddressGeneralVirtualCard = new BlockAddress(11, 18, 0);           //GalvetoGeneralCardInfo
            var SNTPStatusConst = new SNTPStatusConst();
            // The SNTP enable and connect flags and the latest server time all come from this one
            // block, read as SNTPStatus.
            var blockAddressNtpStatus = new BlockAddress(4, 6, 0);                      //GalvetoComCardNTPStatus

            ///Info.SWState///  
            path = path + ".Info.";

            // The path now ends in ".Info.", so for a caller path of "Card1" this key becomes
            // "Card1.Info.CPULoad.DS". Plain value points like this one pass only the address and
            // the field selector.
            bson.SetElement(path + "CPULoad.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, float>(blockAddressSWState, blk => blk._CPULoad));
            bson.SetElement(path + "MaxCycleTime.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._MaxCycleTime));
            bson.SetElement(path + "MemoryUsage.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, float>(blockAddressSWState, blk => blk._MemoryUsage));
            // The flag points pass the 2-byte _StatusFlags word, a width of 2 and one constant
            // from ComCardStatusConst, so each key stands for a single flag of the word rather
            // than the whole value. The same width argument matches the field size throughout: 2
            // for ushort fields, 1 for byte fields.
            bson.SetElement(path + "EthernetConnected.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._StatusFlags, 2, ComCardstatusConst.ETHERNET_CONNECTED));
            bson.SetElement(path + "USBConnected.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._StatusFlags, 2, ComCardstatusConst.USB_CONNECTED));
            bson.SetElement(path + "RS485Active.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._StatusFlags, 2, ComCardstatusConst.RS485SBUSACTIVE));
            bson.SetElement(path + "RedundancyState.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._StatusFlags, 2, ComCardstatusConst.REDUNDANCY));
            bson.SetElement(path + "IsActiveCard.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._StatusFlags, 2, ComCardstatusConst.RS485SBUSACTIVE));
            // Machine Studio, the mobile app, OPC UA, Modbus TCP and Modbus RTU each get the same
            // three points: enabled from Service_Active, connected from Service_Connected, and a
            // client count read from _ConnectionCount with no flag argument. Adding a service
            // means copying that triple with its own ServiceInfo member.
            bson.SetElement(path + "MachineStudioEnabled.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._MaschineStudioServiceInfo._Service_Flags, 2, ServiceInfoConst.Service_Active));                         // Service{0-4}Info.serviceFlags      -> .serviceFlags.0
            bson.SetElement(path + "MachineStudioConnected.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._MaschineStudioServiceInfo._Service_Flags, 2, ServiceInfoConst.Service_Connected));               // Service{0-4}Info.serviceFlags      -> .serviceFlags.1         
            bson.SetElement(path + "MachineStudioConnectedClients.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._MaschineStudioServiceInfo._ConnectionCount));                                                        // Service{0-4}Info.connectionCount
            bson.SetElement(path + "MobileAppEnabled.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._MobileAppServiceInfo._Service_Flags, 2, ServiceInfoConst.Service_Active));                            // Service{0-4}Info.serviceFlags      -> .serviceFlags.0
            bson.SetElement(path + "MobileAppConnected.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._MobileAppServiceInfo._Service_Flags, 2, ServiceInfoConst.Service_Connected));                   // Service{0-4}Info.serviceFlags      -> .serviceFlags.1
            bson.SetElement(path + "MobileAppConnectedClients.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._MobileAppServiceInfo._ConnectionCount));                                                          // Service{0-4}Info.connectionCount
            bson.SetElement(path + "OpcUaEnabled.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._OpcUAServiceInfo._Service_Flags, 2, ServiceInfoConst.Service_Active));
            bson.SetElement(path + "OpcUaConnected.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._OpcUAServiceInfo._Service_Flags, 2, ServiceInfoConst.Service_Connected));
            bson.SetElement(path + "OpcUaConnectedClients.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._OpcUAServiceInfo._ConnectionCount));
            bson.SetElement(path + "ModbusTCPEnabled.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._ModbusTCPServiceInfo._Service_Flags, 2, ServiceInfoConst.Service_Active));
            bson.SetElement(path + "ModbusTCPConnected.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._ModbusTCPServiceInfo._Service_Flags, 2, ServiceInfoConst.Service_Connected));
            bson.SetElement(path + "ModbusTCPConnectedClients.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._ModbusTCPServiceInfo._ConnectionCount));
            bson.SetElement(path + "ModbusRTUEnabled.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._ModbusRTUServiceInfo._Service_Flags, 2, ServiceInfoConst.Service_Active));
			bson.SetElement(path + "ModbusRTUConnected.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._ModbusRTUServiceInfo._Service_Flags, 2, ServiceInfoConst.Service_Connected));
			bson.SetElement(path + "ModbusRTUConnectedClients.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._ModbusRTUServiceInfo._ConnectionCount));
			// This point selects the whole _DiscoveryServiceInfo sub-structure, typed as
			// ServiceInfo, rather than its _Service_Flags field, and takes the _Service_Active
			// constant.
			bson.SetElement(path + "AutoDiscoveryEnabled.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ServiceInfo>(blockAddressSWState, blk => blk._DiscoveryServiceInfo, 2, ServiceInfoConst._Service_Active));
            // The license point reads the single byte _IsValid with width 1 and value 255, the
            // same width-then-value form as the flag points, here covering all eight bits of the
            // byte.
            bson.SetElement(path + "LicenseState.DS", BlockDataSourceHelper.CreateBlockDataSource<LicenseStatusBlock, byte>(blockAddressLicenseState, s => s._IsValid, 1, 255));
            bson.SetElement(path + "SNTPActive.DS", BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, ushort>(blockAddressNtpStatus, s => s._StatusFlags, 2, SNTPStatusConst._SNTP_ENABLED));
            bson.SetElement(path + "SNTPConnected.DS", BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, ushort>(blockAddressNtpStatus, s => s._StatusFlags, 2, SNTPStatusConst.SNTP_SERVER_CONNECTED));
            // The latest server time is split into six points; only the year is two bytes wide, so
            // it passes width 2 while month, day, hour, minute and second pass 1.
            bson.SetElement(path + "SNTPUpdateTime.Year.DS", BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, ushort>(blockAddressNtpStatus, s => s._LatestServerTime._Year, 2));
            bson.SetElement(path + "SNTPUpdateTime.Month.DS", BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, byte>(blockAddressNtpStatus, s => s._LatestServerTime._Month, 1));
            bson.SetElement(path + "SNTPUpdateTime.Day.DS", BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, byte>(blockAddressNtpStatus, s => s._LatestServerTime._Day, 1));
            bson.SetElement(path + "SNTPUpdateTime.Hour.DS", BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, byte>(blockAddressNtpStatus, s => s._LatestServerTime._Hour, 1));
            bson.SetElement(path + "SNTPUpdateTime.Minute.DS", BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, byte>(blockAddressNtpStatus, s => s._LatestServerTime._Min, 1));
            bson.SetElement(path + "SNTPUpdateTime.Second.DS", BlockDataSourceHelper.CreateBlockDataSource<SNTPStatus, byte>(blockAddressNtpStatus, s => s._LatestServerTime._Sec, 1));
            // This point reads the _Enabled byte of NetworkServiceCfg at the general virtual card
            // address, in the same width 1 and value 255 form as LicenseState.
            bson.SetElement(path + "SwapHoldingRegisterRanges.DS", BlockDataSourceHelper.CreateBlockDataSource<NetworkServiceCfg, byte>(blockAddressGeneralVirtualCard, s => s._Enabled, 1, 255));
        }

        /// <summary>
        /// Declares all data points of the Info.CurrentTime.
        /// </summary>
        public static void AddCurrentTime(BsonParser.BsonDocument bson, string path)
        {
            // All six parts of the current time below are read from this single block.
            var blockAddressCurrentTimeInABCCom = new BlockAddress(4, 5, 0);                                        //ABCCOM

            ///Info.CurrentTime///
            path = path + ".Info.";
            // Each time part gets a DS entry paired with a W entry set to true; these are the only
            // W keys in the class. Unlike the SNTP and last-change time points, no width argument
            // is passed here.
            bson.SetElement(path + "CurrentTime.Second.DS", BlockDataSourceHelper.CreateBlockDataSource<CurrentTime, byte>(blockAddressCurrentTimeInABCCom, x => x._CurrentTime._Sec));
            bson.SetElement(path + "CurrentTime.Second.W", true);
            bson.SetElement(path + "CurrentTime.Minute.DS", BlockDataSourceHelper.CreateBlockDataSource<CurrentTime, byte>(blockAddressCurrentTimeInABCCom, x => x._CurrentTime._Min));
            bson.SetElement(path + "CurrentTime.Minute.W", true);
            bson.SetElement(path + "CurrentTime.Hour.DS", BlockDataSourceHelper.CreateBlockDataSource<CurrentTime, byte>(blockAddressCurrentTimeInABCCom, x => x._CurrentTime._Hour));
            bson.SetElement(path + "CurrentTime.Hour.W", true);
            bson.SetElement(path + "CurrentTime.Day.DS", BlockDataSourceHelper.CreateBlockDataSource<CurrentTime, byte>(blockAddressCurrentTimeInABCCom, x => x._CurrentTime._Day));
            bson.SetElement(path + "CurrentTime.Day.W", true);
            bson.SetElement(path + "CurrentTime.Month.DS", BlockDataSourceHelper.CreateBlockDataSource<CurrentTime, byte>(blockAddressCurrentTimeInABCCom, x => x._CurrentTime._Month));
            bson.SetElement(path + "CurrentTime.Month.W", true);
            // The year is read as ushort while the other five parts are read as byte.
            bson.SetElement(path + "CurrentTime.Year.DS", BlockDataSourceHelper.CreateBlockDataSource<CurrentTime, ushort>(blockAddressCurrentTimeInABCCom, x => x._CurrentTime._Year));
            bson.SetElement(path + "CurrentTime.Year.W", true);
        }

        #region Info.General Card Infos

        /// <summary>
        /// Declares all fields that are common for each card
        /// </summary>
        public static void AddCardInfo(BsonParser.BsonDocument bson, string path,
            string cardTypeName, ushort cardTypeId
		)
        {
            // Only the temperature and OK LED flag constants are taken from this holder in this
            // method.
            var ComCardstatusConst = new ComCardStatusConst();
            // This is the same WendyComCardStatus address used in AddSWStateFields, so the
            // card-state and temperature points here read the same status block as the Info
            // points.
            var blockAddressSWState =               new BlockAddress( 4,  1, 0);    // GalvetoComCard
            var blockAddressCardConfig =            new BlockAddress(15,  2, 0);    // ServiceGlobal
            // Serial number and firmware version are both read from this block, typed as Info.
            var blockAddressSmallInfo =             new BlockAddress(20,  1, 0);    // Info (SWVer; SNR)
            // Rack, slot and online state come from this block, typed as VirtualCardInfoBlock.
            var blockAddressGeneralVirtualCard =    new BlockAddress(20, 10, 0);    // VirtCardInfo
            // The six LastDataChange parts are read from this block, typed as LastCardUpdateTime.
            var blockAddressLastDataChange =        new BlockAddress(20, 11, 0);    // VirtCardInfo

            // Resolved through the global service locator, so a locator able to supply
            // Ii18nManager must be set up before AddCardInfo runs; here it only provides the unit
            // id for Temperature.
            var i18nManager = ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();

            ///Info.General///

            path = path + ".General.";

            // Care!!
            // ConfigurationCount and LastDataChange could be in fact different data sources, but as all sources we are using has
            // the same IOArea, this does not matter

            // Everything cache the same => no access condition necessary


            bson.SetElement(path + "CardTypeName.C", cardTypeName);
            // CardTypeName and CardTypeId come straight from the caller and are stored as fixed
            // values under C keys, not read from a block; with a caller path of "Card1" they land
            // at "Card1.General.CardTypeName.C" and "Card1.General.CardTypeId.C".
            bson.SetElement(path + "CardTypeId.C", cardTypeId);
            bson.SetElement(path + "Rack.DS", BlockDataSourceHelper.CreateBlockDataSource<VirtualCardInfoBlock, ushort>(blockAddressGeneralVirtualCard, blk => blk._Rack));
            bson.SetElement(path + "Slot.DS", BlockDataSourceHelper.CreateBlockDataSource<VirtualCardInfoBlock, ushort>(blockAddressGeneralVirtualCard, blk => blk._Slot));
            // OnlineState passes width 2 and value 1, so unlike Rack and Slot it takes the flag
            // form instead of exposing the raw number.
            bson.SetElement(path + "OnlineState.DS", BlockDataSourceHelper.CreateBlockDataSource<VirtualCardInfoBlock, ushort>(blockAddressGeneralVirtualCard, blk => blk._OnlineState, 2, 1));
            // Warning and Danger map to the two temperature flags of the status word, and
            // ChannelOk maps to the OK LED flag.
            bson.SetElement(path + "CardState.Warning.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._StatusFlags, 2, ComCardstatusConst._TEMPERATURE_WARN));
            bson.SetElement(path + "CardState.Danger.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._StatusFlags, 2, ComCardstatusConst._TEMPERATURE_ERROR));
            bson.SetElement(path + "ChannelOk.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, ushort>(blockAddressSWState, blk => blk._StatusFlags, 2, ComCardstatusConst._OKLED));
            bson.SetElement(path + "Temperature.DS", BlockDataSourceHelper.CreateBlockDataSource<WendyComCardStatus, float>(blockAddressSWState, blk => blk._Temperature));
            // Temperature is paired with a unit id looked up under the key "unit_degree_celsius".
            bson.SetElement(path + "Temperature.U", i18nManager.GetUnitId("unit_degree_celsius"));
            bson.SetElement(path + "ConfigurationCount.DS", BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, ushort>(blockAddressCardConfig, blk => blk._NofConfigUpdates));
            // The serial number is read as a string with a width of 22, the only string field
            // declared in this class.
            bson.SetElement(path + "SerialNo.DS", BlockDataSourceHelper.CreateBlockDataSource<Info, string>(blockAddressSmallInfo, blk => blk._SerialNumber,22));
            // Major is read as short while Minor, Patch and Revision are read as ushort; the Patch
            // key maps to the _Build field.
            bson.SetElement(path + "Firmware.Major.DS", BlockDataSourceHelper.CreateBlockDataSource<Info, short>(blockAddressSmallInfo, blk => blk._SoftwareVersion._Major));
            bson.SetElement(path + "Firmware.Minor.DS", BlockDataSourceHelper.CreateBlockDataSource<Info, ushort>(blockAddressSmallInfo, blk => blk._SoftwareVersion._Minor));
            bson.SetElement(path + "Firmware.Patch.DS", BlockDataSourceHelper.CreateBlockDataSource<Info, ushort>(blockAddressSmallInfo, blk => blk._SoftwareVersion._Build));
            bson.SetElement(path + "Firmware.Revision.DS", BlockDataSourceHelper.CreateBlockDataSource<Info, ushort>(blockAddressSmallInfo, blk => blk._SoftwareVersion._Revision));
            // LastDataChange repeats the six-part date layout used by the SNTP and current-time
            // points, with a ushort year and byte parts, and passes no width arguments.
            bson.SetElement(path + "LastDataChange.Year.DS", BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, ushort>(blockAddressLastDataChange, blk => blk._LastCardUpdateTime._Year));
            bson.SetElement(path + "LastDataChange.Month.DS", BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(blockAddressLastDataChange, blk => blk._LastCardUpdateTime._Month));
            bson.SetElement(path + "LastDataChange.Day.DS", BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(blockAddressLastDataChange, blk => blk._LastCardUpdateTime._Day));
            bson.SetElement(path + "LastDataChange.Hour.DS", BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(blockAddressLastDataChange, blk => blk._LastCardUpdateTime._Hour));
            bson.SetElement(path + "LastDataChange.Minute.DS", BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(blockAddressLastDataChange, blk => blk._LastCardUpdateTime._Min));
            bson.SetElement(path + "LastDataChange.Second.DS", BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(blockAddressLastDataChange, blk => blk._LastCardUpdateTime._Sec));
        }

        #endregion
    }
}
