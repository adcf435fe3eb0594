/*
 * Turns numeric device event codes into display text. Each public static readonly EventDef pairs
 * one code with one of two things: a resource key, or a function that receives the resource
 * dictionary and builds the text from the record's extended id and global parameters through
 * TextGenerator. Lambda definitions appear only in the communication-unit region, and the
 * UassMonitor, relay-card and TestPlus definitions all pass a plain key, many of them shared
 * across families. Where the text varies with a value, it is chosen from a small int-keyed table
 * with an int.MaxValue entry, built inside the lambda on each render. Two private helpers build
 * the card-type and collection-task tables the same way, and every field is initialised in
 * declaration order.
 */
using CommonUIInterface.UIConverter;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace CommonDeviceInterface.LogEvent
{
    /// <summary>
    /// Catalogue of every loggable event, one public static EventDef field per event code. Codes
    /// are grouped by card family: 0–75 for the communication unit, 1001–1375 for UassMonitor,
    /// 2001–2382 for TestPlus and 3001–3212 for the relay card. Code ranges are not contiguous and
    /// the regions are not in numeric order in this file. A new event only needs a new public
    /// static readonly field here, because GetEventDefs finds the fields by reflection. Keep each
    /// code unique so that a logged code matches only one definition.
    /// </summary>
    public static class LogEventDefs
    {
        /// <summary>
        /// Lists every definition by reflecting over public static fields of type EventDef. Private
        /// fields and fields of any other type are skipped, so helpers or constants added here
        /// never show up as events. Reflection does not guarantee field order, so callers must not
        /// rely on the sequence matching the code values or the declaration order. The query is
        /// lazy and runs again on every enumeration.
        /// </summary>
        public static IEnumerable<EventDef> GetEventDefs()
        {
            // GetValue(null) is valid only because every matched field is static. Enumerating this
            // after type initialisation, which any access to the class triggers, means no value is
            // read as null.
            return typeof(LogEventDefs)
            .GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
            .Where(f => f.FieldType == typeof(EventDef)).Select(f => (EventDef)f.GetValue(null));
        }

        /// <summary>
        /// Builds the module-name text for the card-detected and card-not-communicating events. The
        /// card type comes from global parameter 2 and is matched against the module display-name
        /// mappings.
        /// </summary>
        private static IEnumerable<byte> GetCardDetected_CardNotCommunicatingLookup()
        {
            // The table is rebuilt on each call, so changes to the module mappings are picked up
            // the next time an event is rendered.
            var cardNotCommunicatingLookup = new Dictionary<int, IEnumerable<byte>>();

            // Each mapping's key becomes a table key, and its display name is wrapped with
            // StaticString because the table holds IEnumerable<byte> values rather than strings.
            // No int.MaxValue entry is added here, so a card type outside the mappings has an
            // entry only if the mappings themselves contain that key.
            foreach (var item in ModuleNameConverter.ModuleTypeDisplaynameMappings)
            {
                // Dictionary.Add throws ArgumentException if a module type key repeats, so the
                // mappings must have unique keys.
                cardNotCommunicatingLookup.Add(item.Key, item.Value.StaticString());
            }

            // Parameter 2 is used as the card type here. Callers therefore pass this result in
            // place of parameter 2, not alongside it.
            var cardType = TextGenerator.GlobalParam(2).ToInt();
            // ToInt turns parameter 2 into the table key. For example, if parameter 2 converts to
            // a type listed in ModuleTypeDisplaynameMappings, the card-detected text shows that
            // module's display name in its third slot. Neither caller passes the raw number to its
            // format call.
            return cardType.Lookup(cardNotCommunicatingLookup);
        }
        
        /// <summary>
        /// Renders global parameter 0 for the collection-task events. A value of 0 yields empty
        /// text, and any other value is shown as the parameter itself.
        /// </summary>
        private static IEnumerable<byte> GetCollectionTasksLookup()
        {
            // int.MaxValue plays the same role as in the other tables in this file: it holds the
            // text for every value without its own key.
            var collectionTasksLookup = new Dictionary<int, IEnumerable<byte>>()
            {
                { 0, "".StaticString() },
                { int.MaxValue, TextGenerator.GlobalParam(0) }
            };

            // The same parameter is used as the key here and, through the int.MaxValue entry, as
            // the displayed text.
            var collectionTask = TextGenerator.GlobalParam(0).ToInt();

            // Traced: if parameter 0 converts to 0, the empty entry is picked and the task slot in
            // a collection-task text is left blank. If it converts to 3, there is no key of its
            // own, so it is left to the int.MaxValue entry, which carries parameter 0 unchanged.
            // Both entries are created before the lookup, whatever the value.
            return collectionTask.Lookup(collectionTasksLookup);
        }

        #region Communication Unit
        /// <summary>
        /// Code 0 is rendered as the unknown-event text with the extended id and all six global
        /// parameters, so nothing in the raw record is lost.
        /// </summary>
        public static readonly EventDef UNKOWN_EVENT = new EventDef(0, resDic => (resDic["lblUnknownEvent"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0), TextGenerator.GlobalParam(1), TextGenerator.GlobalParam(2), TextGenerator.GlobalParam(3), TextGenerator.GlobalParam(4), TextGenerator.GlobalParam(5)));

        /// <summary>
        /// The string overload hands EventDef only a resource key. For such definitions nothing in
        /// this file reads the extended id or a global parameter, unlike the lambda overload, which
        /// receives the resource dictionary and builds the text itself.
        /// </summary>
        public static readonly EventDef CC_REDUNDANCY_CONNECTED = new EventDef(1, "lblRedundancyConnected");
        /// <summary>
        /// Connected and disconnected take consecutive codes, 1 and 2. The same pairing of related
        /// states by consecutive codes runs through most of this class.
        /// </summary>
        public static readonly EventDef CC_REDUNDANCY_DISCONNECTED = new EventDef(2, "lblRedundancyDisconnected");
        /// <summary>
        /// The two parameters fill the version placeholders after the extended id. The resource
        /// string must take three arguments in this order.
        /// </summary>
        public static readonly EventDef CC_REDUNDANCY_FIRMWARE_VERSION_MISMATCH = new EventDef(3, resDic => (resDic["lblRedundancyFwVerMismatch"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0), TextGenerator.GlobalParam(1)));
        /// <summary>
        /// The redundancy mode is told apart by code 4 or 5 alone; this file reads no parameter for
        /// either.
        /// </summary>
        public static readonly EventDef CC_REDUNDANCY_ACTIVE_MODE_ENTERED = new EventDef(4, "lblRedundancyActiveMode");
        /// <summary>
        /// Passive mode mirrors the active-mode entry above, with a plain key and no arguments.
        /// </summary>
        public static readonly EventDef CC_REDUNDANCY_PASSIVE_MODE_ENTERED = new EventDef(5, "lblRedundancyPassiveMode");
        /// <summary>
        /// The extended id goes through TextGenerator.ToString when it is shown as text, but it is
        /// used as ExtendedId returns it when it selects a table entry, as in the memory-error
        /// event below. The bus-error string takes the id first and parameter 0 second.
        /// </summary>
        public static readonly EventDef CC_BUS_ERROR = new EventDef(6, resDic => (resDic["lblBusError"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0)));
        /// <summary>
        /// The extended id selects the memory kind: 1 is static memory and 2 is dynamic memory.
        /// This table has no int.MaxValue entry, so any other id does not get a memory-kind text
        /// from it.
        /// </summary>
        public static readonly EventDef CC_MEMORY_ERROR = new EventDef(7, resDic =>
        {
            // The table is built inside the lambda, so both memory-kind texts are read from the
            // resource dictionary each time this event is rendered. The as string cast yields null
            // for an entry that exists but is not a string.
            var locType = new Dictionary<int, IEnumerable<byte>>()
            {
                { 1, (resDic["lblStaticMemory"] as string).StaticString() },
                { 2, (resDic["lblDynamicMemory"] as string).StaticString() },
            };

            // The memory-kind text takes the first placeholder, and global parameter 0 takes the
            // second.
            return (resDic["lblMemoryError"] as string).FormatString(TextGenerator.ExtendedId().Lookup(locType), TextGenerator.GlobalParam(0));
        });
        /// <summary>
        /// The Machine Studio, mobile app, Modbus client, OPC UA, Telnet, SNTP-established, SD
        /// card, hardware and ATG service events share one argument shape: the extended id as text
        /// first and parameter 0 second. A resource string for any of them must place its two
        /// placeholders in that order.
        /// </summary>
        public static readonly EventDef CC_MACHINE_Studio_CONNECTED = new EventDef(8, resDic => (resDic["lblMachineStudioConnected"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0)));
        /// <summary>
        /// Disconnect mirrors connect with the same two arguments, so both strings can show the
        /// same identifying values.
        /// </summary>
        public static readonly EventDef CC_MACHINE_Studio_DISCONNECTED = new EventDef(9, resDic => (resDic["lblMachineStudioDisconnected"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0)));
        /// <summary>
        /// The mobile app events, codes 10 and 11, follow the same id-then-parameter-0 shape as the
        /// Machine Studio pair above.
        /// </summary>
        public static readonly EventDef CC_MOBILE_APP_CONNECTED = new EventDef(10, resDic => (resDic["lblMobileAppConnected"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0)));
        public static readonly EventDef CC_MOBILE_APP_DISCONNECTED = new EventDef(11, resDic => (resDic["lblMobileAppDisconnected"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0)));
        /// <summary>
        /// No argument is passed, so the text for code 12 cannot show who was authenticated or
        /// through which channel.
        /// </summary>
        public static readonly EventDef CC_USER_AUTHENTICATED = new EventDef(12, "lblUserAuthenticated");
        /// <summary>
        /// The Modbus server start and stop codes use plain keys, while the client connect and
        /// disconnect codes below add the id and parameter 0.
        /// </summary>
        public static readonly EventDef CC_MODBUS_SERVER_STARTED = new EventDef(13, "lblModbusServerStarted");
        public static readonly EventDef CC_MODBUS_SERVER_STOPPED = new EventDef(14, "lblModbusServerStopped");
        /// <summary>
        /// The client events at 15 and 16 carry the id as text and parameter 0, like the other
        /// connection events in this region.
        /// </summary>
        public static readonly EventDef CC_MODBUS_CLIENT_CONNECTED = new EventDef(15, resDic => (resDic["lblModbusClientConnected"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0)));
        public static readonly EventDef CC_MODBUS_CLIENT_DISCONNECTED = new EventDef(16, resDic => (resDic["lblModbusClientDisconnected"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0)));
        /// <summary>
        /// Code 17 is a plain key, and no detail about which mappings differ is passed to the text.
        /// </summary>
        public static readonly EventDef CC_MODBUS_MAPPINGS_NOT_IN_SYNC = new EventDef(17, "lblModbusMappingsNotInSync");
        /// <summary>
        /// OPC UA follows the Modbus pattern: plain keys for server start and stop, and the id plus
        /// parameter 0 for the connections at codes 20 and 21.
        /// </summary>
        public static readonly EventDef CC_OPC_UA_SERVER_STARTED = new EventDef(18, "lblOPC_UA_ServerStarted");
        public static readonly EventDef CC_OPC_UA_SERVER_STOPPED = new EventDef(19, "lblOPC_UA_ServerStopped");
        /// <summary>
        /// OPC UA connect and disconnect take two arguments each, and the key names use underscores
        /// around the protocol name, which must match the dictionary exactly.
        /// </summary>
        public static readonly EventDef CC_OPC_UA_CONNECTED = new EventDef(20, resDic => (resDic["lblOPC_UA_Connected"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0)));
        public static readonly EventDef CC_OPC_UA_DISCONNECTED = new EventDef(21, resDic => (resDic["lblOPC_UA_Disconnected"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0)));

        /// <summary>
        /// Codes 22 to 25 are the communication unit's own temperature events. The same four keys
        /// reappear at UassMonitor 1316 to 1319, TestPlus 2316 to 2319 and relay card 3001 to 3004.
        /// </summary>
        public static readonly EventDef CC_TEMPERATURE_DANGER_ENTERED = new EventDef(22, "lblTemperatureDangerEntered");
        /// <summary>
        /// The left code is always the entered code plus one for both the danger and the alert
        /// pair.
        /// </summary>
        public static readonly EventDef CC_TEMPERATURE_DANGER_LEFT = new EventDef(23, "lblTemperatureDangerLeft");
        public static readonly EventDef CC_TEMPERATURE_ALERT_ENTERED = new EventDef(24, "lblTemperatureAlertEntered");
        public static readonly EventDef CC_TEMPERATURE_ALERT_LEFT = new EventDef(25, "lblTemperatureAlertLeft");

        /// <summary>
        /// The user-set and SNTP-set time events both pass the extended id followed by parameters 0
        /// to 2. The two resource strings must therefore use the same argument order.
        /// </summary>
        public static readonly EventDef CC_SYSTEM_TIME_SET_BY_USER = new EventDef(26, resDic => (resDic["lblSystemTimeSetByUser"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0), TextGenerator.GlobalParam(1), TextGenerator.GlobalParam(2)));

        /// <summary>
        /// Only the key differs from the user-set event, so the time source is carried by the code,
        /// 26 or 27, not by a parameter.
        /// </summary>
        public static readonly EventDef CC_SYSTEM_TIME_SET_BY_SNTP = new EventDef(27, resDic => (resDic["lblSystemTimeSetBySNTP"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0), TextGenerator.GlobalParam(1), TextGenerator.GlobalParam(2)));

        /// <summary>
        /// The established event takes two fixed arguments, the id and parameter 0, while the
        /// failure event below chooses its whole text by id.
        /// </summary>
        public static readonly EventDef CC_SNTP_CONNECTION_ESTABLISHED = new EventDef(28, resDic => (resDic["lblSNTP_ConnectionEstablished"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0)));

        /// <summary>
        /// An extended id of 0 means the server was unreachable and produces fixed text. Any other
        /// id produces the generic failure text, which shows the id and parameter 0.
        /// </summary>
        public static readonly EventDef CC_SNTP_CONNECTION_FAILED = new EventDef(29, resDic =>
        {
            // Dictionary initialisers evaluate every value before Lookup runs. The generic failure
            // text is therefore formatted with the id and parameter 0 even when id 0 then selects
            // the fixed unreachable-server text.
            var locType = new Dictionary<int, IEnumerable<byte>>()
            {
                { 0, (resDic["lblSNTP_ConnectionFailedServerUnreachable"] as string).StaticString() },
                { int.MaxValue, (resDic["lblSNTP_ConnectionFailed"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0)) },
            };

            // The id is both the key and, inside the generic entry, part of the text. For example,
            // id 0 yields only the unreachable-server wording, while id 7 has no explicit key and
            // is left to the int.MaxValue entry, which shows 7 and parameter 0.
            return TextGenerator.ExtendedId().Lookup(locType);
        });

        /// <summary>
        /// A plain resource key with no parameters. The $ prefix adds no interpolation.
        /// </summary>
        public static readonly EventDef CC_CARD_STARTS_UP = new EventDef(30, $"lblCardStartsUp");

        /// <summary>
        /// The CC start-up event uses the text variant with additional info. The other card
        /// families use lblCardStartedUp, which has no parameters.
        /// </summary>
        public static readonly EventDef CC_CARD_STARTED_UP = new EventDef(31, resDic => (resDic["lblCardStartedUp_WithAddInfo"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0)));
        
        /// <summary>
        /// Telnet activation and deactivation use plain keys, while the connect and disconnect
        /// codes 34 and 35 add the id and parameter 0.
        /// </summary>
        public static readonly EventDef CC_TELNET_ACTIVATED = new EventDef(32, "lblTelnetActivated");
        public static readonly EventDef CC_TELNET_DEACTIVATED = new EventDef(33, "lblTelnetDeactivated");
        /// <summary>
        /// Telnet connection events take the same two arguments as the Modbus and OPC UA connection
        /// events.
        /// </summary>
        public static readonly EventDef CC_TELNET_CONNECTED = new EventDef(34, resDic => (resDic["lblTelnetConnected"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0)));
        public static readonly EventDef CC_TELNET_DISCONNECTED = new EventDef(35, resDic => (resDic["lblTelnetDisconnected"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0)));
        /// <summary>
        /// A successful update, code 36, shows a plain key, while a failed one, code 37, picks its
        /// reason from the id.
        /// </summary>
        public static readonly EventDef CC_FIRMWARE_UPDATED = new EventDef(36, "lblFirmwareUpdated");

        /// <summary>
        /// The extended id is the failure reason. Reasons 1 to 14 use fixed English texts that are
        /// not taken from the resource dictionary, so they are not localised. Id 4 has no entry
        /// and, like any id not listed, falls to the int.MaxValue unknown-error text, which shows
        /// the raw id.
        /// </summary>
        public static readonly EventDef CC_FIRMWARE_UPDATE_FAILED = new EventDef(37, resDic => (resDic["lblFirmwareUpdateFailed"] as string).FormatString(TextGenerator.ExtendedId().Lookup(new Dictionary<int, IEnumerable<byte>> {
            { 1, "CRC checksum bootloader".StaticString() },
            { 2, "CRC checksum F427 Controller".StaticString() },
            { 3, "CRC checksum F401 Controller".StaticString() },
            { 5, "CRC checksum".StaticString() },
            { 6, "CRC checksum bootloader CPU1".StaticString() },
            { 7, "CRC checksum bootloader CPU2".StaticString() },
            { 8, "CRC checksum bootloader UART Controller".StaticString() },
            { 9, "CRC checksum CPU1".StaticString() },
            { 10, "CRC checksum CPU2".StaticString() },
            { 11, "CRC checksum UART Controller".StaticString() },
            { 12, "CRC checksum web content".StaticString() },
            { 13, "CRC checksum certificate".StaticString() },
            { 14, "Invalid firmware image".StaticString() },
            { int.MaxValue, (resDic["lblUnknownError"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId())) },
        })));

        /// <summary>
        /// Code 38 passes no argument, so the text cannot show which versions differ, unlike the
        /// redundancy mismatch at code 3, which passes two version parameters.
        /// </summary>
        public static readonly EventDef CC_FIRMWARE_MISMATCH = new EventDef(38, "lblFirmwareMismatch");
        /// <summary>
        /// This event has no extended id. Parameters 0, 1 and 3 are passed directly, and the module
        /// name derived from parameter 2 takes the third placeholder.
        /// </summary>
        public static readonly EventDef CC_CARD_DETECTED = new EventDef(39, resDic => (resDic["lblCardDetected"] as string).FormatString(TextGenerator.GlobalParam(0), TextGenerator.GlobalParam(1), GetCardDetected_CardNotCommunicatingLookup(), TextGenerator.GlobalParam(3)));
        /// <summary>
        /// Same layout as the card-detected event but with three placeholders. Parameter 2 is
        /// replaced by the module name.
        /// </summary>
        public static readonly EventDef CC_CARD_NOT_COMMUNICATING = new EventDef(40, resDic => (resDic["lblCardNotCommunicating"] as string).FormatString(TextGenerator.GlobalParam(0), TextGenerator.GlobalParam(1), GetCardDetected_CardNotCommunicatingLookup()));
        /// <summary>
        /// The SD card error follows the id-then-parameter-0 shape. The detected and not-detected
        /// codes 57 and 58 are plain keys.
        /// </summary>
        public static readonly EventDef CC_SD_CARD_ERROR = new EventDef(41, resDic => (resDic["lblSD_CardError"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0)));
        /// <summary>
        /// License availability is a plain pair at 42 and 43 with no parameter read.
        /// </summary>
        public static readonly EventDef CC_LICENSE_AVAILABLE = new EventDef(42, "lblLicenseAvailable");
        public static readonly EventDef CC_LICENSE_NOT_AVAILABLE = new EventDef(43, "lblLicenseNotAvailable");
        /// <summary>
        /// USB connect and disconnect, 44 and 45, are plain keys, unlike the service connection
        /// events, which carry the id and parameter 0.
        /// </summary>
        public static readonly EventDef CC_USB_CONNECTED = new EventDef(44, "lblUSB_Connected");
        public static readonly EventDef CC_USB_DISCONNECTED = new EventDef(45, "lblUSB_Disconnected");

        /// <summary>
        /// Ethernet link changes, codes 46 and 47, read no parameter in this file.
        /// </summary>
        public static readonly EventDef CC_ETHERNET_CONNECTED = new EventDef(46, "lblEthernetConnected");
        public static readonly EventDef CC_ETHERNET_DISCONNECTED = new EventDef(47, "lblEthernetDisconnected");
        
        /// <summary>
        /// Password enable and disable, 48 and 49, are plain keys with no arguments.
        /// </summary>
        public static readonly EventDef CC_PASSWORD_ENABLED = new EventDef(48, "lblPasswordEnabled");
        public static readonly EventDef CC_PASSWORD_DISABLED = new EventDef(49, "lblPasswordDisabled");
        /// <summary>
        /// The ATG service interface activation pair uses plain keys, while the ATG service
        /// connection pair at 52 and 53 shows the id and parameter 0.
        /// </summary>
        public static readonly EventDef CC_ATG_SERVICE_INTERFACE_ACTIVATED = new EventDef(50, "lblATG_ServiceInterfaceActivated");
        public static readonly EventDef CC_ATG_SERVICE_INTERFACE_DEACTIVATED = new EventDef(51, "lblATG_ServiceInterfaceDeactivated");

        /// <summary>
        /// ATG service connect and disconnect keep the two-argument connection shape used elsewhere
        /// in this region.
        /// </summary>
        public static readonly EventDef CC_ATG_SERVICE_CONNECTED = new EventDef(52, resDic => (resDic["lblATG_ServiceConnected"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0)));
        public static readonly EventDef CC_ATG_SERVICE_DISCONNECTED = new EventDef(53, resDic => (resDic["lblATG_ServiceDisconnected"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0)));

        /// <summary>
        /// The _WithFileInfo key takes three arguments: the id as text, then parameters 0 and 1. A
        /// replacement key whose string has fewer placeholders would leave the later parameters
        /// unshown.
        /// </summary>
        public static readonly EventDef CC_FILE_ERROR = new EventDef(54, resDic => (resDic["lblFileError_WithFileInfo"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0), TextGenerator.GlobalParam(1)));

        /// <summary>
        /// Only the id is passed, so the storage-error string needs a single placeholder.
        /// </summary>
        public static readonly EventDef CC_EVENT_STORAGE_ERROR = new EventDef(55, resDic => (resDic["lblEventStorageError"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId())));

        /// <summary>
        /// Hardware error shows the id as text and parameter 0, in that order.
        /// </summary>
        public static readonly EventDef CC_HARDWARE_ERROR = new EventDef(56, resDic => (resDic["lblHardwareError"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0)));

        /// <summary>
        /// SD card presence is a plain pair at 57 and 58, while the SD card error with details is
        /// code 41.
        /// </summary>
        public static readonly EventDef CC_SD_CARD_DETECTED = new EventDef(57, "lblSD_CardDetected");

        public static readonly EventDef CC_NO_SD_CARD_DETECTED = new EventDef(58, "lblNoSD_CardDetected");

        /// <summary>
        /// Code 59 passes no argument, so the text gives no reason for the planned reboot.
        /// </summary>
        public static readonly EventDef CC_CARD_REBOOT_PLANNED = new EventDef(59, "lblCardRebootPlanned");

        /// <summary>
        /// The CC configured event reuses the update-configuration text, so the wording matches the
        /// cards that update without a reboot.
        /// </summary>
        public static readonly EventDef CC_CARD_CONFIGURED = new EventDef(60, "lblUpdateConfiguration");

        /// <summary>
        /// The _WithAddInfo key takes the id and parameter 0. UassMonitor 1324, TestPlus 2326 and
        /// relay card 3013 use the plain configuration-error key without arguments.
        /// </summary>
        public static readonly EventDef CC_CARD_CONFIGURATION_ERROR = new EventDef(61, resDic => (resDic["lblCardConfigurationError_WithAddInfo"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0)));

        /// <summary>
        /// The events-lost and storage-clean-up texts both take the extended id plus parameters 0
        /// to 2.
        /// </summary>
        public static readonly EventDef CC_CARD_EVENTS_LOST = new EventDef(62, resDic => (resDic["lblCardEventsLost"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0), TextGenerator.GlobalParam(1), TextGenerator.GlobalParam(2)));

        /// <summary>
        /// Clean-up shares the four-argument shape, the id plus parameters 0 to 2, with events lost
        /// at code 62.
        /// </summary>
        public static readonly EventDef CC_EVENT_STORAGE_CLEAN_UP = new EventDef(63, resDic => (resDic["lblEventStorageCleanUp"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), TextGenerator.GlobalParam(0), TextGenerator.GlobalParam(1), TextGenerator.GlobalParam(2)));

        /// <summary>
        /// Code 64 is a plain key with no parameter.
        /// </summary>
        public static readonly EventDef CC_NON_VELLEDEX_SD_CARD = new EventDef(64, "lblNonVelledexSdCard");

        /// <summary>
        /// An extended id of 0 renders as "rebooting the other card". Any other value renders as
        /// "rebooting this card".
        /// </summary>
        public static readonly EventDef CC_TWO_ACTIVE_COMCARDS = new EventDef(65, resDic =>
        {
            // Both texts come from the resource dictionary without arguments, so neither shows the
            // id or any global parameter. The id only chooses between them.
            var twoActiveCCLookup = new Dictionary<int, IEnumerable<byte>>()
            {
                { 0, (resDic["lblTwoActiveCCRebootingOther"] as string).StaticString() },
                { int.MaxValue, (resDic["lblTwoActiveCCRebootingThis"] as string).StaticString() },
            };

            // ExtendedId is used as the key without conversion. A fresh two-entry table is built
            // on each render, so a changed resource is picked up the next time the event is shown.
            return TextGenerator.ExtendedId().Lookup(twoActiveCCLookup);
        });
        /// <summary>
        /// The collection-task texts place the extended id first, then the task text derived from
        /// parameter 0, then parameter 1 onward. The suffix of each resource key lists the
        /// placeholders it expects, so keep the key and the argument count in step.
        /// </summary>
        public static readonly EventDef CC_COLLECTIONTASK_START_MS = new EventDef(66, resDic => (resDic["lblCollectionTask_1_2_Started_MS"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), GetCollectionTasksLookup(), TextGenerator.GlobalParam(1)));

        /// <summary>
        /// The SWT variant has the same three arguments as the MS variant; only the resource key
        /// differs.
        /// </summary>
        public static readonly EventDef CC_COLLECTIONTASK_START_SWT = new EventDef(67, resDic => (resDic["lblCollectionTask_1_2_Started_SWT"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), GetCollectionTasksLookup(), TextGenerator.GlobalParam(1)));

        /// <summary>
        /// The SCH variant adds parameter 2 as a third value after the task text.
        /// </summary>
        public static readonly EventDef CC_COLLECTIONTASK_START_SCH = new EventDef(68, resDic => (resDic["lblCollectionTask_1_2_Started_3_SCH"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), GetCollectionTasksLookup(), TextGenerator.GlobalParam(1), TextGenerator.GlobalParam(2)));

        /// <summary>
        /// The EVT variant adds parameters 2 and 3.
        /// </summary>
        public static readonly EventDef CC_COLLECTIONTASK_START_EVT = new EventDef(69, resDic => (resDic["lblCollectionTask_1_2_Started_3_4_EVT"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), GetCollectionTasksLookup(), TextGenerator.GlobalParam(1), TextGenerator.GlobalParam(2), TextGenerator.GlobalParam(3)));

        /// <summary>
        /// Finished OK takes the same three arguments as the MS and SWT start events: id, task text
        /// and parameter 1.
        /// </summary>
        public static readonly EventDef CC_COLLECTIONTASK_FINISHED_OK = new EventDef(70, resDic => (resDic["lblCollectionTask_1_2_FinishedOK"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), GetCollectionTasksLookup(), TextGenerator.GlobalParam(1)));

        /// <summary>
        /// Failed adds parameter 2 as the fourth argument, matching the _3 suffix of its key.
        /// </summary>
        public static readonly EventDef CC_COLLECTIONTASK_FAILED = new EventDef(71, resDic => (resDic["lblCollectionTask_1_2_Failed_3"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), GetCollectionTasksLookup(), TextGenerator.GlobalParam(1), TextGenerator.GlobalParam(2)));

        /// <summary>
        /// Partial success reports parameters 2 and 3 after the task text, matching the _3_4 suffix
        /// of the key.
        /// </summary>
        public static readonly EventDef CC_COLLECTIONTASK_PARTIALLY_SUCCESSFULL = new EventDef(72, resDic => (resDic["lblCollectionTask_1_2_PartiallySuccessfull_3_4"] as string).FormatString(TextGenerator.ToString(TextGenerator.ExtendedId()), GetCollectionTasksLookup(), TextGenerator.GlobalParam(1), TextGenerator.GlobalParam(2), TextGenerator.GlobalParam(3)));

        /// <summary>
        /// Code 73 is a plain key with no parameter.
        /// </summary>
        public static readonly EventDef CC_FAKE_EVENT = new EventDef(73, "lblFakeEvent");

        /// <summary>
        /// The extended id names the channel that requested the reboot. Id 1 is Modbus / OPC UA, id
        /// 2 is Machine Studio using parameters 2 and 3, id 3 is Telnet using parameter 2, and any
        /// other id shows the localised "unknown" text in quotes.
        /// </summary>
        public static readonly EventDef CC_MANUAL_REBOOT_OF_CARD = new EventDef(74, resDic =>
        {
             // All four entries are built before Lookup runs, so entry 2 reads
             // lblMachineStudioVia0By1 and formats it with parameters 2 and 3 on every render.
             // Entries 1 and 3 are fixed text and are not localised, and entry 3 inserts only
             // parameter 2. In the int.MaxValue entry, a non-string lblUnknown becomes null
             // through the cast, and interpolation turns null into an empty string, leaving two
             // quotes with nothing between.
             var lookup = new Dictionary<int, IEnumerable<byte>>()
                                {
                                    { 1, $"'Modbus / OPC UA'".StaticString()},
                                    { 2, (resDic["lblMachineStudioVia0By1"] as string).FormatString(TextGenerator.GlobalParam(2), TextGenerator.GlobalParam(3))},
                                    { 3, "'Telnet' ({0})".FormatString(TextGenerator.GlobalParam(2))},
                                    { int.MaxValue, $"'{resDic["lblUnknown"] as string}'".StaticString()},
            };

            // Only the channel text is passed, even though the key name suggests two placeholders.
            // The resource string must not reference a second argument.
            return (resDic["lblManualRebootOfComCard_0_1"] as string).FormatString(TextGenerator.ExtendedId().Lookup(lookup));

        });
        /// <summary>
        /// Code 75 is the last communication-unit code; codes 76 to 1000 are not defined in this
        /// file.
        /// </summary>
        public static readonly EventDef CC_CONFIG_RESET_TO_DEFAULT = new EventDef(75, "lblConfigurationResetDefault");
        #endregion

        #region UassMonitor
        /// <summary>
        /// Every UassMonitor definition uses the string overload, so no UassMonitor text built in
        /// this file reads the id or any parameter. A $ prefix with no placeholders yields the same
        /// constant as a plain literal.
        /// </summary>
        public static readonly EventDef UM_ENTERED_ALERT_ALARM = new EventDef(1001, $"lblAlertAlarmEntered");
        public static readonly EventDef UM_LEFT_ALERT_ALARM = new EventDef(1002, $"lblAlertAlarmLeft");
        public static readonly EventDef UM_ENTERED_DANGER_ALARM = new EventDef(1003, $"lblDangerAlarmEntered");
        public static readonly EventDef UM_LEFT_DANGER_ALARM = new EventDef(1004, $"lblDangerAlarmLeft");
        public static readonly EventDef UM_ENTERED_CHANNEL_OK = new EventDef(1005, $"lblChannelOkEntered");
        public static readonly EventDef UM_LEFT_CHANNEL_OK = new EventDef(1006, $"lblChannelOkLeft");
        /// <summary>
        /// Digital outputs 1 to 6 take consecutive on/off pairs: the on code is 1005 + 2n and the
        /// off code 1006 + 2n, so output 4 is 1013 on and 1014 off.
        /// </summary>
        public static readonly EventDef UM_DIGITAL_OUTPUT_1_ON = new EventDef(1007, $"lblDigitalOutput1On");
        public static readonly EventDef UM_DIGITAL_OUTPUT_1_OFF = new EventDef(1008, $"lblDigitalOutput1Off");
        public static readonly EventDef UM_DIGITAL_OUTPUT_2_ON = new EventDef(1009, $"lblDigitalOutput2On");
        public static readonly EventDef UM_DIGITAL_OUTPUT_2_OFF = new EventDef(1010, $"lblDigitalOutput2Off");
        public static readonly EventDef UM_DIGITAL_OUTPUT_3_ON = new EventDef(1011, $"lblDigitalOutput3On");
        public static readonly EventDef UM_DIGITAL_OUTPUT_3_OFF = new EventDef(1012, $"lblDigitalOutput3Off");
        /// <summary>
        /// Outputs 4 to 6 continue the same pairing, ending with output 6 off at 1018.
        /// </summary>
        public static readonly EventDef UM_DIGITAL_OUTPUT_4_ON = new EventDef(1013, $"lblDigitalOutput4On");
        public static readonly EventDef UM_DIGITAL_OUTPUT_4_OFF = new EventDef(1014, $"lblDigitalOutput4Off");
        public static readonly EventDef UM_DIGITAL_OUTPUT_5_ON = new EventDef(1015, $"lblDigitalOutput5On");
        public static readonly EventDef UM_DIGITAL_OUTPUT_5_OFF = new EventDef(1016, $"lblDigitalOutput5Off");
        public static readonly EventDef UM_DIGITAL_OUTPUT_6_ON = new EventDef(1017, $"lblDigitalOutput6On");
        public static readonly EventDef UM_DIGITAL_OUTPUT_6_OFF = new EventDef(1018, $"lblDigitalOutput6Off");

        /// <summary>
        /// Limit suppression has four pairs, each with its own keys: Main1 at 1019/1020, Main2 at
        /// 1021/1022, combined Main at 1023/1024 and Analysis at 1025/1026.
        /// </summary>
        public static readonly EventDef UM_LIMIT_SUPPRESSION_ACTIVE_MAIN1 = new EventDef(1019, $"lblLimitSuppressionActive_Main1");
        public static readonly EventDef UM_LIMIT_SUPPRESSION_INACTIVE_MAIN1 = new EventDef(1020, $"lblLimitSuppressionInactive_Main1");
        public static readonly EventDef UM_LIMIT_SUPPRESSION_ACTIVE_MAIN2 = new EventDef(1021, $"lblLimitSuppressionActive_Main2");
        public static readonly EventDef UM_LIMIT_SUPPRESSION_INACTIVE_MAIN2 = new EventDef(1022, $"lblLimitSuppressionInactive_Main2");

        /// <summary>
        /// This pair uses the combined Main key, separate from the Main1 and Main2 keys above.
        /// </summary>
        public static readonly EventDef UM_LIMIT_SUPPRESSION_ACTIVE_MAIN = new EventDef(1023, $"lblLimitSuppressionActive_Main");
        public static readonly EventDef UM_LIMIT_SUPPRESSION_INACTIVE_MAIN = new EventDef(1024, $"lblLimitSuppressionInactive_Main");

        /// <summary>
        /// The Analysis pair closes the limit-suppression block at 1026.
        /// </summary>
        public static readonly EventDef UM_LIMIT_SUPPRESSION_ACTIVE_ANALYSIS = new EventDef(1025, $"lblLimitSuppressionActive_Analysis");
        public static readonly EventDef UM_LIMIT_SUPPRESSION_INACTIVE_ANALYSIS = new EventDef(1026, $"lblLimitSuppressionInactive_Analysis");

        /// <summary>
        /// Codes 1027 and 1028 have no definition in this group.
        /// </summary>
        public static readonly EventDef UM_SPEED_RANGE_SUPPRESSION_ACTIVE_EVAL = new EventDef(1029, $"lblSpeedRangeSuppressionEvalActive");
        /// <summary>
        /// The speed-range suppression pairs run from 1029 to 1032: evaluation alone first, then
        /// evaluation and current together.
        /// </summary>
        public static readonly EventDef UM_SPEED_RANGE_SUPPRESSION_INACTIVE_EVAL = new EventDef(1030, $"lblSpeedRangeSuppressionEvalInactive");
        /// <summary>
        /// The combined evaluation-and-current pair has its own keys rather than the
        /// evaluation-only ones.
        /// </summary>
        public static readonly EventDef UM_SPEED_RANGE_SUPPRESSION_ACTIVE_EVAL_AND_CURRENT = new EventDef(1031, $"lblSpeedRangeSuppressionEvalAndCurrentActive");
        public static readonly EventDef UM_SPEED_RANGE_SUPPRESSION_INACTIVE_EVAL_AND_CURRENT = new EventDef(1032, $"lblSpeedRangeSuppressionEvalAndCurrentInactive");

        /// <summary>
        /// Sensor 1 and sensor 2 share the same texts. The code, not the displayed text, tells the
        /// two sensors apart, and the same applies to the DC, AC and delay pairs below.
        /// </summary>
        public static readonly EventDef UM_SENSOR1_NOK_ENTERED = new EventDef(1300, $"lblSensorNotOkEntered");
        /// <summary>
        /// The sensor block starts at 1300, leaving 1033 to 1299 undefined. Within each pair of
        /// this block the entered code is even and the left code is odd.
        /// </summary>
        public static readonly EventDef UM_SENSOR1_NOK_LEFT = new EventDef(1301, $"lblSensorNotOkLeft");
        public static readonly EventDef UM_SENSOR2_NOK_ENTERED = new EventDef(1302, $"lblSensorNotOkEntered");
        public static readonly EventDef UM_SENSOR2_NOK_LEFT = new EventDef(1303, $"lblSensorNotOkLeft");
        /// <summary>
        /// The DC pairs take 1304 to 1307, with sensor 1 before sensor 2 as in the plain pairs.
        /// </summary>
        public static readonly EventDef UM_SENSOR1_DC_NOK_ENTERED = new EventDef(1304, $"lblSensorDC_NotOkEntered");
        public static readonly EventDef UM_SENSOR1_DC_NOK_LEFT = new EventDef(1305, $"lblSensorDC_NotOkLeft");
        public static readonly EventDef UM_SENSOR2_DC_NOK_ENTERED = new EventDef(1306, $"lblSensorDC_NotOkEntered");
        public static readonly EventDef UM_SENSOR2_DC_NOK_LEFT = new EventDef(1307, $"lblSensorDC_NotOkLeft");
        /// <summary>
        /// The AC pairs take 1308 to 1311 in the same sensor order.
        /// </summary>
        public static readonly EventDef UM_SENSOR1_AC_NOK_ENTERED = new EventDef(1308, $"lblSensorAC_NotOkEntered");
        public static readonly EventDef UM_SENSOR1_AC_NOK_LEFT = new EventDef(1309, $"lblSensorAC_NotOkLeft");
        public static readonly EventDef UM_SENSOR2_AC_NOK_ENTERED = new EventDef(1310, $"lblSensorAC_NotOkEntered");
        public static readonly EventDef UM_SENSOR2_AC_NOK_LEFT = new EventDef(1311, $"lblSensorAC_NotOkLeft");

        /// <summary>
        /// The AC delay pairs take 1312 to 1315 and have their own keys, separate from the plain AC
        /// keys.
        /// </summary>
        public static readonly EventDef UM_SENSOR1_AC_NOK_DELAY_ENTERED = new EventDef(1312, $"lblSensorAC_NotOkDelayEntered");
        public static readonly EventDef UM_SENSOR1_AC_NOK_DELAY_LEFT = new EventDef(1313, $"lblSensorAC_NotOkDelayLeft");
        public static readonly EventDef UM_SENSOR2_AC_NOK_DELAY_ENTERED = new EventDef(1314, $"lblSensorAC_NotOkDelayEntered");
        public static readonly EventDef UM_SENSOR2_AC_NOK_DELAY_LEFT = new EventDef(1315, $"lblSensorAC_NotOkDelayLeft");

        /// <summary>
        /// These temperature events reuse the CC texts, so changing a resource changes the wording
        /// for every card family.
        /// </summary>
        public static readonly EventDef UM_TEMPERATURE_DANGER_ENTERED = new EventDef(1316, $"lblTemperatureDangerEntered");
        /// <summary>
        /// Danger left, alert entered and alert left continue at 1317 to 1319 with the
        /// communication-unit keys.
        /// </summary>
        public static readonly EventDef UM_TEMPERATURE_DANGER_LEFT = new EventDef(1317, $"lblTemperatureDangerLeft");
        public static readonly EventDef UM_TEMPERATURE_ALERT_ENTERED = new EventDef(1318, $"lblTemperatureAlertEntered");
        public static readonly EventDef UM_TEMPERATURE_ALERT_LEFT = new EventDef(1319, $"lblTemperatureAlertLeft");
        /// <summary>
        /// Card lifecycle codes 1320 to 1323 use the same four keys as TestPlus 2322 to 2325 and
        /// relay card 3014 to 3017, though the relay card lists the reboot first.
        /// </summary>
        public static readonly EventDef UM_CARD_STARTS_UP = new EventDef(1320, $"lblCardStartsUp");
        /// <summary>
        /// This is the plain started-up key without arguments, not the _WithAddInfo variant that
        /// code 31 uses with the id and parameter 0.
        /// </summary>
        public static readonly EventDef UM_CARD_STARTED_UP = new EventDef(1321, $"lblCardStartedUp");
        public static readonly EventDef UM_CARD_WARMSTART = new EventDef(1322, $"lblWarmStartFinished");
        public static readonly EventDef UM_CARD_REBOOTS = new EventDef(1323, $"lblCardReboots");
        /// <summary>
        /// The plain configuration-error key here takes no arguments.
        /// </summary>
        public static readonly EventDef UM_CONFIGURATION_FAILURE = new EventDef(1324, $"lblCardConfigurationError");
        /// <summary>
        /// Bus address resolution success and failure, 1325 and 1326, use keys shared with TestPlus
        /// 2327 and 2328.
        /// </summary>
        public static readonly EventDef UM_ADDRESS_RESOLUTION_ASSIGNED = new EventDef(1325, $"lblBusAddressResolutionAssigned");
        public static readonly EventDef UM_ADDRESS_RESOLUTION_NOT_ASSIGNED = new EventDef(1326, $"lblBusAddressResolutionFailed");
        /// <summary>
        /// Communication with the CC, 1327 and 1328, shares its keys with TestPlus 2329 and 2330.
        /// </summary>
        public static readonly EventDef UM_COMMUNICATION_WITH_CC_ESTABLISHED = new EventDef(1327, $"lblComWithCC_Established");
        public static readonly EventDef UM_COMMUNICATION_WITH_CC_LOST = new EventDef(1328, $"lblComWithCC_Lost");
        /// <summary>
        /// lblCRC_Error is reused by TestPlus for its mismatched-checksum code 2331.
        /// </summary>
        public static readonly EventDef UM_CRC_ERROR = new EventDef(1329, $"lblCRC_Error");
        /// <summary>
        /// Configured-and-rebooted (1330) and updated-without-reboot (1331) have separate keys.
        /// TestPlus keeps the same split at 2332 and 2333, while code 60 and relay card 3012 use
        /// only the update key.
        /// </summary>
        public static readonly EventDef UM_CARD_CONFIGURED_AND_REBOOTED = new EventDef(1330, $"lblCardConfigured");
        public static readonly EventDef UM_UPDATE_CONFIGURATION_WITHOUT_REBOOT = new EventDef(1331, $"lblUpdateConfiguration");
        /// <summary>
        /// Channels 1 and 2 share the min/max reset texts, unlike the latch resets below, which
        /// have a text for each channel.
        /// </summary>
        public static readonly EventDef UM_RESET_MINMAX_CH1_ENTERED = new EventDef(1332, $"lblResetMinMaxEntered");
        public static readonly EventDef UM_RESET_MINMAX_CH1_LEFT = new EventDef(1333, $"lblResetMinMaxLeft");
        public static readonly EventDef UM_RESET_MINMAX_CH2_ENTERED = new EventDef(1334, $"lblResetMinMaxEntered");
        public static readonly EventDef UM_RESET_MINMAX_CH2_LEFT = new EventDef(1335, $"lblResetMinMaxLeft");
        /// <summary>
        /// The EEPROM failure key is shared with TestPlus 2336 and relay card 3005.
        /// </summary>
        public static readonly EventDef UM_EEPROM_MEMORY_FAILURE = new EventDef(1336, $"lblEEPROM_MemoryFailure");
        /// <summary>
        /// The ADC error key is shared with TestPlus 2337.
        /// </summary>
        public static readonly EventDef UM_ADC_ERROR = new EventDef(1337, $"lblADC_Error");
        /// <summary>
        /// The simulation mode and software switch pairs, 1338 to 1341, share keys with TestPlus
        /// 2338 to 2341.
        /// </summary>
        public static readonly EventDef UM_SIMULATION_MODE_ACTIVATED = new EventDef(1338, $"lblSimulationModeActivated");
        public static readonly EventDef UM_SIMULATION_MODE_DEACTIVED = new EventDef(1339, $"lblSimulationModeDeactivated");
        public static readonly EventDef UM_SOFTWARE_SWITCH_ACTIVATED = new EventDef(1340, $"lblSoftwareSwitchActivated");
        public static readonly EventDef UM_SOFTWARE_SWITCH_DEACTIVED = new EventDef(1341, $"lblSoftwareSwitchDeactivated");
        /// <summary>
        /// Latch resets for channels 1 and 2 use a separate key for each channel, at 1342 to 1345.
        /// </summary>
        public static readonly EventDef UM_RESET_LATCH_CH1_ENTERED = new EventDef(1342, $"lblResetLatchCh1Entered");
        public static readonly EventDef UM_RESET_LATCH_CH1_LEFT = new EventDef(1343, $"lblResetLatchCh1Left");
        public static readonly EventDef UM_RESET_LATCH_CH2_ENTERED = new EventDef(1344, $"lblResetLatchCh2Entered");
        public static readonly EventDef UM_RESET_LATCH_CH2_LEFT = new EventDef(1345, $"lblResetLatchCh2Left");
        /// <summary>
        /// Key-triggered mode for channel 1 sits at 1346/1347. The channel 2 pair is not adjacent
        /// and appears at 1370/1371.
        /// </summary>
        public static readonly EventDef UM_KEY_TRIGGERED_MODE_CH1_ENTERED = new EventDef(1346, $"lblKeyTriggeredModeCh1Entered");
        public static readonly EventDef UM_KEY_TRIGGERED_MODE_CH1_LEFT = new EventDef(1347, $"lblKeyTriggeredModeCh1Left");
        /// <summary>
        /// Code 1348 is a single event with no matching left code.
        /// </summary>
        public static readonly EventDef UM_DATALOG_REQUEST_EVENT = new EventDef(1348, $"lblDataLogRequestEvent");
        /// <summary>
        /// Test value activation and deactivation form a plain pair at 1349 and 1350.
        /// </summary>
        public static readonly EventDef UM_TESTVALUE_ACTIVATED = new EventDef(1349, $"lblTestvalueActivated");
        public static readonly EventDef UM_TESTVALUE_DEACTIVATED = new EventDef(1350, $"lblTestvalueDeactivated");
        /// <summary>
        /// Leaving the secondary channel is shown with the primary-channel key rather than with a
        /// separate left key. Both keys are passed exactly as written.
        /// </summary>
        public static readonly EventDef UM_ENTER_SPEED_REDUNDANT_SECONDARY_CHANNEL = new EventDef(1351, $"lblSwichtedToSpeedRedSecChannel");
        public static readonly EventDef UM_LEFT_SPEED_REDUNDANT_SECONDARY_CHANNEL = new EventDef(1352, $"lblSwichtedToSpeedRedPriChannel");
        /// <summary>
        /// Card bypass, 1353 and 1354, shares keys with TestPlus 2320 and 2321.
        /// </summary>
        public static readonly EventDef UM_CARD_BYPASS_ACTIVATED = new EventDef(1353, $"lblCardBypassActivated");
        public static readonly EventDef UM_CARD_BYPASS_DEACTIVATED = new EventDef(1354, $"lblCardBypassDeactivated");
        /// <summary>
        /// Output bypass is grouped three outputs at a time: outputs 1 to 3 at 1355/1356 and
        /// outputs 4 to 6 at 1357/1358.
        /// </summary>
        public static readonly EventDef UM_BYPASS_DO1TO3_ACTIVATED = new EventDef(1355, $"lblBypassDo1To3Actived");
        public static readonly EventDef UM_BYPASS_DO1TO3_DEACTIVATED = new EventDef(1356, $"lblBypassDo1To3Deactived");
        public static readonly EventDef UM_BYPASS_DO4TO6_ACTIVATED = new EventDef(1357, $"lblBypassDo4To6Actived");
        public static readonly EventDef UM_BYPASS_DO4TO6_DEACTIVATED = new EventDef(1358, $"lblBypassDo4To6Deactived");
        /// <summary>
        /// Rotation direction reset is an entered/left pair at 1359 and 1360.
        /// </summary>
        public static readonly EventDef UM_RESET_ROTATION_DIRECTION_ENTERED = new EventDef(1359, $"lblResetRotationDirectionEntered");
        public static readonly EventDef UM_RESET_ROTATION_DIRECTION_LEFT = new EventDef(1360, $"lblResetRotationDirectionLeft");
        /// <summary>
        /// The field describes a software input out of range, but the key is the operation-mode
        /// key. A search by key, not by field name, finds every event that shows this text.
        /// </summary>
        public static readonly EventDef UM_SOFTWARE_INPUT_OUT_OF_RANGE = new EventDef(1361, $"lblOperationModeValueOutOfRange");
        /// <summary>
        /// In this family, latch-reset codes exist only for outputs 1, 2, 4 and 5, at 1362 to 1369.
        /// TestPlus defines all sixteen.
        /// </summary>
        public static readonly EventDef UM_RESET_LATCH_DO1_ENTERED = new EventDef(1362, $"lblResetLatchDo1Entered");
        public static readonly EventDef UM_RESET_LATCH_DO1_LEFT = new EventDef(1363, $"lblResetLatchDo1Left");
        public static readonly EventDef UM_RESET_LATCH_DO2_ENTERED = new EventDef(1364, $"lblResetLatchDo2Entered");
        public static readonly EventDef UM_RESET_LATCH_DO2_LEFT = new EventDef(1365, $"lblResetLatchDo2Left");
        public static readonly EventDef UM_RESET_LATCH_DO4_ENTERED = new EventDef(1366, $"lblResetLatchDo4Entered");
        public static readonly EventDef UM_RESET_LATCH_DO4_LEFT = new EventDef(1367, $"lblResetLatchDo4Left");
        public static readonly EventDef UM_RESET_LATCH_DO5_ENTERED = new EventDef(1368, $"lblResetLatchDo5Entered");
        public static readonly EventDef UM_RESET_LATCH_DO5_LEFT = new EventDef(1369, $"lblResetLatchDo5Left");
        /// <summary>
        /// The channel 2 key-triggered pair at 1370/1371 completes the channel 1 pair at 1346/1347.
        /// </summary>
        public static readonly EventDef UM_KEY_TRIGGERED_MODE_CH2_ENTERED = new EventDef(1370, $"lblKeyTriggeredModeCh2Entered");
        public static readonly EventDef UM_KEY_TRIGGERED_MODE_CH2_LEFT = new EventDef(1371, $"lblKeyTriggeredModeCh2Left");
        /// <summary>
        /// The COk latch-reset pairs end the UassMonitor range at 1375.
        /// </summary>
        public static readonly EventDef UM_RESET_LATCH_COK_1_ENTERED = new EventDef(1372, $"lblResetLatchCOk1Entered");
        /// <summary>
        /// The resource key casing differs from the matching "entered" key on the line above.
        /// Resource lookup is by exact key, so each spelling must exist in the dictionary as
        /// written.
        /// </summary>
        public static readonly EventDef UM_RESET_LATCH_COK_1_LEFT = new EventDef(1373, $"lblResetLatchCok1Left");
        /// <summary>
        /// The channel 2 pair at 1374/1375 mirrors channel 1 at 1372/1373, key for key.
        /// </summary>
        public static readonly EventDef UM_RESET_LATCH_COK_2_ENTERED = new EventDef(1374, $"lblResetLatchCOk2Entered");
        public static readonly EventDef UM_RESET_LATCH_COK_2_LEFT = new EventDef(1375, $"lblResetLatchCok2Left");

        #endregion

        #region RelayCard
        /// <summary>
        /// The relay card's alarm and alert events map to the shared danger and alert temperature
        /// texts.
        /// </summary>
        public static readonly EventDef RC_TEMP_ALARM = new EventDef(3001, $"lblTemperatureDangerEntered");
        /// <summary>
        /// Codes 3001 to 3004 follow the same entered/left order as codes 22 to 25.
        /// </summary>
        public static readonly EventDef RC_TEMP_ALARM_OK = new EventDef(3002, $"lblTemperatureDangerLeft");
        public static readonly EventDef RC_TEMP_ALERT = new EventDef(3003, $"lblTemperatureAlertEntered");
        public static readonly EventDef RC_TEMP_ALERT_OK = new EventDef(3004, $"lblTemperatureAlertLeft");

        /// <summary>
        /// The EEPROM key is shared with UassMonitor 1336 and TestPlus 2336.
        /// </summary>
        public static readonly EventDef RC_EEPROM_ERROR = new EventDef(3005, $"lblEEPROM_MemoryFailure");
        /// <summary>
        /// The temperature chip, input chip, relay power, PWM, FB voltage and flash keys at 3006 to
        /// 3011 appear only in the relay-card region.
        /// </summary>
        public static readonly EventDef RC_TEMPCHIP_ERROR = new EventDef(3006, $"lblTemperatureChipFailure");
        public static readonly EventDef RC_INPUTCHIP_ERROR = new EventDef(3007, $"lblInputChipFailure");
        public static readonly EventDef RC_RELAYPOWER_ERROR = new EventDef(3008, $"lblRelayPowerFailure");
        public static readonly EventDef RC_PWM_ERROR = new EventDef(3009, $"lblPWMFailure");
        public static readonly EventDef RC_FBVOLT_TOOLOW = new EventDef(3010, $"lblFBVoltageTooLow");
        public static readonly EventDef RC_FLASH_ERROR = new EventDef(3011, $"lblFlashError");

        /// <summary>
        /// Configured uses the update-configuration key, like code 60, and this region has no
        /// configured-and-rebooted counterpart.
        /// </summary>
        public static readonly EventDef RC_CARD_CONFIGURED = new EventDef(3012, $"lblUpdateConfiguration");
        /// <summary>
        /// The plain configuration-error key takes no arguments here, unlike code 61.
        /// </summary>
        public static readonly EventDef RC_CARD_CONFIGURATION_ERROR = new EventDef(3013, $"lblCardConfigurationError");
        /// <summary>
        /// Lifecycle codes 3014 to 3017 list the reboot first, then starts up, started up and warm
        /// start.
        /// </summary>
        public static readonly EventDef RC_CARD_REBOOTS = new EventDef(3014, $"lblCardReboots");
        public static readonly EventDef RC_CARD_STARTS_UP = new EventDef(3015, $"lblCardStartsUp");
        public static readonly EventDef RC_CARD_STARTED_UP_SUCCESS = new EventDef(3016, $"lblCardStartedUp");
        public static readonly EventDef RC_CARD_WARMSTART = new EventDef(3017, $"lblWarmStartFinished");
        /// <summary>
        /// Erase image and EEPROM reset, 3018 and 3019, have keys used only by the relay card.
        /// </summary>
        public static readonly EventDef RC_CARD_ERASEIMAGE = new EventDef(3018, $"lblEraseImage");
        public static readonly EventDef RC_CARD_RESETEEPROM = new EventDef(3019, $"lblResetEEprom");

        /// <summary>
        /// Code 3020 is a plain lost-event key, whereas the communication unit's events-lost code
        /// 62 shows the id and three parameters.
        /// </summary>
        public static readonly EventDef RC_LOST = new EventDef(3020, $"lblLostEvent");
        /// <summary>
        /// Relay outputs 1 to 16 reuse the plain digital-output texts that UassMonitor uses for
        /// outputs 1 to 6.
        /// </summary>
        public static readonly EventDef RC_OUTPUT_1_CHANGEDTOON = new EventDef(3021, $"lblDigitalOutput1On");
        public static readonly EventDef RC_OUTPUT_1_CHANGEDTOOFF = new EventDef(3022, $"lblDigitalOutput1Off");
        /// <summary>
        /// The on code is 3019 + 2n and the off code is 3020 + 2n, so output 16 is 3051 on and 3052
        /// off.
        /// </summary>
        public static readonly EventDef RC_OUTPUT_2_CHANGEDTOON = new EventDef(3023, $"lblDigitalOutput2On");
        public static readonly EventDef RC_OUTPUT_2_CHANGEDTOOFF = new EventDef(3024, $"lblDigitalOutput2Off");
        public static readonly EventDef RC_OUTPUT_3_CHANGEDTOON = new EventDef(3025, $"lblDigitalOutput3On");
        public static readonly EventDef RC_OUTPUT_3_CHANGEDTOOFF = new EventDef(3026, $"lblDigitalOutput3Off");
        public static readonly EventDef RC_OUTPUT_4_CHANGEDTOON = new EventDef(3027, $"lblDigitalOutput4On");
        public static readonly EventDef RC_OUTPUT_4_CHANGEDTOOFF = new EventDef(3028, $"lblDigitalOutput4Off");
        public static readonly EventDef RC_OUTPUT_5_CHANGEDTOON = new EventDef(3029, $"lblDigitalOutput5On");
        public static readonly EventDef RC_OUTPUT_5_CHANGEDTOOFF = new EventDef(3030, $"lblDigitalOutput5Off");
        public static readonly EventDef RC_OUTPUT_6_CHANGEDTOON = new EventDef(3031, $"lblDigitalOutput6On");
        public static readonly EventDef RC_OUTPUT_6_CHANGEDTOOFF = new EventDef(3032, $"lblDigitalOutput6Off");
        /// <summary>
        /// The keys for outputs 7 to 16 are used only by the relay card. TestPlus uses the
        /// OnSoftware and OffSoftware keys for those output numbers.
        /// </summary>
        public static readonly EventDef RC_OUTPUT_7_CHANGEDTOON = new EventDef(3033, $"lblDigitalOutput7On");
        public static readonly EventDef RC_OUTPUT_7_CHANGEDTOOFF = new EventDef(3034, $"lblDigitalOutput7Off");
        public static readonly EventDef RC_OUTPUT_8_CHANGEDTOON = new EventDef(3035, $"lblDigitalOutput8On");
        public static readonly EventDef RC_OUTPUT_8_CHANGEDTOOFF = new EventDef(3036, $"lblDigitalOutput8Off");
        public static readonly EventDef RC_OUTPUT_9_CHANGEDTOON = new EventDef(3037, $"lblDigitalOutput9On");
        public static readonly EventDef RC_OUTPUT_9_CHANGEDTOOFF = new EventDef(3038, $"lblDigitalOutput9Off");
        public static readonly EventDef RC_OUTPUT_10_CHANGEDTOON = new EventDef(3039, $"lblDigitalOutput10On");
        public static readonly EventDef RC_OUTPUT_10_CHANGEDTOOFF = new EventDef(3040, $"lblDigitalOutput10Off");
        public static readonly EventDef RC_OUTPUT_11_CHANGEDTOON = new EventDef(3041, $"lblDigitalOutput11On");
        public static readonly EventDef RC_OUTPUT_11_CHANGEDTOOFF = new EventDef(3042, $"lblDigitalOutput11Off");
        public static readonly EventDef RC_OUTPUT_12_CHANGEDTOON = new EventDef(3043, $"lblDigitalOutput12On");
        public static readonly EventDef RC_OUTPUT_12_CHANGEDTOOFF = new EventDef(3044, $"lblDigitalOutput12Off");
        public static readonly EventDef RC_OUTPUT_13_CHANGEDTOON = new EventDef(3045, $"lblDigitalOutput13On");
        public static readonly EventDef RC_OUTPUT_13_CHANGEDTOOFF = new EventDef(3046, $"lblDigitalOutput13Off");
        public static readonly EventDef RC_OUTPUT_14_CHANGEDTOON = new EventDef(3047, $"lblDigitalOutput14On");
        public static readonly EventDef RC_OUTPUT_14_CHANGEDTOOFF = new EventDef(3048, $"lblDigitalOutput14Off");
        public static readonly EventDef RC_OUTPUT_15_CHANGEDTOON = new EventDef(3049, $"lblDigitalOutput15On");
        public static readonly EventDef RC_OUTPUT_15_CHANGEDTOOFF = new EventDef(3050, $"lblDigitalOutput15Off");
        public static readonly EventDef RC_OUTPUT_16_CHANGEDTOON = new EventDef(3051, $"lblDigitalOutput16On");
        /// <summary>
        /// Output 16 off at 3052 ends the output block, and the markers start immediately at 3053.
        /// </summary>
        public static readonly EventDef RC_OUTPUT_16_CHANGEDTOOFF = new EventDef(3052, $"lblDigitalOutput16Off");
        /// <summary>
        /// Markers 1 to 64 take codes 3053 to 3180: the "on" code is 3051 + 2n and the "off" code
        /// is 3052 + 2n. For example, marker 10 is 3071 on and 3072 off.
        /// </summary>
        public static readonly EventDef RC_MARKER_1_CHANGEDTOON = new EventDef(3053, $"lblMarker1On");
        /// <summary>
        /// Each marker has its own key pair named by number, so all 128 marker keys must exist in
        /// the resource dictionary.
        /// </summary>
        public static readonly EventDef RC_MARKER_1_CHANGEDTOOFF = new EventDef(3054, $"lblMarker1Off");
        public static readonly EventDef RC_MARKER_2_CHANGEDTOON = new EventDef(3055, $"lblMarker2On");
        public static readonly EventDef RC_MARKER_2_CHANGEDTOOFF = new EventDef(3056, $"lblMarker2Off");
        public static readonly EventDef RC_MARKER_3_CHANGEDTOON = new EventDef(3057, $"lblMarker3On");
        public static readonly EventDef RC_MARKER_3_CHANGEDTOOFF = new EventDef(3058, $"lblMarker3Off");
        public static readonly EventDef RC_MARKER_4_CHANGEDTOON = new EventDef(3059, $"lblMarker4On");
        public static readonly EventDef RC_MARKER_4_CHANGEDTOOFF = new EventDef(3060, $"lblMarker4Off");
        public static readonly EventDef RC_MARKER_5_CHANGEDTOON = new EventDef(3061, $"lblMarker5On");
        public static readonly EventDef RC_MARKER_5_CHANGEDTOOFF = new EventDef(3062, $"lblMarker5Off");
        public static readonly EventDef RC_MARKER_6_CHANGEDTOON = new EventDef(3063, $"lblMarker6On");
        public static readonly EventDef RC_MARKER_6_CHANGEDTOOFF = new EventDef(3064, $"lblMarker6Off");
        public static readonly EventDef RC_MARKER_7_CHANGEDTOON = new EventDef(3065, $"lblMarker7On");
        public static readonly EventDef RC_MARKER_7_CHANGEDTOOFF = new EventDef(3066, $"lblMarker7Off");
        public static readonly EventDef RC_MARKER_8_CHANGEDTOON = new EventDef(3067, $"lblMarker8On");
        public static readonly EventDef RC_MARKER_8_CHANGEDTOOFF = new EventDef(3068, $"lblMarker8Off");
        public static readonly EventDef RC_MARKER_9_CHANGEDTOON = new EventDef(3069, $"lblMarker9On");
        public static readonly EventDef RC_MARKER_9_CHANGEDTOOFF = new EventDef(3070, $"lblMarker9Off");
        public static readonly EventDef RC_MARKER_10_CHANGEDTOON = new EventDef(3071, $"lblMarker10On");
        public static readonly EventDef RC_MARKER_10_CHANGEDTOOFF = new EventDef(3072, $"lblMarker10Off");
        public static readonly EventDef RC_MARKER_11_CHANGEDTOON = new EventDef(3073, $"lblMarker11On");
        public static readonly EventDef RC_MARKER_11_CHANGEDTOOFF = new EventDef(3074, $"lblMarker11Off");
        public static readonly EventDef RC_MARKER_12_CHANGEDTOON = new EventDef(3075, $"lblMarker12On");
        public static readonly EventDef RC_MARKER_12_CHANGEDTOOFF = new EventDef(3076, $"lblMarker12Off");
        public static readonly EventDef RC_MARKER_13_CHANGEDTOON = new EventDef(3077, $"lblMarker13On");
        public static readonly EventDef RC_MARKER_13_CHANGEDTOOFF = new EventDef(3078, $"lblMarker13Off");
        public static readonly EventDef RC_MARKER_14_CHANGEDTOON = new EventDef(3079, $"lblMarker14On");
        public static readonly EventDef RC_MARKER_14_CHANGEDTOOFF = new EventDef(3080, $"lblMarker14Off");
        public static readonly EventDef RC_MARKER_15_CHANGEDTOON = new EventDef(3081, $"lblMarker15On");
        public static readonly EventDef RC_MARKER_15_CHANGEDTOOFF = new EventDef(3082, $"lblMarker15Off");
        public static readonly EventDef RC_MARKER_16_CHANGEDTOON = new EventDef(3083, $"lblMarker16On");
        public static readonly EventDef RC_MARKER_16_CHANGEDTOOFF = new EventDef(3084, $"lblMarker16Off");
        public static readonly EventDef RC_MARKER_17_CHANGEDTOON = new EventDef(3085, $"lblMarker17On");
        public static readonly EventDef RC_MARKER_17_CHANGEDTOOFF = new EventDef(3086, $"lblMarker17Off");
        public static readonly EventDef RC_MARKER_18_CHANGEDTOON = new EventDef(3087, $"lblMarker18On");
        public static readonly EventDef RC_MARKER_18_CHANGEDTOOFF = new EventDef(3088, $"lblMarker18Off");
        public static readonly EventDef RC_MARKER_19_CHANGEDTOON = new EventDef(3089, $"lblMarker19On");
        public static readonly EventDef RC_MARKER_19_CHANGEDTOOFF = new EventDef(3090, $"lblMarker19Off");
        public static readonly EventDef RC_MARKER_20_CHANGEDTOON = new EventDef(3091, $"lblMarker20On");
        public static readonly EventDef RC_MARKER_20_CHANGEDTOOFF = new EventDef(3092, $"lblMarker20Off");
        public static readonly EventDef RC_MARKER_21_CHANGEDTOON = new EventDef(3093, $"lblMarker21On");
        public static readonly EventDef RC_MARKER_21_CHANGEDTOOFF = new EventDef(3094, $"lblMarker21Off");
        public static readonly EventDef RC_MARKER_22_CHANGEDTOON = new EventDef(3095, $"lblMarker22On");
        public static readonly EventDef RC_MARKER_22_CHANGEDTOOFF = new EventDef(3096, $"lblMarker22Off");
        /// <summary>
        /// Marker 23 is 3051 + 46 = 3097 on and 3098 off.
        /// </summary>
        public static readonly EventDef RC_MARKER_23_CHANGEDTOON = new EventDef(3097, $"lblMarker23On");
        public static readonly EventDef RC_MARKER_23_CHANGEDTOOFF = new EventDef(3098, $"lblMarker23Off");
        public static readonly EventDef RC_MARKER_24_CHANGEDTOON = new EventDef(3099, $"lblMarker24On");
        public static readonly EventDef RC_MARKER_24_CHANGEDTOOFF = new EventDef(3100, $"lblMarker24Off");
        public static readonly EventDef RC_MARKER_25_CHANGEDTOON = new EventDef(3101, $"lblMarker25On");
        public static readonly EventDef RC_MARKER_25_CHANGEDTOOFF = new EventDef(3102, $"lblMarker25Off");
        public static readonly EventDef RC_MARKER_26_CHANGEDTOON = new EventDef(3103, $"lblMarker26On");
        public static readonly EventDef RC_MARKER_26_CHANGEDTOOFF = new EventDef(3104, $"lblMarker26Off");
        public static readonly EventDef RC_MARKER_27_CHANGEDTOON = new EventDef(3105, $"lblMarker27On");
        public static readonly EventDef RC_MARKER_27_CHANGEDTOOFF = new EventDef(3106, $"lblMarker27Off");
        public static readonly EventDef RC_MARKER_28_CHANGEDTOON = new EventDef(3107, $"lblMarker28On");
        public static readonly EventDef RC_MARKER_28_CHANGEDTOOFF = new EventDef(3108, $"lblMarker28Off");
        public static readonly EventDef RC_MARKER_29_CHANGEDTOON = new EventDef(3109, $"lblMarker29On");
        public static readonly EventDef RC_MARKER_29_CHANGEDTOOFF = new EventDef(3110, $"lblMarker29Off");
        public static readonly EventDef RC_MARKER_30_CHANGEDTOON = new EventDef(3111, $"lblMarker30On");
        public static readonly EventDef RC_MARKER_30_CHANGEDTOOFF = new EventDef(3112, $"lblMarker30Off");
        public static readonly EventDef RC_MARKER_31_CHANGEDTOON = new EventDef(3113, $"lblMarker31On");
        public static readonly EventDef RC_MARKER_31_CHANGEDTOOFF = new EventDef(3114, $"lblMarker31Off");
        /// <summary>
        /// Marker 32 is the middle of the block: 3051 + 64 = 3115 on and 3116 off.
        /// </summary>
        public static readonly EventDef RC_MARKER_32_CHANGEDTOON = new EventDef(3115, $"lblMarker32On");
        public static readonly EventDef RC_MARKER_32_CHANGEDTOOFF = new EventDef(3116, $"lblMarker32Off");
        public static readonly EventDef RC_MARKER_33_CHANGEDTOON = new EventDef(3117, $"lblMarker33On");
        public static readonly EventDef RC_MARKER_33_CHANGEDTOOFF = new EventDef(3118, $"lblMarker33Off");
        public static readonly EventDef RC_MARKER_34_CHANGEDTOON = new EventDef(3119, $"lblMarker34On");
        public static readonly EventDef RC_MARKER_34_CHANGEDTOOFF = new EventDef(3120, $"lblMarker34Off");
        public static readonly EventDef RC_MARKER_35_CHANGEDTOON = new EventDef(3121, $"lblMarker35On");
        public static readonly EventDef RC_MARKER_35_CHANGEDTOOFF = new EventDef(3122, $"lblMarker35Off");
        public static readonly EventDef RC_MARKER_36_CHANGEDTOON = new EventDef(3123, $"lblMarker36On");
        public static readonly EventDef RC_MARKER_36_CHANGEDTOOFF = new EventDef(3124, $"lblMarker36Off");
        public static readonly EventDef RC_MARKER_37_CHANGEDTOON = new EventDef(3125, $"lblMarker37On");
        public static readonly EventDef RC_MARKER_37_CHANGEDTOOFF = new EventDef(3126, $"lblMarker37Off");
        public static readonly EventDef RC_MARKER_38_CHANGEDTOON = new EventDef(3127, $"lblMarker38On");
        public static readonly EventDef RC_MARKER_38_CHANGEDTOOFF = new EventDef(3128, $"lblMarker38Off");
        public static readonly EventDef RC_MARKER_39_CHANGEDTOON = new EventDef(3129, $"lblMarker39On");
        public static readonly EventDef RC_MARKER_39_CHANGEDTOOFF = new EventDef(3130, $"lblMarker39Off");
        public static readonly EventDef RC_MARKER_40_CHANGEDTOON = new EventDef(3131, $"lblMarker40On");
        public static readonly EventDef RC_MARKER_40_CHANGEDTOOFF = new EventDef(3132, $"lblMarker40Off");
        public static readonly EventDef RC_MARKER_41_CHANGEDTOON = new EventDef(3133, $"lblMarker41On");
        public static readonly EventDef RC_MARKER_41_CHANGEDTOOFF = new EventDef(3134, $"lblMarker41Off");
        public static readonly EventDef RC_MARKER_42_CHANGEDTOON = new EventDef(3135, $"lblMarker42On");
        public static readonly EventDef RC_MARKER_42_CHANGEDTOOFF = new EventDef(3136, $"lblMarker42Off");
        public static readonly EventDef RC_MARKER_43_CHANGEDTOON = new EventDef(3137, $"lblMarker43On");
        public static readonly EventDef RC_MARKER_43_CHANGEDTOOFF = new EventDef(3138, $"lblMarker43Off");
        public static readonly EventDef RC_MARKER_44_CHANGEDTOON = new EventDef(3139, $"lblMarker44On");
        public static readonly EventDef RC_MARKER_44_CHANGEDTOOFF = new EventDef(3140, $"lblMarker44Off");
        public static readonly EventDef RC_MARKER_45_CHANGEDTOON = new EventDef(3141, $"lblMarker45On");
        public static readonly EventDef RC_MARKER_45_CHANGEDTOOFF = new EventDef(3142, $"lblMarker45Off");
        public static readonly EventDef RC_MARKER_46_CHANGEDTOON = new EventDef(3143, $"lblMarker46On");
        public static readonly EventDef RC_MARKER_46_CHANGEDTOOFF = new EventDef(3144, $"lblMarker46Off");
        public static readonly EventDef RC_MARKER_47_CHANGEDTOON = new EventDef(3145, $"lblMarker47On");
        public static readonly EventDef RC_MARKER_47_CHANGEDTOOFF = new EventDef(3146, $"lblMarker47Off");
        /// <summary>
        /// Marker 48 is 3051 + 96 = 3147 on and 3148 off.
        /// </summary>
        public static readonly EventDef RC_MARKER_48_CHANGEDTOON = new EventDef(3147, $"lblMarker48On");
        public static readonly EventDef RC_MARKER_48_CHANGEDTOOFF = new EventDef(3148, $"lblMarker48Off");
        public static readonly EventDef RC_MARKER_49_CHANGEDTOON = new EventDef(3149, $"lblMarker49On");
        public static readonly EventDef RC_MARKER_49_CHANGEDTOOFF = new EventDef(3150, $"lblMarker49Off");
        public static readonly EventDef RC_MARKER_50_CHANGEDTOON = new EventDef(3151, $"lblMarker50On");
        public static readonly EventDef RC_MARKER_50_CHANGEDTOOFF = new EventDef(3152, $"lblMarker50Off");
        public static readonly EventDef RC_MARKER_51_CHANGEDTOON = new EventDef(3153, $"lblMarker51On");
        public static readonly EventDef RC_MARKER_51_CHANGEDTOOFF = new EventDef(3154, $"lblMarker51Off");
        public static readonly EventDef RC_MARKER_52_CHANGEDTOON = new EventDef(3155, $"lblMarker52On");
        public static readonly EventDef RC_MARKER_52_CHANGEDTOOFF = new EventDef(3156, $"lblMarker52Off");
        public static readonly EventDef RC_MARKER_53_CHANGEDTOON = new EventDef(3157, $"lblMarker53On");
        public static readonly EventDef RC_MARKER_53_CHANGEDTOOFF = new EventDef(3158, $"lblMarker53Off");
        public static readonly EventDef RC_MARKER_54_CHANGEDTOON = new EventDef(3159, $"lblMarker54On");
        public static readonly EventDef RC_MARKER_54_CHANGEDTOOFF = new EventDef(3160, $"lblMarker54Off");
        public static readonly EventDef RC_MARKER_55_CHANGEDTOON = new EventDef(3161, $"lblMarker55On");
        public static readonly EventDef RC_MARKER_55_CHANGEDTOOFF = new EventDef(3162, $"lblMarker55Off");
        public static readonly EventDef RC_MARKER_56_CHANGEDTOON = new EventDef(3163, $"lblMarker56On");
        public static readonly EventDef RC_MARKER_56_CHANGEDTOOFF = new EventDef(3164, $"lblMarker56Off");
        public static readonly EventDef RC_MARKER_57_CHANGEDTOON = new EventDef(3165, $"lblMarker57On");
        public static readonly EventDef RC_MARKER_57_CHANGEDTOOFF = new EventDef(3166, $"lblMarker57Off");
        public static readonly EventDef RC_MARKER_58_CHANGEDTOON = new EventDef(3167, $"lblMarker58On");
        public static readonly EventDef RC_MARKER_58_CHANGEDTOOFF = new EventDef(3168, $"lblMarker58Off");
        public static readonly EventDef RC_MARKER_59_CHANGEDTOON = new EventDef(3169, $"lblMarker59On");
        public static readonly EventDef RC_MARKER_59_CHANGEDTOOFF = new EventDef(3170, $"lblMarker59Off");
        public static readonly EventDef RC_MARKER_60_CHANGEDTOON = new EventDef(3171, $"lblMarker60On");
        public static readonly EventDef RC_MARKER_60_CHANGEDTOOFF = new EventDef(3172, $"lblMarker60Off");
        public static readonly EventDef RC_MARKER_61_CHANGEDTOON = new EventDef(3173, $"lblMarker61On");
        public static readonly EventDef RC_MARKER_61_CHANGEDTOOFF = new EventDef(3174, $"lblMarker61Off");
        public static readonly EventDef RC_MARKER_62_CHANGEDTOON = new EventDef(3175, $"lblMarker62On");
        public static readonly EventDef RC_MARKER_62_CHANGEDTOOFF = new EventDef(3176, $"lblMarker62Off");
        public static readonly EventDef RC_MARKER_63_CHANGEDTOON = new EventDef(3177, $"lblMarker63On");
        public static readonly EventDef RC_MARKER_63_CHANGEDTOOFF = new EventDef(3178, $"lblMarker63Off");
        /// <summary>
        /// Marker 64 ends the block at 3179 and 3180, so the software inputs start at 3181 with no
        /// unused code between.
        /// </summary>
        public static readonly EventDef RC_MARKER_64_CHANGEDTOON = new EventDef(3179, $"lblMarker64On");
        public static readonly EventDef RC_MARKER_64_CHANGEDTOOFF = new EventDef(3180, $"lblMarker64Off");

        /// <summary>
        /// Software inputs 1 to 16 take codes 3181 to 3212 with the same pairing: the "on" code is
        /// 3179 + 2n, so input 16 is 3211 on and 3212 off.
        /// </summary>
        public static readonly EventDef RC_SOFTWARE_INPUT_1_CHANGEDTOON = new EventDef(3181, $"lblSoftwareInput1On");
        /// <summary>
        /// Input 1 off is 3182, because the off code is 3180 + 2n.
        /// </summary>
        public static readonly EventDef RC_SOFTWARE_INPUT_1_CHANGEDTOOFF = new EventDef(3182, $"lblSoftwareInput1Off");
        public static readonly EventDef RC_SOFTWARE_INPUT_2_CHANGEDTOON = new EventDef(3183, $"lblSoftwareInput2On");
        public static readonly EventDef RC_SOFTWARE_INPUT_2_CHANGEDTOOFF = new EventDef(3184, $"lblSoftwareInput2Off");
        public static readonly EventDef RC_SOFTWARE_INPUT_3_CHANGEDTOON = new EventDef(3185, $"lblSoftwareInput3On");
        public static readonly EventDef RC_SOFTWARE_INPUT_3_CHANGEDTOOFF = new EventDef(3186, $"lblSoftwareInput3Off");
        public static readonly EventDef RC_SOFTWARE_INPUT_4_CHANGEDTOON = new EventDef(3187, $"lblSoftwareInput4On");
        public static readonly EventDef RC_SOFTWARE_INPUT_4_CHANGEDTOOFF = new EventDef(3188, $"lblSoftwareInput4Off");
        public static readonly EventDef RC_SOFTWARE_INPUT_5_CHANGEDTOON = new EventDef(3189, $"lblSoftwareInput5On");
        public static readonly EventDef RC_SOFTWARE_INPUT_5_CHANGEDTOOFF = new EventDef(3190, $"lblSoftwareInput5Off");
        public static readonly EventDef RC_SOFTWARE_INPUT_6_CHANGEDTOON = new EventDef(3191, $"lblSoftwareInput6On");
        public static readonly EventDef RC_SOFTWARE_INPUT_6_CHANGEDTOOFF = new EventDef(3192, $"lblSoftwareInput6Off");
        /// <summary>
        /// Input 7 is 3179 + 14 = 3193 on and 3194 off.
        /// </summary>
        public static readonly EventDef RC_SOFTWARE_INPUT_7_CHANGEDTOON = new EventDef(3193, $"lblSoftwareInput7On");
        public static readonly EventDef RC_SOFTWARE_INPUT_7_CHANGEDTOOFF = new EventDef(3194, $"lblSoftwareInput7Off");
        public static readonly EventDef RC_SOFTWARE_INPUT_8_CHANGEDTOON = new EventDef(3195, $"lblSoftwareInput8On");
        public static readonly EventDef RC_SOFTWARE_INPUT_8_CHANGEDTOOFF = new EventDef(3196, $"lblSoftwareInput8Off");
        public static readonly EventDef RC_SOFTWARE_INPUT_9_CHANGEDTOON = new EventDef(3197, $"lblSoftwareInput9On");
        public static readonly EventDef RC_SOFTWARE_INPUT_9_CHANGEDTOOFF = new EventDef(3198, $"lblSoftwareInput9Off");
        public static readonly EventDef RC_SOFTWARE_INPUT_10_CHANGEDTOON = new EventDef(3199, $"lblSoftwareInput10On");
        public static readonly EventDef RC_SOFTWARE_INPUT_10_CHANGEDTOOFF = new EventDef(3200, $"lblSoftwareInput10Off");
        public static readonly EventDef RC_SOFTWARE_INPUT_11_CHANGEDTOON = new EventDef(3201, $"lblSoftwareInput11On");
        public static readonly EventDef RC_SOFTWARE_INPUT_11_CHANGEDTOOFF = new EventDef(3202, $"lblSoftwareInput11Off");
        public static readonly EventDef RC_SOFTWARE_INPUT_12_CHANGEDTOON = new EventDef(3203, $"lblSoftwareInput12On");
        public static readonly EventDef RC_SOFTWARE_INPUT_12_CHANGEDTOOFF = new EventDef(3204, $"lblSoftwareInput12Off");
        public static readonly EventDef RC_SOFTWARE_INPUT_13_CHANGEDTOON = new EventDef(3205, $"lblSoftwareInput13On");
        public static readonly EventDef RC_SOFTWARE_INPUT_13_CHANGEDTOOFF = new EventDef(3206, $"lblSoftwareInput13Off");
        public static readonly EventDef RC_SOFTWARE_INPUT_14_CHANGEDTOON = new EventDef(3207, $"lblSoftwareInput14On");
        public static readonly EventDef RC_SOFTWARE_INPUT_14_CHANGEDTOOFF = new EventDef(3208, $"lblSoftwareInput14Off");
        public static readonly EventDef RC_SOFTWARE_INPUT_15_CHANGEDTOON = new EventDef(3209, $"lblSoftwareInput15On");
        public static readonly EventDef RC_SOFTWARE_INPUT_15_CHANGEDTOOFF = new EventDef(3210, $"lblSoftwareInput15Off");
        public static readonly EventDef RC_SOFTWARE_INPUT_16_CHANGEDTOON = new EventDef(3211, $"lblSoftwareInput16On");
        /// <summary>
        /// Code 3212 is the highest code defined in the file.
        /// </summary>
        public static readonly EventDef RC_SOFTWARE_INPUT_16_CHANGEDTOOFF = new EventDef(3212, $"lblSoftwareInput16Off");
        #endregion

        #region TestPlus
        /// <summary>
        /// The TestPlus region is declared after the relay card, but its codes (2001–2382) fall
        /// between the UassMonitor and relay ranges.
        /// </summary>
        public static readonly EventDef TP_ENTERED_ALARM = new EventDef(2001, $"lblAlarmEntered");
        /// <summary>
        /// TestPlus has a single alarm pair using lblAlarmEntered and lblAlarmLeft, while
        /// UassMonitor splits alert and danger alarms into two pairs at 1001 to 1004.
        /// </summary>
        public static readonly EventDef TP_LEFT_ALARM = new EventDef(2002, $"lblAlarmLeft");
        /// <summary>
        /// Channel OK shares its keys with UassMonitor 1005 and 1006.
        /// </summary>
        public static readonly EventDef TP_ENTERED_CHANNEL_OK = new EventDef(2003, $"lblChannelOkEntered");
        public static readonly EventDef TP_LEFT_CHANNEL_OK = new EventDef(2004, $"lblChannelOkLeft");
        /// <summary>
        /// Outputs 1 to 6 use the hardware texts, and outputs 7 to 16 use the software texts.
        /// </summary>
        public static readonly EventDef TP_DIGITAL_OUTPUT_1_ON = new EventDef(2005, $"lblDigitalOutput1OnHardware");
        /// <summary>
        /// The output pairs follow on = 2003 + 2n and off = 2004 + 2n, so output 6 is 2015 on and
        /// 2016 off.
        /// </summary>
        public static readonly EventDef TP_DIGITAL_OUTPUT_1_OFF = new EventDef(2006, $"lblDigitalOutput1OffHardware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_2_ON = new EventDef(2007, $"lblDigitalOutput2OnHardware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_2_OFF = new EventDef(2008, $"lblDigitalOutput2OffHardware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_3_ON = new EventDef(2009, $"lblDigitalOutput3OnHardware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_3_OFF = new EventDef(2010, $"lblDigitalOutput3OffHardware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_4_ON = new EventDef(2011, $"lblDigitalOutput4OnHardware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_4_OFF = new EventDef(2012, $"lblDigitalOutput4OffHardware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_5_ON = new EventDef(2013, $"lblDigitalOutput5OnHardware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_5_OFF = new EventDef(2014, $"lblDigitalOutput5OffHardware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_6_ON = new EventDef(2015, $"lblDigitalOutput6OnHardware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_6_OFF = new EventDef(2016, $"lblDigitalOutput6OffHardware");
        /// <summary>
        /// Output 7 at 2017 is the first to use a software key. Moving the hardware/software split
        /// means changing key names, not codes.
        /// </summary>
        public static readonly EventDef TP_DIGITAL_OUTPUT_7_ON = new EventDef(2017, $"lblDigitalOutput7OnSoftware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_7_OFF = new EventDef(2018, $"lblDigitalOutput7OffSoftware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_8_ON = new EventDef(2019, $"lblDigitalOutput8OnSoftware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_8_OFF = new EventDef(2020, $"lblDigitalOutput8OffSoftware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_9_ON = new EventDef(2021, $"lblDigitalOutput9OnSoftware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_9_OFF = new EventDef(2022, $"lblDigitalOutput9OffSoftware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_10_ON = new EventDef(2023, $"lblDigitalOutput10OnSoftware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_10_OFF = new EventDef(2024, $"lblDigitalOutput10OffSoftware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_11_ON = new EventDef(2025, $"lblDigitalOutput11OnSoftware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_11_OFF = new EventDef(2026, $"lblDigitalOutput11OffSoftware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_12_ON = new EventDef(2027, $"lblDigitalOutput12OnSoftware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_12_OFF = new EventDef(2028, $"lblDigitalOutput12OffSoftware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_13_ON = new EventDef(2029, $"lblDigitalOutput13OnSoftware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_13_OFF = new EventDef(2030, $"lblDigitalOutput13OffSoftware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_14_ON = new EventDef(2031, $"lblDigitalOutput14OnSoftware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_14_OFF = new EventDef(2032, $"lblDigitalOutput14OffSoftware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_15_ON = new EventDef(2033, $"lblDigitalOutput15OnSoftware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_15_OFF = new EventDef(2034, $"lblDigitalOutput15OffSoftware");
        public static readonly EventDef TP_DIGITAL_OUTPUT_16_ON = new EventDef(2035, $"lblDigitalOutput16OnSoftware");
        /// <summary>
        /// Output 16 off at 2036 ends the output block; codes 2037 to 2299 are not defined.
        /// </summary>
        public static readonly EventDef TP_DIGITAL_OUTPUT_16_OFF = new EventDef(2036, $"lblDigitalOutput16OffSoftware");

        /// <summary>
        /// All eight sensors (1A to 4B) share one entered/left pair of texts, so only the code
        /// identifies the sensor.
        /// </summary>
        public static readonly EventDef TP_SENSOR1A_NOK_ENTERED = new EventDef(2300, $"lblSensorNotOkEntered");
        /// <summary>
        /// The sensor pairs run in the order 1A, 1B, 2A and on to 4B. For the k-th sensor in that
        /// order the entered code is 2298 + 2k, so 3A, the fifth, is 2308 entered and 2309 left.
        /// </summary>
        public static readonly EventDef TP_SENSOR1A_NOK_LEFT = new EventDef(2301, $"lblSensorNotOkLeft");
        public static readonly EventDef TP_SENSOR1B_NOK_ENTERED = new EventDef(2302, $"lblSensorNotOkEntered");
        public static readonly EventDef TP_SENSOR1B_NOK_LEFT = new EventDef(2303, $"lblSensorNotOkLeft");
        public static readonly EventDef TP_SENSOR2A_NOK_ENTERED = new EventDef(2304, $"lblSensorNotOkEntered");
        public static readonly EventDef TP_SENSOR2A_NOK_LEFT = new EventDef(2305, $"lblSensorNotOkLeft");
        public static readonly EventDef TP_SENSOR2B_NOK_ENTERED = new EventDef(2306, $"lblSensorNotOkEntered");
        public static readonly EventDef TP_SENSOR2B_NOK_LEFT = new EventDef(2307, $"lblSensorNotOkLeft");
        public static readonly EventDef TP_SENSOR3A_NOK_ENTERED = new EventDef(2308, $"lblSensorNotOkEntered");
        public static readonly EventDef TP_SENSOR3A_NOK_LEFT = new EventDef(2309, $"lblSensorNotOkLeft");
        public static readonly EventDef TP_SENSOR3B_NOK_ENTERED = new EventDef(2310, $"lblSensorNotOkEntered");
        public static readonly EventDef TP_SENSOR3B_NOK_LEFT = new EventDef(2311, $"lblSensorNotOkLeft");
        public static readonly EventDef TP_SENSOR4A_NOK_ENTERED = new EventDef(2312, $"lblSensorNotOkEntered");
        public static readonly EventDef TP_SENSOR4A_NOK_LEFT = new EventDef(2313, $"lblSensorNotOkLeft");
        public static readonly EventDef TP_SENSOR4B_NOK_ENTERED = new EventDef(2314, $"lblSensorNotOkEntered");
        public static readonly EventDef TP_SENSOR4B_NOK_LEFT = new EventDef(2315, $"lblSensorNotOkLeft");

        /// <summary>
        /// The temperature danger and alert pairs reuse the communication-unit keys at 2316 to
        /// 2319.
        /// </summary>
        public static readonly EventDef TP_TEMPERATURE_DANGER_ENTERED = new EventDef(2316, $"lblTemperatureDangerEntered");
        public static readonly EventDef TP_TEMPERATURE_DANGER_LEFT = new EventDef(2317, $"lblTemperatureDangerLeft");
        public static readonly EventDef TP_TEMPERATURE_ALERT_ENTERED = new EventDef(2318, $"lblTemperatureAlertEntered");
        public static readonly EventDef TP_TEMPERATURE_ALERT_LEFT = new EventDef(2319, $"lblTemperatureAlertLeft");
        /// <summary>
        /// Card bypass shares its keys with UassMonitor 1353 and 1354.
        /// </summary>
        public static readonly EventDef TP_CARD_BYPASS_ACTIVATED = new EventDef(2320, $"lblCardBypassActivated");
        public static readonly EventDef TP_CARD_BYPASS_DEACTIVATED = new EventDef(2321, $"lblCardBypassDeactivated");
        /// <summary>
        /// Lifecycle codes 2322 to 2325 are in the same order as UassMonitor 1320 to 1323.
        /// </summary>
        public static readonly EventDef TP_CARD_STARTS_UP = new EventDef(2322, $"lblCardStartsUp");
        public static readonly EventDef TP_CARD_STARTED_UP = new EventDef(2323, $"lblCardStartedUp");
        public static readonly EventDef TP_WARM_START_FINISHED = new EventDef(2324, $"lblWarmStartFinished");
        public static readonly EventDef TP_CARD_REBOOTS = new EventDef(2325, $"lblCardReboots");
        /// <summary>
        /// The plain configuration-error key takes no arguments.
        /// </summary>
        public static readonly EventDef TP_CONFIGURATION_FAILURE = new EventDef(2326, $"lblCardConfigurationError");
        public static readonly EventDef TP_BUS_ADDRESS_ASSIGNED = new EventDef(2327, $"lblBusAddressResolutionAssigned");
        public static readonly EventDef TP_BUS_ADDRESS_NOT_ASSIGNED = new EventDef(2328, $"lblBusAddressResolutionFailed");
        public static readonly EventDef TP_COMMUNICATION_WITH_CC_ESTABLISHED = new EventDef(2329, $"lblComWithCC_Established");
        public static readonly EventDef TP_COMMUNICATION_WITH_CC_LOST = new EventDef(2330, $"lblComWithCC_Lost");
        /// <summary>
        /// The mismatched-checksum event reuses the CRC error key from UassMonitor 1329.
        /// </summary>
        public static readonly EventDef TP_MISMATCHED_CHECKSUM = new EventDef(2331, $"lblCRC_Error");
        /// <summary>
        /// Configured-and-rebooted and configured-without-reboot use separate keys, as at
        /// UassMonitor 1330 and 1331.
        /// </summary>
        public static readonly EventDef TP_CARD_CONFIGURED_AND_REBOOTED = new EventDef(2332, $"lblCardConfigured");
        public static readonly EventDef TP_CARD_CONFIGURED = new EventDef(2333, $"lblUpdateConfiguration");
        /// <summary>
        /// TestPlus has one min/max reset pair with no channel number, whereas UassMonitor has one
        /// pair per channel at 1332 to 1335.
        /// </summary>
        public static readonly EventDef TP_RESET_MINMAX_ENTERED = new EventDef(2334, $"lblResetMinMaxEntered");
        public static readonly EventDef TP_RESET_MINMAX_LEFT = new EventDef(2335, $"lblResetMinMaxLeft");
        public static readonly EventDef TP_EEPROM_ERROR = new EventDef(2336, $"lblEEPROM_MemoryFailure");
        public static readonly EventDef TP_ADC_ERROR = new EventDef(2337, $"lblADC_Error");
        /// <summary>
        /// The simulation mode and software switch pairs, 2338 to 2341, reuse the UassMonitor keys.
        /// </summary>
        public static readonly EventDef TP_SIMULATION_MODE_ACTIVATED = new EventDef(2338, $"lblSimulationModeActivated");
        public static readonly EventDef TP_SIMULATION_MODE_DEACTIVATED = new EventDef(2339, $"lblSimulationModeDeactivated");
        public static readonly EventDef TP_SOFTWARE_SWITCH_ACTIVATED = new EventDef(2340, $"lblSoftwareSwitchActivated");
        public static readonly EventDef TP_SOFTWARE_SWITCH_DEACTIVATED = new EventDef(2341, $"lblSoftwareSwitchDeactivated");
        /// <summary>
        /// Latch resets for outputs 1 to 16 follow on = 2340 + 2n and off = 2341 + 2n, so output 10
        /// is 2360 entered and 2361 left.
        /// </summary>
        public static readonly EventDef TP_RESET_LATCH_DO1_ENTERED = new EventDef(2342, $"lblResetLatchDo1Entered");
        public static readonly EventDef TP_RESET_LATCH_DO1_LEFT = new EventDef(2343, $"lblResetLatchDo1Left");
        public static readonly EventDef TP_RESET_LATCH_DO2_ENTERED = new EventDef(2344, $"lblResetLatchDo2Entered");
        public static readonly EventDef TP_RESET_LATCH_DO2_LEFT = new EventDef(2345, $"lblResetLatchDo2Left");
        public static readonly EventDef TP_RESET_LATCH_DO3_ENTERED = new EventDef(2346, $"lblResetLatchDo3Entered");
        public static readonly EventDef TP_RESET_LATCH_DO3_LEFT = new EventDef(2347, $"lblResetLatchDo3Left");
        public static readonly EventDef TP_RESET_LATCH_DO4_ENTERED = new EventDef(2348, $"lblResetLatchDo4Entered");
        public static readonly EventDef TP_RESET_LATCH_DO4_LEFT = new EventDef(2349, $"lblResetLatchDo4Left");
        public static readonly EventDef TP_RESET_LATCH_DO5_ENTERED = new EventDef(2350, $"lblResetLatchDo5Entered");
        public static readonly EventDef TP_RESET_LATCH_DO5_LEFT = new EventDef(2351, $"lblResetLatchDo5Left");
        /// <summary>
        /// The keys for outputs 6 to 16, like output 3 at 2346, are used only by TestPlus.
        /// UassMonitor has latch resets only for outputs 1, 2, 4 and 5.
        /// </summary>
        public static readonly EventDef TP_RESET_LATCH_DO6_ENTERED = new EventDef(2352, $"lblResetLatchDo6Entered");
        public static readonly EventDef TP_RESET_LATCH_DO6_LEFT = new EventDef(2353, $"lblResetLatchDo6Left");
        public static readonly EventDef TP_RESET_LATCH_DO7_ENTERED = new EventDef(2354, $"lblResetLatchDo7Entered");
        public static readonly EventDef TP_RESET_LATCH_DO7_LEFT = new EventDef(2355, $"lblResetLatchDo7Left");
        public static readonly EventDef TP_RESET_LATCH_DO8_ENTERED = new EventDef(2356, $"lblResetLatchDo8Entered");
        public static readonly EventDef TP_RESET_LATCH_DO8_LEFT = new EventDef(2357, $"lblResetLatchDo8Left");
        public static readonly EventDef TP_RESET_LATCH_DO9_ENTERED = new EventDef(2358, $"lblResetLatchDo9Entered");
        public static readonly EventDef TP_RESET_LATCH_DO9_LEFT = new EventDef(2359, $"lblResetLatchDo9Left");
        public static readonly EventDef TP_RESET_LATCH_DO10_ENTERED = new EventDef(2360, $"lblResetLatchDo10Entered");
        public static readonly EventDef TP_RESET_LATCH_DO10_LEFT = new EventDef(2361, $"lblResetLatchDo10Left");
        public static readonly EventDef TP_RESET_LATCH_DO11_ENTERED = new EventDef(2362, $"lblResetLatchDo11Entered");
        public static readonly EventDef TP_RESET_LATCH_DO11_LEFT = new EventDef(2363, $"lblResetLatchDo11Left");
        public static readonly EventDef TP_RESET_LATCH_DO12_ENTERED = new EventDef(2364, $"lblResetLatchDo12Entered");
        public static readonly EventDef TP_RESET_LATCH_DO12_LEFT = new EventDef(2365, $"lblResetLatchDo12Left");
        public static readonly EventDef TP_RESET_LATCH_DO13_ENTERED = new EventDef(2366, $"lblResetLatchDo13Entered");
        public static readonly EventDef TP_RESET_LATCH_DO13_LEFT = new EventDef(2367, $"lblResetLatchDo13Left");
        public static readonly EventDef TP_RESET_LATCH_DO14_ENTERED = new EventDef(2368, $"lblResetLatchDo14Entered");
        public static readonly EventDef TP_RESET_LATCH_DO14_LEFT = new EventDef(2369, $"lblResetLatchDo14Left");
        public static readonly EventDef TP_RESET_LATCH_DO15_ENTERED = new EventDef(2370, $"lblResetLatchDo15Entered");
        public static readonly EventDef TP_RESET_LATCH_DO15_LEFT = new EventDef(2371, $"lblResetLatchDo15Left");
        public static readonly EventDef TP_RESET_LATCH_DO16_ENTERED = new EventDef(2372, $"lblResetLatchDo16Entered");
        /// <summary>
        /// Output 16 left at 2373 ends the latch block.
        /// </summary>
        public static readonly EventDef TP_RESET_LATCH_DO16_LEFT = new EventDef(2373, $"lblResetLatchDo16Left");
        /// <summary>
        /// Code 2374 has no definition, and the bypass channels start at 2375.
        /// </summary>
        public static readonly EventDef TP_BYPASS_CH1_ACTIVATED = new EventDef(2375, $"lblBypassCh1Activated");
        /// <summary>
        /// The bypass channels follow on = 2373 + 2n and off = 2374 + 2n, so channel 3 is 2379
        /// activated and 2380 deactivated.
        /// </summary>
        public static readonly EventDef TP_BYPASS_CH1_DEACTIVATED = new EventDef(2376, $"lblBypassCh1Deactivated");
        public static readonly EventDef TP_BYPASS_CH2_ACTIVATED = new EventDef(2377, $"lblBypassCh2Activated");
        public static readonly EventDef TP_BYPASS_CH2_DEACTIVATED = new EventDef(2378, $"lblBypassCh2Deactivated");
        public static readonly EventDef TP_BYPASS_CH3_ACTIVATED = new EventDef(2379, $"lblBypassCh3Activated");
        public static readonly EventDef TP_BYPASS_CH3_DEACTIVATED = new EventDef(2380, $"lblBypassCh3Deactivated");
        public static readonly EventDef TP_BYPASS_CH4_ACTIVATED = new EventDef(2381, $"lblBypassCh4Activated");
        /// <summary>
        /// Channel 4 deactivated at 2382 is the last TestPlus code.
        /// </summary>
        public static readonly EventDef TP_BYPASS_CH4_DEACTIVATED = new EventDef(2382, $"lblBypassCh4Deactivated");
        #endregion
    }
}
