/*
 * Enumerates the selectable speed function modes as ushort values, and ties each mode to a label
 * key for display through EnumItemDisplayName attributes. Plain, latched and window variants are
 * separate members, each with its own number, so a mode and its latched form are distinct values.
 */
using CommonDAVFramework.Attributes;

namespace CommonProfileModule.Profile.Speed.Functions
{
    /// <summary>
    /// Each of the sixteen members has exactly one attribute in this list, pairing it with its
    /// label key string.
    /// </summary>
    [EnumItemDisplayName(SpeedFunctionIds.OFF, "lblOff")]
    [EnumItemDisplayName(SpeedFunctionIds.GREATER_OR_EQUAL_LIMIT, "lblGreaterOrEqualLimit")]
    [EnumItemDisplayName(SpeedFunctionIds.LESS_OR_EQUAL_LIMIT, "lblLessOrEqualLimit")]
    [EnumItemDisplayName(SpeedFunctionIds.GREATER_OR_EQUAL_LIMIT_LATCH, "lblGreaterOrEqualLimitLatch")]
    [EnumItemDisplayName(SpeedFunctionIds.LESS_OR_EQUAL_LIMIT_LATCH, "lblLessOrEqualLimitLatch")]
    [EnumItemDisplayName(SpeedFunctionIds.ZERO_SPEED, "lblZeroSpeed")]
    [EnumItemDisplayName(SpeedFunctionIds.ROTATIONAL_DIRECTION, "lblRotationalDirection")]
    [EnumItemDisplayName(SpeedFunctionIds.DIFF_CH1_CH2, "lblDiffCh1Ch2")]
    [EnumItemDisplayName(SpeedFunctionIds.DIFF_CH1_CH2_LATCH, "lblDiffCh1Ch2Latch")]
    [EnumItemDisplayName(SpeedFunctionIds.LESS_THAN_LIMIT_NO_ZERO, "lblLessThanLimitNoZero")]
    [EnumItemDisplayName(SpeedFunctionIds.WORK_NORMAL, "lblWorkNormal")]
    [EnumItemDisplayName(SpeedFunctionIds.WORK_INVERSE, "lblWorkInverse")]
    [EnumItemDisplayName(SpeedFunctionIds.WINDOW_INSIDE, "lblWindowinside")]
    [EnumItemDisplayName(SpeedFunctionIds.WINDOW_INSIDE_LATCH, "lblWindowinsideLatch")]
    [EnumItemDisplayName(SpeedFunctionIds.WINDOW_OUTSIDE, "lblWindowoutside")]
    [EnumItemDisplayName(SpeedFunctionIds.WINDOW_OUTSIDE_LATCH, "lblWindowoutsideLatch")]
    public enum SpeedFunctionIds : ushort
    {
        /// <summary>
        /// Every member carries an explicit number, running 0 through 15 with no gaps, so moving
        /// these lines around changes no value.
        /// </summary>
        OFF = 0,
        GREATER_OR_EQUAL_LIMIT = 1,
        LESS_OR_EQUAL_LIMIT = 2,
        GREATER_OR_EQUAL_LIMIT_LATCH = 3,
        LESS_OR_EQUAL_LIMIT_LATCH = 4,
        ZERO_SPEED = 5,
        ROTATIONAL_DIRECTION = 6,
        DIFF_CH1_CH2 = 7,
        DIFF_CH1_CH2_LATCH = 8,
        /// <summary>
        /// New members appended after 15 leave every existing number, such as 9 here, unchanged.
        /// </summary>
        LESS_THAN_LIMIT_NO_ZERO = 9,
        WORK_NORMAL = 10,
        WORK_INVERSE = 11,
        WINDOW_INSIDE = 12,
        WINDOW_INSIDE_LATCH = 13,
        WINDOW_OUTSIDE = 14,
        WINDOW_OUTSIDE_LATCH = 15,
    }
}
