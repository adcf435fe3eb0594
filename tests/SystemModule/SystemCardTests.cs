using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using AtgCommonModule.AtgComInterface;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using DeviceStandIn;
using DravaRia.AtgCommunication;
using DryIoc;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using PelraVia.GeneratedCode;
using SyvaTec.Authentication;
using SyvaTec.Commands;
using SyvaTec.Commands.TelterenCmds;
using SyvaTec.License;
using WendyBaseInterface;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using Serializer = ByteSerializer.ByteSerializer;

namespace DeviceUtility.Tests.SystemModule
{
    /// <summary>
    /// The system card of the ComCard Pro (014 SyvaTec) on the device stand-in: login, user and
    /// licence commands as 014 builds them, sent as 068's command execution frames them (command id,
    /// sequence number, the command's bytes; answer with a 32-bit error code) over 003's link. The
    /// command execution, the login dialog and its strategy hold WPF types and cannot be created
    /// here; what the strategy does with the answer (ComCardProUserInfo) runs as it does.
    /// </summary>
    [TestClass]
    public class SystemCardTests
    {
        private const ulong ManageLicenseOnly = 1UL << (int)UserRights.ManageLicense;

        private IContainer _container;

        [TestInitialize]
        public void Init()
        {
            _container = AppContainer.Create();
        }

        private static int FreePort()
        {
            for (int port = 23000 + Environment.ProcessId % 10000; ; port++)
            {
                var listener = new TcpListener(IPAddress.Loopback, port);
                try
                {
                    listener.Start();
                    return port;
                }
                catch (SocketException)
                {
                }
                finally
                {
                    listener.Stop();
                }
            }
        }

        /// <summary>
        /// The link to the system card (0-1), sending a command as CommandExecutionImpl does and
        /// answering as its ExcuteCmd does: the response payload to the command, or the card's error
        /// code as EnhancedCommandErrorException.
        /// </summary>
        private sealed class CommandLink : IDisposable
        {
            private readonly IPhysicalLayer _layer;
            private ushort _seqNo;

            public CommandLink(IPhysicalLayer layer)
            {
                _layer = layer;
                Assert.IsTrue(_layer.Connect());
            }

            private byte[] Send(IWendyCommand cmd)
            {
                byte[] payload = Serializer.ToByte(cmd);
                byte[] packet = BitConverter.GetBytes(cmd.GetCmdId()).Concat(BitConverter.GetBytes(++_seqNo)).Concat(payload).ToArray();
                new TransportLayerPackage { SourceAddress = 0, DestinationAddress = 0x0001, ProtocolId = 17, Payload = packet }.Send(_layer);
                TransportLayerPackage answer = TransportLayerPackage.Recv(_layer);
                Assert.AreEqual(cmd.GetCmdId(), BitConverter.ToUInt16(answer.Payload, 0));
                Assert.AreEqual(_seqNo, BitConverter.ToUInt16(answer.Payload, 2));
                uint error = BitConverter.ToUInt32(answer.Payload, 4);
                if (error != 0)
                {
                    throw new EnhancedCommandErrorException(error);
                }
                return answer.Payload.Skip(8).ToArray();
            }

            public void Execute(IWendyCommand cmd) => Send(cmd);

            public T Execute<T>(IWendyCommandWithResponseData<T> cmd) => cmd.HandleResponsePayload(Send(cmd));

            public void Dispose() => _layer.Disconnect();
        }

        private CommandLink Link(int port) => new CommandLink(_container.Resolve<ITcpPhysicalLayerFactory>().Create("127.0.0.1", port));

        private static uint ErrorOf(Action command)
        {
            return Assert.ThrowsException<EnhancedCommandErrorException>(command).ErrorCode;
        }

        /// <summary>
        /// A login with the right password gives the user whom the card answers with, with the
        /// rights of its bit mask (bit n is the right of value n); a wrong password is refused with
        /// error 5, and a user who must change the password first gets error 25 and is not logged in
        /// until the password is changed.
        /// </summary>
        [TestMethod]
        public void Login_OnTheStandIn_RightPasswordGivesTheUsersRights_WrongOneError5_MustChangeError25()
        {
            var systemCard = new Card(0, 1);
            systemCard.Users.Add(new SystemUser { LoginName = "jebert", FirstName = "Jonas", LastName = "Ebert", Password = "Sicher1234!", Role = UserRoleType.OPERATOR, Rights = ManageLicenseOnly });
            systemCard.Users.Add(new SystemUser { LoginName = "newbie", Password = "Start1234!", ForcePasswordChange = true });
            int port = FreePort();
            using (var device = new StandInDevice(port, new[] { systemCard }))
            {
                device.Start();
                using (CommandLink link = Link(port))
                {
                    LoginViaCredentialsCmdResult result = link.Execute(new LoginViaCredentialsCmd("jebert", "Sicher1234!"));
                    var user = new ComCardProUserInfo("jebert", result.FirstName, result.LastName, result.Role, result.RightBitmask);
                    Assert.AreEqual("Ebert, Jonas", user.DisplayName);
                    Assert.AreEqual((byte)UserRoleType.OPERATOR, user.UserRole);
                    Assert.IsTrue(user.HasRightTo(UserRights.ManageLicense));
                    Assert.IsFalse(user.HasRightTo(UserRights.AdminWrite));
                    Assert.IsFalse(user.HasRightTo(UserRights.FirmwareUpdates_KeySwitch));

                    Assert.AreEqual(5u, ErrorOf(() => link.Execute(new LoginViaCredentialsCmd("jebert", "Sicher1234?"))));
                    Assert.AreEqual(5u, ErrorOf(() => link.Execute(new LoginViaCredentialsCmd("nobody", "Sicher1234!"))));

                    Assert.AreEqual(25u, ErrorOf(() => link.Execute(new LoginViaCredentialsCmd("newbie", "Start1234!"))));
                    Assert.AreEqual("jebert", link.Execute(new GetConnectionInfoCmd()).LoginName);
                    link.Execute(new ChangeOwnPasswordCmd("newbie", "Start1234!", "Neu12345!"));
                    Assert.AreEqual(5u, ErrorOf(() => link.Execute(new LoginViaCredentialsCmd("newbie", "Start1234!"))));
                    link.Execute(new LoginViaCredentialsCmd("newbie", "Neu12345!"));
                    Assert.AreEqual("newbie", link.Execute(new GetConnectionInfoCmd()).LoginName);
                }
            }
        }

        /// <summary>
        /// Adding a user: the bytes the card receives are the command id 1712 and 014's layout (four
        /// 32-byte fields, login name and password ASCII, names UTF-8, then role, account enabled
        /// and force-password-change); the card then holds the user and answers GetUser with it.
        /// The last administrator cannot be deleted.
        /// </summary>
        [TestMethod]
        public void AddUser_BytesAsTheCardReceivesThem_AndTheUserReadBack()
        {
            var systemCard = new Card(0, 1);
            systemCard.Users.Add(new SystemUser { LoginName = "admin", Password = "Admin1234!" });
            var received = new List<byte[]>();
            int port = FreePort();
            using (var device = new StandInDevice(port, new[] { systemCard }))
            {
                CardPacketHandler commands = device.CardProtocols[17];
                device.CardProtocols[17] = (card, packet) =>
                {
                    received.Add(packet);
                    return commands(card, packet);
                };
                device.Start();
                using (CommandLink link = Link(port))
                {
                    link.Execute(new AddUserCmd("pmueller", "Peter", "Müller", "Sicher1234!", (byte)UserRoleType.OBSERVER, 1, 1));

                    byte[] packet = received.Last();
                    Assert.AreEqual(4 + 132, packet.Length);
                    Assert.AreEqual((ushort)1712, BitConverter.ToUInt16(packet, 0));
                    byte[] payload = packet.Skip(4).ToArray();
                    CollectionAssert.AreEqual(Encoding.ASCII.GetBytes("pmueller").Concat(new byte[24]).ToArray(), payload.Take(32).ToArray());
                    CollectionAssert.AreEqual(Encoding.UTF8.GetBytes("Müller").Concat(new byte[25]).ToArray(), payload.Skip(64).Take(32).ToArray());
                    CollectionAssert.AreEqual(Encoding.ASCII.GetBytes("Sicher1234!").Concat(new byte[21]).ToArray(), payload.Skip(96).Take(32).ToArray());
                    CollectionAssert.AreEqual(new byte[] { (byte)UserRoleType.OBSERVER, 1, 1 }, payload.Skip(128).Take(3).ToArray());

                    GetUserCmdResult user = link.Execute(new GetUserCmd("pmueller"));
                    Assert.AreEqual("Peter", user.FirstName);
                    Assert.AreEqual("Müller", user.LastName);
                    Assert.AreEqual((byte)UserRoleType.OBSERVER, user.Role);
                    Assert.AreEqual((byte)1, user.ForcePasswordChange);

                    Assert.AreEqual((uint)EnhancedCommandExecutionErrorCodes.REMOVE_LAST_ADMIN, ErrorOf(() => link.Execute(new DeleteUserCmd("admin"))));
                    link.Execute(new DeleteUserCmd("pmueller"));
                    Assert.AreEqual((uint)EnhancedCommandExecutionErrorCodes.INVALID_LOGIN_NAME, ErrorOf(() => link.Execute(new GetUserCmd("pmueller"))));
                }
            }
        }

        /// <summary>
        /// A licence key whose checksum fits the chosen com card passes the dialog, which hands its
        /// 40-digit part to the SetLicense command (format 1, its length, the key in 300 bytes); the
        /// card itself checks the licence, and the stand-in refuses it.
        /// </summary>
        [TestMethod]
        public void WellFormedLicenceKey_PassesTheDialog_AndIsRefusedByTheCard()
        {
            var serial = new Mock<IDeviceKey>();
            serial.SetupGet(x => x.DisplayName).Returns("21530042");
            var comCard = new Mock<ILicenseApplicableDevice>();
            comCard.SetupGet(x => x.Key).Returns(serial.Object);
            comCard.SetupGet(x => x.LicensePrefix).Returns("CP");
            string sha = "0123456789ABCDEF0123456789ABCDEF01234567";
            string crc = _container.Resolve<CommonCalculationInterface.ICrcManager>().CalcCRC(Encoding.ASCII.GetBytes("CP" + "21530042" + sha)).ToString("X4");

            var viewModel = new EnterLicenseViewmodel { SelectedComcard = comCard.Object, LicenseKey = sha + crc };
            Assert.IsTrue(viewModel.ResultReady);
            Assert.AreEqual(sha, viewModel.Result);

            var received = new List<byte[]>();
            int port = FreePort();
            using (var device = new StandInDevice(port, new[] { new Card(0, 1) }))
            {
                CardPacketHandler commands = device.CardProtocols[17];
                device.CardProtocols[17] = (card, packet) =>
                {
                    received.Add(packet);
                    return commands(card, packet);
                };
                device.Start();
                using (CommandLink link = Link(port))
                {
                    Assert.AreEqual(5u, ErrorOf(() => link.Execute(new SetLicense((string)viewModel.Result))));
                }
            }
            byte[] payload = received.Single().Skip(4).ToArray();
            Assert.AreEqual(SystemCardCommandIds.SET_LICENSE, BitConverter.ToUInt16(received.Single(), 0));
            Assert.AreEqual(4 + 300, payload.Length);
            Assert.AreEqual((byte)1, payload[1]);
            Assert.AreEqual((ushort)40, BitConverter.ToUInt16(payload, 2));
            CollectionAssert.AreEqual(Encoding.ASCII.GetBytes(sha), payload.Skip(4).Take(40).ToArray());
        }
    }
}
