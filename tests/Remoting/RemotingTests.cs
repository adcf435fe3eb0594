using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using CommonDeviceInterface.Profile;
using CommonUIInterface.AppHandling;
using CommonUIInterface.Parameter;
using CommonUIInterface.UiTaskHandler;
using DravaRia.AtgCommunication;
using DryIoc;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using Prism.Events;
using RemotingInterface;
using RemotingModule;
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
        /// A client of the text console: each line a command and one line back; the wait cursor
        /// that the interpreter sets around a command is the window's.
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
