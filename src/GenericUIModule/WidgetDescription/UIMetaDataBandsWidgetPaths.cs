/*
 * Defines the key suffixes of a "Bands" widget inside a BsonParser document and registers that
 * widget's header. Callers append the constant suffixes and the per-band helper results to their
 * own widget path when they write values. SetUiWidget passes the fixed type name and version 1 to
 * UIMetaDataBasicWidgetPaths.SetUiWidget, which writes the shared header keys.
 */
using System;

namespace GenericUIModule.WidgetDescription
{
    public class UIMetaDataBandsWidgetPaths
    {
        #region Fields

        public const string UI_TYPE_NAME_FIELDS = "Bands";
        public const int UI_TYPE_VERSION_FIELDS = 1;
        /// <summary>
        /// Range, validity and unit sit directly under the widget path, so path "B" gives
        /// "B.MeasRangeMax".
        /// </summary>
        public const string MEAS_RANGE_MAX = ".MeasRangeMax";
        public const string MEAS_RANGE_MIN = ".MeasRangeMin";
        public const string BANDS_VALID = ".IsBandResultValid";
        public const string UNIT = ".Unit";

        /// <summary>
        /// Each band helper places the caller's band key n between ".Bands." and a leaf: n = "2"
        /// gives ".Bands.2.Value", and the alarm helpers add one more level such as
        /// ".Bands.2.DangerAlarm.Threshold".
        /// </summary>
        public static string BAND_VALUE(string n) { return ".Bands." + n + ".Value"; }
        public static string BAND_FREQUECY_RANGE_MIN(string n) { return ".Bands." + n + ".FrequecyRange.Min"; }
        public static string BAND_FREQUECY_RANGE_MAX(string n) { return ".Bands." + n + ".FrequecyRange.Max"; }
        public static string BAND_ALERT_ALARM_STATE(string n) { return ".Bands." + n + ".AlertAlarm.State"; }
        public static string BAND_ALERT_ALARM_THRESHOLD(string n) { return ".Bands." + n + ".AlertAlarm.Threshold"; }
        public static string BAND_DANGER_ALARM_STATE(string n) { return ".Bands." + n + ".DangerAlarm.State"; }
        public static string BAND_DANGER_ALARM_THRESHOLD(string n) { return ".Bands." + n + ".DangerAlarm.Threshold"; }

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
