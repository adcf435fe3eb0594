using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using CommonUIInterface.Regions;
using CommonUIInterface.Ribbon;
using CommonUIInterfaces.UiMessages;
using DryIoc;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Prism.Regions;

namespace DeviceUtility.Tests.UIMessage
{
    /// <summary>
    /// UIMessageModule's services below their windows, resolved from the App container with the regions the
    /// shell names. The ribbon manager is a fake that keeps the context: the real one (RibbonModule) holds
    /// WPF ribbon types and cannot be created here.
    /// </summary>
    [TestClass]
    public class UIMessageTests
    {
        private class RibbonContextFake : IRibbonManager
        {
            public ReadOnlyObservableCollection<RibbonApplicationMenuItem> ApplicationMenuItems => null;
            public ReadOnlyObservableCollection<RibbonTab> Tabs => null;
            public event EventHandler<RibbonApplicationMenuItem> OnShowRibbonApplicationMenuItem;
            public void ShowRibbonApplicationMenuItem(RibbonApplicationMenuItem item) { }
            public void AddRibbonApplicationMenuItem(RibbonApplicationMenuItem item) { }
            public void RemoveRibbonApplicationMenuItem(RibbonApplicationMenuItem item) { }
            public string CurrentRibbonContext { get; set; }
            public void Init() { }
        }

        private class SecondView : ISecondMainView
        {
            public event EventHandler<CancelEventArgs> OnClosing;
            public string RibbonContext { get; set; }
            public void Close() => OnClosing?.Invoke(this, new CancelEventArgs());
        }

        private static DryIoc.IContainer CreateContainer(params string[] regionNames)
        {
            var container = AppContainer.Create();
            var regionManager = new RegionManager();
            // The shell's regions: MsgRegion an items control (all views active), the others content controls.
            foreach (var name in regionNames)
                regionManager.Regions.Add(new Region(name == "MsgRegion" ? RegionActivation.AllActive : RegionActivation.SingleActive) { Name = name });
            container.RegisterInstance<IRegionManager>(regionManager);
            return container;
        }

        /// <summary>
        /// One second main view at a time: a new one replaces the shown one, the ribbon takes the
        /// view's context (the default one when it brings none), and a view that closes itself is
        /// removed and the default context restored.
        /// </summary>
        [TestMethod]
        public void SecondMainViewManager_ShowsOneViewAtATime_AndSwitchesTheRibbonContext()
        {
            var container = CreateContainer("SecondMainRegion");
            var ribbon = new RibbonContextFake();
            container.RegisterInstance<IRibbonManager>(ribbon);
            var region = container.Resolve<IRegionManager>().Regions["SecondMainRegion"];
            var manager = container.Resolve<ISecondMainViewManager>();
            var debugView = new SecondView { RibbonContext = "DebugContext" };
            var plainView = new SecondView();

            manager.ShowView(plainView);
            Assert.AreEqual("RibbonDefaultContext", ribbon.CurrentRibbonContext);
            Assert.IsTrue(region.ActiveViews.Contains(plainView));

            manager.ShowView(debugView);
            Assert.AreEqual("DebugContext", ribbon.CurrentRibbonContext);
            CollectionAssert.AreEqual(new object[] { debugView }, region.Views.ToList());

            // The replaced view closing later no longer touches the shown one.
            plainView.Close();
            Assert.AreSame(debugView, manager.CurrentView);
            Assert.AreEqual("DebugContext", ribbon.CurrentRibbonContext);

            debugView.Close();
            Assert.IsNull(manager.CurrentView);
            Assert.AreEqual(0, region.Views.Count());
            Assert.AreEqual("RibbonDefaultContext", ribbon.CurrentRibbonContext);
        }

        /// <summary>
        /// Nested dialogs dim the main view once: the overlay stays until the last one is closed,
        /// and an unmatched EnableMainView does not keep the next dialog from dimming it.
        /// </summary>
        [TestMethod]
        public void MsgProvider_OverlayIsCountedAcrossNestedDialogs()
        {
            var container = CreateContainer("OverlayRegion", "MsgRegion");
            var overlay = container.Resolve<IRegionManager>().Regions["OverlayRegion"];
            var msgProvider = container.Resolve<IMsgProvider>();

            msgProvider.DisableMainView();
            msgProvider.DisableMainView();
            Assert.AreEqual(1, overlay.Views.Count());
            msgProvider.EnableMainView();
            Assert.AreEqual(1, overlay.Views.Count());
            msgProvider.EnableMainView();
            Assert.AreEqual(0, overlay.Views.Count());

            msgProvider.EnableMainView();
            msgProvider.DisableMainView();
            Assert.AreEqual(1, overlay.Views.Count());
        }
    }
}
