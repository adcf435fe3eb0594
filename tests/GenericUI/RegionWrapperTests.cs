using System.Linq;
using CommonUIInterface.Regions;
using DryIoc;
using DryIoc.MefAttributedModel;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Prism.Regions;

namespace DeviceUtility.Tests.GenericUI
{
    /// <summary>
    /// GenericUIModule's region wrappers, resolved from the container as the navigation and the
    /// second main view resolve them: they follow their named region of the region manager.
    /// </summary>
    [TestClass]
    public class RegionWrapperTests
    {
        [TestMethod]
        public void Wrappers_FollowTheirRegion_AndForwardItsActiveViewChanges()
        {
            var container = new Container().WithMefAttributedModel();
            container.RegisterExports(new[] { typeof(GenericUIModule.GenericUIModule).Assembly });
            var regionManager = new RegionManager();
            container.RegisterInstance<IRegionManager>(regionManager);
            var main = container.Resolve<IMainRegionWrapper>();
            var second = container.Resolve<ISecondMainRegionWrapper>();
            int changes = 0;
            main.ActiveViewsCollectionChanged += (s, e) => changes++;

            // The region is registered after the wrapper was made, as the shell does.
            var region = new Region { Name = "MainRegion" };
            regionManager.Regions.Add(region);
            var view = new object();
            region.Add(view);
            region.Activate(view);

            Assert.AreSame(region, main.Region);
            Assert.IsNull(second.Region);
            Assert.IsTrue(changes >= 2);
            Assert.IsTrue(main.ActiveViews.Contains(view));
        }
    }
}
