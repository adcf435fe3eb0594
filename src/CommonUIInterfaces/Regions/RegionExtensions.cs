using System;
using System.Linq;
using Prism.Regions;

namespace CommonUIInterfaces.Regions
{
    /// <summary>
    /// Showing and finding the views of a region.
    /// </summary>
    public static class RegionExtensions
    {
        /// <summary>
        /// Adds the view to the region unless it is there already, then activates it.
        /// </summary>
        public static void ShowView(this IRegion region, object view)
        {
            if (!region.Views.Contains(view))
                region.Add(view);
            region.Activate(view);
        }

        /// <summary>
        /// The first view of type T that the predicate accepts, or default(T).
        /// </summary>
        public static T FindView<T>(this IRegion region, Func<T, bool> predicate)
        {
            return region.Views.OfType<T>().FirstOrDefault(predicate);
        }
    }
}
