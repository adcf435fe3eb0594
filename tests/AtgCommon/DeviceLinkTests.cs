using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AtgCommonModule.AtgComInterface;
using DeviceStandIn;
using DravaRia.AtgCommunication;
using DryIoc;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DeviceUtility.Tests.AtgCommon
{
    /// <summary>
    /// AtgCommonModule's link against the device stand-in (stubs/Device) on 127.0.0.1: the TCP link with its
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
        /// The device closes the link inside a package: the package is not taken as complete.
        /// </summary>
        [TestMethod]
        public void Recv_LinkClosedInsideAPackage_Fails()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task device = Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    var ping = new byte[14];
                    for (int read = 0; read < ping.Length; )
                    {
                        read += stream.Read(ping, read, ping.Length - read);
                    }
                    // the ping's answer from address 1 to 0 (protocol 5, payload 0, 1)
                    stream.Write(new byte[] { 1, 0, 0, 0, 1, 0, 5, 0, 14, 0, 0, 0, 0, 1 });
                    // a package of 16 bytes from card 3 (protocol 17), of which 13 are sent
                    stream.Write(new byte[] { 1, 0, 0, 0, 3, 0, 17, 0, 16, 0, 0, 0, 42 });
                }
            });
            IPhysicalLayer layer = _container.Resolve<ITcpPhysicalLayerFactory>().Create("127.0.0.1", port);
            try
            {
                Assert.IsTrue(layer.Connect());
                device.Wait();

                Assert.ThrowsExactly<EndOfStreamException>(() => TransportLayerPackage.Recv(layer));
            }
            finally
            {
                layer.Disconnect();
                listener.Stop();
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

        // AtgComInterface's constructor creates its WPF resource dictionary (the certificate dialog's
        // texts); the fields that Connect uses on this path are set without it.
        [UnsafeAccessor(UnsafeAccessorKind.Field, Name = "_physicalLayer")]
        private static extern ref IPhysicalLayer PhysicalLayerField(AtgComInterface comInterface);

        [UnsafeAccessor(UnsafeAccessorKind.Field, Name = "connectionStateMutex")]
        private static extern ref object ConnectionStateMutex(AtgComInterface comInterface);

        /// <summary>
        /// The link fails with an I/O error while it connects: Connect hands that error to its caller
        /// (it waited for ever).
        /// </summary>
        [TestMethod]
        public void ComInterfaceConnect_LinkFailsWithIOError_ThrowsIt()
        {
            var comInterface = (AtgComInterface)RuntimeHelpers.GetUninitializedObject(typeof(AtgComInterface));
            PhysicalLayerField(comInterface) = new FailingLink();
            ConnectionStateMutex(comInterface) = new object();

            Task connect = Task.Run(() => Assert.ThrowsExactly<IOException>(() => comInterface.Connect()));

            Assert.IsTrue(connect.Wait(10000), "Connect did not return");
        }

        /// <summary>A USB or TCP link whose connect fails with an I/O error.</summary>
        private class FailingLink : IPhysicalLayer
        {
            public bool Connect() => throw new IOException("device not reachable");
            public bool Disconnect() => true;
            public bool Reconnect() => false;
            public void Write(byte[] buffer) => throw new IOException("not connected");
            public byte[] Read(int len) => throw new IOException("not connected");
            public bool Connected => false;
            public string ConnectionName => "failing link";
            public ConnectionQualityEnum ConnectionQuality => ConnectionQualityEnum.FullConnectivity;
        }
    }
}
