/*
 * A Prism pub/sub event with a string payload, delivered to every subscriber when published.
 */
using Prism.Events;

namespace CommonUIInterface.I18n
{
    public class CurrentCultureChangedEvent : PubSubEvent<string>
    {
    }
}
