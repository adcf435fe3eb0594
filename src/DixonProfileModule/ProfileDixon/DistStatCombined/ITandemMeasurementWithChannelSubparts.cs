/*
 * Lets a tandem measurement expose one read-only channel-specific subpart for each of its two
 * channels, so callers can reach channel 1 and channel 2 separately.
 */
using DravaRia.AtgCommunication;
using CommonDAVFramework;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.DistStatCombined
{
    public interface ITandemMeasurementWithChannelSubparts
    {
        TandemMeasurementChannelSpecificSubpart Channel1Parts { get; }
        TandemMeasurementChannelSpecificSubpart Channel2Parts { get; }
    }
}
