/*
 * Declares the function identifiers and input types for the profile, with each value mapped to a
 * label key through display-name attributes. The profile function classes cast these identifiers
 * to int and pass them to their base constructor.
 */
using CommonDAVFramework.Attributes;

namespace LanviVia.Profile.Functions {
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
	public enum TempProcFunctionIds : ushort {
		OFF = 0,
		GREATER_OR_EQUAL_LIMIT,
		LESS_OR_EQUAL_LIMIT,
		GREATER_OR_EQUAL_LIMIT_LATCH,
		LESS_OR_EQUAL_LIMIT_LATCH,
		WINDOW,
		WINDOW_LATCH,
		WORK_NORMAL,
		WORK_INVERSE,
		WORK_NORMAL_COK
	}
}

namespace LanviVia.Profile {
    [EnumItemDisplayName(InputType.TC_TC, "lblTctc")]
    [EnumItemDisplayName(InputType.TC_RTD, "lblTcrtd")]
    [EnumItemDisplayName(InputType.RTD, "lblRtd")]
    [EnumItemDisplayName(InputType.PROCESS, "lblProcess")]
    [EnumItemDisplayName(InputType.OFF, "lblOff")]
    public enum InputType {
        TC_TC,
        TC_RTD,
        RTD,
        /// <summary>
        /// Because PROCESS is set to 4, no member has the value 3, and OFF follows as 5.
        /// </summary>
        PROCESS = 4,
        OFF
    }
}
