/*
 * Exported wrapper for the Prism region named "MainRegion"; the base RegionWrapper does all lookup
 * and change forwarding.
 */
using CommonUIInterface.Regions;
using Prism.Regions;
using System.ComponentModel.Composition;

namespace GenericUIModule.Regions
{
    [Export(typeof(IMainRegionWrapper))]
    public class MainRegionWrapper : RegionWrapper, IMainRegionWrapper
    {
        public MainRegionWrapper([Import] IRegionManager regionManager) : base(regionManager, "MainRegion")
        {
        }
    }
}
