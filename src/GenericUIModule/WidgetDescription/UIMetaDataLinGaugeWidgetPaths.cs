/*
 * Holds the key suffixes of a "LinGauge" widget. It has one alert alarm and one danger alarm, each
 * with a state, latched flag, threshold and hysteresis, plus measurement range, value, unit and
 * COK. SetUiWidget registers the header with type "LinGauge", version 1 and up to four optional
 * title parameters.
 */
using System;

namespace GenericUIModule.WidgetDescription
{
    public class UIMetaDataLinGaugeWidgetPaths
    {
        #region Fields

        public const string UI_TYPE_NAME_FIELDS = "LinGauge";
        public const int UI_TYPE_VERSION_FIELDS = 1;

        public const string ALERT_ALARM_STATE = ".AlertAlarm.State";
        public const string ALERT_ALARM_LATCHED = ".AlertAlarm.Latched";
        public const string ALERT_ALARM_THRESHOLD = ".AlertAlarm.Threshold";
        public const string ALERT_ALARM_HYSTERESIS = ".AlertAlarm.Hysteresis";
        /// <summary>
        /// Only the hysteresis has a negative-side counterpart here. Its key string is identical to
        /// the one in the LinGaugeStatic layout.
        /// </summary>
        public const string NEG_ALERT_ALARM_HYSTERESIS = ".NegAlertAlarm.Hysteresis";

        public const string DANGER_ALARM_STATE = ".DangerAlarm.State";
        public const string DANGER_ALARM_LATCHED = ".DangerAlarm.Latched";
        public const string DANGER_ALARM_THRESHOLD = ".DangerAlarm.Threshold";
        public const string DANGER_ALARM_HYSTERESIS = ".DangerAlarm.Hysteresis";
        public const string NEG_DANGER_ALARM_HYSTERESIS = ".NegDangerAlarm.Hysteresis";

        public const string MEAS_RANGE_MAX = ".MeasRangeMax";
        public const string MEAS_RANGE_MIN = ".MeasRangeMin";
        public const string VALUE = ".Value";
        public const string UNIT = ".Unit";
        public const string COK = ".COK";

        /// <summary>
        /// Any title parameter left null writes no ".TTP" key.
        /// </summary>
        public static void SetUiWidget(BsonParser.BsonDocument bson,
                                       string path,
                                       Int32 priority,
                                       GuiWidgetOrder order,
                                       string titleId,
                                       string titleParam0 = null,
                                       string titleParam1 = null,
                                       string titleParam2 = null,
                                       string titleParam3 = null)
        {
            UIMetaDataBasicWidgetPaths.SetUiWidget(bson, path, UI_TYPE_NAME_FIELDS, UI_TYPE_VERSION_FIELDS, priority, order, titleId, titleParam0, titleParam1, titleParam2, titleParam3);
        }

        #endregion Fields
    }
}
