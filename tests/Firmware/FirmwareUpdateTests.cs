using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using AtgCommonModule.AtgComInterface;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.DeviceFunctions;
using DeviceStandIn;
using DravaRia.AtgCommunication;
using DryIoc;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PelraVia.GeneratedCode;
using WendyProtocolModule.EnhancedCommandExecutionProtocol;
using WendyProtocolModule.EnhancedDataExechangeProtocol;
using ZalneTia.BootLoaderComCard;
using ZalneTia.BootLoaderCommands;
using Serializer = ByteSerializer.ByteSerializer;

namespace DeviceUtility.Tests.Firmware
{
    /// <summary>
    /// Firmware updates (002) of a com card on the device stand-in, from a package that the test
    /// makes and 003's BootLoaderManager reads, and the bootloader telegrams. The card devices,
    /// their device types and the protocol classes of 068 hold WPF types and cannot be created
    /// here: the com card's bootloader is created as BootLoaderCCFactory creates it for a com card,
    /// on 068's command execution and data exchange without their constructors (their WPF field is
    /// a Lazy that the update does not use), over a link to the card of 003's framing. The system
    /// update wizard (060) and its precondition checks create WPF types and the i18n manager's
    /// strings; they are checked by reading.
    /// </summary>
    [TestClass]
    public class FirmwareUpdateTests
    {
        private IContainer _container;
        private Card _comCard;
        private StandInDevice _device;
        private CardLink _link;
        private string _file;

        [TestInitialize]
        public void Init()
        {
            _container = AppContainer.Create();
            _file = Path.Combine(Path.GetTempPath(), "du-fw-" + Guid.NewGuid().ToString("N") + ".fwp");

            // the com card: hardware revision 3, firmware 1.0, bootloader 2.0 (the versions the
            // com card's bootloader takes)
            var info = new Info { ComponentAddr = BlockAddress.COMPONENT_INFO, Index = 1, Hardwareversion = 3 };
            info.Softwareversion.Major = 1;
            info.Bootloaderversion.Major = 2;
            var container = new AtgContainer { Index = 1 };
            container.SetBlock(info.Address, info);
            _comCard = new Card(0, 1);
            _comCard.Containers[container.Index] = container;

            int port = FreePort();
            _device = new StandInDevice(port, new[] { _comCard });
            _device.Start();
            _link = new CardLink(_container.Resolve<ITcpPhysicalLayerFactory>().Create("127.0.0.1", port), _comCard.Address);
        }

        [TestCleanup]
        public void Cleanup()
        {
            _link.Dispose();
            _device.Dispose();
            File.Delete(_file);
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
        /// The connection to one card of the stand-in as the program's socket hands it on, pinged
        /// every second as 003's com interface pings an idle link (its reads time out after 5 s);
        /// the login that a card asks for ends as the test sets it.
        /// </summary>
        private class CardLink : IAtgSocket, IDisposable
        {
            private readonly IPhysicalLayer _layer;
            private readonly List<Tuple<ushort, Action<byte[]>>> _handlers = new List<Tuple<ushort, Action<byte[]>>>();
            private volatile bool _open = true;

            public CardLink(IPhysicalLayer layer, ushort address)
            {
                _layer = layer;
                ConnectedAddr = address;
                Assert.IsTrue(_layer.Connect());
                new Thread(Receive) { IsBackground = true }.Start();
                new Thread(() =>
                {
                    while (_open)
                    {
                        try
                        {
                            Ping();
                        }
                        catch (Exception)
                        {
                            // link closed
                        }
                        Thread.Sleep(1000);
                    }
                }) { IsBackground = true }.Start();
            }

            private void Receive()
            {
                try
                {
                    while (true)
                    {
                        TransportLayerPackage package = TransportLayerPackage.Recv(_layer);
                        List<Action<byte[]>> targets;
                        lock (_handlers) targets = _handlers.Where(x => x.Item1 == package.ProtocolId).Select(x => x.Item2).ToList();
                        targets.ForEach(h => h(package.Payload));
                    }
                }
                catch (Exception)
                {
                    // link closed
                }
            }

            public AuthenticationAttemptResult LoginResult { get; set; } = AuthenticationAttemptResult.Failed;

            public int Logins { get; private set; }

            public ushort ConnectedAddr { get; }

            public ConnectionQualityEnum ConnectionQuality => ConnectionQualityEnum.FullConnectivity;

            public IUserInfo CurrentUser => null;

            public event EventHandler<Exception> ConnectionLost { add { } remove { } }

            public event EventHandler WaitDisconnect { add { } remove { } }

            public event EventHandler PingResponse { add { } remove { } }

            public event EventHandler CurrentUserChanged { add { } remove { } }

            public void AddPacketHandler(ushort protocolId, Action<byte[]> packetHandler)
            {
                lock (_handlers) _handlers.Add(Tuple.Create(protocolId, packetHandler));
            }

            public void RemovePacketHandler(Action<byte[]> packetHandler)
            {
                lock (_handlers) _handlers.RemoveAll(x => x.Item2 == packetHandler);
            }

            public void SendPacket(ushort protocolId, byte[] packet)
            {
                lock (_layer)
                {
                    new TransportLayerPackage { SourceAddress = 0, DestinationAddress = ConnectedAddr, ProtocolId = protocolId, Payload = packet }.Send(_layer);
                }
            }

            public void Ping()
            {
                SendPacket((ushort)ProtocolIds.CmdProtocolPing, new byte[2]);
            }

            public AuthenticationAttemptResult ForceAuthentication(CommonDeviceInterface.DeviceFunctions.ICredentials credentials = null)
            {
                Logins++;
                return LoginResult;
            }

            public T GetSharedData<T>() where T : class, new() => throw new NotSupportedException();

            public void Dispose()
            {
                _open = false;
                _layer.Disconnect();
            }
        }

        /// <summary>
        /// 068's protocol classes without their constructor: the fields that their commands use
        /// are created as the constructor does.
        /// </summary>
        private static T WithoutConstructor<T>(params string[] fields)
        {
            var protocol = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
            foreach (string name in fields)
            {
                FieldInfo field = typeof(T).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                field.SetValue(protocol, Activator.CreateInstance(field.FieldType));
            }
            return protocol;
        }

        /// <summary>The com card's bootloader, as BootLoaderCCFactory creates it for a com card.</summary>
        private IBootLoader ComCardBootLoader()
        {
            var execution = WithoutConstructor<CommandExecutionImpl>("pendingCmd", "socketMutex");
            var exchange = WithoutConstructor<EnhancedDataExechangeImpl>("pendingCmd", "socketMutex");
            GC.SuppressFinalize(exchange);
            execution.Socket = _link;
            exchange.Socket = _link;
            return new BootLoaderCCImpl(execution, exchange);
        }

        private static string Description(string device, string version)
        {
            return "<ContentDescription><Version>" + version + "</Version><MinVersion>1.0.0.0</MinVersion>" +
                   "<TargetPart>Firmware</TargetPart><TargetDevice>" + device + "</TargetDevice></ContentDescription>";
        }

        /// <summary>A package (OPC zip, format 2.3) with the firmware of a measurement card and of a com card.</summary>
        private byte[] WritePackage()
        {
            var random = new Random(25);
            byte[] measurementCardImage = new byte[1000];
            byte[] comCardImage = new byte[100000];
            random.NextBytes(measurementCardImage);
            random.NextBytes(comCardImage);
            var parts = new (string name, byte[] content)[]
            {
                ("FileFormatInfo.xml", Encoding.UTF8.GetBytes("<FileFormatVersion><Version>2.3</Version></FileFormatVersion>")),
                ("Um/ContentDescription.xml", Encoding.UTF8.GetBytes(Description("A6500-UM", "3.1.0.0"))),
                ("Um/Image", measurementCardImage),
                ("Cc/ContentDescription.xml", Encoding.UTF8.GetBytes(Description("A6500-CC", "1.2.0.0"))),
                ("Cc/Image", comCardImage)
            };
            using (Package package = Package.Open(_file, FileMode.Create))
            {
                foreach (var (name, content) in parts)
                {
                    PackagePart part = package.CreatePart(PackUriHelper.CreatePartUri(new Uri(name, UriKind.Relative)), "application/octet-stream");
                    using (Stream stream = part.GetStream())
                    {
                        stream.Write(content, 0, content.Length);
                    }
                }
            }
            return comCardImage;
        }

        /// <summary>
        /// As the firmware button does: the package's parts are read, the firmware part that the
        /// card's bootloader takes is chosen (the com card's, not the measurement card's) and sent
        /// in blocks of 64 KiB at their offsets, then written; the progress runs up to 90 while
        /// sending and reaches 100 when the card has written it, which is the package's image.
        /// </summary>
        [TestMethod]
        public void FirmwareUpdate_OfAComCard_SendsThePackagesImage_AndTheCardWritesIt()
        {
            byte[] comCardImage = WritePackage();
            IBootLoader bootLoader = ComCardBootLoader();

            var packages = _container.Resolve<IBootLoaderManager>().LoadFirmwarePackages(_file).ToList();
            IFirmwarePackage firmware = packages.FirstOrDefault(x => x.ContentDescription.TargetPart == "Firmware" && bootLoader.CanUploadImage(x.Image, x.ContentDescription));
            var progress = new List<(int Percent, string Msg)>();
            bool done = bootLoader.UploadImage((p, s) => progress.Add((p, s)), firmware.Image, firmware.ContentDescription.TargetDevice);

            Assert.AreEqual(2, packages.Count);
            Assert.AreEqual("A6500-CC", firmware.ContentDescription.TargetDevice);
            Assert.IsTrue(done, string.Join(" | ", progress));
            CollectionAssert.AreEqual(comCardImage, _comCard.WrittenImage);
            CollectionAssert.AreEqual(new[] { 0, 0, 0, 0, 45, 90, 90, 100 }, progress.Select(x => x.Percent).ToArray());
            Assert.AreEqual("Sending firmware ... 50.0 %", progress[4].Msg);
            Assert.AreEqual("Verifying firmware ... Done", progress.Last().Msg);
        }

        /// <summary>
        /// A card with its password protection on refuses the firmware (no rights): the program
        /// asks for the login, and when the user cancels it the update stops at the first block,
        /// so nothing reaches the card.
        /// </summary>
        [TestMethod]
        public void FirmwareUpdate_OfAPasswordProtectedCard_StopsWhenTheLoginIsCancelled_BeforeAnythingIsWritten()
        {
            byte[] comCardImage = WritePackage();
            IBootLoader bootLoader = ComCardBootLoader();
            _comCard.PasswordProtection = true;
            _link.LoginResult = AuthenticationAttemptResult.Aborted;

            var progress = new List<(int Percent, string Msg)>();
            bool done = bootLoader.UploadImage((p, s) => progress.Add((p, s)), comCardImage, "A6500-CC");

            Assert.IsFalse(done);
            Assert.AreEqual(1, _link.Logins);
            Assert.AreEqual("Sending firmware ... Failed", progress.Last().Msg);
            Assert.AreEqual(0, _comCard.ReceivedImage.Length);
            Assert.IsNull(_comCard.WrittenImage);
        }

        /// <summary>
        /// The payloads of the bootloader telegrams as the command execution serialises them: a
        /// firmware block and an image chunk start with their 32-bit offset (little-endian), the
        /// chunk taking its bytes from the image at that offset; erasing the EEPROM sends offset and
        /// length; the commands without payload send nothing; the image status is read from the
        /// card's answer.
        /// </summary>
        [TestMethod]
        public void BootloaderTelegrams_Bytes()
        {
            CollectionAssert.AreEqual(new byte[] { 0x00, 0x00, 0x01, 0x00, 7, 8, 9 }, Serializer.ToByte(new SendFirmwareBlockCommand(new byte[] { 7, 8, 9 }, 0x10000)));
            CollectionAssert.AreEqual(new byte[] { 0x84, 0x03, 0x00, 0x00, 1 }, Serializer.ToByte(new SendBootloaderFirmwareBlockCommand(new byte[] { 1 }, 900)));
            CollectionAssert.AreEqual(new byte[] { 0x02, 0x00, 0x00, 0x00, 3, 4 }, Serializer.ToByte(new ImageWriteCmd(2, new byte[] { 1, 2, 3, 4, 5 }, 2, 2)));
            CollectionAssert.AreEqual(new byte[8], Serializer.ToByte(new EraseEepromCmd(0, 0)));
            Assert.AreEqual(0, Serializer.ToByte(new EnterBootLoaderCommand()).Length);
            Assert.AreEqual(0, Serializer.ToByte(new ImageUpdateCmd()).Length);
            Assert.AreEqual(1u, new ImageUpdateStatusCmd().HandleResponsePayload(new byte[] { 1, 0, 0, 0 }).Status);
        }
    }
}
