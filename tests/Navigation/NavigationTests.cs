using System.Linq;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.Navigation;
using DryIoc;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ProjectModule;
using TestDevice = DeviceUtility.Tests.Project.ProjectTests.TestDevice;

namespace DeviceUtility.Tests.Navigation
{
    /// <summary>
    /// 052's move/copy manager as the App container resolves it, with handlers of the kind
    /// NavigationModule registers (its device lists are WPF view models and cannot be created here,
    /// so the targets are project device containers).
    /// </summary>
    [TestClass]
    public class NavigationTests
    {
        [TestMethod]
        public void MoveCopyTree_OffersTheTargetsThatAcceptTheObject_AndCopiesThroughTheirHandler()
        {
            var manager = AppContainer.Create().Resolve<IMoveCopyToManager>();
            var workspace = new ProjectDeviceContainer(new DeviceList(), x => x.Key.IsVirtual);
            var library = new ProjectDeviceContainer(new DeviceList(), x => x.Key.IsVirtual);
            var root = new object();
            manager.TopLevelElement = root;
            manager.AddGetChildsHandle<IDeviceContainer>(x => x.Devices, 0);
            manager.AddGetChildsHandle<object>(x => x == root ? new object[] { workspace, library } : new object[0], 10);
            manager.AddGetDisplayNameHandle<IDevice>(x => x.DisplayName);
            manager.AddCanCopyToHandle<IDeviceContainer>((x, obj) => obj is IDevice);
            manager.AddCanMoveToHandle<IDeviceContainer>((x, obj) => obj is IDevice d && d.Key.IsVirtual);
            manager.AddCopyToHandle<IDeviceContainer>((x, obj) => x.AddDevice(((IDevice)obj).CreateVirtualClone()));
            var physical = new TestDevice { Name = "card", Key4Xml = new VirtualDeviceKey() };

            var copyTree = manager.GetTreeRoot(physical, MoveCopyEnum.Copy);
            Assert.IsFalse(copyTree.Focusable);
            CollectionAssert.AreEqual(new[] { true, true }, copyTree.Children.Select(x => x.Focusable).ToList());
            Assert.IsFalse(manager.GetTreeRoot(physical, MoveCopyEnum.Move).Children.Any(x => x.Focusable));
            Assert.IsTrue(manager.HasAnyCopyToTarget(physical));
            Assert.IsFalse(manager.HasAnyMoveToTarget(physical));

            copyTree.Children.First().CopyTo(physical);
            var copy = workspace.Devices.Single();
            Assert.IsTrue(copy.Key.IsVirtual);
            Assert.AreEqual("card", manager.GetTreeRoot(copy, MoveCopyEnum.Move).Children.First().Children.Single().DisplayName);
            Assert.IsTrue(manager.HasAnyMoveToTarget(copy));
            Assert.AreEqual(0, library.Devices.Count);
        }
    }
}
