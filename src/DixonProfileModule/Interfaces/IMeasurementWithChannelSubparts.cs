/*
 * A measurement holding settable channel-specific subparts for channels 1 and 2.
 */
namespace DixonProfileModule.Interfaces
{
    public interface IMeasurementWithChannelSubparts
    {
        IMeasurementChannelSpecificSubpart Channel1Parts { get; set; }
        IMeasurementChannelSpecificSubpart Channel2Parts { get; set; }
    }
}
