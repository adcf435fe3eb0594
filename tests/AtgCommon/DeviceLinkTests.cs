using System.Linq;
using AtgCommonModule.AtgComInterface;
using DeviceStandIn;
using DravaRia.AtgCommunication;
using DryIoc;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DeviceUtility.Tests.AtgCommon
{
    /// <summary>
    /// 003's link against the device stand-in (stubs/Device) on 127.0.0.1: the TCP link with its
    /// ping and a card's packages, and a refused port (discovery by its UDP announcement: in
    /// tests/DeviceFunctions).
    /// </summary>
    [TestClass]
    public class DeviceLinkTests
    {
        private IContainer _container;

        [TestInitialize]
        public void Init()
        {
            _container = AppContainer.Create();
        }

        /// <summary>
        /// The link comes up on plain TCP with the ping answered, and a package to a card address is
        /// answered from that card. AtgComInterface, which runs this link in the program, holds a
        /// WPF resource dictionary (its certificate dialog) and cannot be created here; its packages
        /// are the ones sent here, through the same physical layer.
        /// </summary>
        [TestMethod]
        public void Connect_PingsAndOpensACardConnection()
        {
            int port = TestPorts.FreePort();
            using (var device = new StandInDevice(port, new[] { new Card(0, 3) }))
            {
                device.CardProtocols[17] = (card, payload) => new[] { ((ushort)17, new[] { card.Slot }.Concat(payload).ToArray()) };
                device.Start();
                IPhysicalLayer layer = _container.Resolve<ITcpPhysicalLayerFactory>().Create("127.0.0.1", port);
                try
                {
                    Assert.IsTrue(layer.Connect());

                    new TransportLayerPackage { SourceAddress = 0, DestinationAddress = 0x0003, ProtocolId = 17, Payload = new byte[] { 42 } }.Send(layer);
                    TransportLayerPackage answer = TransportLayerPackage.Recv(layer);

                    Assert.AreEqual(0x0003, answer.SourceAddress);
                    Assert.AreEqual(0, answer.DestinationAddress);
                    Assert.AreEqual(17, answer.ProtocolId);
                    CollectionAssert.AreEqual(new byte[] { 3, 42 }, answer.Payload);
                }
                finally
                {
                    layer.Disconnect();
                }
            }
        }

        /// <summary>
        /// Nothing listens: TCP and then TLS are refused, and Connect reports it (AtgComInterface
        /// turns this into AtgPhysicalLayerConnectionException).
        /// </summary>
        [TestMethod]
        public void Connect_RefusedPort_Fails()
        {
            IPhysicalLayer layer = _container.Resolve<ITcpPhysicalLayerFactory>().Create("127.0.0.1", TestPorts.FreePort());

            Assert.IsFalse(layer.Connect());
            Assert.IsFalse(layer.Connected);
        }
    }
}
