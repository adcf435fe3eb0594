/*
 * A Prism pub/sub event with a string payload. UnitMapper subscribes to it to refresh its
 * displayed measure unit.
 */
using Prism.Events;

namespace CommonUIInterface.I18n
{
    public class UnitChangedEvent : PubSubEvent<string>
    {
    }
}
