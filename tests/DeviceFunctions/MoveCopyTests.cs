using System.Collections.Generic;
using System.Linq;
using CommonAdministrativeInterface.Settings;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Library;
using CommonServiceLocator;
using CommonUIInterface.Navigation;
using DeviceFunctionsModule.ViewModel;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using Prism.Events;
using ProjectModule;
using SpeedyConverterModule;

namespace DeviceUtility.Tests.DeviceFunctions
{
    /// <summary>
    /// The copy-to and move-to buttons' commands (DeviceFunctionsModule) below their dialog: the dialog's view model
    /// builds the target tree from NavigationModule's move/copy manager (as the App container resolves it), the
    /// chosen node is asked again and then copies, as CopyToDeviceRibbonBtn and MoveDeviceRibbonBtn
    /// do with the dialog's result. The handlers are those NavigationModule registers, on the models
    /// of its device lists (the lists themselves are WPF view models): a project (ProjectModule) folder takes
    /// a virtual clone on copy. The project gets its services as in tests/Project; the device is the
    /// converter (SpeedyConverterModule), whose virtual clone carries its configuration.
    /// </summary>
    [TestClass]
    public class MoveCopyTests
    {
        private IMoveCopyToManager _manager;

        [TestInitialize]
        public void Init()
        {
            _manager = AppContainer.Create().Resolve<IMoveCopyToManager>();
            var eventAggregator = new EventAggregator();
            var settings = new Mock<ISettingsManager>();
            settings.Setup(s => s.GetGlobalSettings<DeviceList>(It.IsAny<string>())).Returns(() => new DeviceList());
            settings.Setup(s => s.GetGlobalSettings<List<LibraryConfigItem>>(It.IsAny<string>())).Returns(() => new List<LibraryConfigItem>());
            var library = new LibraryManagerImpl(settings.Object, eventAggregator, null);
            var locator = new Mock<IServiceLocator>();
            locator.Setup(l => l.GetInstance<IEventAggregator>()).Returns(eventAggregator);
            locator.Setup(l => l.GetInstance<ILibraryManager>()).Returns(library);
            locator.Setup(l => l.GetInstance<IMoveCopyToManager>()).Returns(_manager);
            ServiceLocator.SetLocatorProvider(() => locator.Object);
        }

        [TestMethod]
        public void CopiedDevice_HoldsTheSameConfiguration_OnlyItsVirtualCopyCanBeMoved()
        {
            var project = new ProjectModule.Project();
            var root = new object();
            _manager.TopLevelElement = root;
            _manager.AddGetChildsHandle<object>(x => x == root ? new object[] { project.WorkspaceDevices, project.LibraryDevices } : new object[0], 10);
            _manager.AddGetChildsHandle<IDeviceContainer>(x => x.Devices, 0);
            _manager.AddCanCopyToHandle<IDeviceContainer>((x, obj) => obj != null && obj is IDevice);
            _manager.AddCanMoveToHandle<IDeviceContainer>((x, obj) => obj != null && obj is IDevice && ((IDevice)obj).Key != null && ((IDevice)obj).Key.IsVirtual);
            _manager.AddCopyToHandle<IDeviceContainer>((x, obj) => x.AddDevice(((IDevice)obj).CreateVirtualClone()));

            var config = new AbstractSpeedyConfig();
            config.BSon.SetElement("DeviceInfo.DeviceName", "Turbine 3");
            config.BSon.SetElement("Settings.Debug.Dac1Value", 1.25f);
            var card = new SpeedyDevice { Key = new SpeedyDeviceKey("SN4711"), RunningConfig = config };
            project.PhysicalDevices.AddDevice(card);

            // copy to the workspace folder
            Assert.IsTrue(card.CanCreateVirtualClone() && _manager.HasAnyCopyToTarget(card));
            var copyDialog = new MoveCopyToDialogViewModel(card, MoveCopyEnum.Copy);
            Assert.IsNull(copyDialog.SelectedDevice, "nothing chosen: the buttons do nothing");
            Assert.IsFalse(copyDialog.Root.Focusable, "the top is no target");
            copyDialog.Root.Children.First().IsSelected = true;
            var target = copyDialog.SelectedDevice;
            Assert.IsTrue(target.CanCopyTo(card));
            target.CopyTo(card);

            var copy = (SpeedyDevice)project.WorkspaceDevices.Devices.Single();
            Assert.IsTrue(copy.Key.IsVirtual);
            Assert.AreNotSame(config, copy.RunningConfig);
            Assert.IsTrue(copy.RunningConfig.ContentEquals(config));
            Assert.AreEqual("Turbine 3", copy.RunningConfig.BSon.GetElementValue<string>("DeviceInfo.DeviceName"));
            Assert.AreSame(card, project.PhysicalDevices.Devices.Single());
            Assert.AreEqual(0, project.LibraryDevices.Devices.Count, "only the chosen folder takes it");

            // a device of the plant cannot be moved; its virtual copy can, to either folder
            Assert.IsFalse(_manager.HasAnyMoveToTarget(card));
            Assert.IsFalse(new MoveCopyToDialogViewModel(card, MoveCopyEnum.Move).Root.Children.Any(x => x.Focusable));
            Assert.IsTrue(_manager.HasAnyMoveToTarget(copy));
            var moveDialog = new MoveCopyToDialogViewModel(copy, MoveCopyEnum.Move);
            moveDialog.Root.Children.ElementAt(1).IsSelected = true;
            target = moveDialog.SelectedDevice;
            Assert.IsTrue(target.CanMoveTo(copy));
            // target.MoveTo(copy) runs Project.MoveDevice, whose GetParent walks the navigation
            // manager's children: a WPF contract, which cannot be created here.
        }
    }
}
