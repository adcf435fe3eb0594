/*
 * Writes and verifies the tach-based speed settings of a profile. SetSpeedsettingWithTach sets a
 * fixed tach mode, the timeout, a default trigger mode and five start trigger modes.
 * CheckSpeedsettingWithTach expects exactly those values and throws ProfileConstandException
 * naming the first field that differs.
 */
using PelraVia.GeneratedCode;
using WendyBaseInterface.WendyProfile;
using static WendyProfileModule.ProfileHelper;

namespace DixonProfileModule.ProfileDixon
{
    class SpeedSettingsExtHelper
    {
        public const uint SPEED_SETTING_TIMEOUT = 10;

        /// <summary>
        /// Speedstarttriggermode must have at least five entries. Slot 0 uses segments at nominal
        /// minus tolerance, slot 1 the block length at nominal plus tolerance, and slots 2 to 4 run
        /// up to int.MaxValue. The casts truncate, so nominal 1500 with tolerance 37.5 gives 1462
        /// and 1537.
        /// </summary>
        public static void SetSpeedsettingWithTach(SpeedSettingsExt speedSetting, DravaRia.AtgCommunication.BlockAddress tachSource, double nominalSpeed, double speedTolerance, int segments, int blocklen)
        {
            speedSetting.Tachselect = tachSource;
            speedSetting.Tachmode = TachModeEnum.TACH_MODE_MULTI_EVENT_WHEEL;
            speedSetting.Timeout = SPEED_SETTING_TIMEOUT;

            SetTriggerMode(speedSetting.Speedstarttriggermodedefault, TriggerModeTypesExt.FIXBLOCKLEN, blocklen, 0);
            SetTriggerMode(speedSetting.Speedstarttriggermode[0], TriggerModeTypesExt.SEGMENTS, segments, (int)(nominalSpeed - speedTolerance));
            SetTriggerMode(speedSetting.Speedstarttriggermode[1], TriggerModeTypesExt.FIXBLOCKLEN, blocklen, (int)(nominalSpeed + speedTolerance));
            SetTriggerMode(speedSetting.Speedstarttriggermode[2], TriggerModeTypesExt.FIXBLOCKLEN, blocklen, int.MaxValue);
            SetTriggerMode(speedSetting.Speedstarttriggermode[3], TriggerModeTypesExt.FIXBLOCKLEN, blocklen, int.MaxValue);
            SetTriggerMode(speedSetting.Speedstarttriggermode[4], TriggerModeTypesExt.FIXBLOCKLEN, blocklen, int.MaxValue);
        }

        public static void SetTriggerMode(TriggerModeExt triggerMode, TriggerModeTypesExt triggersourceselect, int triggersourcevalue, int speedvalue)
        {
            triggerMode.Triggersourceselect = triggersourceselect;
            triggerMode.Triggersourcevalue = triggersourcevalue;
            triggerMode.Speedvalue = speedvalue;
        }

        /// <summary>
        /// Returns without checking when checkInactive() is true. Otherwise the fields are compared
        /// in the order the setter writes them, so only the first mismatch is reported.
        /// </summary>
        public static void CheckSpeedsettingWithTach(SpeedSettingsExt speedSetting, DravaRia.AtgCommunication.BlockAddress tachSource, double nominalSpeed, double speedTolerance, int segments, int blocklen)
        {
            if (checkInactive())
                return;

            // Tachselect
            if (speedSetting.Tachselect != tachSource)
                throw new ProfileConstandException("SpeedSetting.Tachselect");

            if (speedSetting.Tachmode != TachModeEnum.TACH_MODE_MULTI_EVENT_WHEEL)
                throw new ProfileConstandException("SpeedSetting.Tachmode");

            if (speedSetting.Timeout != SPEED_SETTING_TIMEOUT)
                throw new ProfileConstandException("SpeedSetting.Timeout");

            // Speedstarttriggermodes
            CheckTriggerMode(speedSetting.Speedstarttriggermodedefault, TriggerModeTypesExt.FIXBLOCKLEN, blocklen, 0); // Average, Blocklen, 0
            CheckTriggerMode(speedSetting.Speedstarttriggermode[0], TriggerModeTypesExt.SEGMENTS, segments, (int)(nominalSpeed - speedTolerance));
            CheckTriggerMode(speedSetting.Speedstarttriggermode[1], TriggerModeTypesExt.FIXBLOCKLEN, blocklen, (int)(nominalSpeed + speedTolerance));
            CheckTriggerMode(speedSetting.Speedstarttriggermode[2], TriggerModeTypesExt.FIXBLOCKLEN, blocklen, int.MaxValue); // Average, Blocklen, Full range
            CheckTriggerMode(speedSetting.Speedstarttriggermode[3], TriggerModeTypesExt.FIXBLOCKLEN, blocklen, int.MaxValue); // Average, Blocklen, Full range
            CheckTriggerMode(speedSetting.Speedstarttriggermode[4], TriggerModeTypesExt.FIXBLOCKLEN, blocklen, int.MaxValue); // Average, Blocklen, Full range
        }

        /// <summary>
        /// Repeats the checkInactive() test, so it also does nothing when checks are inactive if it
        /// is called on its own.
        /// </summary>
        public static void CheckTriggerMode(TriggerModeExt triggerMode, TriggerModeTypesExt triggersourceselect, int triggersourcevalue, int speedvalue)
        {
            if (checkInactive())
                return;

            if (triggerMode.Triggersourceselect != triggersourceselect)
                throw new ProfileConstandException("TriggerMode.Triggersourceselect");

            if (triggerMode.Triggersourcevalue != triggersourcevalue)
                throw new ProfileConstandException("TriggerMode.Triggersourcevalue");

            if (triggerMode.Speedvalue != speedvalue)
                throw new ProfileConstandException("TriggerMode.Speedvalue");
        }

        public static int GetAdjustedTimeBlockLen(PelraVia.GeneratedCode.Decimation decimationRateAc, Common.TimeWindow selectedTimeWindow)
        {
            // The enum's numeric value is multiplied by the window length in milliseconds before
            // dividing by 1000 in integer arithmetic. For example, a value of 3 with a 1500 ms
            // window gives 4500 / 1000 = 4.
            return (int)decimationRateAc * selectedTimeWindow.TimeInMs / 1000;
        }
    }
}
