/*
 * Holds the key suffixes of a "LinGaugeStatic" widget and registers its header. Its alarms come as
 * four separate groups, alert and danger on both the positive and the negative side, each with a
 * state, latched flag, threshold and hysteresis. It also has a start value alongside range, value,
 * unit and COK. All suffixes are fixed strings appended directly to the widget path, and there are
 * no per-index helpers.
 */
using System;

namespace GenericUIModule.WidgetDescription
{
    public class UIMetaDataLinGaugeStaticWidgetPaths
    {
        #region Fields

        public const string UI_TYPE_NAME_FIELDS = "LinGaugeStatic";
        public const int UI_TYPE_VERSION_FIELDS = 1;


        /// <summary>
        /// This is the positive-side alert group. All four groups share the same four leaves, so
        /// only the prefix differs.
        /// </summary>
        public const string POS_ALERT_ALARM_STATE = ".PosAlertAlarm.State";
        public const string POS_ALERT_ALARM_LATCHED = ".PosAlertAlarm.Latched";
        public const string POS_ALERT_ALARM_THRESHOLD = ".PosAlertAlarm.Threshold";
        public const string POS_ALERT_ALARM_HYSTERESIS = ".PosAlertAlarm.Hysteresis";

        public const string POS_DANGER_ALARM_STATE = ".PosDangerAlarm.State";
        public const string POS_DANGER_ALARM_LATCHED = ".PosDangerAlarm.Latched";
        public const string POS_DANGER_ALARM_THRESHOLD = ".PosDangerAlarm.Threshold";
        public const string POS_DANGER_ALARM_HYSTERESIS = ".PosDangerAlarm.Hysteresis";

        /// <summary>
        /// The negative-side groups mirror the positive ones under the "Neg" prefix.
        /// </summary>
        public const string NEG_ALERT_ALARM_STATE = ".NegAlertAlarm.State";
        public const string NEG_ALERT_ALARM_LATCHED = ".NegAlertAlarm.Latched";
        public const string NEG_ALERT_ALARM_THRESHOLD = ".NegAlertAlarm.Threshold";
        public const string NEG_ALERT_ALARM_HYSTERESIS = ".NegAlertAlarm.Hysteresis";

        public const string NEG_DANGER_ALARM_STATE = ".NegDangerAlarm.State";
        public const string NEG_DANGER_ALARM_LATCHED = ".NegDangerAlarm.Latched";
        public const string NEG_DANGER_ALARM_THRESHOLD = ".NegDangerAlarm.Threshold";
        public const string NEG_DANGER_ALARM_HYSTERESIS = ".NegDangerAlarm.Hysteresis";

        /// <summary>
        /// These keys sit directly under the widget path; for example, path "G" gives
        /// "G.MeasRangeMax".
        /// </summary>
        public const string MEAS_RANGE_MAX = ".MeasRangeMax";
        public const string MEAS_RANGE_MIN = ".MeasRangeMin";
        public const string START_VALUE = ".StartValue";
        public const string VALUE = ".Value";
        public const string UNIT = ".Unit";
        public const string COK = ".COK";

        /// <summary>
        /// Takes the same optional title parameters as the Flags wrapper, and any that are null
        /// produce no key.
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
