/*
 * Describes the key layout of a "Fields" widget: head-flag suffixes, per-field helpers keyed by a
 * field name, and indexed icon and enum entries within each field. Callers append the results to
 * the widget path when they write values. SetUiWidget registers the header through
 * UIMetaDataBasicWidgetPaths with type "Fields" and version 1.
 */
using System;


namespace GenericUIModule.WidgetDescription
{
    public class UIMetaDataFieldsWidgetPaths
    {
        #region Fields

        public const string UI_TYPE_NAME_FIELDS = "Fields";
        public const int UI_TYPE_VERSION_FIELDS = 1;

        public const string HEAD_FLAG_STATE = ".HeadFlag.State";
        public const string HEAD_FLAG_TRUE_COLOR = ".HeadFlag.TrueColor";
        public const string HEAD_FLAG_FALSE_COLOR = ".HeadFlag.FalseColor";
        public const string HEAD_FLAG_STATE_ALWAYS_VISIBLE = ".HeadFlag.StateAlwaysVisible";

        /// <summary>
        /// Field helpers place n between ".Fields." and the leaf, so n can be any key the caller
        /// chooses; for example, "Speed" gives ".Fields.Speed.Value".
        /// </summary>
        public static string FIELD_NAME(string n) { return ".Fields." + n + ".Name"; }
        public static string FIELD_VALUE(string n) { return ".Fields." + n + ".Value"; }
		public static string FIELD_DATE_TYPE(string n) { return ".Fields." + n + ".DateType"; }
		public static string FIELD_VALUE_VALID(string n) { return ".Fields." + n + ".ValueValid"; }
        public static string FIELD_UNIT(string n) { return ".Fields." + n + ".Unit"; }
        /// <summary>
        /// Icon entries add an integer index below the field, so several icons per field are kept
        /// apart by i: n = "A" and i = 0 give ".Fields.A.Icon.0.State".
        /// </summary>
        public static string FIELD_STATE_DSRC(string n, Int32 i) { return ".Fields." + n + ".Icon." + i.ToString() + ".State"; }
        public static string FIELD_STATE_COLOR(string n, Int32 i) { return ".Fields." + n + ".Icon." + i.ToString() + ".Color";; }
        /// <summary>
        /// Enum entries use the same indexing, one Value, Text and Color triple per index i under
        /// ".Enum.".
        /// </summary>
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
