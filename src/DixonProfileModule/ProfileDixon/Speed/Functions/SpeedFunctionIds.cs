/*
 * Lists the speed function codes as a ushort enum and gives each code a display label key, so a
 * selected function can be shown by name. No member has an explicit number, so each code is its
 * position in the list, from OFF at 0 to WINDOW_OUTSIDE_LATCH at 15. The order of members
 * therefore fixes the stored codes.
 */
using CommonDAVFramework.Attributes;

namespace DixonProfileModule.ProfileDixon.Speed.Functions
{
    /// <summary>
    /// Each of the sixteen members has exactly one label attribute here, so a member added to the
    /// enum also needs its own attribute line here.
    /// </summary>
    [EnumItemDisplayName(SpeedFunctionIds.OFF, "lblOff", 0)]
    [EnumItemDisplayName(SpeedFunctionIds.GREATER_OR_EQUAL_LIMIT, "lblGreaterOrEqualLimit", 0)]
    [EnumItemDisplayName(SpeedFunctionIds.LESS_OR_EQUAL_LIMIT, "lblLessOrEqualLimit", 0)]
    [EnumItemDisplayName(SpeedFunctionIds.GREATER_OR_EQUAL_LIMIT_LATCH, "lblGreaterOrEqualLimitLatch", 0)]
    [EnumItemDisplayName(SpeedFunctionIds.LESS_OR_EQUAL_LIMIT_LATCH, "lblLessOrEqualLimitLatch", 0)]
    [EnumItemDisplayName(SpeedFunctionIds.ZERO_SPEED, "lblZeroSpeed", 0)]
    [EnumItemDisplayName(SpeedFunctionIds.ROTATIONAL_DIRECTION, "lblRotationalDirection", 0)]
    [EnumItemDisplayName(SpeedFunctionIds.DIFF_CH1_CH2, "lblDiffCh1Ch2", 0)]
    [EnumItemDisplayName(SpeedFunctionIds.DIFF_CH1_CH2_LATCH, "lblDiffCh1Ch2Latch", 0)]
    [EnumItemDisplayName(SpeedFunctionIds.LESS_THAN_LIMIT_NO_ZERO, "lblLessThanLimitNoZero", 0)]
    [EnumItemDisplayName(SpeedFunctionIds.WORK_NORMAL, "lblWorkNormal", 0)]
    [EnumItemDisplayName(SpeedFunctionIds.WORK_INVERSE, "lblWorkInverse", 0)]
    [EnumItemDisplayName(SpeedFunctionIds.WINDOW_INSIDE, "lblWindowinside", 0)]
    [EnumItemDisplayName(SpeedFunctionIds.WINDOW_INSIDE_LATCH, "lblWindowinsideLatch", 0)]
    [EnumItemDisplayName(SpeedFunctionIds.WINDOW_OUTSIDE, "lblWindowoutside", 0)]
    [EnumItemDisplayName(SpeedFunctionIds.WINDOW_OUTSIDE_LATCH, "lblWindowoutsideLatch", 0)]

    public enum SpeedFunctionIds : ushort
    {
        /// <summary>
        /// OFF is 0, which is also the default value of this enum type. Inserting or reordering
        /// members shifts every later code; for example, a new member placed before
        /// WINDOW_OUTSIDE_LATCH would move that member from 15 to 16.
        /// </summary>
        OFF,
        GREATER_OR_EQUAL_LIMIT,
        LESS_OR_EQUAL_LIMIT,
        GREATER_OR_EQUAL_LIMIT_LATCH,
        LESS_OR_EQUAL_LIMIT_LATCH,
        ZERO_SPEED,
        ROTATIONAL_DIRECTION,
        DIFF_CH1_CH2,
        DIFF_CH1_CH2_LATCH,
        LESS_THAN_LIMIT_NO_ZERO,
        WORK_NORMAL,
        WORK_INVERSE,
        WINDOW_INSIDE,
        WINDOW_INSIDE_LATCH,
        WINDOW_OUTSIDE,
        WINDOW_OUTSIDE_LATCH,
    }
}
