/*
 * Lets the measurement view model read each input's channel-OK latching flag.
 */
namespace ElroNor.Profile
{
    public interface IChannelOkLatchableInput
    {
        bool ChannelOkLatchingEnabled { get; set; }
    }
}
