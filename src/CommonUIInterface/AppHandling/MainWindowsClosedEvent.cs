/*
 * Prism aggregator event with an untyped object payload, published when main windows are closed.
 */
using Prism.Events;

namespace CommonUIInterface.AppHandling
{
    public class MainWindowsClosedEvent : PubSubEvent<object>
    {
    }
}
