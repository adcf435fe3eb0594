/*
 * Prism aggregator event with an untyped object payload, published when main windows are opened.
 */
using Prism.Events;

namespace CommonUIInterface.AppHandling
{
    public class MainWindowsOpenedEvent : PubSubEvent<object>
    {
    }
}
