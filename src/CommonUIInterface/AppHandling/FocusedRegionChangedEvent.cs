/*
 * Prism aggregator event that passes the Prism IRegion to subscribers when region focus changes.
 */
using Prism.Events;
using Prism.Regions;

namespace CommonUIInterface.AppHandling
{

    public class FocusedRegionChangedEvent : PubSubEvent<IRegion>
    {

    }
}
