using System.Collections.Generic;
using System.Collections.Specialized;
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
            var changes = new List<NotifyCollectionChangedEventArgs>();
            main.ActiveViewsCollectionChanged += (s, e) => changes.Add(e);

            // The region is registered after the wrapper was made, as the shell does (a content
            // control: the view added is the active one).
            var region = new Region(RegionActivation.SingleActive) { Name = "MainRegion" };
            regionManager.Regions.Add(region);
            var view = new object();
            region.Add(view);

            Assert.AreSame(region, main.Region);
            Assert.IsNull(second.Region);
            // The new region is announced without arguments, then its activated view.
            Assert.AreEqual(2, changes.Count);
            Assert.IsNull(changes[0]);
            Assert.AreEqual(NotifyCollectionChangedAction.Add, changes[1].Action);
            Assert.AreSame(view, changes[1].NewItems[0]);
            Assert.IsTrue(main.ActiveViews.Contains(view));
        }
    }
}
