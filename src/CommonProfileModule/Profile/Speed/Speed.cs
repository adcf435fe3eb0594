/*
 * Declares two interfaces: one maps a value id to a BlockAddress, the other exposes channel
 * activity and minimum and maximum speed and acceleration ranges.
 */
using DravaRia.AtgCommunication;
using System.Collections.Generic;

namespace CommonProfileModule.Profile.Speed
{
    public interface IDataSourceScalarMeasurement
    {
        BlockAddress GetDatasource(int valueId);
    }

    /// <summary>
    /// Internal, so only this assembly can see or implement it.
    /// </summary>
    internal interface ISpeedCombinedScalarMeasurement
    {
        bool ChannelsActive { get; }
        IEnumerable<byte> InactiveChannels { get; }
        double MinRangeSpeed { get; }
        double MaxRangeSpeed { get; }
        double MinRangeAcc { get; }
        double MaxRangeAcc { get; }
    }
}
