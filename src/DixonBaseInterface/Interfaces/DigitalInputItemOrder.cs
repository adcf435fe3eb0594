/*
 * Numbers the digital input items as uint values, grouping related items in blocks of ten, with NA
 * as the zero default.
 */
namespace DixonBaseInterface.Interfaces
{
    public enum DigitalInputItemOrder : uint
    {
        NA = 0,

        Identify = 10,

        Bypass = 20, 
        Bypass1 = 21,
        Bypass2 = 22,
        Bypass3 = 23,
        Bypass4 = 24,

        ResetMinMax1 = 30,
        ResetMinMax2 = 31,
        ResetRotationDirection = 32,

        ActivateTestValue1 = 33, 
        ActivateTestValue2 = 34,

        LimitMultiplier = 40,

        /// <summary>
        /// The sixteen latch resets fill 51 through 66, spilling past the next multiple of ten.
        /// </summary>
        ResetLatch1 = 51,
        ResetLatch2 = 52,
        ResetLatch3 = 53,
        ResetLatch4 = 54,
        ResetLatch5 = 55,
        ResetLatch6 = 56,
        ResetLatch7 = 57,
        ResetLatch8 = 58,
        ResetLatch9 = 59,
        ResetLatch10 = 60,
        ResetLatch11 = 61,
        ResetLatch12 = 62,
        ResetLatch13 = 63,
        ResetLatch14 = 64,
        ResetLatch15 = 65,
        ResetLatch16 = 66,

        ResetLatchCok1 = 80,
        ResetLatchCok2 = 81,

        Key1 = 90,
        Key2 = 91,

        EventTrigger = 100,
        /// <summary>
        /// 0xFFFFFFFF is the uint maximum, so this item sorts after every other value.
        /// </summary>
        OperationMode = 0xFFFFFFFF,
    }
}
