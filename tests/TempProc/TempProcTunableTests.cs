using System;
using System.Linq;
using System.Runtime.CompilerServices;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterfaces.I18n;
using DixonBaseInterface.DixonProtocol.EnhancedDataExechangeProtocol;
using DravaRia.AtgCommunication;
using DravaRia.TunableParameters;
using DryIoc;
using GalveTo;
using I18NModule;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using PelraVia.GeneratedCode;
using WendyBaseInterface.Config;

namespace DeviceUtility.Tests.TempProc
{
    /// <summary>
    /// The tunable update of the Dixon temperature/process card (GalveTo): the device compares the
    /// running configuration with a new one through FenbeRio's ConfigUpdateHelper and its own whitelist
    /// (limits, hysteresis, delay, latching and suppression of the Monitoring blocks, the whole
    /// BasisInfo, the metadata) and sends the tunable blocks through its data exchange (a mock here;
    /// DixonProtocolModule's multi-block command on the stand-in is in tests/DixonDevice). The device's constructor
    /// builds its WPF state aggregator, so the device is left unconstructed; neither step uses it.
    /// </summary>
    [TestClass]
    public class TempProcTunableTests
    {
        [TestInitialize]
        public void CreateContainer()
        {
            var container = AppContainer.Create();
            // Every configuration takes these two from the locator when it is made; they need WPF
            // here, and the comparison calls neither.
            container.RegisterInstance(new Mock<IDatabase>().Object);
            container.RegisterInstance<Ii18nManager>((I18nManagerImpl)RuntimeHelpers.GetUninitializedObject(typeof(I18nManagerImpl)));
        }

        /// <summary>
        /// A configuration as the profile writes it, in part: the profile's BasisInfo, the sensor
        /// block of input 1 and the monitor of digital output 1.
        /// </summary>
        private static WendyConfig Config(float limit, BlockAddress monitoredSource)
        {
            var config = new WendyConfig();
            var info = new BasisInfo();
            info.SetValue("Profile.Name", "VelneriaTempProcProfile");
            config.ConfigContainer.SetBlock(new BlockAddress(10, 1), info);
            config.ConfigContainer.SetBlock(new BlockAddress(1, 1), new SensorTempProcess { Meastype = MeasType.TC_TC });
            var monitor = new Monitoring { Datasource = monitoredSource, Delaytimems = 1000 };
            monitor.Threshold.Upperlimitvalue = limit;
            config.ConfigContainer.SetBlock(new BlockAddress(6, 1), monitor);
            return config;
        }

        private static DixonTempProcDevice Device()
        {
            var device = (DixonTempProcDevice)RuntimeHelpers.GetUninitializedObject(typeof(DixonTempProcDevice));
            // Its finalizer unregisters the device from the navigation, which it never joined.
            GC.SuppressFinalize(device);
            return device;
        }

        /// <summary>
        /// A new limit is tunable: the check hands on the changed monitor (and the BasisInfo that
        /// goes along), which the device sends in one multi-block write with their revisions raised.
        /// </summary>
        [TestMethod]
        public void ChangedLimit_IsTunable_AndItsMonitorIsSentInOneMultiBlockWrite()
        {
            var running = Config(3500, new BlockAddress(3, 1, 1));
            var changed = Config(3600, new BlockAddress(3, 1, 1));
            var device = Device();

            var check = device.CheckTunableChanges(running, changed);

            Assert.AreEqual(TunableCheckResult.TunableChangesOnly, check.Item1);
            var monitor = (Monitoring)check.Item2.Single(x => x.Item2 is Monitoring).Item2;
            Assert.AreEqual(3600f, monitor.Threshold.Upperlimitvalue);
            Assert.AreEqual(1, check.Item2.Count(x => x.Item2 is BasisInfo));
            // The unchanged sensor block is not sent.
            Assert.IsFalse(check.Item2.Any(x => x.Item2 is SensorTempProcess));

            var exchange = new Mock<IDixonDataExechange>();
            AbstractBlock[] sent = null;
            exchange.Setup(x => x.SetMultiBlocks(It.IsAny<AbstractBlock[]>())).Callback<AbstractBlock[]>(b => sent = b);
            typeof(DixonTempProcDevice).GetProperty(nameof(DixonTempProcDevice.EnhancedDataExechange)).SetValue(device, exchange.Object);
            AbstractBlock[] toSend = check.Item2.Select(x => x.Item2).ToArray();
            device.SendTuningConfigBlocks(toSend);
            CollectionAssert.AreEquivalent(toSend, sent);
            Assert.IsTrue(sent.All(x => x.Revision == 1));
        }

        [TestMethod]
        public void ChangedMonitorSourceOrSensor_IsNotTunable()
        {
            var running = Config(3500, new BlockAddress(3, 1, 1));

            var otherSource = Device().CheckTunableChanges(running, Config(3500, new BlockAddress(3, 2, 1)));
            var otherSensor = Config(3500, new BlockAddress(3, 1, 1));
            otherSensor.ConfigContainer.GetBlock<SensorTempProcess>(1, 1).Meastype = MeasType.RTD_3WIRE;

            Assert.AreEqual(TunableCheckResult.NonTunableChanges, otherSource.Item1);
            Assert.IsNull(otherSource.Item2);
            Assert.AreEqual(TunableCheckResult.NonTunableChanges, Device().CheckTunableChanges(running, otherSensor).Item1);
        }
    }
}
