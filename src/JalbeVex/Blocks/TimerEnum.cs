/*
 * Declares 32 timer identifiers, T1 to T32, with ushort values 300 to 331. T1 through T31 get
 * display labels "Timer n" via EnumItemDisplayName. TimerSwitchOnDelayGate casts its TargetTimer
 * to ushort for both its byte form and its "TargetID" JSON field, and casts the number read back
 * to this enum, so these values travel as the timer's identity.
 */
using CommonDAVFramework.Attributes;

namespace JalbeVex.Blocks
{
    // Labels carry the timer number, so T1, stored as 300, is shown as "Timer 1".
    [EnumItemDisplayName(TimerEnum.T1, "Timer 1")]
    [EnumItemDisplayName(TimerEnum.T2, "Timer 2")]
    [EnumItemDisplayName(TimerEnum.T3, "Timer 3")]
    [EnumItemDisplayName(TimerEnum.T4, "Timer 4")]
    [EnumItemDisplayName(TimerEnum.T5, "Timer 5")]
    [EnumItemDisplayName(TimerEnum.T6, "Timer 6")]
    [EnumItemDisplayName(TimerEnum.T7, "Timer 7")]
    [EnumItemDisplayName(TimerEnum.T8, "Timer 8")]
    [EnumItemDisplayName(TimerEnum.T9, "Timer 9")]
    [EnumItemDisplayName(TimerEnum.T10, "Timer 10")]
    [EnumItemDisplayName(TimerEnum.T11, "Timer 11")]
    [EnumItemDisplayName(TimerEnum.T12, "Timer 12")]
    [EnumItemDisplayName(TimerEnum.T13, "Timer 13")]
    [EnumItemDisplayName(TimerEnum.T14, "Timer 14")]
    [EnumItemDisplayName(TimerEnum.T15, "Timer 15")]
    [EnumItemDisplayName(TimerEnum.T16, "Timer 16")]
    [EnumItemDisplayName(TimerEnum.T17, "Timer 17")]
    [EnumItemDisplayName(TimerEnum.T18, "Timer 18")]
    [EnumItemDisplayName(TimerEnum.T19, "Timer 19")]
    [EnumItemDisplayName(TimerEnum.T20, "Timer 20")]
    [EnumItemDisplayName(TimerEnum.T21, "Timer 21")]
    [EnumItemDisplayName(TimerEnum.T22, "Timer 22")]
    [EnumItemDisplayName(TimerEnum.T23, "Timer 23")]
    [EnumItemDisplayName(TimerEnum.T24, "Timer 24")]
    [EnumItemDisplayName(TimerEnum.T25, "Timer 25")]
    [EnumItemDisplayName(TimerEnum.T26, "Timer 26")]
    [EnumItemDisplayName(TimerEnum.T27, "Timer 27")]
    [EnumItemDisplayName(TimerEnum.T28, "Timer 28")]
    [EnumItemDisplayName(TimerEnum.T29, "Timer 29")]
    [EnumItemDisplayName(TimerEnum.T30, "Timer 30")]
    [EnumItemDisplayName(TimerEnum.T31, "Timer 31")]
    public enum TimerEnum : ushort
    {
        // Each value is 299 plus the timer number; for example, T16 is 315 and T17 is 316 across
        // the blank line. Changing a value changes what a gate serializes and which member a
        // stored number parses back to.
        T1 = 300,
        T2 = 301,
        T3 = 302,
        T4 = 303,
        T5 = 304,
        T6 = 305,
        T7 = 306,
        T8 = 307,
        T9 = 308,
        T10 = 309,
        T11 = 310,
        T12 = 311,
        T13 = 312,
        T14 = 313,
        T15 = 314,
        T16 = 315,

        T17 = 316,
        T18 = 317,
        T19 = 318,
        T20 = 319,
        T21 = 320,
        T22 = 321,
        T23 = 322,
        T24 = 323,
        T25 = 324,
        T26 = 325,
        T27 = 326,
        T28 = 327,
        T29 = 328,
        T30 = 329,
        T31 = 330,
        T32 = 331,
    }
}
