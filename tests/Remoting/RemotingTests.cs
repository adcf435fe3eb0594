using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonUIInterface.AppHandling;
using CommonUIInterface.Parameter;
using CommonUIInterface.Remote;
using CommonUIInterface.UiTaskHandler;
using DravaRia.AtgCommunication;
using DryIoc;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using Prism.Events;
using RemotingInterface;
using RemotingModule;
using RemotingModule.ProfileWrappers;
using RemotingModule.RemoteConsole;
using ValdeVia.Profile;

namespace DeviceUtility.Tests.Remoting
{
    /// <summary>
    /// The remote automation interface (RemotingModule) started with -Remoting: the profile service that a
    /// client reaches at tcp://host:9988/ProfileService and the text console on port 9989. The
    /// module's start, GetAtgProfile and every call of a profile wrapper pass through WPF
    /// (Application, MessageBox, the dispatcher) and the devices and profiles need WPF at
    /// construction, so without the WPF runtime the profile job stops at the module's start and is
    /// inconclusive here; the service's own error paths and the console run below the window.
    /// </summary>
    [TestClass]
    public class RemotingTests
    {
        [TestCleanup]
        public void Cleanup()
        {
            ParameterParser.Parse(new string[0]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Start(RemotingModule.RemotingModule module)
        {
            module.OnInitialized(null);
        }

        /// <summary>
        /// The module started with -Remoting serves ProfileService as one singleton at
        /// tcp://host:9988/ProfileService; the transport is the Framework's remoting, so the
        /// client's calls are made here on a service of that class. GetAtgProfile creates the
        /// profile on the dispatcher and hands out -1 without a WPF application; the handle is made
        /// here as it does there.
        /// </summary>
        [TestMethod]
        public void Client_GetsAHandle_SetsAParameterAndReadsItBack_AWrongTypeGivesTheServicesError()
        {
            ParameterParser.Parse(new[] { "-Remoting" });
            var container = AppContainer.Create();
            var module = container.Resolve<RemotingModule.RemotingModule>();
            try
            {
                Start(module);
            }
            catch (FileNotFoundException e)
            {
                Assert.Inconclusive("The module's start needs the WPF runtime: " + e.Message);
            }
            try
            {
                IProfileService client = new ProfileService();
                Assert.IsTrue(client.CheckCompability(4));
                var service = (ProfileService)client;
                int handle = service.GetProfileHandle(service.CreateProfile("WendyCom", "ComCard Configuration"));

                client.SetParameter(handle, "Basic.CardName", "Pump 7");
                Assert.IsFalse(client.ErrorDetected(handle));
                Assert.AreEqual("Pump 7", client.GetParameter<string>(handle, "Basic.CardName"));
                // A name the wrapper does not know is skipped without an error.
                client.SetParameter(handle, "Basic.Colour", "red");
                Assert.IsFalse(client.ErrorDetected(handle));

                client.SetParameter(handle, "Basic.CardName", 7);
                Assert.IsTrue(client.ErrorDetected(handle));
                StringAssert.Contains(client.GetErrorText(handle), "Parameter type mismatch");
                Assert.AreEqual("Pump 7", client.GetParameter<string>(handle, "Basic.CardName"));

                client.Free(handle);
                Assert.AreEqual("No such handle", client.GetErrorText(handle));
            }
            finally
            {
                container.Resolve<IEventAggregator>().GetEvent<MainWindowsClosedEvent>().Publish(null);
            }
        }

        /// <summary>
        /// GetProfile(name) asks for a profile without a module type; a name that no profile
        /// factory holds is refused with the service's own message, as an unknown module type is.
        /// </summary>
        [TestMethod]
        public void ProfileWithoutOrWithAnUnknownModuleType_IsRefusedWithTheServicesMessage()
        {
            var locator = new Mock<CommonServiceLocator.IServiceLocator>();
            locator.Setup(l => l.GetAllInstances<AbstractConfigProfileFactory>()).Returns(new AbstractConfigProfileFactory[0]);
            CommonServiceLocator.ServiceLocator.SetLocatorProvider(() => locator.Object);
            var service = new ProfileService();

            var e = Assert.ThrowsExactly<NotImplementedException>(() => service.CreateProfile(null, "Speed Profile"));
            Assert.AreEqual("Module type '' does not support parameter-mapping for profile 'Speed Profile'. Supported profiles are ''.", e.Message);
            e = Assert.ThrowsExactly<NotImplementedException>(() => service.CreateProfile("WendyScope", "Speed Profile"));
            Assert.AreEqual("Profiling is not implemented for module type 'WendyScope'", e.Message);
        }

        /// <summary>
        /// The ComCard Pro's "Allow reboot by Modbus/OPC UA" (a Basic parameter of its wrapper, which
        /// runs on the dispatcher): a change marks the settings changed, is written into the
        /// configuration's basis info and read back from the card's bytes as loaded, not changed.
        /// </summary>
        [TestMethod]
        public void ComCardProAllowReboot_WrittenIntoTheConfiguration_IsReadBack()
        {
            AppContainer.Create();
            var settings = new DixonComCardBasicViewModel("A6500-CP", "ATG-System");
            settings.AllowReboot = true;
            Assert.IsTrue(settings.HasChanges);
            var config = new AtgContainer();
            settings.WriteToContainer(config);

            var read = new DixonComCardBasicViewModel("A6500-CP", "ATG-System");
            read.ReadFromContainer(AtgContainer.FromBytes(config.GetBytes()));
            Assert.IsTrue(read.AllowReboot);
            Assert.IsFalse(read.HasChanges);
        }

        /// <summary>
        /// The wrappers whose Point_01 to Point_32 parameters write a linearization table: into the
        /// list of points or through the channel's LinearizationViewModel.
        /// </summary>
        private static readonly Type[] LinearizationWrappers =
        {
            typeof(WendyDualChannelProfileWrapper), typeof(DixonDualChannelProfileWrapper),
            typeof(DixonAbsoluteShaftVibrationProfileWrapper), typeof(Dixon2AbsoluteShaftVibrationProfileWrapper),
            typeof(Dixon4AbsoluteShaftVibrationProfileWrapper), typeof(Zalmevan2AbsoluteShaftVibrationProfileWrapper),
            typeof(DixonAbstractStatCombinedProfileWrapper), typeof(WendyAbstractStatCombinedProfileWrapper),
            typeof(WendyAbstractSMaxProfileWrapper),
        };

        /// <summary>
        /// What a point asks of the service locator: editors of its two numbers, which its checks
        /// ask (the program's editors listen through WPF's weak events), and no i18n manager (whose
        /// interface names WPF types): its texts are not read.
        /// </summary>
        private static void LinearizationServices()
        {
            var editors = new Mock<IElementListCreator> { DefaultValue = DefaultValue.Mock };
            var locator = new Mock<CommonServiceLocator.IServiceLocator>();
            locator.Setup(l => l.GetInstance<IElementListCreator>()).Returns(editors.Object);
            CommonServiceLocator.ServiceLocator.SetLocatorProvider(() => locator.Object);
        }

        /// <summary>
        /// A table of three points (1 V / 10, 2 V / 20, 3 V / 30, lines 1 to 3) as the wrapper's
        /// setter takes it, and that setter. The wrapper's profile and the view model's constructor
        /// need WPF (a DispatcherTimer), so both are made without their constructors, the view
        /// model with its points, commands and (where it has them) voltage limits as its field
        /// initializers set them.
        /// </summary>
        private static (Action<byte, string> set, IList points) LinearizationTable(Type wrapper)
        {
            MethodInfo setter = null;
            for (var t = wrapper; setter == null; t = t.BaseType)
                setter = t.GetMethod("SetLinearizationPoint", BindingFlags.Instance | BindingFlags.NonPublic);
            var table = setter.GetParameters()[0].ParameterType;
            var viewModel = table.IsGenericType ? null : RuntimeHelpers.GetUninitializedObject(table);
            var pointsType = viewModel == null ? table : table.GetProperty("Points").PropertyType;
            var points = (IList)Activator.CreateInstance(pointsType);
            if (viewModel != null)
            {
                table.GetField("_points", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(viewModel, points);
                table.GetMethod("InitCommands", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(viewModel, null);
                table.GetField("VoltageLimitLow")?.SetValue(viewModel, -25f);
                table.GetField("VoltageLimitHigh")?.SetValue(viewModel, 25f);
            }
            var pointType = pointsType.GetGenericArguments()[0];
            for (int i = 1; i <= 3; i++)
            {
                dynamic point = Activator.CreateInstance(pointType);
                point.Voltage = i;
                point.PositionInMm = 10 * i;
                point.LineNumber = i;
                points.Add(point);
            }
            var target = RuntimeHelpers.GetUninitializedObject(wrapper);
            return ((idx, value) =>
            {
                try
                {
                    setter.Invoke(target, new object[] { viewModel ?? points, idx, value });
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Throw(e.InnerException);
                }
            }, points);
        }

        /// <summary>
        /// A client writes Point_02 of a table of three: the point is replaced and the lines stay
        /// numbered 1 to 3 by position.
        /// </summary>
        [TestMethod]
        public void LinearizationPoint_WrittenOverAPointInTheMiddle_LinesStayNumberedByPosition()
        {
            LinearizationServices();
            foreach (var wrapper in LinearizationWrappers)
            {
                var (set, points) = LinearizationTable(wrapper);
                set(1, "2;25");
                Assert.AreEqual(3, points.Count, wrapper.Name);
                Assert.AreEqual(25f, ((dynamic)points[1]).PositionInMm, wrapper.Name);
                CollectionAssert.AreEqual(new[] { 1, 2, 3 }, points.Cast<dynamic>().Select(p => (int)p.LineNumber).ToArray(), wrapper.Name);
            }
        }

        /// <summary>
        /// A client writes Point_02 with a number that does not parse: the write fails with the
        /// parse error and the point it was to replace stays, numbered as before.
        /// </summary>
        [TestMethod]
        public void LinearizationPoint_AValueThatDoesNotParse_KeepsThePointItWasToReplace()
        {
            LinearizationServices();
            foreach (var wrapper in LinearizationWrappers)
            {
                var (set, points) = LinearizationTable(wrapper);
                Assert.ThrowsExactly<FormatException>(() => set(1, "2;twenty"), wrapper.Name);
                Assert.AreEqual(3, points.Count, wrapper.Name);
                Assert.AreEqual(2f, ((dynamic)points[1]).Voltage, wrapper.Name);
                CollectionAssert.AreEqual(new[] { 1, 2, 3 }, points.Cast<dynamic>().Select(p => (int)p.LineNumber).ToArray(), wrapper.Name);
            }
        }

        /// <summary>
        /// A client of the text console: each line a command and one line back; the wait cursor
        /// that the interpreter sets around a command is the window's. A command that a module
        /// registers with eight parameters runs with them.
        /// </summary>
        [TestMethod]
        public void RemoteConsole_AnswersEachCommandOfAClient_AndQuitEndsTheSession()
        {
            var container = AppContainer.Create(typeof(ConsoleInterpreter));
            container.RegisterInstance(new Mock<IUiTaskHandler>().Object);
            var console = new RemoteConsoleImpl();
            try
            {
                console.Start();
            }
            catch (SocketException e)
            {
                Assert.Inconclusive("Port " + RemoteConsoleImpl.PORT + " is taken: " + e.Message);
            }
            try
            {
                using (var client = new TcpClient("127.0.0.1", RemoteConsoleImpl.PORT))
                using (var reader = new StreamReader(client.GetStream(), Encoding.UTF8))
                using (var writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true })
                {
                    Func<string, string> exec = cmd =>
                    {
                        writer.WriteLine(cmd);
                        return reader.ReadLine();
                    };

                    Assert.AreEqual("hello", exec("!Echo: \"hello\";"));
                    Assert.AreEqual("ListAllCmds,Echo,Help,Quit,CloseMachineStudio", exec("!ListAllCmds;"));
                    string moved = null;
                    container.Resolve<IConsoleInterpreter>().AddFunktion<int, int, int, int, int, int, int, string>("Move",
                        (a, b, c, d, e, f, g, unit) => moved = string.Join(",", a, b, c, d, e, f, g, unit));
                    Assert.AreEqual("", exec("!Move:1,2,3,4,5,6,7,mm;"));
                    Assert.AreEqual("1,2,3,4,5,6,7,mm", moved);
                    Assert.AreEqual("Function unknown", exec("!Reboot;"));
                    Assert.AreEqual("Message: wrong amount of parameters", exec("!Echo:a,b;"));
                    // Not a command: nothing to run, an empty answer.
                    Assert.AreEqual("", exec("Echo hello"));
                    Assert.IsNull(exec("!Quit;"));
                }
            }
            finally
            {
                console.Stop();
            }
        }
    }
}
