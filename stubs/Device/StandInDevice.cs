// Stand-in for the device (a com card with the cards of its rack); the device itself is not rebuilt.
// A plain program that lets the program's link code run here, on 127.0.0.1 only:
// - it announces itself to the program's discovery (AtgIpAutoDiscoverService) by the UDP packet that
//   the service reads, every second;
// - it speaks the link as 003 (AtgCommonModule.AtgComInterface) speaks it, with the program's own
//   framing (TransportLayerPackage): plain TCP, the echo command (ping, ProtocolIds.CmdProtocolPing)
//   and packets to the card addresses (rack << 8 | slot; the com card itself is 0-1);
// - it holds the cards it is given at its start with their containers, and keeps what the program
//   writes into them while it runs.
// The card protocols are not answered here: a card connection's packets go to the handler registered
// for their protocol id in CardProtocols (none yet); packets to an absent card or protocol get no answer.
//
// Run: dotnet run --project stubs/Device -- [port] [folder]
//   port   TCP port on 127.0.0.1, 4838 by default
//   folder one subfolder per card, named "<rack>-<slot>" (e.g. "0-1", "0-3"), holding that card's
//          container files (the bytes of AtgContainer.GetBytes())
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using AtgCommonModule.AtgComInterface;
using CommonServiceLocator;
using DravaRia;
using DravaRia.AtgCommunication;
using PelraVia;

namespace DeviceStandIn
{
    /// <summary>A card in the rack of the device, with its containers by index.</summary>
    public class Card
    {
        public Card(byte rack, byte slot)
        {
            Rack = rack;
            Slot = slot;
        }

        public byte Rack { get; }
        public byte Slot { get; }
        public ushort Address => (ushort)((Rack << 8) | Slot);
        public Dictionary<ushort, AtgContainer> Containers { get; } = new Dictionary<ushort, AtgContainer>();
    }

    /// <summary>
    /// Answers one packet that the program sent to a card; the packets returned go back to the
    /// program from that card.
    /// </summary>
    public delegate IEnumerable<(ushort ProtocolId, byte[] Payload)> CardPacketHandler(Card card, byte[] payload);

    public class StandInDevice : IDisposable
    {
        public const int DefaultPort = 4838;
        // as AtgIpAutoDiscoverService reads the broadcast: port, magic number of a com card, 36 bytes
        private const int DiscoveryPort = 0x424F;
        private const int MagicNumber = 0x424F4220;
        private const int AnnouncementLength = 36;

        private readonly TcpListener _listener;
        private readonly UdpClient _udp = new UdpClient();
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private volatile bool _running;

        public StandInDevice(int port, IEnumerable<Card> cards, string name = "Device stand-in")
        {
            Port = port;
            Name = name;
            Cards = cards.ToDictionary(c => c.Address);
            if (!Cards.ContainsKey(0x0001))
            {
                Cards[0x0001] = new Card(0, 1);
            }
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port { get; }
        public string Name { get; }
        public IDictionary<ushort, Card> Cards { get; }

        /// <summary>The card protocols by protocol id; later issues register theirs here.</summary>
        public IDictionary<ushort, CardPacketHandler> CardProtocols { get; } = new Dictionary<ushort, CardPacketHandler>();

        public void Start()
        {
            _listener.Start();
            _running = true;
            new Thread(Accept) { IsBackground = true, Name = "Device-Accept" }.Start();
            new Thread(Announce) { IsBackground = true, Name = "Device-Announce" }.Start();
        }

        public void Dispose()
        {
            _running = false;
            _listener.Stop();
            _udp.Close();
            lock (_clients)
            {
                _clients.ForEach(c => c.Close());
                _clients.Clear();
            }
        }

        private void Accept()
        {
            while (_running)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    // stopped
                    return;
                }
                lock (_clients)
                {
                    _clients.Add(client);
                }
                new Thread(() => Serve(client)) { IsBackground = true, Name = "Device-Link" }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            var link = new StreamLink(client.GetStream());
            try
            {
                while (_running)
                {
                    foreach (var answer in Answer(TransportLayerPackage.Recv(link)))
                    {
                        answer.Send(link);
                    }
                }
            }
            catch (Exception)
            {
                // the program closed the link, or the stand-in was stopped
            }
            finally
            {
                client.Close();
                lock (_clients)
                {
                    _clients.Remove(client);
                }
            }
        }

        private List<TransportLayerPackage> Answer(TransportLayerPackage package)
        {
            var answers = new List<TransportLayerPackage>();
            if (!Cards.TryGetValue(package.DestinationAddress, out Card card))
            {
                return answers;
            }

            IEnumerable<(ushort ProtocolId, byte[] Payload)> replies;
            if (package.ProtocolId == (ushort)ProtocolIds.CmdProtocolPing && package.Payload.Length >= 2 &&
                package.Payload[0] == 0 && package.Payload[1] == 0)
            {
                // echo command: type 0, code 1 = answer
                replies = new[] { (package.ProtocolId, new byte[] { 0, 1 }) };
            }
            else if (CardProtocols.TryGetValue(package.ProtocolId, out CardPacketHandler handler))
            {
                replies = handler(card, package.Payload);
            }
            else
            {
                return answers;
            }

            foreach (var reply in replies)
            {
                answers.Add(new TransportLayerPackage
                {
                    SourceAddress = card.Address,
                    DestinationAddress = package.SourceAddress,
                    ProtocolId = reply.ProtocolId,
                    Payload = reply.Payload
                });
            }
            return answers;
        }

        private void Announce()
        {
            var packet = new byte[AnnouncementLength];
            BitConverter.GetBytes(MagicNumber).CopyTo(packet, 0);
            byte[] name = Encoding.ASCII.GetBytes(Name);
            Array.Copy(name, 0, packet, 8, Math.Min(name.Length, 20));
            IPAddress.Loopback.GetAddressBytes().CopyTo(packet, 28);
            BitConverter.GetBytes((short)Port).CopyTo(packet, 32);
            var target = new IPEndPoint(IPAddress.Loopback, DiscoveryPort);

            while (_running)
            {
                try
                {
                    _udp.Send(packet, packet.Length, target);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                }
                Thread.Sleep(1000);
            }
        }

        /// <summary>The server end of the link, as the program's framing reads and writes it.</summary>
        private class StreamLink : IPhysicalLayer
        {
            private readonly NetworkStream _stream;

            public StreamLink(NetworkStream stream)
            {
                _stream = stream;
            }

            public void Write(byte[] buffer)
            {
                _stream.Write(buffer, 0, buffer.Length);
            }

            public byte[] Read(int len)
            {
                var res = new byte[len];
                int read = 0;
                while (read < len)
                {
                    int bytes = _stream.Read(res, read, len - read);
                    if (bytes == 0)
                    {
                        throw new EndOfStreamException();
                    }
                    read += bytes;
                }
                return res;
            }

            public bool Connected => true;
            public bool Connect() => true;
            public bool Disconnect() => true;
            public bool Reconnect() => true;
            public string ConnectionName => "program";
            public ConnectionQualityEnum ConnectionQuality => ConnectionQualityEnum.FullConnectivity;
        }

        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
            var cards = new List<Card>();
            if (args.Length > 1)
            {
                UseProgramBlocks();
                cards = LoadCards(args[1]);
            }

            using (var device = new StandInDevice(port, cards))
            {
                device.Start();
                Console.WriteLine("Device stand-in on 127.0.0.1:{0}, cards {1}; Ctrl+C ends it.", port,
                    string.Join(", ", device.Cards.Values.Select(c => $"{c.Rack}-{c.Slot} ({c.Containers.Count} containers)")));
                var end = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) =>
                {
                    e.Cancel = true;
                    end.Set();
                };
                end.WaitOne();
            }
            return 0;
        }

        private static List<Card> LoadCards(string folder)
        {
            var cards = new List<Card>();
            foreach (string cardFolder in Directory.GetDirectories(folder))
            {
                string[] rackSlot = Path.GetFileName(cardFolder).Split('-');
                var card = new Card(byte.Parse(rackSlot[0]), byte.Parse(rackSlot[1]));
                foreach (string file in Directory.GetFiles(cardFolder))
                {
                    AtgContainer container = AtgContainer.FromBytes(File.ReadAllBytes(file));
                    card.Containers[container.Index] = container;
                }
                cards.Add(card);
            }
            return cards;
        }

        // Containers read their blocks through the program's block manager, which AbstractBlock finds
        // by the service locator. The program's types that need WPF do not load here and are left out.
        private static void UseProgramBlocks()
        {
            Type[] types;
            try
            {
                types = typeof(BlockManager).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            var blockManager = new BlockManager();
            blockManager.RegisterBlocks(new TypesOnly(types));
            ServiceLocator.SetLocatorProvider(() => new BlockManagerLocator(blockManager));
        }

        private class TypesOnly : Assembly
        {
            private readonly Type[] _types;

            public TypesOnly(Type[] types)
            {
                _types = types;
            }

            public override Type[] GetTypes() => _types;
        }

        private class BlockManagerLocator : ServiceLocatorImplBase
        {
            private readonly IBlockManager _blockManager;

            public BlockManagerLocator(IBlockManager blockManager)
            {
                _blockManager = blockManager;
            }

            protected override object DoGetInstance(Type serviceType, string key)
            {
                if (serviceType == typeof(IBlockManager))
                {
                    return _blockManager;
                }
                throw new ActivationException("The device stand-in has no " + serviceType.Name);
            }

            protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
            {
                return new[] { DoGetInstance(serviceType, null) };
            }
        }
    }
}
