/*
 * Describes the key layout of a "StatusFields" widget and registers its header as version 1. Its
 * per-field helpers build the same ".Fields." keys as the Fields widget except for the date type
 * entry, and it has no head flag. Apart from that entry, the stored layouts differ mainly in the
 * type name that SetUiWidget writes into the header.
 */
using System;
using System.CodeDom;

namespace GenericUIModule.WidgetDescription
{
    public class UIMetaDataStatusFieldsWidgetPaths
    {
        #region Fields

        public const string UI_TYPE_NAME_FIELDS = "StatusFields";
        public const int UI_TYPE_VERSION_FIELDS = 1;

        /// <summary>
        /// n is a field key the caller chooses; for example, "Temp" gives ".Fields.Temp.Unit".
        /// </summary>
        public static string FIELD_NAME(string n) { return ".Fields." + n + ".Name"; }
        public static string FIELD_VALUE(string n) { return ".Fields." + n + ".Value"; }
        public static string FIELD_VALUE_VALID(string n) { return ".Fields." + n + ".ValueValid"; }
        public static string FIELD_UNIT(string n) { return ".Fields." + n + ".Unit"; }
        /// <summary>
        /// Icon and enum entries add an integer index i for each field; n = "Temp" and i = 2 give
        /// ".Fields.Temp.Enum.2.Text" for the enum text helper.
        /// </summary>
        public static string FIELD_STATE_DSRC(string n, Int32 i) { return ".Fields." + n + ".Icon." + i.ToString() + ".State"; }
        public static string FIELD_STATE_COLOR(string n, Int32 i) { return ".Fields." + n + ".Icon." + i.ToString() + ".Color";; }
        public static string FIELDS_ENUM_VALUE(string n, Int32 i) { return ".Fields." + n + ".Enum." + i.ToString() + ".Value"; }
        public static string FIELDS_ENUM_TEXT(string n, Int32 i) { return ".Fields." + n + ".Enum." + i.ToString() + ".Text"; }
        public static string FIELDS_ENUM_COLOR(string n, Int32 i) { return ".Fields." + n + ".Enum." + i.ToString() + ".Color"; }

        public static void SetUiWidget(BsonParser.BsonDocument bson,
                                       string path,
                                       Int32 priority,
                                       GuiWidgetOrder order,
                                       string titleId)
        {
            UIMetaDataBasicWidgetPaths.SetUiWidget(bson, path, UI_TYPE_NAME_FIELDS, UI_TYPE_VERSION_FIELDS, priority, order, titleId);
        }
        #endregion Fields
    }
}
