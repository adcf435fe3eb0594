/*
 * Numbers the I/O control functions as ushort values, and each EnumItemDisplayName attribute pairs
 * a member with a label key. The members after OFF take implicit consecutive values, so inserting
 * or reordering members shifts every later number.
 */
namespace GalveTo.Profile.Functions
{
using CommonDAVFramework.Attributes;
using WendyProfileModule.Interfaces;

/// <summary>
/// Function Identifiers of IO-Control-Functions
/// </summary>
[EnumItemDisplayName(TempProcFunctionIds.OFF, "lblOff")]
[EnumItemDisplayName(TempProcFunctionIds.GREATER_OR_EQUAL_LIMIT, "lblGreaterOrEqualLimit")]
[EnumItemDisplayName(TempProcFunctionIds.LESS_OR_EQUAL_LIMIT, "lblLessOrEqualLimit")]
[EnumItemDisplayName(TempProcFunctionIds.GREATER_OR_EQUAL_LIMIT_LATCH, "lblGreaterOrEqualLimitLatch")]
[EnumItemDisplayName(TempProcFunctionIds.LESS_OR_EQUAL_LIMIT_LATCH, "lblLessOrEqualLimitLatch")]
[EnumItemDisplayName(TempProcFunctionIds.WINDOW, "lblWindow")]
[EnumItemDisplayName(TempProcFunctionIds.WINDOW_LATCH, "lblWindowLatch")]
[EnumItemDisplayName(TempProcFunctionIds.WORK_NORMAL, "lblSelectInputChannelsBelow")]
[EnumItemDisplayName(TempProcFunctionIds.WORK_INVERSE, "lblWorkInverse")]
[EnumItemDisplayName(TempProcFunctionIds.WORK_NORMAL_COK, "lblWorkNormalCOK")]
public enum TempProcFunctionIds : ushort
{
    OFF = 0,

    GREATER_OR_EQUAL_LIMIT,

    LESS_OR_EQUAL_LIMIT,

    GREATER_OR_EQUAL_LIMIT_LATCH,

    LESS_OR_EQUAL_LIMIT_LATCH,

    WINDOW,

    WINDOW_LATCH,

    /// <summary>
    /// This member is 7 by implicit numbering, and FunctionWorkNormal casts it to ushort for its
    /// base constructor.
    /// </summary>
    WORK_NORMAL,

    /// <summary>
    /// This member is 8, and FunctionWorkInverse passes it to its base constructor.
    /// </summary>
    WORK_INVERSE,

    WORK_NORMAL_COK,
}
}
