/*
 * Writes UI metadata into a BsonDocument by setting values at dotted key paths built from
 * UIMetaDataFieldsWidgetPaths and UiMetaDataEnhancedHeaderPaths. Each key ends in a suffix that
 * matches the kind of value written: ".C" for constants, ".TT" for text strings (mostly "lbl…"
 * identifiers), and ".DS" for BlockDataSource bindings. One method describes a service widget and
 * its status fields. The others write header fields, either a short form or a standard form that
 * adds a six-entry configuration-state enum. All of them only add or overwrite keys and never
 * remove anything.
 */
using System;
using BsonParser;
using GenericUIModule.WidgetDescription;

namespace DeviceUtilityConfigureModule.Helper
{
    public static class ServiceMetadataHelper
    {
        /// <summary>
        /// Writes the widget type (typeName, version 1), priority 1, the order as the enum's
        /// integer value, and the name. It then writes up to three fields with fixed numbers:
        /// active is 1, connected is 2 and the count is 3, even though the parameters come in a
        /// different order. A field is written only when its source is not null, so passing only
        /// connectionCntBDS produces field "3" alone.
        /// </summary>
        public static void WriteServiceInfo(BsonDocument bson, string serviceDataPath, string name, GuiWidgetOrder widgetOrder, BlockDataSource connectionCntBDS, BlockDataSource activeBDS, BlockDataSource connectedBDS, string typeName = "Fields")
        {
            bson.SetElement(serviceDataPath + ".UIType.Name.C", typeName);
            bson.SetElement(serviceDataPath + ".UIType.Version.C", 1);
            bson.SetElement(serviceDataPath + ".UIPriority.C", 1);
            bson.SetElement(serviceDataPath + ".UIOrder.C", (int)widgetOrder);
            bson.SetElement(serviceDataPath + ".Name.TT", name);
            if (activeBDS != null)
            {
                const string fieldNr = "1";
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldNr) + ".TT", "lblEnabled");
                // State 1 is bound to the data source with color Blue, and state 2 has the
                // constant true with color Gray.
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldNr, 1) + ".DS", activeBDS);
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldNr, 1) + ".C", "Blue");
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldNr, 2) + ".C", true);
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldNr, 2) + ".C", "Gray");
            }

            if (connectedBDS != null)
            {
                const string fieldNr = "2";
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldNr) + ".TT", "lblConnected");
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldNr, 1) + ".DS", connectedBDS);
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldNr, 1) + ".C", "Blue");
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldNr, 2) + ".C", true);
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldNr, 2) + ".C", "Gray");
            }

            if (connectionCntBDS != null)
            {
                const string fieldNr = "3";
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldNr) + ".TT", "lblConnectedClients");
                // Unlike fields 1 and 2, this field has no states; its value is bound directly to
                // the count source.
                bson.SetElement(serviceDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(fieldNr) + ".DS", connectionCntBDS);
            }
        }

        /// <summary>
        /// Always writes field 1 with the service type. Fields 2 and 3 are written only when
        /// lastChange has a value, and then lastChangeBy is written even if it is null. The prefix
        /// defaults to "UI." and is placed before every path.
        /// </summary>
        public static void WriteServiceHeader(BsonDocument bson, string serviceNameId, DateTime? lastChange, string lastChangeBy, string prefix = "UI.")
        {
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_NAME("1") + ".TT", "lblServiceType");
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_VALUE("1") + ".TT", serviceNameId);

            if (lastChange != null)
            {
                bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_NAME("2") + ".TT", "lblLastChange");
                bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_VALUE("2") + ".C", lastChange.Value);
                bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_NAME("3") + ".TT", "lblLastChangeBy");
                bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_VALUE("3") + ".C", lastChangeBy);
            }
        }

        /// <summary>
        /// Always writes four fields under the fixed "UI." prefix, and field 4 holds the profile
        /// name under the "lblConfType_" label.
        /// </summary>
        public static void WriteServiceHeader(BsonDocument bson, string serviceNameId, string profileName, DateTime lastChange, string lastChangeBy)
        {
            bson.SetElement("UI." + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_NAME("1") + ".TT", "lblServiceType");
            bson.SetElement("UI." + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_VALUE("1") + ".TT", serviceNameId);

            bson.SetElement("UI." + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_NAME("2") + ".TT", "lblLastChange");
            bson.SetElement("UI." + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_VALUE("2") + ".C", lastChange);
            bson.SetElement("UI." + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_NAME("3") + ".TT", "lblLastChangeBy");
            bson.SetElement("UI." + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_VALUE("3") + ".C", lastChangeBy);

            bson.SetElement("UI." + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_NAME("4") + ".TT", "lblConfType_");
            bson.SetElement("UI." + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_VALUE("4") + ".C", profileName);
        }

        /// <summary>
        /// Writes field 1 with the type, a "CS" configuration-state field with six enum entries,
        /// fields 2 to 4 for last change, author and version, and field 5 for the mode only when
        /// profileModeText is not empty.
        /// </summary>
        public static void WriteStandardServiceHeader(BsonDocument bson, string serviceNameId, string profileModeText, DateTime? lastChange, string lastChangeBy, string configVersion, bool emptyConfigState = false, string prefix = "UI.")
        {
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_NAME("1") + ".TT", "lblType2");
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_VALUE("1") + ".TT", serviceNameId);

            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_NAME("CS") + ".TT", "lblConfType_");
            // The state value is set to 5 only for an empty configuration; otherwise no value is
            // written here, and only the enum entries are added.
            if (emptyConfigState)
                bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_VALUE("CS") + ".C", 5);
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELDS_ENUM_VALUE("CS", 0) + ".C", 0);
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELDS_ENUM_TEXT("CS", 0) + ".TT", "lblNotAvailable");
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELDS_ENUM_COLOR("CS", 0) + ".C", "ConfigStateNotAvailable");

            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELDS_ENUM_VALUE("CS", 1) + ".C", 1);
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELDS_ENUM_TEXT("CS", 1) + ".TT", "lblNotConfigured");
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELDS_ENUM_COLOR("CS", 1) + ".C", "ConfigStateConflictError");

            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELDS_ENUM_VALUE("CS", 2) + ".C", 2);
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELDS_ENUM_TEXT("CS", 2) + ".TT", "lblConfigured");
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELDS_ENUM_COLOR("CS", 2) + ".C", "ConfigStateInSync");

            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELDS_ENUM_VALUE("CS", 3) + ".C", 3);
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELDS_ENUM_TEXT("CS", 3) + ".TT", "lblNotInSync");
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELDS_ENUM_COLOR("CS", 3) + ".C", "ConfigStateConflictWaring");

            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELDS_ENUM_VALUE("CS", 4) + ".C", 4);
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELDS_ENUM_TEXT("CS", 4) + ".TT", "lblNeedsMaintenance");
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELDS_ENUM_COLOR("CS", 4) + ".C", "ConfigStateMaintenance");

            // Entry 5 shows "---" with an empty color, so an empty configuration shows as a plain
            // dash.
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELDS_ENUM_VALUE("CS", 5) + ".C", 5);
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELDS_ENUM_TEXT("CS", 5) + ".TT", "---");
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELDS_ENUM_COLOR("CS", 5) + ".C", "");

            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_NAME("2") + ".TT", "lblLastChange");
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_NAME("3") + ".TT", "lblLastChangeBy");
            bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_NAME("4") + ".TT", "lblConfigurationVersion2");
            // When lastChangeBy is null or empty, all three values become "-", whatever lastChange
            // and configVersion hold.
            if (String.IsNullOrEmpty(lastChangeBy))
            {
                bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_VALUE("2") + ".C", "-");
                bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_VALUE("3") + ".C", "-");
                bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_VALUE("4") + ".C", "-");
            }
            else
            {
                // In this branch lastChange must have a value, because reading Value on an empty
                // nullable throws InvalidOperationException.
                bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_VALUE("2") + ".C", lastChange.Value);
                bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_VALUE("3") + ".C", lastChangeBy);
                bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_VALUE("4") + ".C", configVersion);
            }

            if (!string.IsNullOrEmpty(profileModeText))
            {
                // Field 5 is written only when mode text is given, so without it no field 5 keys
                // are added.
                bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_NAME("5") + ".TT", "lblMode2");
                bson.SetElement(prefix + UiMetaDataEnhancedHeaderPaths.PRIMARY_FIELD_VALUE("5") + ".TT", profileModeText);
            }
        }
    }
}
