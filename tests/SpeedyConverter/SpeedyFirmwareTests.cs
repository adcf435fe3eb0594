using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using AtgCommonModule.FirmwarePackage;
using CommonServiceLocator;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonUIInterface.AppHandling;
using CommonUIInterface.GlobalApplicationSettings;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using DryIoc;
using FTD2XX_NET;
using FTDIDetectorModule;
using I18NModule;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using Prism.Events;
using ProjectModule;
using SpeedyConverterModule;
using SpeedyConverterModule.Bootloader;
using SpeedyConverterModule.Protocol.Commands;
using SpeedyConverterModule.Protocol.Tasks;

namespace DeviceUtility.Tests.SpeedyConverter
{
    /// <summary>
    /// The converter stand-in plugged in over USB: found by FTDIDetectorModule's detector, flashed through SpeedyConverterModule's
    /// bootloader, configured.
    /// </summary>
    [TestClass]
    public class SpeedyFirmwareTests
    {
        private const string SERIAL = "SPDFW01";

        private IContainer _container;
        private SpeedyConverterStandIn _converter;
        private ProjectDeviceContainer _physicalDevices;
        private SpeedyDevice _device;

        [TestInitialize]
        public void Init()
        {
            _container = AppContainer.Create();
            // The i18n manager and the message provider need WPF here.
            _container.RegisterInstance<Ii18nManager>((I18nManagerImpl)RuntimeHelpers.GetUninitializedObject(typeof(I18nManagerImpl)));
            _container.RegisterInstance(new Mock<IMsgProvider>().Object);
            // No application runs here: the GUI work runs on the caller's thread.
            var uiTasks = new Mock<IUiTaskHandler>();
            uiTasks.Setup(x => x.DoInGUIASync(It.IsAny<Action>())).Callback((Action a) => a());
            _container.RegisterInstance(uiTasks.Object);
            // The project's physical devices, as ProjectModule.Project holds them.
            _physicalDevices = new ProjectDeviceContainer(new DeviceList(), x => !x.Key.IsVirtual);
            _container.RegisterInstance(Mock.Of<IProjectManager>(m => m.CurrentProject.PhysicalDevices == _physicalDevices));
            _converter = new SpeedyConverterStandIn(SERIAL);
            FTDI.Attach(_converter);
        }

        [TestCleanup]
        public void Cleanup()
        {
            foreach (SpeedyDevice device in _physicalDevices.GetAllDevice().Append(_device).OfType<SpeedyDevice>())
            {
                device.Disconnect();
                device.CommandHandler.Dispose();
            }
            FTDI.Detach(_converter);
        }

        private SpeedyDevice Connect()
        {
            _device = new SpeedyDevice() { Key = new SpeedyDeviceKey(SERIAL) };
            _device.Connect();
            return _device;
        }

        private static FirmwarePackage Package(string device, byte[] image) => new FirmwarePackage
        {
            Image = image, ContentDescription = new ContentDescription { Version = "1.1.0.0", TargetPart = "Firmware", TargetDevice = device }
        };

        /// <summary>
        /// As the firmware button: an online converter has a bootloader, which takes the firmware of
        /// its own kind (not another converter's), pads it to whole words, writes it through the
        /// converter's STM bootloader and jumps to it; the converter then answers again. The
        /// manager asks every bootloader factory, some of which make WPF device types here, so the
        /// converter's factory is taken from the exports.
        /// </summary>
        [TestMethod]
        public void Flash_OwnFirmware_WrittenThroughTheBootloader_ConverterOnlineAgain()
        {
            var config = new AbstractSpeedyConfig();
            config.BSon.SetElement("DeviceInfo.DeviceName", "Turbine 3");
            _converter.Config = config.BSon.GetBytes(SpeedyComControl.SPEEDY_ALIGNMENT);
            SpeedyDevice device = Connect();
            var factory = ServiceLocator.Current.GetAllInstances<IBootLoaderFactory>().OfType<SpeedyBootLoaderFactory>().Single();
            Assert.AreEqual(OnlineStateEnum.Online, device.OnlineState);
            Assert.IsTrue(device.IsUserAllowedToChangeFirmware() && factory.CanCreateBootLoader(device));

            byte[] image = new byte[601];
            new Random(34).NextBytes(image);
            var packages = new[] { Package("OtherConverter", new byte[] { 1, 2, 3, 4 }), Package("Speedy", image) };
            IBootLoader bootLoader = factory.CreateBootLoader(device);
            IFirmwarePackage firmware = packages.Single(x => bootLoader.CanUploadImage(x.Image, x.ContentDescription));
            var states = new List<string>();
            bool done = bootLoader.UploadImage((p, s) => states.Add(s), firmware.Image, firmware.ContentDescription.TargetDevice);

            Assert.IsTrue(done);
            Assert.AreEqual("JUMPED", states.Last());
            CollectionAssert.AreEqual(image.Concat(new byte[3]).ToArray(), _converter.Firmware);
            Assert.AreEqual(OnlineStateEnum.Online, device.OnlineState);
        }

        /// <summary>
        /// A converter left in its bootloader connects as Boost; the emergency flash (no reset) takes
        /// its own firmware over the link to the bootloader and brings the converter back online
        /// with its configuration.
        /// </summary>
        [TestMethod]
        public void ConverterLeftInItsBootloader_ConnectsAsBoost_EmergencyFlashBringsItOnline()
        {
            var config = new AbstractSpeedyConfig();
            config.BSon.SetElement("DeviceInfo.DeviceName", "Turbine 3");
            _converter.Config = config.BSon.GetBytes(SpeedyComControl.SPEEDY_ALIGNMENT);
            SpeedyDevice device = Connect();
            // A flash cut off after its first step, the reset into the bootloader.
            device.CommandHandler.ExecSync(new PreResetCmd() { RequestData = BitConverter.GetBytes(FlashFirmwareTask.PRERESET_WITH_SYSTEMRESET) });
            device.Disconnect();

            device.Connect();
            // The USB detector connects it again at each poll.
            device.Connect();
            var factory = ServiceLocator.Current.GetAllInstances<IBootLoaderFactory>().OfType<SpeedyBootLoaderFactory>().Single();
            Assert.AreEqual(OnlineStateEnum.Boost, device.OnlineState);
            Assert.IsTrue(device is ISpeedyDevice && device.IsUserAllowedToChangeFirmware() && factory.CanCreateBootLoader(device));

            // As the firmware buttons do for a converter in Boost.
            ServiceLocator.Current.GetInstance<IServiceModeManager>().EmergencyFwUpdateActive = true;
            byte[] image = new byte[600];
            new Random(35).NextBytes(image);
            IBootLoader bootLoader = factory.CreateBootLoader(device);
            IFirmwarePackage firmware = new[] { Package("OtherConverter", new byte[] { 1, 2, 3, 4 }), Package("Speedy", image) }.Single(x => bootLoader.CanUploadImage(x.Image, x.ContentDescription));
            var states = new List<string>();
            Assert.IsTrue(bootLoader.UploadImage((p, s) => states.Add(s), firmware.Image, firmware.ContentDescription.TargetDevice));

            Assert.AreEqual("JUMPED", states.Last());
            CollectionAssert.AreEqual(image, _converter.Firmware);
            Assert.AreEqual(OnlineStateEnum.Online, device.OnlineState);
            Assert.AreEqual("Turbine 3", device.RunningConfig.BSon.GetElementValue<string>("DeviceInfo.DeviceName"));
        }

        /// <summary>A configuration written to a converter without one: it is online at once.</summary>
        [TestMethod]
        public void ConfigurationWritten_ConverterOnlineWithoutReconnecting()
        {
            SpeedyDevice device = Connect();
            Assert.AreEqual(OnlineStateEnum.CfgNo, device.OnlineState);
            var config = new AbstractSpeedyConfig();
            config.BSon.SetElement("DeviceInfo.DeviceName", "Turbine 3");

            device.SendConfigFromWizzard(config);

            Assert.AreEqual(OnlineStateEnum.Online, device.OnlineState);
        }

        /// <summary>
        /// At start the USB detector lists the driver's devices and hands the converter to its
        /// factory's detector, which adds it to the project and connects it.
        /// </summary>
        [TestMethod]
        public void UsbDetector_HandsTheConverterToItsFactory_WhichConnectsIt()
        {
            new AbstractFTDIDetector();
            try
            {
                Assert.IsTrue(SpinWait.SpinUntil(() => (_physicalDevices.GetDevice(new SpeedyDeviceKey(SERIAL)) as SpeedyDevice)?.OnlineState == OnlineStateEnum.CfgNo, 5000));
            }
            finally
            {
                _container.Resolve<IEventAggregator>().GetEvent<MainWindowsClosedEvent>().Publish(null);
            }
        }
    }
}
