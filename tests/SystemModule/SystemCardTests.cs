/*
 * Runs a device with one card on a free local TCP port, connects the program's TCP physical layer
 * to it, and talks to the card in hand-built transport frames addressed to 1: protocol 17 for
 * commands and the data exchange protocol for container reads and writes. Start must run before
 * any Send, since the link and device fields it sets are shared by every helper. Both the command
 * and the exchange helper read an error code from bytes 4 to 7 of the answer and take its payload
 * from byte 8 on.
 */
using System;
using System.Linq;
using System.Text;
using AtgCommonModule.AtgComInterface;
using CommonCalculationInterface;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using DeviceStandIn;
using DravaRia.AtgCommunication;
using DryIoc;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using PelraVia.GeneratedCode;
using RalveZo;
using SyvaTec.Authentication;
using SyvaTec.Commands;
using SyvaTec.Commands.TelterenCmds;
using SyvaTec.License;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyProtocolModule.EnhancedDataExechangeProtocol;
using WebServer = SyvaTec.Services.WebServerService.WebServerServiceImpl;

namespace DeviceUtility.Tests.SystemModule
{
    /// <summary>
    /// The ComCard Pro system card (SyvaTec) on the device stand-in. WendyProtocolModule's command execution and data
    /// exchange hold WPF types; their frames are sent here as they send them, over AtgCommonModule's link.
    /// </summary>
    [TestClass]
    public class SystemCardTests
    {
        private IContainer _container;
        private StandInDevice _device;
        private IPhysicalLayer _link;
        /// <summary>
        /// Raised before each frame, commands and container exchanges alike, so the first frame of
        /// a test carries 1.
        /// </summary>
        private ushort _seqNo;

        [TestInitialize]
        public void Init() => _container = AppContainer.Create();

        [TestCleanup]
        public void CleanUp()
        {
            // The null checks cover a test that ends before Start has set these.
            _link?.Disconnect();
            _device?.Dispose();
        }

        private void Start(params SystemUser[] users)
        {
            int port = TestPorts.FreePort();
            // Container 1 exists from the start so that the first container read has something to
            // return.
            var card = new Card(0, 1) { Containers = { [1] = new AtgContainer { Index = 1 } } };
            card.Users.AddRange(users);
            _device = new StandInDevice(port, new[] { card });
            _device.Start();
            _link = _container.Resolve<ITcpPhysicalLayerFactory>().Create("127.0.0.1", port);
            Assert.IsTrue(_link.Connect());
        }

        private byte[] Send(ushort protocolId, byte[] packet)
        {
            new TransportLayerPackage { DestinationAddress = 1, ProtocolId = protocolId, Payload = packet }.Send(_link);
            // Recv takes the next frame on the link as the answer, so requests must go one at a
            // time.
            return TransportLayerPackage.Recv(_link).Payload;
        }

        private byte[] Send(IWendyCommand cmd)
        {
            // The request is the command id, the sequence number and the serialized command, in
            // that order.
            byte[] answer = Send(17, BitConverter.GetBytes(cmd.GetCmdId()).Concat(BitConverter.GetBytes(++_seqNo)).Concat(ByteSerializer.ByteSerializer.ToByte(cmd)).ToArray());
            uint error = BitConverter.ToUInt32(answer, 4);
            // A nonzero code becomes an EnhancedCommandErrorException carrying it, so a refused
            // command fails the test where it is sent.
            return error == 0 ? answer.Skip(8).ToArray() : throw new EnhancedCommandErrorException(error);
        }

        private T Execute<T>(IWendyCommandWithResponseData<T> cmd) => cmd.HandleResponsePayload(Send(cmd));

        private AtgContainer Exchange(AbstractDataExchangeCmd cmd)
        {
            byte[] answer = Send((ushort)DataType.EnhancedDataExechange, cmd.GetCmdHeader().Concat(cmd.GetCommandPayload()).ToArray());
            // The code is handed to the command and asserted to be zero; only a GetContainerCmd
            // yields a container, and every other command gives null.
            cmd.HandleResponse(BitConverter.ToUInt32(answer, 4), answer.Skip(8).ToArray());
            Assert.AreEqual(0u, cmd.ErrorCode);
            return (cmd as GetContainerCmd)?.Result;
        }

        /// <summary>
        /// Login as ComCardProAuthenticateStrategy does it: the user gets the rights of the card's
        /// bit mask (bit n is right n).
        /// </summary>
        [TestMethod]
        public void Login_RightPasswordGivesTheUsersRights()
        {
            // Only the ManageLicense bit is set in the mask, so AdminWrite must come out false.
            Start(new SystemUser { LoginName = "jebert", FirstName = "Jonas", Password = "Sicher1234!", Rights = 1UL << (int)UserRights.ManageLicense });

            LoginViaCredentialsCmdResult r = Execute(new LoginViaCredentialsCmd("jebert", "Sicher1234!"));
            var user = new ComCardProUserInfo("jebert", r.FirstName, r.LastName, r.Role, r.RightBitmask);
            Assert.IsTrue(user.HasRightTo(UserRights.ManageLicense) && !user.HasRightTo(UserRights.AdminWrite));
            Assert.AreEqual("Jonas", user.FirstName);
        }

        /// <summary>
        /// The web server's config sent as WebServerServiceImpl sends it (revised against the card's
        /// container 1) and read back as it reads it; its block is written as its settings view
        /// model (which holds WPF types) writes it.
        /// </summary>
        [TestMethod]
        public void WebServerConfig_SentToTheCard_IsReadBack()
        {
            Start();
            var config = new AbstractServiceConfig(WebServer.ServiceName);
            WebServerCfg block = config.ConfigContainer.GetBlock(TelterenComCardAddress.WebServerConfig);
            block._Enabled = 1;
            block._SessionTimeout = 15;
            block._Whitelist[1] = 0x0700000A;

            // The card's current container is read first because the revised container is built
            // against it.
            AtgContainer current = Exchange(new GetContainerCmd(WebServer.WebServerServiceContainer, ++_seqNo));
            Exchange(new SetContainerCmd(config.CreateRevisedContainer(current), ++_seqNo));
            AtgContainer read = Exchange(new GetContainerCmd(WebServer.WebServerServiceContainer, ++_seqNo));

            // Parsing the read container anew checks the bytes the card stored, not the block
            // object written above.
            block = AbstractServiceConfig.CreateServiceConfig(read, WebServer.ServiceName).ConfigContainer.GetBlock(TelterenComCardAddress.WebServerConfig);
            Assert.AreEqual((byte)1, block._Enabled);
            Assert.AreEqual((ushort)15, block._SessionTimeout);
            // Only whitelist entry 1 was set; the other four stay zero.
            CollectionAssert.AreEqual(new uint[] { 0, 0x0700000A, 0, 0, 0 }, block._Whitelist);
        }
    }
}
