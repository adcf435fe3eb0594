using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using AtgCommonModule.AtgComInterface;
using CommonDeviceInterface.DeviceFunctions;
using DeviceStandIn;
using DeviceUtility.Tests.WendyProtocol;
using DixonBaseInterface.DixonProtocol.EnhancedDataExechangeProtocol;
using DravaRia.AtgCommunication;
using DryIoc;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using PelraVia.GeneratedCode;
using SeldaRen.Authentication;
using SeldaRen.Commands;
using SeldaRen.Services.SystemLog.SystemLogExtensionExtended;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyProtocolModule.EnhancedCommandExecutionProtocol;
using WendyProtocolModule.EnhancedDataExechangeProtocol;

namespace DeviceUtility.Tests.SystemModule
{
    /// <summary>
    /// The classic com card (SeldaRen) on the device stand-in over AtgCommonModule's link: its login, its password,
    /// its status and its SD card. WendyProtocolModule's protocols and SeldaRen's login strategy hold WPF types when
    /// constructed: they are left unconstructed, with their socket to the card set.
    /// </summary>
    [TestClass]
    public class ClassicComCardTests
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
        private readonly Card _card = new Card(0, 1);
        private readonly Mock<IAtgSocket> _link = new Mock<IAtgSocket>();
        private readonly ConcurrentQueue<(ushort Id, Action<byte[]> Handler)> _handlers = new ConcurrentQueue<(ushort, Action<byte[]>)>();
        private StandInDevice _device;
        private IPhysicalLayer _layer;
        private string _sd;

        [TestInitialize]
        public void Init()
        {
            IContainer container = AppContainer.Create();
            var info = new Info { ComponentAddr = BlockAddress.COMPONENT_INFO, Index = 1 };
            var licence = new LicenseStatusBlock { ComponentAddr = BlockAddress.COMPONENT_STATUSMANAGER, Index = 3 };
            _card.Containers[1] = new AtgContainer { Index = 1 };
            _card.Containers[1].SetBlock(info.Address, info);
            _card.Containers[1].SetBlock(licence.Address, licence);
            _sd = Directory.CreateTempSubdirectory().FullName;
            _card.SdCard = _sd;
            int port = TestPorts.FreePort();
            _device = new StandInDevice(port, new[] { _card });
            _device.Start();
            _layer = container.Resolve<ITcpPhysicalLayerFactory>().Create("127.0.0.1", port);
            Assert.IsTrue(_layer.Connect());
            // the program's socket to the com card, over the link
            _link.Setup(x => x.ConnectedAddr).Returns(_card.Address);
            _link.Setup(x => x.AddPacketHandler(It.IsAny<ushort>(), It.IsAny<Action<byte[]>>())).Callback((ushort id, Action<byte[]> h) => _handlers.Enqueue((id, h)));
            _link.Setup(x => x.SendPacket(It.IsAny<ushort>(), It.IsAny<byte[]>())).Callback((ushort id, byte[] p) =>
                new TransportLayerPackage { DestinationAddress = _card.Address, ProtocolId = id, Payload = p }.Send(_layer));
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TransportLayerPackage package = TransportLayerPackage.Recv(_layer);
                        _handlers.Where(x => x.Id == package.ProtocolId).ToList().ForEach(x => x.Handler(package.Payload));
                    }
                }
                catch (Exception)
                {
                    // link closed
                }
            }) { IsBackground = true }.Start();
        }

        [TestCleanup]
        public void Cleanup()
        {
            _layer.Disconnect();
            _device.Dispose();
            Directory.Delete(_sd, true);
        }

        private T Protocol<T>() where T : class => StandInSocket.Protocol<T>(_link.Object);

        /// <summary>The strategy as SystemConnector starts it on the com card's connection.</summary>
        private ComCardAuthenticateStrategy Strategy()
        {
            var strategy = (ComCardAuthenticateStrategy)RuntimeHelpers.GetUninitializedObject(typeof(ComCardAuthenticateStrategy));
            strategy.Init(Mock.Of<IAtgComInterface>(x => x.GetCardConnection(0, 1) == _link.Object));
            return strategy;
        }

        /// <summary>The login that ForceAuthentication runs with the password entered (user level 2).</summary>
        private static AuthenticateResultEnum Login(ComCardAuthenticateStrategy strategy, string password) =>
            (AuthenticateResultEnum)typeof(ComCardAuthenticateStrategy).GetMethod("Authenticate", Private).Invoke(strategy, new object[] { 2u, password, "jebert" });

        private void LoginOnRequest(ComCardAuthenticateStrategy strategy, string password)
        {
            _link.Setup(x => x.ForceAuthentication(It.IsAny<ICredentials>())).Returns((ICredentials c) =>
                Login(strategy, (c as PasswordOnlyCredentials)?.Password ?? password) == AuthenticateResultEnum.Ok ? AuthenticationAttemptResult.Success : AuthenticationAttemptResult.Failed);
        }

        /// <summary>
        /// A card with a password: a wrong one is refused; the card's info is read before the login,
        /// its containers are refused (7) until the exchange has the program log in.
        /// </summary>
        [TestMethod]
        public void Login_WrongPasswordRefused_TheRightOneOpensTheDataExchange()
        {
            _card.Password = "Geheim1";
            var exchange = Protocol<EnhancedDataExechangeImpl>();
            ComCardAuthenticateStrategy strategy = Strategy();

            Assert.AreEqual(AuthenticateResultEnum.InvalidHash, Login(strategy, "geheim1"));
            LoginOnRequest(strategy, "Geheim1");
            Assert.IsInstanceOfType(exchange.GetBlock(BlockAddress.COMPONENT_INFO, 1), typeof(Info));
            _link.Verify(x => x.ForceAuthentication(It.IsAny<ICredentials>()), Times.Never);

            AtgContainer read = exchange.GetContainer(1);

            _link.Verify(x => x.ForceAuthentication(It.IsAny<ICredentials>()), Times.Once);
            Assert.AreEqual(2, read.AllBlocks.Count());
        }

        /// <summary>
        /// As the set-password button: refused (4) before the login, which runs with the old
        /// password; then set. A wrong old password is an invalid parameter (5).
        /// </summary>
        [TestMethod]
        public void SetPassword_LogsInWithTheOldPassword_AWrongOldPasswordIsRefused()
        {
            _card.Password = "Geheim1";
            var commands = Protocol<CommandExecutionImpl>();
            LoginOnRequest(Strategy(), "");

            commands.ExcuteCmd(new SetPassword("Geheim1", "Neu2"), new PasswordOnlyCredentials("Geheim1"));
            var refused = Assert.ThrowsException<EnhancedCommandErrorException>(() => commands.ExcuteCmd(new SetPassword("Geheim1", "Neu3")));

            _link.Verify(x => x.ForceAuthentication(It.IsAny<ICredentials>()), Times.Once);
            Assert.AreEqual("Neu2", _card.Password);
            Assert.AreEqual((uint)EnhancedCommandExecutionErrorCodes.INVALID_PARAM, refused.ErrorCode);
        }

        /// <summary>The licence status (4.3) written as valid: refused as a block not written (1).</summary>
        [TestMethod]
        public void LicenceStatus_WrittenValid_IsRefusedAndStaysInvalid()
        {
            var exchange = Protocol<EnhancedDataExechangeImpl>();

            var e = Assert.ThrowsException<EnhancedDataExchangeException>(() => exchange.SetBlock(new LicenseStatusBlock { ComponentAddr = BlockAddress.COMPONENT_STATUSMANAGER, Index = 3, _IsValid = 1 }));

            Assert.IsInstanceOfType(e.InnerException, typeof(EnhancedInvalidBlockException));
            Assert.AreEqual((byte)0, ((LicenseStatusBlock)exchange.GetBlock(BlockAddress.COMPONENT_STATUSMANAGER, 3))._IsValid);
        }

        /// <summary>
        /// The snapshot folder listed as GetSdCardState lists it (its entries with their own time),
        /// and the event logs read as LogEventHelper reads them (only .log and .zip files).
        /// </summary>
        [TestMethod]
        public void SdCard_SnapshotsListedAndEventLogsRead_UnderTheProgramsPaths()
        {
            var time = new DateTime(2024, 3, 1, 8, 30, 15, DateTimeKind.Utc);
            Directory.SetLastWriteTimeUtc(Directory.CreateDirectory(Path.Combine(_sd, "GRAB", "Grp1_Rec2")).FullName, time);
            Directory.CreateDirectory(Path.Combine(_sd, "eventlogs"));
            File.WriteAllBytes(Path.Combine(_sd, "eventlogs", "events.log"), SystemLogFileTests.Record(41, time, 66, 2, 12, 3, 1, 4, "ok")
                .Concat(SystemLogFileTests.Record(42, time, 70, 3, 20, 3, 2, 7, "done")).ToArray());
            File.WriteAllBytes(Path.Combine(_sd, "eventlogs", "notes.txt"), new byte[] { 1 });
            var exchange = Protocol<EnhancedDataExechangeImpl>();

            SdListFileInfo snapshot = exchange.ListFilesAsync(@"\GRAB").Result.Single();
            var entries = LogEventHelper.GetLogItems(exchange, int.MaxValue).Result;

            Assert.AreEqual("Grp1_Rec2", snapshot.Name);
            Assert.AreEqual(0x10, snapshot.Attributes);
            Assert.AreEqual(time, snapshot.LastAccessTime);
            CollectionAssert.AreEqual(new uint[] { 41, 42 }, entries.Select(x => x.SeqNr).ToArray());
        }

        /// <summary>A file that is not on the card: FileNotFoundException at once, not retried.</summary>
        [TestMethod]
        public void SdCard_MissingFile_IsNotFound()
        {
            var exchange = Protocol<EnhancedDataExechangeImpl>();

            var e = Assert.ThrowsException<FileNotFoundException>(() => exchange.GetFileDataAsync(@"\eventlogs\missing.log").GetAwaiter().GetResult());

            Assert.AreEqual(@"\eventlogs\missing.log", e.FileName);
            Assert.AreEqual(@"File '\eventlogs\missing.log' is not on the card.", e.Message);
        }
    }
}
