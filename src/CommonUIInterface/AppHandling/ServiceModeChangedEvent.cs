/*
 * Prism aggregator event whose bool payload is published when service mode changes.
 */
using Prism.Events;

namespace CommonUIInterface.AppHandling
{
    public class ServiceModeChangedEvent : PubSubEvent<bool>
    {

    }
}
