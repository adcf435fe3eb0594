/*
 * Internal read-only view of a combined speed measurement: whether its channels are active, the
 * inactive channel numbers as bytes, and the min and max range for speed and for acceleration.
 */
using System.Collections.Generic;
using CommonDAVFramework;
using CommonDAVFramework.Attributes;

namespace DixonProfileModule.ProfileDixon.Speed
{
    internal interface ISpeedCombinedScalarMeasurement
    {
        bool ChannelsActive { get; }

        IEnumerable<byte> InactiveChannels { get; }

        double MinRangeSpeed { get; }
        double MaxRangeSpeed { get; }
        double MinRangeAcc { get; }
        double MaxRangeAcc { get; }
    }
    /// <summary>
    /// SPEED is 0 and ACCELERATION is 1 because neither has an explicit number, and each has a
    /// display label key.
    /// </summary>
    [EnumItemDisplayName(TestvalueSourceSelect.SPEED, "lblSpeed", 0)]
    [EnumItemDisplayName(TestvalueSourceSelect.ACCELERATION, "lblAcceleration", 0)]
    public enum TestvalueSourceSelect : byte
    {
        SPEED,
        ACCELERATION
    }
}
