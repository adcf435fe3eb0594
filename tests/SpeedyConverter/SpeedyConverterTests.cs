using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using BsonParser;
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using ComponentsDatabaseModule;
using DryIoc;
using FTD2XX_NET;
using I18NModule;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using SpeedyBaseInterface.Linearization;
using SpeedyConverterModule;
using SpeedyConverterModule.CaliVeriWizard;
using SpeedyConverterModule.Profile.CalibrationMethods;
using SpeedyConverterModule.Profile.CalibrationWizard;
using SpeedyConverterModule.Protocol;
using SpeedyConverterModule.Protocol.Telegrams;

namespace DeviceUtility.Tests.SpeedyConverter
{
    /// <summary>
    /// SpeedyConverterModule's converter on the USB link, against the stand-in converter that the FTDI stand-in hands
    /// out (stubs/SpeedyConverterStandIn), and SpeedyConverterModule's configuration database.
    /// </summary>
    [TestClass]
    public class SpeedyConverterTests
    {
        private const string SERIAL = "SPDTEST01";

        /// <summary>
        /// Any component type, for the generic GetComponent of a mocked database.
        /// </summary>
        [TypeMatcher]
        private sealed class AnyComponent : BaseComponent, ITypeMatcher
        {
            public bool Matches(Type typeArgument) => true;
        }

        private IContainer _container;
        private SpeedyConverterStandIn _converter;
        private SpeedyDevice _device;

        [TestInitialize]
        public void Init()
        {
            _container = AppContainer.Create();
            // The i18n manager and the message provider need WPF here; the component database
            // takes them, so it is the built-in catalogue behind a mock.
            _container.RegisterInstance<Ii18nManager>((I18nManagerImpl)RuntimeHelpers.GetUninitializedObject(typeof(I18nManagerImpl)));
            _container.RegisterInstance(new Mock<IMsgProvider>().Object);
            var components = new InternalComponentsDatabase().Components.ToList();
            var database = new Mock<IDatabase>();
            database.Setup(d => d.GetComponent(It.IsAny<Func<AnyComponent, bool>>())).Returns(new InvocationFunc(invocation =>
            {
                var type = invocation.Method.GetGenericArguments()[0];
                var ofType = typeof(Enumerable).GetMethod(nameof(Enumerable.OfType)).MakeGenericMethod(type).Invoke(null, new object[] { components });
                if (invocation.Arguments[0] == null)
                {
                    return ofType;
                }
                var where = typeof(Enumerable).GetMethods().First(m => m.Name == nameof(Enumerable.Where) && m.GetParameters()[1].ParameterType.GetGenericArguments().Length == 2).MakeGenericMethod(type);
                return where.Invoke(null, new[] { ofType, invocation.Arguments[0] });
            }));
            _container.RegisterInstance(database.Object);
            _converter = new SpeedyConverterStandIn(SERIAL);
            FTDI.Attach(_converter);
        }

        [TestCleanup]
        public void Cleanup()
        {
            _device?.Disconnect();
            _device?.CommandHandler.Dispose();
            FTDI.Detach(_converter);
        }

        private SpeedyDevice Connect()
        {
            _device = new SpeedyDevice() { Key = new SpeedyDeviceKey(SERIAL) };
            _device.Connect();
            return _device;
        }

        /// <summary>The key a new profile starts from (SpeedyConfigProfileFactory.CreateNew).</summary>
        private static SpeedyCfgDataKey DefaultKey(float cableLength = 5, int detune = 1)
        {
            return new SpeedyCfgDataKey()
            {
                SensorId = Guid.Parse("0D4A1F97-BAE0-467C-8175-A7716F3DCAB1"),
                MRange = 10,
                OutputType = 0,
                Material = Guid.Parse("cbfc33ca-f74d-4305-89d8-cec5a62da519"),
                SystemCableLength = cableLength,
                Detune = detune,
                Variant = "A",
                CfgVersion = 4
            };
        }

        [TestMethod]
        public void Configuration_WrittenToTheConverterAndReadBack()
        {
            SpeedyDevice device = Connect();
            Assert.AreEqual(CommonDeviceInterface.Device.OnlineStateEnum.CfgNo, device.OnlineState, "a converter without configuration");

            // A configuration as the profile writes it; GetDefaultConfig's DAC interpolation reads
            // its error texts from WPF resources, which do not load here.
            var config = new AbstractSpeedyConfig();
            config.BSon.SetElement("DeviceInfo.DeviceName", "Turbine 3");
            config.BSon.SetElement("Settings.Debug.ConfigVersion", (ushort)4);
            config.BSon.SetElement("Settings.Debug.Dac1Value", 1.25f);
            config.BSon.SetElement("Settings.UI.MeasuringRangeFactor", 1f);
            config.BSon.SetElement("Settings.ConfigRestore.SelectedCalibration", 2);
            device.SendConfig(config);

            CollectionAssert.AreEqual(config.BSon.GetBytes(SpeedyComControl.SPEEDY_ALIGNMENT), _converter.Config);
            var readBack = (AbstractSpeedyConfig)device.RecvConfig();
            Assert.IsTrue(readBack.ContentEquals(config));
            Assert.AreEqual("Turbine 3", readBack.BSon.GetElementValue<string>("DeviceInfo.DeviceName"));
            Assert.AreEqual(1.25f, readBack.BSon.GetElementValue<float>("Settings.Debug.Dac1Value"));
            Assert.AreEqual(2, device.SelectedCalibration);
        }

        [TestMethod]
        public void UnansweredCommand_TimesOutWithErrorTimeout_AndTheLinkGoesOn()
        {
            SpeedyDevice device = Connect();
            _converter.Unanswered.Add((ushort)TelegramType.GET_CONFIG_CMD);
            AbstractCommand timedOut = null;
            device.CommandHandler.TimeoutEvent += (s, cmd) => timedOut = cmd;

            var started = DateTime.Now;
            var e = Assert.ThrowsExactly<Exception>(() => device.RecvConfig());

            StringAssert.Contains(e.Message, ErrorIDs.TIMEOUT.ToString());
            Assert.IsTrue(DateTime.Now - started < TimeSpan.FromSeconds(5));
            Assert.AreEqual(TelegramType.GET_CONFIG_CMD, timedOut?.TelegramId);
            Assert.AreEqual((ushort)ErrorIDs.TIMEOUT, timedOut.ErrorId);
            // The next command is answered as before.
            var status = new BsonDocument();
            status.SetElement(SpeedyDevice.STATUS_RAWUOUTDAC, -12.5f);
            _converter.Status = status.GetBytes(SpeedyComControl.SPEEDY_ALIGNMENT);
            Assert.AreEqual(-12.5f, (float)device.MeasureValue());
        }

        /// <summary>
        /// A caller that waits for an unanswered command to leave the queue is released when the
        /// handler is disposed (as when the main window closes), instead of waiting for ever.
        /// </summary>
        [TestMethod]
        public void DisposedHandler_ReleasesACallerWaitingForTheQueue()
        {
            SpeedyDevice device = Connect();
            _converter.Unanswered.Add((ushort)TelegramType.HEART_BT_CMD);
            device.CommandHandler.ExecAsync(new SpeedyConverterModule.Protocol.Commands.SendHeartbeatCmd());
            var status = new SpeedyConverterModule.Protocol.Commands.GetStatusCmd();
            var caller = new Thread(() => device.CommandHandler.ExecSync(status)) { IsBackground = true };
            caller.Start();
            Thread.Sleep(200);

            device.CommandHandler.Dispose();

            Assert.IsTrue(caller.Join(1000));
            Assert.AreEqual((ushort)121, status.ErrorId);
        }

        [TestMethod]
        public void StatusData_RegisteredArriveAsLiveData_UntilUnregistered()
        {
            SpeedyDevice device = Connect();
            _converter.Status = SpeedyConverterStandIn.DefaultStatus(-12.5f);

            Assert.IsTrue(device.RegisterForNotifications(NotificationDataTypes.STATUSDATA));
            Assert.IsTrue(device.RegisteredForStatusData);
            Assert.IsTrue(SpinWait.SpinUntil(() => device.BsonRoot?.GetElementValueOrFallback(SpeedyDevice.STATUS_RAWUOUTDAC, 0f) == -12.5f, 3000));
            Assert.IsNotNull(device.StatusRoot, "the status tree from the document's Meta node");

            Assert.IsTrue(device.UnregisterFromNotifications(NotificationDataTypes.STATUSDATA));
            Assert.IsFalse(device.RegisteredForStatusData);
        }

        /// <summary>
        /// A linearization table of the test (inputs 100, 200, 300 to outputs 1000, 2000, 3000 in
        /// API): a target voltage inside it is bracketed by its points; one beyond it gets a point
        /// on the line through the last two points, as the profile adapts the linearization.
        /// </summary>
        [TestMethod]
        public void LinearizationTable_PointsAroundATargetVoltage_AsTheProfileComputesThem()
        {
            var input = new LinearizationInputEntry { LinearizationIn = new List<ushort> { 100, 200, 300 } };
            var output = new LinearizationOutputEntry { LinearizationOut = new List<ushort> { 1000, 2000, 3000 } };

            var inside = SpeedyConverterModule.Profile.AbstractSpeedyConfigProfile.GetLinPointsAroundTargetVoltage(input, output, SpeedyConverterModule.Profile.OuputSensitivitySelect.API, 2500f).ToList();
            var beyond = SpeedyConverterModule.Profile.AbstractSpeedyConfigProfile.GetLinPointsAroundTargetVoltage(input, output, SpeedyConverterModule.Profile.OuputSensitivitySelect.API, 3500f).ToList();

            Assert.AreEqual(new LinearizationDataEntry { Input = 200, Output = 2000 }, inside[0]);
            Assert.AreEqual(new LinearizationDataEntry { Input = 300, Output = 3000 }, inside[1]);
            Assert.AreEqual(new LinearizationDataEntry { Input = 300, Output = 3000 }, beyond[0]);
            // 200 + (300 - 200) / (3000 - 2000) * (3500 - 2000)
            Assert.AreEqual(new LinearizationDataEntry { Input = 350, Output = 3500 }, beyond[1]);
        }

        /// <summary>
        /// With the ISO output type the table's outputs are converted (8000, 10000, 12000 become
        /// 8033, 10000, 11967); a target beyond the table gets a point on the line through the last
        /// two converted points, as the loop compares them.
        /// </summary>
        [TestMethod]
        public void LinearizationTable_ExtrapolatedPointOfAConvertedOutputType_LiesOnTheConvertedLine()
        {
            var input = new LinearizationInputEntry { LinearizationIn = new List<ushort> { 100, 200, 300 } };
            var output = new LinearizationOutputEntry { LinearizationOut = new List<ushort> { 8000, 10000, 12000 } };

            var beyond = SpeedyConverterModule.Profile.AbstractSpeedyConfigProfile.GetLinPointsAroundTargetVoltage(input, output, SpeedyConverterModule.Profile.OuputSensitivitySelect.ISO, 13000f).ToList();

            Assert.AreEqual(new LinearizationDataEntry { Input = 300, Output = 11967 }, beyond[0]);
            // 200 + (300 - 200) / (11967 - 10000) * (13000 - 10000)
            Assert.AreEqual(new LinearizationDataEntry { Input = 353, Output = 13000 }, beyond[1]);
        }

        /// <summary>
        /// An XML export of an array of arrays (numerically named elements inside numerically named
        /// elements) is imported with every value at its dotted path.
        /// </summary>
        [TestMethod]
        public void XmlImport_ArrayOfArrays_GivesEveryValueAtItsPath()
        {
            string file = System.IO.Path.GetTempFileName();
            try
            {
                System.IO.File.WriteAllText(file, "<Config>\n\t<Settings>\n\t\t<AG>\n"
                    + "\t\t\t<0><0 type=\"BsonInt32Element\">1</0><1 type=\"BsonInt32Element\">2</1></0>\n"
                    + "\t\t\t<1><0 type=\"BsonInt32Element\">3</0><1 type=\"BsonInt32Element\">4</1></1>\n"
                    + "\t\t</AG>\n\t</Settings>\n</Config>");

                BsonDocument bson = SpeedyConverterModule.Helper.ImportXmlConfigHelper.GetBsonConfigByXmlFile(file);

                Assert.AreEqual(1, bson.GetElementValue<int>("Settings.AG.0.0"));
                Assert.AreEqual(2, bson.GetElementValue<int>("Settings.AG.0.1"));
                Assert.AreEqual(3, bson.GetElementValue<int>("Settings.AG.1.0"));
                Assert.AreEqual(4, bson.GetElementValue<int>("Settings.AG.1.1"));
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }

        /// <summary>
        /// An XML export with dot-decimal float and double values is imported with those values on
        /// a machine whose culture writes a decimal comma, and so is that machine's own export.
        /// </summary>
        [TestMethod]
        public void XmlImport_DotDecimalValuesUnderACommaCulture_KeepTheirValues()
        {
            string file = System.IO.Path.GetTempFileName();
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                System.IO.File.WriteAllText(file, "<Config>\n\t<Settings>\n"
                    + "\t\t<Gain type=\"BsonFloatElement\">1.5</Gain>\n"
                    + "\t\t<Offset type=\"BsonDoubleElement\">-0.25</Offset>\n"
                    + "\t</Settings>\n</Config>");
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");

                BsonDocument bson = SpeedyConverterModule.Helper.ImportXmlConfigHelper.GetBsonConfigByXmlFile(file);

                Assert.AreEqual(1.5f, bson.GetElementValue<float>("Settings.Gain"));
                Assert.AreEqual(-0.25, bson.GetElementValue<double>("Settings.Offset"));

                // What the program's own export writes on this machine ("1,5") reads back too.
                System.IO.File.WriteAllText(file, bson.GetContentAsXml());
                bson = SpeedyConverterModule.Helper.ImportXmlConfigHelper.GetBsonConfigByXmlFile(file);
                Assert.AreEqual(1.5f, bson.GetElementValue<float>("Settings.Gain"));
                Assert.AreEqual(-0.25, bson.GetElementValue<double>("Settings.Offset"));
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
                System.IO.File.Delete(file);
            }
        }

        [UnsafeAccessor(UnsafeAccessorKind.Field, Name = "_availableCalibrationMethods")]
        private static extern ref List<AbstractCalibrationMethod> AvailableCalibrationMethods(SelectCalibrationStep step);

        [UnsafeAccessor(UnsafeAccessorKind.Field, Name = "_selectedCalibrationMethod")]
        private static extern ref AbstractCalibrationMethod SelectedCalibrationMethod(SelectCalibrationStep step);

        [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "CalMethod_PropertyChanged")]
        private static extern void CheckedChanged(SelectCalibrationStep step);

        /// <summary>
        /// On the calibration choice, unchecking the only checked method deactivates Next; checking
        /// it again activates Next again.
        /// </summary>
        [TestMethod]
        public void CalibrationChoice_MethodUncheckedAndCheckedAgain_ActivatesNextAgain()
        {
            var step = (SelectCalibrationStep)RuntimeHelpers.GetUninitializedObject(typeof(SelectCalibrationStep));
            var automatic = new AutomaticCalibrationMethod { IsEnabled = true };
            AvailableCalibrationMethods(step) = new List<AbstractCalibrationMethod> { automatic, new AutomaticCalibrationMethod { IsEnabled = true } };
            SelectedCalibrationMethod(step) = automatic;

            CheckedChanged(step);
            Assert.IsFalse(step.NextIsActive);

            automatic.IsChecked = true;
            CheckedChanged(step);
            Assert.IsTrue(step.NextIsActive);
        }

        /// <summary>
        /// The calibration verification of a sensor that lies on its nominal line (8 V/mm: -2 V at
        /// the initial air gap of 0.5 mm, -2 V per eighth of the 2 mm range): its calibration point,
        /// measured at 1.45 mm with -9.6 V, gives the centre where -10 V lies, 1.5 mm, which the
        /// verdict compares with the tolerances.
        /// </summary>
        [TestMethod]
        public void CaliVeriCentre_OfASensorOnItsNominalLine_IsWhereMinus10VLies()
        {
            var header = new CaliVeriHeaderInformation { MeasuringRange = 2, ExpectedInitialAirGap = 0.5f, ReferenceSensitivity = 8 };
            var tools = new CaliVeriTools { MeasuredCenterPoint = 1.45 };

            new MeasureCaliStep(null, header, tools, -9.6, false);

            Assert.AreEqual(1.5, tools.MeasuredCenterPoint, 1e-6);
        }
    }
}
