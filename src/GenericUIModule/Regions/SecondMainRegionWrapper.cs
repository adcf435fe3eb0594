/*
 * Exported wrapper for the Prism region named "SecondMainRegion"; lookup and forwarding of
 * active-view changes come from the base RegionWrapper.
 */
using CommonUIInterface.Regions;
using Prism.Regions;
using System.ComponentModel.Composition;

namespace GenericUIModule.Regions
{
    [Export(typeof(ISecondMainRegionWrapper))]
    public class SecondMainRegionWrapper : RegionWrapper, ISecondMainRegionWrapper
    {
        public SecondMainRegionWrapper([Import] IRegionManager regionManager) : base(regionManager, "SecondMainRegion")
        {
        }
    }
}
