/*
 * Gathers the dotted path keys for card information, online and configuration state,
 * notifications, widgets, channels, commands, events and stored data, together with builders that
 * fill in the variable parts. Fixed keys are constants. Keys with numbered placeholders are meant
 * for String.Format, and several are built by chaining a base pattern with a suffix so that they
 * share one prefix. Short dotted suffix constants are appended to a data path to reach one
 * attribute of a value. Widget names join three parts with underscores, and the three
 * Get...FromWidgetName methods split them back apart, so both sides rely on the same separator.
 */
using DravaRia.AtgCommunication;
using System;

namespace GenericUIModule.WidgetDescription {
    public static class UIMetaDataPaths {
        // card info
        public const string CARD_INFO = "GUI.CardInfo";
        /// <summary>
        /// The card info entries share the CARD_INFO prefix, and the version entries add one level
        /// per version part, so FirmwareVersion.Major sits under FirmwareVersion.
        /// </summary>
        public const string CARD_INFO_SERIAL = "GUI.CardInfo.Serial";
        public const string CARD_INFO_MODULETYPE = "GUI.CardInfo.ModuleType";
        public const string CARD_INFO_FIRMWAREVERSION = "GUI.CardInfo.FirmwareVersion";
        public const string CARD_INFO_FIRMWAREVERSION_MAJOR = "GUI.CardInfo.FirmwareVersion.Major";
        public const string CARD_INFO_FIRMWAREVERSION_MINOR = "GUI.CardInfo.FirmwareVersion.Minor";
        public const string CARD_INFO_FIRMWAREVERSION_BUILD = "GUI.CardInfo.FirmwareVersion.Build";
        public const string CARD_INFO_FIRMWAREVERSION_REVISION = "GUI.CardInfo.FirmwareVersion.Revision";
        public const string CARD_INFO_HARDWAREVERSION = "GUI.CardInfo.HardwareVersion";
        public const string CARD_INFO_HARDWAREVERSION_MAJOR = "GUI.CardInfo.HardwareVersion.Major";
        public const string CARD_INFO_HARDWAREVERSION_MINOR = "GUI.CardInfo.HardwareVersion.Minor";
        public const string CARD_INFO_HARDWAREVERSION_BUILD = "GUI.CardInfo.HardwareVersion.Build";
        public const string CARD_INFO_HARDWAREVERSION_REVISION = "GUI.CardInfo.HardwareVersion.Revision";
        public const string CARD_INFO_LASTCHANGE = "GUI.CardInfo.LastChange";
        public const string CARD_INFO_AUTHOR = "GUI.CardInfo.Author";
        public const string CARD_INFO_CARDNAME = "GUI.CardInfo.CardName";
        public const string CARD_INFO_RACKNAME = "GUI.CardInfo.RackName";
        public const string CARD_INFO_SYSTEMNAME = "GUI.CardInfo.SystemName";
        public const string CARD_INFO_PLANT = "GUI.CardInfo.Plant";
        public const string CARD_INFO_AREA = "GUI.CardInfo.Area";
        public const string CARD_INFO_MACHINE = "GUI.CardInfo.Machine";
        /// <summary>
        /// The key text reads ConfigurationVersion rather than the constant's name, so search by
        /// value when tracing this entry.
        /// </summary>
        public const string CARD_INFO_MACHINE_STUDIO_VERSION = "GUI.CardInfo.ConfigurationVersion";
        public const string CARD_INFO_IPADDRESS1 = "GUI.CardInfo.IpAddress1";
        public const string CARD_INFO_IPADDRESS2 = "GUI.CardInfo.IpAddress2";
        public const string CARD_INFO_IPPORT1 = "GUI.CardInfo.IpPort1";
        public const string CARD_INFO_IPPORT2 = "GUI.CardInfo.IpPort2";

        public const string ONLINE_STATE_PATH = "GUI.Online";

        public const string CONFIG_STATE_PATH = "GUI.ConfigState";


        // notifications
        private const string NOTIFICATION = "GUI.Notification.";

        /// <summary>
        /// {0} takes the notification name: "Temp" gives "GUI.Notification.Config.Temp". The three
        /// entries below extend this pattern, so they need the same name argument.
        /// </summary>
        public const string NOTIFICATION_CONF_VARIABLE_PATH = NOTIFICATION + "Config.{0}"; // name
        /// <summary>
        /// This pattern takes two arguments, name and index: ("Temp", 2) gives
        /// "GUI.Notification.Config.Temp.State.2.State".
        /// </summary>
        public const string NOTIFICATION_CONF_VARIABLE_STATE_PATH_X = NOTIFICATION_CONF_VARIABLE_PATH + ".State.{1}.State"; // name, index
        public const string NOTIFICATION_CONF_VARIABLE_TEXT_PATH = NOTIFICATION_CONF_VARIABLE_PATH + ".Text"; // name
        public const string NOTIFICATION_CONF_VARIABLE_ORDER = NOTIFICATION_CONF_VARIABLE_PATH + ".Order"; // name

        public const string NOTIFICATION_INFO_VARIABLE_PATH = NOTIFICATION + "Info.{0}"; // name
        public const string NOTIFICATION_INFO_VARIABLE_STATE_PATH_X = NOTIFICATION_INFO_VARIABLE_PATH + ".State.{1}.State"; // name, index
        public const string NOTIFICATION_INFO_VARIABLE_TEXT_PATH = NOTIFICATION_INFO_VARIABLE_PATH + ".Text"; // name
        public const string NOTIFICATION_INFO_VARIABLE_ORDER = NOTIFICATION_INFO_VARIABLE_PATH + ".Order"; // name

        /// <summary>
        /// Warning and error entries have an extra Level key that config and info entries lack.
        /// </summary>
        public const string NOTIFICATION_WARN_VARIABLE_PATH = NOTIFICATION + "Warning.{0}"; // name
        public const string NOTIFICATION_WARN_VARIABLE_STATE_PATH_X = NOTIFICATION_WARN_VARIABLE_PATH + ".State.{1}.State"; // name, index
        public const string NOTIFICATION_WARN_VARIABLE_TEXT_PATH = NOTIFICATION_WARN_VARIABLE_PATH + ".Text"; // name
        public const string NOTIFICATION_WARN_VARIABLE_LEVEL = NOTIFICATION_WARN_VARIABLE_PATH + ".Level"; // name
        public const string NOTIFICATION_WARN_VARIABLE_ORDER = NOTIFICATION_WARN_VARIABLE_PATH + ".Order"; // name

        public const string NOTIFICATION_ERROR_VARIABLE_PATH = NOTIFICATION + "Error.{0}"; // name
        public const string NOTIFICATION_ERROR_VARIABLE_STATE_PATH_X = NOTIFICATION_ERROR_VARIABLE_PATH + ".State.{1}.State"; // name, index
        public const string NOTIFICATION_ERROR_VARIABLE_TEXT_PATH = NOTIFICATION_ERROR_VARIABLE_PATH + ".Text"; // name
        public const string NOTIFICATION_ERROR_VARIABLE_LEVEL = NOTIFICATION_ERROR_VARIABLE_PATH + ".Level"; // name
        public const string NOTIFICATION_ERROR_VARIABLE_ORDER = NOTIFICATION_ERROR_VARIABLE_PATH + ".Order"; // name

        /// <summary>
        /// Editor notifications nest one level deeper: page, then a level string, then the name.
        /// </summary>
        public const string NOTIFICATION_EDITOR = NOTIFICATION + "Editor.";
        /// <summary>
        /// These strings equal the category words in the Config, Info, Warning and Error patterns
        /// above, so passing one as the level to the editor patterns keeps the category words
        /// consistent.
        /// </summary>
        public const string NOTIFICATION_LEVEL_CONF = "Config";
        public const string NOTIFICATION_LEVEL_INFO = "Info";
        public const string NOTIFICATION_LEVEL_WARN = "Warning";
        public const string NOTIFICATION_LEVEL_ERROR = "Error";

        public const string NOTIFICATION_EDITOR_VARIABLE_PATH = NOTIFICATION_EDITOR + "{0}.{1}.{2}"; // page, level, name
        /// <summary>
        /// This pattern takes four arguments (page, level, name and index), which
        /// EditorNotificationCondition fills.
        /// </summary>
        public const string NOTIFICATION_EDITOR_VARIABLE_STATE_PATH_X = NOTIFICATION_EDITOR_VARIABLE_PATH + ".State.{3}.State"; // page, level, name, index
        public const string NOTIFICATION_EDITOR_VARIABLE_TEXT_PATH = NOTIFICATION_EDITOR_VARIABLE_PATH + ".Text"; // page, level, name
        public const string NOTIFICATION_EDITOR_VARIABLE_ORDER = NOTIFICATION_EDITOR_VARIABLE_PATH + ".Order"; // page, level, name

        // widgets
        public const string GLOBAL_WIDGETS_PATH = "GUI.Global";

        /// <summary>
        /// GLOBAL_HEADER_NAME and GLOBAL_HEADERNAME_PATH hold the same string, so either one
        /// resolves to the same key.
        /// </summary>
        public const string GLOBAL_HEADER_NAME = "GUI.GlobalHeaderName";

        public const string GLOBAL_HEADERNAME_PATH = "GUI.GlobalHeaderName";
        /// <summary>
        /// These begin with a dot so they can be appended straight to a path: GLOBAL_WIDGETS_PATH +
        /// WIDGETS gives "GUI.Global.Widgets".
        /// </summary>
        public const string WIDGETS = ".Widgets";
        public const string TIME_DATA_WIDGETS = ".TimeDataWidgets";

        // channels
        public static readonly string UsedComponents = "UsedComponents";

        /// <summary>
        /// These are fixed paths for channels 1 to 4. CHANNEL_VARIABLE_PATH builds the same shape
        /// for any channel number, and String.Format(CHANNEL_VARIABLE_PATH, 1) equals
        /// CHANNEL_1_PATH.
        /// </summary>
        public const string CHANNEL_1_PATH = "GUI.Channels.1";
        public const string CHANNEL_1_NAME_PATH = CHANNEL_1_PATH + ".Name";
        public const string CHANNEL_1_POINT_ID_PATH = CHANNEL_1_PATH + ".PointId";
        public const string CHANNEL_1_MEASUREMENT_PATH = CHANNEL_1_PATH + ".Measurement";

        public const string CHANNEL_2_PATH = "GUI.Channels.2";
        public const string CHANNEL_2_NAME_PATH = CHANNEL_2_PATH + ".Name";
        public const string CHANNEL_2_POINT_ID_PATH = CHANNEL_2_PATH + ".PointId";
        public const string CHANNEL_2_MEASUREMENT_PATH = CHANNEL_2_PATH + ".Measurement";

        public const string CHANNEL_3_PATH = "GUI.Channels.3";
        public const string CHANNEL_3_NAME_PATH = CHANNEL_3_PATH + ".Name";
        public const string CHANNEL_3_POINT_ID_PATH = CHANNEL_3_PATH + ".PointId";
        public const string CHANNEL_3_MEASUREMENT_PATH = CHANNEL_3_PATH + ".Measurement";

        public const string CHANNEL_4_PATH = "GUI.Channels.4";
        public const string CHANNEL_4_NAME_PATH = CHANNEL_4_PATH + ".Name";
        public const string CHANNEL_4_POINT_ID_PATH = CHANNEL_4_PATH + ".PointId";
        public const string CHANNEL_4_MEASUREMENT_PATH = CHANNEL_4_PATH + ".Measurement";

        /// <summary>
        /// These are written out in full rather than chained from CHANNEL_COMBINED_PATH, but they
        /// yield the same prefix.
        /// </summary>
        public const string CHANNEL_COMBINED_PATH = "GUI.Channels.Combined";
        public const string CHANNEL_COMBINED_NAME_PATH = "GUI.Channels.Combined.Name";
        public const string CHANNEL_COMBINED_POINT_ID_PATH = "GUI.Channels.Combined.PointId";
        public const string CHANNEL_COMBINED_MEASUREMENT_PATH = "GUI.Channels.Combined.Measurement";

        /// <summary>
        /// Rack and slot are printed as decimal numbers: (1, 4) gives "DataHashTable.Rack1.Slot4".
        /// </summary>
        public static String DataHashTable(byte rackNo, byte slotNo) {
            return String.Format("DataHashTable.Rack{0}.Slot{1}",rackNo, slotNo);
        }

        // windows
        public const string CHANNEL_VARIABLE_PATH = "GUI.Channels.{0}"; // channelNo
        public const string CHANNEL_VARIABLE_NAME_PATH = CHANNEL_VARIABLE_PATH + ".Name"; // channelNo
        public const string CHANNEL_VARIABLE_POINT_ID_PATH = CHANNEL_VARIABLE_PATH + ".PointId"; // channelNo
        /// <summary>
        /// VisibilityPrio exists only in this placeholder form, while Measurement exists only in
        /// the fixed channel forms above.
        /// </summary>
        public const string CHANNEL_VARIABLE_VISIBILITY_PRIO_PATH = CHANNEL_VARIABLE_PATH + ".VisibilityPrio"; // channelNo

        // commands
        public const string CARD_CMDS_PATH = "GUI.CardCommmands";
        /// <summary>
        /// These suffixes hold no placeholder, so the command number has to be part of the path
        /// they are appended to, under CARD_CMDS_PATH.
        /// </summary>
        public const string CARD_CMDS_IDS = ".Ids"; // commandNo
        public const string CARD_CMDS_NAME = ".Name"; // commandNo
        public const string CARD_CMDS_RIBBON_GROUP = ".RibbonGroup"; // commandNo
        public const string CARD_CMDS_RIBBON_ORDER = ".RibbonOrder"; // commandNo

        // leds
        public const string LEDS_PATH = "GUI.Leds";

        // Users
        public const string USERS_PATH = "GUI.Users";

        // KeySwitch
        public const string KEY_SWITCH_UNLOCKED_PATH = "GUI.KeySwitchUnlocked";

        //file layout constants
        public const string HELPER_PATH = "Helper";
        /// <summary>
        /// These data roots carry no "GUI." prefix. The dotted suffixes that follow are appended to
        /// a data entry's path to address one attribute of it.
        /// </summary>
        public const string DATA_PATH = "Data";
        public const string EVENT_INFO_PATH = "EventInfo";
        /// <summary>
        /// EVENT_INFO_NUM_PATH is EVENT_INFO_PATH plus ".NUM". The paths built by
        /// EventMappingEntryPath also start with EventInfo.
        /// </summary>
        public const string EVENT_INFO_NUM_PATH = "EventInfo.NUM";
        public const string DATA_HASH_PATH = "DataHash";
        public const string DATA_CHANNEL_1_PATH = "Data.Channel1";
        public const string DATA_CHANNEL_2_PATH = "Data.Channel2";
        public const string DATA_CHANNEL_3_PATH = "Data.Channel3";
        public const string DATA_CHANNEL_4_PATH = "Data.Channel4";
        public const string DATA_CHANNEL_COMBINED_PATH = "Data.ChannelCombined";
        public const string DATA_SCR = ".DS";
        public const string DATA_SCR_2 = ".DS2";
        public const string DATA_SCR_3 = ".DS3";
        public const string UID = ".UID";
        public const string ONLY_IF_ACTIVE = ".OA";
        public const string VALUE_SCALING = ".S";
        public const string VALUE_OFFSET = ".O";
        public const string CONSTANT = ".C";
        public const string TRANSLATED_TEXT = ".TT";
        /// <summary>
        /// There are four text parameter suffixes, numbered 0 to 3, and none for a fifth parameter.
        /// </summary>
        public const string TRANSLATED_TEXT_PARAMETER_0 = ".TTP0";
        public const string TRANSLATED_TEXT_PARAMETER_1 = ".TTP1";
        public const string TRANSLATED_TEXT_PARAMETER_2 = ".TTP2";
        public const string TRANSLATED_TEXT_PARAMETER_3 = ".TTP3";
        public const string VALUE_UNIT = ".U";
        public const string VALUE_RANGE_MIN = ".L";
        public const string VALUE_RANGE_MAX = ".H";
        public const string VALUE_TRENDING_DURATION = ".TD";
        public const string VALUE_DECIMAL_PLACES = ".DP";
        public const string VALUE_MIN_DECIMAL_PLACES = ".MDP";
        public const string VALUE_INVERT = ".I";
        public const string VALUE_LOGIC_FUNCTION = ".LF";
        /// <summary>
        /// These byte values belong with the LF suffix: 0 for off, 1 for and, 2 for or.
        /// </summary>
        public const byte VALUE_LOGIC_FUNCTION_OFF = 0x00;
        public const byte VALUE_LOGIC_FUNCTION_AND = 0x01;
        public const byte VALUE_LOGIC_FUNCTION_OR = 0x02;

        public const string VALUE_INVERT_SCR1 = ".IS1";
        public const string VALUE_INVERT_SCR2 = ".IS2";
        public const string VALUE_INVERT_SCR3 = ".IS3";

        public const string COMMAND_ID = ".CID";
        public const string COMMAND_NAME = ".CN";
        public const string EVENT_ID = ".EVT";
        public const string EVENT_INVI = ".EVINVI";
        public const string IMPORTANT = ".IV";
        public const string IS_DANGER_ALERT = ".IDA";
        public const string WRITABLE = ".W";
        // constants
        public const string DATA_HASH_TABLE = "DataHashTable";

        /// <summary>
        /// DATA_HASH_TABLE matches the prefix that DataHashTable(rack, slot) formats, so the
        /// per-slot keys sit beneath it.
        /// </summary>
        public const string DYNMAPHASH = "DynMapHash";

        /// <summary>
        /// All of these builders use plain concatenation, and group and item names are not checked,
        /// so a name containing a dot adds extra path levels. This one appends ".Name" through
        /// CARD_CMDS_NAME: "Net" gives "GUI.CardInfo.AdditionalInfo.Net.Name".
        /// </summary>
        public static string CARD_INFO_FIELD_GROUP_NAME(string gn) {
            return "GUI.CardInfo.AdditionalInfo." + gn + CARD_CMDS_NAME;
        }
        /// <summary>
        /// Item keys sit under "Items" of their group: ("Net", "Link") gives
        /// "GUI.CardInfo.AdditionalInfo.Net.Items.Link.Name". The value and unit builders differ
        /// only in the final part.
        /// </summary>
        public static string CARD_INFO_FIELD_NAME(string gn, string n) {
            return "GUI.CardInfo.AdditionalInfo." + gn + ".Items." + n + CARD_CMDS_NAME;
        }
        public static string CARD_INFO_FIELD_VALUE(string gn, string n) {
            return "GUI.CardInfo.AdditionalInfo." + gn + ".Items." + n + ".Value";
        }
        public static string CARD_INFO_FIELD_UNIT(string gn, string n) {
            return "GUI.CardInfo.AdditionalInfo." + gn + ".Items." + n + ".Unit";
        }
        /// <summary>
        /// st is the icon number; it comes first in the argument list but near the end of the path.
        /// (1, "Net", "Link") gives "GUI.CardInfo.AdditionalInfo.Net.Items.Link.Icon.1.State", and
        /// the Color and Text builders differ only in the last part.
        /// </summary>
        public static string CARD_INFO_FIELD_STATE_DSRC(int st, string gn, string n) {
            return "GUI.CardInfo.AdditionalInfo." + gn + ".Items." + n + ".Icon." + st + ".State";
        }
        public static string CARD_INFO_FIELD_STATE_COLOR(int st, string gn, string n) {
            return "GUI.CardInfo.AdditionalInfo." + gn + ".Items." + n + ".Icon." + st + ".Color";
        }
        public static string CARD_INFO_FIELD_STATE_TEXT(int st, string gn, string n) {
            return "GUI.CardInfo.AdditionalInfo." + gn + ".Items." + n + ".Icon." + st + ".Text";
        }

        /// <summary>
        /// This pattern takes two placeholders, filled in order by String.Format, with {0} placed
        /// right after "Ch".
        /// </summary>
        public const string OPERATING_MODE_CH_X_Y_NAME = "OperatingMode.Ch{0}.{1}.Name";

        // Events
        public static string EventMappingEntryPath(BlockAddress addr, int state, string mappingType) {
            // Each marker constant is followed by a dot and then its value. Component 3, Index 1,
            // Valueid 7, state 2 and mappingType ".LL" give "EventInfo.CMP.3.IDX.1.E.7.ST.2.LL".
            // mappingType is appended as given, so it needs its own leading dot, as EVENT_LOGLEVEL
            // and EVENT_ERROR_ID have.
            return String.Format("{0}{1}.{2}{3}.{4}{5}.{6}{7}.{8}{9}",
                EVENT_INFO_PATH, EVENT_COMPONENT, addr.Component, EVENT_IDX, addr.Index,
                EVENT_ENTRY_NO, addr.Valueid, EVENT_STATE, state, mappingType);
        }

        public const string EVENT_CHANNEL = ".CH";
        /// <summary>
        /// EVENT_COMPONENT, EVENT_IDX, EVENT_ENTRY_NO and EVENT_STATE are the markers that
        /// EventMappingEntryPath places in front of each value.
        /// </summary>
        public const string EVENT_COMPONENT = ".CMP";
        public const string EVENT_IDX = ".IDX";
        public const string EVENT_ENTRY_NO = ".E";
        public const string EVENT_STATE = ".ST";
        public const string EVENT_LOGLEVEL = ".LL";
        public const string EVENT_ERROR_ID = ".EID";
        /// <summary>
        /// Log levels are ascending byte codes from 0 (off) to 5 (fatal), so a larger value means a
        /// more severe level.
        /// </summary>
        public const byte EVENT_LOGLEVEL_OFF = 0x00;
        public const byte EVENT_LOGLEVEL_DEBUG = 0x01;
        public const byte EVENT_LOGLEVEL_INFO = 0x02;
        public const byte EVENT_LOGLEVEL_WARN = 0x03;
        public const byte EVENT_LOGLEVEL_ERROR = 0x04;
        public const byte EVENT_LOGLEVEL_FATAL = 0x05;
        public const string LAN2_DISABLED = "Lan2Disabled";


        public static String EditorNotificationCondition(String editorTabName, String level, String notificationName, int index) {
            // ("Main", "Warning", "Temp", 0) gives
            // "GUI.Notification.Editor.Main.Warning.Temp.State.0.State".
            return String.Format(NOTIFICATION_EDITOR_VARIABLE_STATE_PATH_X, editorTabName, level, notificationName, index);
        }

        public static String EditorNotificationText(String editorTabName, String level, String notificationName) {
            // This uses the same shape without the index and ends in ".Text".
            return String.Format(NOTIFICATION_EDITOR_VARIABLE_TEXT_PATH, editorTabName, level, notificationName);
        }

        public static string UsedComponentsPath(Guid guid) {
            // Guid.ToString() uses the default hyphenated, lower-case 32-digit format after
            // "UsedComponents.", and that prefix equals the UsedComponents field.
            return String.Format("UsedComponents.{0}",guid.ToString());
        }

        public static string LimitFlagsWidgetPath(string guiPath, string groupName) {
            // No dot is inserted before the group name: ("GUI.Global", "Alarm") gives
            // "GUI.Global.Widgets.LimitFlagsAlarm".
            return guiPath + ".Widgets.LimitFlags" + groupName;
        }

        /// <summary>
        /// A part containing an underscore is rejected, because the getters below split on "_" and
        /// would otherwise recover the wrong parts. A null part throws NullReferenceException from
        /// Contains. ("Ch1", "Gauge", "A") gives "Ch1_Gauge_A".
        /// </summary>
        public static string GetWidgetName(string dataSrcName, string widgetTypeName, string postFix) {
            if (dataSrcName.Contains("_"))
                throw new ArgumentException("Should not contain \"_\"", "dataSrcName");
            if (widgetTypeName.Contains("_"))
                throw new ArgumentException("Should not contain \"_\"", "widgetTypeName");
            if (postFix.Contains("_"))
                throw new ArgumentException("Should not contain \"_\"", "postFix");
            return dataSrcName + "_" + widgetTypeName + "_" + postFix;
        }

        public static string GetDataSrcNameFromWidgetName(string widgetName) {
            // The name is split on every underscore and part 0 is taken, so "Ch1_Gauge_A" gives
            // "Ch1". A name without an underscore comes back whole.
            return widgetName.Split('_')[0];
        }

        public static string GetWidgetTypeNameFromWidgetName(string widgetName) {
            // Part 1 is taken, "Gauge" in the example. A name without an underscore throws
            // IndexOutOfRangeException.
            return widgetName.Split('_')[1];
        }

        public static string GetPostFixFromWidgetName(string widgetName) {
            // Part 2 is taken, "A" in the example. A name with fewer than two underscores throws
            // IndexOutOfRangeException, and anything after a third underscore is ignored.
            return widgetName.Split('_')[2];
        }
    }
}
