using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.AbsoluteShaftVibration;
using CommonProfileModule.Profile.SMax.AbsoluteBearingVibration;
using CommonProfileModule.Profile.Speed;
using CommonProfileModule.Profile.Speed.Functions;
using CommonProfileModule.ProfileZalmevan2.SMax.RelativShaftVibration;
using CommonProjectInterface.Project;
using CommonUIInterfaces.I18n;
using DravaRia;
using DravaRia.AtgCommunication;
using DryIoc;
using I18NModule;
using MelbeNia;
using MelbeNia.UnsupportedDevice;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using PelraVia.GeneratedCode;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using GalveToFunctions = GalveTo.Profile.Functions;
using LanviViaFunctions = LanviVia.Profile.Functions;

namespace DeviceUtility.Tests.CommonProfile
{
    /// <summary>
    /// The monitor cards of the first family: MelbeNia's device creation for a scanned slot with its
    /// fallback, and the checks by which CommonProfileModule's profiles refuse a container that is not theirs.
    /// The profiles and their view models cannot be made here: their constructors register their
    /// names with the i18n manager (a contract with WPF ResourceDictionaries), their sub view
    /// models listen through WPF's PropertyChangedEventManager, and the device types and device
    /// factories of 004/007 do the same. So the round trips of the profiles (default config,
    /// write, read back by a new profile) and the range checks of their view models are checked by
    /// reading; here the profiles' read runs on profiles left unconstructed, up to the checks that
    /// come before any view model, and the factory manager gets its factories as the import would
    /// hand them.
    /// </summary>
    [TestClass]
    public class CommonProfileTests
    {
        private IContainer _container;
        private Mock<IEnhancedDataExechange> _data;
        private Info _info;

        [TestInitialize]
        public void CreateContainer()
        {
            var container = AppContainer.Create();
            container.RegisterInstance(new Mock<IProjectManager>().Object);
            // Every configuration takes these two from the locator when it is made; they need WPF
            // here, and nothing on these paths calls them.
            container.RegisterInstance(new Mock<IDatabase>().Object);
            container.RegisterInstance<Ii18nManager>((I18nManagerImpl)RuntimeHelpers.GetUninitializedObject(typeof(I18nManagerImpl)));
            // The card's info block (20, 1) as the link reads it from the slot.
            _info = new Info();
            _data = new Mock<IEnhancedDataExechange>();
            _data.Setup(x => x.GetBlock(20, 1)).Returns(_info);
            container.RegisterInstance(_data.Object);
            _container = container;
        }

        /// <summary>
        /// The program's manager with the device factories its import hands it (the program's own
        /// factories make WPF device types); it is also the manager that an unsupported device
        /// scans its slot again with.
        /// </summary>
        private GalvetoDeviceFactoryManager Manager(params IWendyDeviceFactory[] factories)
        {
            var manager = new GalvetoDeviceFactoryManager();
            typeof(GalvetoDeviceFactoryManager).GetField("melvazoFactories", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(manager, new List<IWendyDeviceFactory>(factories));
            _container.RegisterInstance<IWendyDeviceFactoryManager>(manager);
            return manager;
        }

        [TestMethod]
        public void ScannedSlot_TheFirstFactoryThatAcceptsTheCardCreatesIt()
        {
            var socket = new Mock<IAtgSocket>().Object;
            var key = new AtgDeviceKey(7, 0);
            var device = new Mock<IWendyDevice>().Object;
            var other = new Mock<IWendyDeviceFactory>();
            var accepting = new Mock<IWendyDeviceFactory>();
            accepting.Setup(x => x.CanCreateDevice(socket, 1, 4, key, _info)).Returns(true);
            accepting.Setup(x => x.CreateDevice(socket, 1, 4, key)).Returns(device);
            var later = new Mock<IWendyDeviceFactory>();

            Assert.AreSame(device, Manager(other.Object, accepting.Object, later.Object).CreateDevice(socket, 1, 4, key));
            // The info block was read once through the slot's socket and handed to each factory.
            _data.VerifySet(x => x.Socket = socket);
            _data.Verify(x => x.GetBlock(20, 1), Times.Once());
            other.Verify(x => x.CanCreateDevice(socket, 1, 4, key, _info));
            later.Verify(x => x.CanCreateDevice(It.IsAny<IAtgSocket>(), It.IsAny<byte>(), It.IsAny<byte>(), It.IsAny<IDeviceKey>(), It.IsAny<AbstractBlock>()), Times.Never());
        }

        [TestMethod]
        public void UnknownCard_BecomesAnUnsupportedDevice_WithTheReason()
        {
            var socket = new Mock<IAtgSocket>().Object;
            var key = new AtgDeviceKey(200, 3);
            var refusing = new Mock<IWendyDeviceFactory>();

            var manager = Manager(refusing.Object);
            var unknown = (UnsupportedWendyDevice)manager.CreateDevice(socket, 2, 5, key);
            Assert.AreEqual(UnsupportedDeviceState.UnknownDeviceType, unknown.UDState);
            Assert.AreSame(manager, unknown.WendyDeviceFactoryManager);
            Assert.AreEqual((byte)2, unknown.RackNo);
            Assert.AreEqual((byte)5, unknown.SlotNo);
            Assert.AreEqual(key, unknown.Key);

            // A factory that fails on the card: the slot keeps a device, with a limited connection.
            var failing = new Mock<IWendyDeviceFactory>();
            failing.Setup(x => x.CanCreateDevice(socket, 2, 5, key, _info)).Throws(new InvalidOperationException("no answer"));
            Assert.AreEqual(UnsupportedDeviceState.LimitedConnection, ((UnsupportedWendyDevice)Manager(failing.Object, refusing.Object).CreateDevice(socket, 2, 5, key)).UDState);

            // Without a socket no factory is asked.
            var noSocket = (UnsupportedWendyDevice)Manager(failing.Object).CreateDevice(null, 2, 5, key);
            Assert.AreEqual(UnsupportedDeviceState.NoSocket, noSocket.UDState);
            failing.Verify(x => x.CanCreateDevice(null, It.IsAny<byte>(), It.IsAny<byte>(), It.IsAny<IDeviceKey>(), It.IsAny<AbstractBlock>()), Times.Never());
        }

        [TestMethod]
        public void CardThatDoesNotAnswerTheInfoRead_BecomesAnUnreachableDevice()
        {
            var socket = new Mock<IAtgSocket>().Object;
            var key = new AtgDeviceKey(7, 0);
            _data.Setup(x => x.GetBlock(20, 1)).Throws(new TimeoutException());

            var device = (UnsupportedWendyDevice)Manager(new Mock<IWendyDeviceFactory>().Object).CreateDevice(socket, 1, 4, key);
            Assert.AreEqual(UnsupportedDeviceState.LimitedConnection, device.UDState);
            _data.Verify(x => x.CleanUp(), Times.Once());
        }

        [TestMethod]
        public void OfflineDevice_WhoseSocketComesBack_ShowsTheReasonItsRescanFinds()
        {
            var manager = Manager(new Mock<IWendyDeviceFactory>().Object);
            var device = (UnsupportedWendyDevice)manager.CreateDevice(null, 1, 4, new AtgDeviceKey(7, 0));
            var raised = new List<string>();
            device.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            // The system hands the slot's socket back; the next update rescans after the boot wait.
            device.AtgSocket = new Mock<IAtgSocket>().Object;
            device.UpdateData(DateTime.UtcNow);
            for (int i = 0; i < 150 && device.UDState == UnsupportedDeviceState.NoSocket; i++)
                System.Threading.Thread.Sleep(100);

            Assert.AreEqual(UnsupportedDeviceState.UnknownDeviceType, device.UDState);
            CollectionAssert.Contains(raised, "DisplayName", "the name shown still says offline");
        }

        /// <summary>
        /// A speed channel's test value wrapper as its measurement makes it (the constructor needs
        /// WPF's weak event manager, so the inner source is set as the constructor sets it).
        /// </summary>
        private static T TestValueSource<T>(NumericScalarSource inner)
        {
            var source = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
            typeof(T).GetField("inner", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(source, inner);
            return source;
        }

        /// <summary>
        /// The channel's test value manager (11, 1) of a read configuration, pointing at source.
        /// </summary>
        private static TestValueManagerInteger TestValueManager(BlockAddress source)
        {
            var manager = new AtgContainer { Index = 1 }.GetBlock<TestValueManagerInteger>(11, 1);
            manager.Datasource = source;
            return manager;
        }

        [TestMethod]
        public void SpeedTestValue_EachReadTakesTheSourceItsManagerPointsAt()
        {
            // The speed channel reads both wrappers from its manager, one after the other, and the
            // one left on says which source the test value replaces.
            var speed = TestValueSource<ExtendedNumericTestScalarSource>(new ExtendedNumericScalarSource("Speed") { Source = new BlockAddress(31, 1, 1) });
            var acc = TestValueSource<NumericTestValueScalarSource>(new NumericScalarSource("Acceleration") { Source = new BlockAddress(31, 1, 2) });
            void Read(BlockAddress managerSource)
            {
                var manager = TestValueManager(managerSource);
                speed.Read(manager);
                acc.Read(manager);
            }

            Read(new BlockAddress(31, 1, 1));
            Assert.IsTrue(speed.EnableTestValueBypass);
            Assert.IsFalse(acc.EnableTestValueBypass);
            // The value shown is the manager's output, its status block (40, 1).
            Assert.AreEqual((byte)40, speed.ValueSource?.Component);

            // A configuration read next with the test value on the acceleration.
            Read(new BlockAddress(31, 1, 2));
            Assert.IsFalse(speed.EnableTestValueBypass, "the speed keeps the test value of the configuration read before");
            Assert.IsTrue(acc.EnableTestValueBypass);
            Assert.AreEqual((byte)40, acc.ValueSource?.Component);

            // And one without a test value.
            Read(new BlockAddress());
            Assert.IsFalse(acc.EnableTestValueBypass, "the acceleration keeps the test value of the configuration read before");
        }

        /// <summary>
        /// A container as a profile writes it: name and version in BasisInfo (10, 1), the header
        /// (17, 1) with application type 1 and an output valid time of 12 s.
        /// </summary>
        private static WendyConfig Config(string name, string version, ushort applicationType = 1, ushort outputValidTime = 12)
        {
            var config = new WendyConfig { ConfigContainer = new AtgContainer { Index = 1 } };
            var basisInfo = config.ConfigContainer.GetBlock<BasisInfo>(10, 1);
            basisInfo.SetValue("Profile.Name", name);
            basisInfo.SetValue("Profile.Version", version);
            var header = config.ConfigContainer.GetBlock<Header>(17, 1);
            header.Selectedapplicationtype = applicationType;
            header.Outputvalidtime_Sec = outputValidTime;
            return config;
        }

        private static string Rejected(AbstractConfigProfile profile, IDeviceConfig config)
        {
            return Assert.ThrowsException<ProfileConstandException>(() => profile.ReadFromContainer(config)).Message;
        }

        [TestMethod]
        public void ProfileRead_RejectsTheContainerOfAnotherProfileVersionOrHeader()
        {
            var smax = (WendyMonitorSMaxAbvProfile)RuntimeHelpers.GetUninitializedObject(typeof(WendyMonitorSMaxAbvProfile));
            var zalmevan2Smax = (Zalmevan2MonitorSMaxRsvProfile)RuntimeHelpers.GetUninitializedObject(typeof(Zalmevan2MonitorSMaxRsvProfile));
            var shaft = (AbsoluteShaftVibrationProfile)RuntimeHelpers.GetUninitializedObject(typeof(AbsoluteShaftVibrationProfile));
            // Their finalizers dispose what their constructors made, which did not run.
            GC.SuppressFinalize(smax);
            GC.SuppressFinalize(zalmevan2Smax);
            GC.SuppressFinalize(shaft);

            // The Wendy SMax container is not the Zalmevan2 profile's, nor the shaft profile's.
            StringAssert.Contains(Rejected(zalmevan2Smax, Config("WendyRelativeShaftVibrationSmax", "0.0")), "\"Profile.Name\"");
            StringAssert.Contains(Rejected(shaft, Config("WendyAbsoluteBearingVibrationSmax", "0.0")), "\"Profile.Name\"");
            StringAssert.Contains(Rejected(smax, Config("WendyAbsoluteBearingVibrationSmax", "0.1")), "\"Profile.Version\"");
            // Header values other than those the profiles write.
            StringAssert.Contains(Rejected(smax, Config("WendyAbsoluteBearingVibrationSmax", "0.0", applicationType: 2)), "\"Header.Applicationtype\"");
            StringAssert.Contains(Rejected(zalmevan2Smax, Config("Zalmevan2RelativeShaftVibrationSmax", "0.0", outputValidTime: 10)), "\"Header.Outputvalidtime_Sec\"");
            StringAssert.Contains(Rejected(shaft, Config("WendyAbsoluteShaftVibration", "0.0", applicationType: 0)), "\"Header.Applicationtype\"");
        }

        /// <summary>
        /// Speed output 1's monitor (6, n; tag 49) as the limit functions write it for a speed source
        /// whose raw values carry an offset: each limit and hysteresis stored as value / scale +
        /// offset, the unused side pinned out of reach. (Their write also looks the unit's id up in
        /// the i18n manager's WPF ResourceDictionary, so it cannot run here; the functions are left
        /// unconstructed, as their constructors only register texts with that manager.)
        /// </summary>
        private static double[] ReadSpeedLimits<T>(int lowerLimit, int lowerHysteresis, int upperLimit, int upperHysteresis) where T : AbstractFunction
        {
            var speed = new NumericScalarSource("Speed") { Source = new BlockAddress(31, 1, 1), Scale = 0.5, Offset = 100 };
            var measurement = new Mock<IScalarMeasurement>();
            measurement.Setup(x => x.MeasurementNotOkSource).Returns(new BlockAddress(4, 1, 17));
            var container = new AtgContainer { Index = 1 };
            var monitor = ProfileHelper.AllocBlocks<MonitoringInteger>(container, 6, 1, x => x.Tag = 49)[0];
            monitor.Datasource = speed.Source;
            monitor.Statussource = measurement.Object.MeasurementNotOkSource;
            monitor.Enablelimitsuppr = false;
            monitor.Threshold.Lowerlimitvalue = lowerLimit;
            monitor.Threshold.Lowerhysteresisvalue = lowerHysteresis;
            monitor.Threshold.Upperlimitvalue = upperLimit;
            monitor.Threshold.Upperhysteresisvalue = upperHysteresis;
            monitor.Threshold._ProcessValueMax = int.MaxValue;
            monitor.Resetlatchfct = new BlockAddress(0, 0, 0);

            ((T)RuntimeHelpers.GetUninitializedObject(typeof(T))).ReadFromContainer(AtgContainer.FromBytes(container.GetBytes()), 1, measurement.Object, speed, false,
                out var limitA, out var limitB, out var hysteresis, out _, out _);
            return new[] { limitA, limitB, hysteresis };
        }

        [TestMethod]
        public void SpeedLimits_ReadBackAsWritten_OnASourceWithAnOffset()
        {
            static int Raw(double value) => (int)(value / 0.5 + 100);

            CollectionAssert.AreEqual(new double[] { 0, 1500, 20 }, ReadSpeedLimits<FunctionLessThan>(Raw(1500), Raw(20), int.MaxValue, 0));
            CollectionAssert.AreEqual(new double[] { 0, 3600, 30 }, ReadSpeedLimits<FunctionGreaterThan>(int.MinValue, 0, Raw(3600), Raw(30)));
            CollectionAssert.AreEqual(new double[] { 400, 3000, 10 }, ReadSpeedLimits<FunctionWindowInside>(Raw(400), Raw(10), Raw(3000), Raw(10)));
        }

        /// <summary>
        /// A temperature/process output's limit function writes output 1's monitor for a source whose
        /// raw values carry an offset, and reads it back from the card's bytes. (These writes look
        /// no unit up, so they run here; the functions are left unconstructed as above.)
        /// </summary>
        private static double[] RoundTripTempProcLimits<T>(double limitA, double limitB, double hysteresis) where T : AbstractFunction
        {
            var temperature = new NumericScalarSource("TemperatureValueA") { Source = new BlockAddress(3, 3, 1), Scale = 0.5, Offset = 100 };
            var measurement = new Mock<IScalarMeasurement>();
            measurement.Setup(x => x.MeasurementNotOkSource).Returns(new BlockAddress(4, 1, 19));
            var container = new AtgContainer { Index = 1 };
            var function = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));

            function.WriteToContainer(container, 1, 1, measurement.Object, temperature, false, limitA, limitB, hysteresis, 0, out _);
            function.ReadFromContainer(AtgContainer.FromBytes(container.GetBytes()), 1, measurement.Object, temperature, false,
                out limitA, out limitB, out hysteresis, out _, out _);
            return new[] { limitA, limitB, hysteresis };
        }

        [TestMethod]
        public void TempProcLimits_ReadBackAsWritten_OnASourceWithAnOffset()
        {
            CollectionAssert.AreEqual(new double[] { 0, 350, 5 }, RoundTripTempProcLimits<LanviViaFunctions.FunctionGreaterThan>(0, 350, 5));
            CollectionAssert.AreEqual(new double[] { 50, 0, 5 }, RoundTripTempProcLimits<LanviViaFunctions.FunctionLessThan>(50, 0, 5));
            CollectionAssert.AreEqual(new double[] { 100, 300, 4 }, RoundTripTempProcLimits<LanviViaFunctions.FunctionWindow>(100, 300, 4));
            CollectionAssert.AreEqual(new double[] { 0, 350, 5 }, RoundTripTempProcLimits<GalveToFunctions.FunctionGreaterThan>(0, 350, 5));
            CollectionAssert.AreEqual(new double[] { 50, 0, 5 }, RoundTripTempProcLimits<GalveToFunctions.FunctionLessThan>(50, 0, 5));
            CollectionAssert.AreEqual(new double[] { 100, 300, 4 }, RoundTripTempProcLimits<GalveToFunctions.FunctionWindow>(100, 300, 4));
        }
    }
}
