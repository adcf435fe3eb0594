/*
 * Prism aggregator event whose bool payload is published when developer mode changes.
 */
using Prism.Events;

namespace CommonUIInterface.AppHandling
{
    public class DeveloperModeChangedEvent : PubSubEvent<bool>
    {

    }
}
