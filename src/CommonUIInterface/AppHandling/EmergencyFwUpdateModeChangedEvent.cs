/*
 * Prism aggregator event whose bool payload is published when emergency firmware-update mode
 * changes.
 */
using Prism.Events;

namespace CommonUIInterface.AppHandling
{
    public class EmergencyFwUpdateModeChangedEvent : PubSubEvent<bool>
    {

    }
}
