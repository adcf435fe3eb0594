/*
 * Builds GUI.EnhancedHeader keys for primary and secondary header fields. Each helper joins a
 * section prefix, a field name n and a fixed leaf, and the icon and enum helpers put an index i
 * before the leaf. The secondary helpers produce the same leaves under SecondaryFields.
 */
namespace GenericUIModule.WidgetDescription
{
    public class UiMetaDataEnhancedHeaderPaths
    {
        /// <summary>
        /// BasePath has no trailing dot, while both field prefixes end with one so that n can
        /// follow them directly.
        /// </summary>
        public const string BasePath = "GUI.EnhancedHeader";
        public const string PrimaryFieldsPath = "GUI.EnhancedHeader.PrimaryFields.";
        public const string SecondaryFieldsPath = "GUI.EnhancedHeader.SecondaryFields.";

        /// <summary>
        /// Example: PRIMARY_FIELD_VALUE("Speed") returns
        /// GUI.EnhancedHeader.PrimaryFields.Speed.Value. A null n is concatenated as an empty
        /// string, which leaves an empty path segment.
        /// </summary>
        public static string PRIMARY_FIELD_NAME(string n) => PrimaryFieldsPath + n + ".Name";
        public static string PRIMARY_FIELD_VALUE(string n) => PrimaryFieldsPath + n + ".Value";
        public static string PRIMARY_FIELD_VALUE_VALID(string n) => PrimaryFieldsPath + n + ".ValueValid";
        public static string PRIMARY_FIELD_UNIT(string n) => PrimaryFieldsPath + n + ".Unit";
        /// <summary>
        /// Example: n "Speed" and i 0 give GUI.EnhancedHeader.PrimaryFields.Speed.Icon.0.State;
        /// each index addresses a separate icon entry.
        /// </summary>
        public static string PRIMARY_FIELD_STATE_DSRC(string n, int i) => PrimaryFieldsPath + n + ".Icon." + i + ".State";
        public static string PRIMARY_FIELD_STATE_COLOR(string n, int i) => PrimaryFieldsPath + n + ".Icon." + i + ".Color";
        /// <summary>
        /// An enum entry keeps its value, text and color under the same index, so all three helpers
        /// need the same i to address one entry.
        /// </summary>
        public static string PRIMARY_FIELDS_ENUM_VALUE(string n, int i) => PrimaryFieldsPath + n + ".Enum." + i + ".Value";
        public static string PRIMARY_FIELDS_ENUM_TEXT(string n, int i) => PrimaryFieldsPath + n + ".Enum." + i + ".Text";
        public static string PRIMARY_FIELDS_ENUM_COLOR(string n, int i) => PrimaryFieldsPath + n + ".Enum." + i + ".Color";


        public static string SECONDARY_FIELD_NAME(string n) => SecondaryFieldsPath + n + ".Name";
        public static string SECONDARY_FIELD_VALUE(string n) => SecondaryFieldsPath + n + ".Value";
        public static string SECONDARY_FIELD_VALUE_VALID(string n) => SecondaryFieldsPath + n + ".ValueValid";
        public static string SECONDARY_FIELD_UNIT(string n) => SecondaryFieldsPath + n + ".Unit";
        public static string SECONDARY_FIELD_STATE_DSRC(string n, int i) => SecondaryFieldsPath + n + ".Icon." + i + ".State";
        public static string SECONDARY_FIELD_STATE_COLOR(string n, int i) => SecondaryFieldsPath + n + ".Icon." + i + ".Color";
        public static string SECONDARY_FIELDS_ENUM_VALUE(string n, int i) => SecondaryFieldsPath + n + ".Enum." + i + ".Value";
        public static string SECONDARY_FIELDS_ENUM_TEXT(string n, int i) => SecondaryFieldsPath + n + ".Enum." + i + ".Text";
        public static string SECONDARY_FIELDS_ENUM_COLOR(string n, int i) => SecondaryFieldsPath + n + ".Enum." + i + ".Color";
    }


}
