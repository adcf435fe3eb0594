using System.Runtime.CompilerServices;
using DravaRia.AtgCommunication;
using GalveTo.Profile.Functions;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using PelraVia.GeneratedCode;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace DeviceUtility.Tests.TempProc
{
    /// <summary>
    /// The part of the temperature/process configuration round trip that runs here: the limit
    /// functions of the digital outputs (GalveTo), which write one Monitoring block per output into the
    /// card's container and read their limits back from it. The profile around them
    /// (DixonTempProcProfile and its input, CJC, composite, digital in/out and analog out view
    /// models) is built with WPF's PropertyChangedEventManager and takes its texts and units from
    /// the i18n manager's ResourceDictionaries, so the whole round trip (default config written,
    /// read back by a new profile) is checked by reading. The functions are used as the digital
    /// outputs hold them; their constructors only register texts with the i18n manager, so they
    /// are left unconstructed here.
    /// </summary>
    [TestClass]
    public class TempProcLimitFunctionTests
    {
        private Mock<IScalarMeasurement> _input;
        private NumericScalarSource _temperature;

        [TestInitialize]
        public void CreateContainer()
        {
            AppContainer.Create();
            // Sub-channel 2A of the card: its temperature (measure block 3, channel 3, value 1)
            // and its not-OK status in the status manager.
            _input = new Mock<IScalarMeasurement>();
            _input.Setup(x => x.MeasurementNotOkSource).Returns(new BlockAddress(4, 1, 19));
            _temperature = new NumericScalarSource("TemperatureValueA") { Source = new BlockAddress(3, 3, 1), Scale = 0.1 };
        }

        private static T Function<T>() where T : AbstractTempProcNumericFunction
        {
            return (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
        }

        [TestMethod]
        public void LimitFunctionsOfTwoOutputs_ReadBackTheirLimitsFromTheCardsBytes()
        {
            var container = new AtgContainer { Index = 1 };
            Function<FunctionGreaterThan>().WriteToContainer(container, 2, 2, _input.Object, _temperature, false, 0, 350, 5, 2.5f, out var greaterResult);
            Function<FunctionWindow>().WriteToContainer(container, 3, 3, _input.Object, _temperature, false, 100, 300, 4, 0.5f, out var windowResult);

            var received = AtgContainer.FromBytes(container.GetBytes());

            Function<FunctionGreaterThan>().ReadFromContainer(received, 2, _input.Object, _temperature, false,
                out var limitA, out var limitB, out var hysteresis, out var delay, out var result);
            Assert.AreEqual(0, limitA);
            Assert.AreEqual(350, limitB, 1e-3);
            Assert.AreEqual(5, hysteresis, 1e-3);
            Assert.AreEqual(2.5f, delay);
            Assert.AreEqual(greaterResult, result);

            Function<FunctionWindow>().ReadFromContainer(received, 3, _input.Object, _temperature, false,
                out limitA, out limitB, out hysteresis, out delay, out result);
            Assert.AreEqual(100, limitA, 1e-3);
            Assert.AreEqual(300, limitB, 1e-3);
            Assert.AreEqual(4, hysteresis, 1e-3);
            Assert.AreEqual(0.5f, delay);
            Assert.AreEqual(windowResult, result);
            Assert.AreNotEqual(greaterResult, windowResult);

            // The card compares raw source values: the limit is stored divided by the source's
            // scale, the greater-than function's unused lower side pinned out of reach.
            var monitor = ProfileHelper.GetAllocBlocks<Monitoring>(received, 6, x => x.Tag == 66)[0];
            Assert.AreEqual(3500f, monitor.Threshold.Upperlimitvalue, 1e-2f);
            Assert.AreEqual(-0x7FFFFFFF, monitor.Threshold.Lowerlimitvalue);
            Assert.AreEqual(_temperature.Source, monitor.Datasource);
            Assert.AreEqual(2500, monitor.Delaytimems);
        }

        [TestMethod]
        public void OutputWithoutItsMonitor_ReadsAZeroAddressAndAddsNoBlock()
        {
            var container = new AtgContainer { Index = 1 };

            ((LanviVia.Profile.Functions.FunctionLessThan)RuntimeHelpers.GetUninitializedObject(typeof(LanviVia.Profile.Functions.FunctionLessThan)))
                .ReadFromContainer(container, 2, _input.Object, _temperature, false, out _, out _, out _, out _, out var result);
            Assert.AreEqual(new BlockAddress(0, 0, 0), result);
            Function<FunctionLessThan>().ReadFromContainer(container, 2, _input.Object, _temperature, false, out _, out _, out _, out _, out result);
            Assert.AreEqual(new BlockAddress(0, 0, 0), result);
            Assert.AreEqual(0, ProfileHelper.GetAllocBlocks<Monitoring>(container, 6, x => true).Length);
        }

        [TestMethod]
        public void MonitorWrittenByAnotherFunction_IsRefusedWhenRead()
        {
            var container = new AtgContainer { Index = 1 };
            Function<FunctionGreaterThanLatch>().WriteToContainer(container, 1, 1, _input.Object, _temperature, false, 0, 350, 5, 0, out _);
            Function<FunctionLessThan>().WriteToContainer(container, 2, 2, _input.Object, _temperature, false, 50, 0, 5, 0, out _);

            // A latching monitor is not the plain function's, a lower limit not the upper one's.
            Assert.ThrowsExactly<ProfileConstandException>(() => Function<FunctionGreaterThan>().ReadFromContainer(container, 1, _input.Object, _temperature, false, out _, out _, out _, out _, out _));
            Assert.ThrowsExactly<ProfileConstandException>(() => Function<FunctionGreaterThan>().ReadFromContainer(container, 2, _input.Object, _temperature, false, out _, out _, out _, out _, out _));
            // A monitor on another source is not this output's.
            var other = new NumericScalarSource("TemperatureValueB") { Source = new BlockAddress(3, 4, 1), Scale = 0.1 };
            Assert.ThrowsExactly<ProfileConstandException>(() => Function<FunctionGreaterThanLatch>().ReadFromContainer(container, 1, _input.Object, other, false, out _, out _, out _, out _, out _));
        }
    }
}
