/*
 * Five read-only block addresses: channel not-ok, delayed not-ok, ok, delayed ok, and a global
 * card warning.
 */
using DravaRia.AtgCommunication;

namespace WendyProfileModule.Interfaces
{
    public interface IChannelOk
    {
        BlockAddress ChannelNotOkSource { get; }
        BlockAddress ChannelDelayedNotOkSource { get; }
        BlockAddress ChannelOkSource { get; }
        BlockAddress ChannelDelayedOkSource { get; }
        BlockAddress GlobalCardWarning { get; }
    }
}
