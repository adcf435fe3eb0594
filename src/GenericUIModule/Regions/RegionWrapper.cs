/*
 * Follows a Prism region by name and passes on changes to its active views. At construction, and
 * on each change to the region manager's region collection, it looks the name up and replaces
 * Region, moving its subscription from the old region's ActiveViews to the new one. Each
 * replacement, including one to null, raises ActiveViewsCollectionChanged with a null sender and
 * null args, so listeners must accept nulls and read ActiveViews again.
 */
using CommonUIInterface.Regions;
using Prism.Regions;
using System.Collections.Specialized;

namespace GenericUIModule.Regions
{
    public class RegionWrapper : IRegionWrapper
    {
        private readonly IRegionManager _regionManager;
        private readonly string _regionName;

        private IRegion _region;
        public IRegion Region
        {
            get
            {
                return _region;
            }
            private set
            {
                // Detaching before attaching keeps exactly one handler on a region. This matters
                // because the same region is assigned again on every change to the manager's
                // region list.
                if(_region != null)
                {
                    _region.ActiveViews.CollectionChanged -= ActiveViews_CollectionChanged;
                }
                _region = value;
                if (_region != null)
                {
                    _region.ActiveViews.CollectionChanged += ActiveViews_CollectionChanged;
                }
                ActiveViews_CollectionChanged(null, null);
            }
        }

        public IViewsCollection ActiveViews
        {
            get
            {
                return Region?.ActiveViews;
            }
        }

        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ActiveViewsCollectionChanged?.Invoke(sender, e);
        }

        public event NotifyCollectionChangedEventHandler ActiveViewsCollectionChanged;

        public RegionWrapper(IRegionManager regionManager, string regionName)
        {
            _regionManager = regionManager;
            _regionName = regionName;
            _regionManager.Regions.CollectionChanged += Regions_CollectionChanged;
            // The first lookup finds a region that was registered before this wrapper was created.
            Regions_CollectionChanged(null, null);
        }

        private void Regions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if(_regionManager.Regions.ContainsRegionWithName(_regionName))
            {
                Region = _regionManager.Regions[_regionName];
            }
            else
            {
                Region = null;
            }
        }
    }
}
