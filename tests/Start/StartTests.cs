using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Threading;
using CommonDeviceInterface.Device;
using CommonUIInterface.AppHandling;
using CommonUIInterface.GlobalApplicationSettings;
using CommonUIInterface.Parameter;
using DeviceUtility.BusyIndicator;
using DeviceUtility.Verification;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;

namespace DeviceUtility.Tests.Start
{
    /// <summary>
    /// The start of the program below its windows: the services of DeviceUtility as the App container
    /// resolves them, the developer-mode switch and the module gate.
    /// </summary>
    [TestClass]
    public class StartTests
    {
        [TestCleanup]
        public void Cleanup()
        {
            ParameterParser.Parse(new string[0]);
        }

        /// <summary>
        /// Toggles the way ShellViewModel.ToggleDeveloperMode does and records the published modes.
        /// </summary>
        private static (bool afterFirst, bool afterSecond, List<bool> published) ToggleTwice(params string[] args)
        {
            ParameterParser.Parse(args);
            var container = AppContainer.Create();
            var published = new List<bool>();
            container.Resolve<IEventAggregator>().GetEvent<DeveloperModeChangedEvent>().Subscribe(published.Add, ThreadOption.PublisherThread, true);
            var manager = container.Resolve<IDeveloperModeManager>();

            manager.DeveloperModeActive = !manager.DeveloperModeActive;
            var afterFirst = manager.DeveloperModeActive;
            manager.DeveloperModeActive = !manager.DeveloperModeActive;
            return (afterFirst, manager.DeveloperModeActive, published);
        }

        [TestMethod]
        public void DeveloperModeToggle_WithDevFlag_TurnsModeOnAndOffAndPublishesIt()
        {
            var (afterFirst, afterSecond, published) = ToggleTwice("-Dev");

            Assert.IsTrue(afterFirst);
            Assert.IsFalse(afterSecond);
            CollectionAssert.AreEqual(new[] { true, false }, published);
        }

        [TestMethod]
        public void DeveloperModeToggle_WithoutDevFlag_StaysOff()
        {
            var (afterFirst, afterSecond, published) = ToggleTwice("-Factory");

            Assert.IsFalse(afterFirst);
            Assert.IsFalse(afterSecond);
            Assert.AreEqual(0, published.Count);
        }

        /// <summary>
        /// Queued tasks run one after another off the caller's thread; a task's exception goes to
        /// its callback and the next task still runs; IsBusy falls back once all are done.
        /// </summary>
        [TestMethod]
        public void BusyIndicator_RunsQueuedTasksInOrderAndHandsOnErrors()
        {
            var busy = new BusyIndicatorImpl();
            var order = new List<string>();
            Exception failure = null;
            var done = new ManualResetEventSlim();
            var gate = new ManualResetEventSlim();

            busy.QueueBusyTask(t => { gate.Wait(); order.Add("first"); return 1; }, (e, r) => order.Add("callback " + r));
            busy.QueueBusyTask<int>(t => throw new InvalidOperationException("broken"), (e, r) => failure = e);
            busy.QueueBusyTask(t => { order.Add("third"); return 3; }, (e, r) => done.Set(), "msg", false, false);

            Assert.IsTrue(busy.IsBusy);
            gate.Set();
            Assert.IsTrue(done.Wait(5000));

            CollectionAssert.AreEqual(new[] { "first", "callback 1", "third" }, order);
            Assert.IsInstanceOfType(failure, typeof(InvalidOperationException));
            SpinWait.SpinUntil(() => !busy.IsBusy, 5000);
            Assert.IsFalse(busy.IsBusy);
        }

        /// <summary>
        /// The gate passes no module file that lacks the program's strong-name key: the program
        /// has none here, so a signed assembly and a file that is no assembly are both refused.
        /// With no plugin files there is nothing to refuse.
        /// </summary>
        [TestMethod]
        public void ModuleVerification_RefusesFilesWithoutTheProgramKey()
        {
            var notAnAssembly = Path.GetTempFileName();
            try
            {
                ModuleVerificationHelper.VerifyModuleFiles(new string[0]);
                Assert.ThrowsException<SecurityException>(() => ModuleVerificationHelper.VerifyModuleFiles(new[] { typeof(object).Assembly.Location }));
                Assert.ThrowsException<SecurityException>(() => ModuleVerificationHelper.VerifyModuleFiles(new[] { notAnAssembly }));
            }
            finally
            {
                File.Delete(notAnAssembly);
            }
        }

        private class Selection : BindableBase, ISelectedDevice
        {
            private object _selectedObject;

            public object SelectedObject
            {
                get => _selectedObject;
                set => SetProperty(ref _selectedObject, value);
            }
        }

        /// <summary>
        /// The focused object follows the selection of the focused region's active view; focus outside
        /// the regions keeps it.
        /// </summary>
        [TestMethod]
        public void ObjectFocus_FollowsTheSelectionOfTheFocusedRegion()
        {
            var container = AppContainer.Create();
            var focus = container.Resolve<IObjectFocusManager>();
            var regionChanged = container.Resolve<IEventAggregator>().GetEvent<FocusedRegionChangedEvent>();
            var tree = new Selection { SelectedObject = "device 1" };
            // the tree region, a content control: its view is the active one
            var treeRegion = new Region(RegionActivation.SingleActive);
            treeRegion.Add(tree);

            regionChanged.Publish(treeRegion);
            Assert.AreEqual("device 1", focus.FocusedObject);
            tree.SelectedObject = "device 2";
            Assert.AreEqual("device 2", focus.FocusedObject);
            regionChanged.Publish(null);
            Assert.AreEqual("device 2", focus.FocusedObject);
        }
    }
}
