/*
 * Wraps a Prism region and exposes its active views, with an event raised when that collection
 * changes.
 */
using Prism.Regions;
using System.Collections.Specialized;

namespace CommonUIInterface.Regions
{
    public interface IRegionWrapper
    {
        IRegion Region { get; }
        IViewsCollection ActiveViews { get; }

        event NotifyCollectionChangedEventHandler ActiveViewsCollectionChanged;
    }
}
