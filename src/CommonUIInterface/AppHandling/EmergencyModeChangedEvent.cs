/*
 * Prism aggregator event whose bool payload is published when emergency mode changes.
 */
using Prism.Events;

namespace CommonUIInterface.AppHandling
{
    public class EmergencyModeChangedEvent : PubSubEvent<bool>
    {

    }
}
