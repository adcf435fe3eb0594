// Stand-in for the device (a com card with the cards of its rack); the device itself is not rebuilt.
// A plain program that lets the program's link code run here, on 127.0.0.1 only:
// - it announces itself to the program's discovery (AtgIpAutoDiscoverService) by the UDP packet that
//   the service reads, every second;
// - it speaks the link as AtgCommonModule (AtgCommonModule.AtgComInterface) speaks it, with the program's own
//   framing (TransportLayerPackage): plain TCP, the echo command (ping, ProtocolIds.CmdProtocolPing)
//   and packets to the card addresses (rack << 8 | slot; the com card itself is 0-1);
// - it holds the cards it is given at its start with their containers, and keeps what the program
//   writes into them while it runs.
// A card connection's packets go to the handler registered for their protocol id in CardProtocols;
// packets to an absent card or protocol get no answer. The stand-in answers as every card does:
// - data exchange (68's protocol 18): blocks and containers read and written (a block is found in
//   any container of the card), the card info, registrations kept per link and the changes they ask
//   for notified (CardAnswers.cs); a status block (component 4) is the card's own: a write of one is
//   refused with 1, the code of a block the card does not take;
// - the Dixon cards' multi-block write (DixonProtocolModule's command 20 of protocol 18: block count, then the
//   blocks): all blocks written, or none when one is not held or is a status block; a test
//   switches the card's refusal (MultiBlocksRefusal: 7 authorisation required, 22 system program
//   locked, 23 validation failed);
// - card commands (protocol 17, IxveRa's command classes): set password (the new password with the
//   hash of new and current password; the card keeps it, a wrong current password is refused with
//   5, invalid parameter), enable telnet, the developer console's text, whose reply is the text
//   back, and set time, reboot and reset to factory defaults (CardAnswers.cs);
// - when started as a legacy card (Legacy), only BobComCardModule's data exchange (protocol 2, get block) instead
//   of protocol 18;
// - the ComCard Pro system card's logins, user commands, licence refusal and files (SystemAnswers.cs);
// - the classic com card's login, and the refusals while a card has a password and the link has not
//   logged in (LoginAnswers.cs);
// - the cards' bootloader: firmware blocks and images, entering and leaving it, EEPROM erasure, with
//   its refusal while the card's password protection is on (BootloaderAnswers.cs).
//
// Run: dotnet run --project stubs/Device -- [port] [folder] [--legacy] [--user name:password] [--password password]
//   port     TCP port on 127.0.0.1, 4838 by default
//   folder   one subfolder per card, named "<rack>-<slot>" (e.g. "0-1", "0-3"), holding that card's
//            container files (the bytes of AtgContainer.GetBytes()) and in a subfolder "sd" the
//            files and folders of its SD card
//   --legacy the cards answer as legacy com cards
//   --user   a user of the system card (0-1) with every right
//   --password the cards' password, and their password protection is on
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using AtgCommonModule.AtgComInterface;
using CommonServiceLocator;
using DravaRia;
using DravaRia.AtgCommunication;
using IxveRa.Commands;
using PelraVia;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyProtocolModule.EnhancedDataExechangeProtocol;
using LegacyGetBlockCmd = BobComCardModule.DataExchangeProtocol.GetBlockCmd;

namespace DeviceStandIn
{
    /// <summary>A card in the rack of the device, with its containers by index.</summary>
    public partial class Card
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

        /// <summary>The password of the card's commands; empty: none set.</summary>
        public string Password { get; set; } = "";
        /// <summary>The error the card answers a multi-block write with; 0: it takes the blocks.</summary>
        public uint MultiBlocksRefusal { get; set; }
    }

    /// <summary>
    /// Answers one packet that the program sent to a card; the packets returned go back to the
    /// program from that card.
    /// </summary>
    public delegate IEnumerable<(ushort ProtocolId, byte[] Payload)> CardPacketHandler(Card card, byte[] payload);

    public partial class StandInDevice : IDisposable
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

        // answers of the card protocols: error codes as WendyProtocolModule reads them
        private const uint Ok = 0;
        private const uint InvalidBlock = 1;
        private const uint InvalidContainer = 2;
        private const uint Unauthorized = 7;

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
            CardProtocols[(ushort)DataType.EnhancedDataExechange] = DataExchange;
            CardProtocols[CommandProtocol] = Command;
            CardProtocols[LegacyProtocol] = LegacyDataExchange;
            UseSystemAnswers();
            UseBootloaderAnswers();
            UseLogin();
        }

        public int Port { get; }
        public string Name { get; }
        public IDictionary<ushort, Card> Cards { get; }

        /// <summary>The cards answer as legacy com cards: BobComCardModule's protocol only.</summary>
        public bool Legacy { get; set; }

        // protocol ids of the card commands (WendyProtocolModule CommandExecutionImpl) and of BobComCardModule's data exchange
        private const ushort CommandProtocol = 17;
        private const ushort LegacyProtocol = 2;

        /// <summary>The card protocols by protocol id; later issues register theirs here.</summary>
        public IDictionary<ushort, CardPacketHandler> CardProtocols { get; } = new Dictionary<ushort, CardPacketHandler>();

        public void Start()
        {
            KeepFactoryContainers();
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
            _link = link;
            try
            {
                while (_running && !_restart)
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
                if (_restart)
                {
                    // the card restarts once its answer has gone out
                    Thread.Sleep(200);
                }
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

        /// <summary>
        /// WendyProtocolModule's data exchange: request cmd id, sequence number, payload; answer cmd id, sequence
        /// number, 32-bit error code, payload.
        /// </summary>
        private IEnumerable<(ushort, byte[])> DataExchange(Card card, byte[] packet)
        {
            if (Legacy)
            {
                yield break;
            }
            var cmd = (ExchangeCmd)BitConverter.ToUInt16(packet, 0);
            byte[] payload = packet.Skip(4).ToArray();
            uint error = Ok;
            byte[] answer = new byte[0];
            lock (card)
            {
                switch (cmd)
                {
                    case ExchangeCmd.Fi_GetBlock:
                        AbstractBlock block = FindBlock(card, payload[0], payload[1]);
                        if (block == null)
                        {
                            error = InvalidBlock;
                        }
                        else
                        {
                            answer = block.GetBlockBytes();
                        }
                        break;
                    case ExchangeCmd.Fi_SetBlock:
                        AbstractBlock written = AbstractBlock.GetBlockFrom(payload).First();
                        AtgContainer holder = card.Containers.Values.FirstOrDefault(c => c.AllBlocks.Any(b => b.Item2.Address == written.Address));
                        if (holder == null || written.ComponentAddr == BlockAddress.COMPONENT_STATUSMANAGER)
                        {
                            error = InvalidBlock;
                        }
                        else
                        {
                            holder.SetBlock(written.Address, written);
                            Changed(card, holder, written);
                        }
                        break;
                    case ExchangeCmd.Fi_GetContainer:
                        ushort id = BitConverter.ToUInt16(payload, 0);
                        if (card.Containers.TryGetValue(id, out AtgContainer container))
                        {
                            answer = container.GetBytes();
                        }
                        else
                        {
                            error = InvalidContainer;
                        }
                        break;
                    case ExchangeCmd.Fi_SetContainer:
                        AtgContainer received = AtgContainer.FromBytes(payload);
                        if (received.AllBlocks.Any(b => b.Item2.ComponentAddr == BlockAddress.COMPONENT_STATUSMANAGER))
                        {
                            error = InvalidBlock;
                        }
                        else
                        {
                            card.Containers[received.Index] = received;
                            Changed(card, received, received.AllBlocks.Select(b => b.Item2).ToArray());
                        }
                        break;
                    case (ExchangeCmd)20:
                        // DixonProtocolModule's multi-block write: block count (32 bits), then the blocks
                        List<AbstractBlock> blocks = AbstractBlock.GetBlockFrom(payload.Skip(4).ToArray()).ToList();
                        List<AtgContainer> holders = blocks.Select(b => card.Containers.Values.FirstOrDefault(c => c.AllBlocks.Any(x => x.Item2.Address == b.Address))).ToList();
                        if (card.MultiBlocksRefusal != Ok)
                        {
                            error = card.MultiBlocksRefusal;
                        }
                        else if (blocks.Count != BitConverter.ToInt32(payload, 0) || holders.Contains(null) || blocks.Any(b => b.ComponentAddr == BlockAddress.COMPONENT_STATUSMANAGER))
                        {
                            error = InvalidBlock;
                        }
                        else
                        {
                            for (int i = 0; i < blocks.Count; i++)
                            {
                                holders[i].SetBlock(blocks[i].Address, blocks[i]);
                                Changed(card, holders[i], blocks[i]);
                            }
                        }
                        break;
                    case ExchangeCmd.Fi_GetCardInfo:
                        answer = CardInfo(card);
                        break;
                    case ExchangeCmd.Fi_RegisterNotification:
                    case (ExchangeCmd)10:
                        // registrations and their release, kept per link
                        Register(card, cmd == ExchangeCmd.Fi_RegisterNotification, payload);
                        break;
                    default:
                        yield break;
                }
            }
            yield return ((ushort)DataType.EnhancedDataExechange, Reply(packet, BitConverter.GetBytes(error), answer));
        }

        /// <summary>
        /// The card commands (WendyProtocolModule's command execution, IxveRa's commands), answered as the data
        /// exchange is.
        /// </summary>
        private IEnumerable<(ushort, byte[])> Command(Card card, byte[] packet)
        {
            ushort cmdId = BitConverter.ToUInt16(packet, 0);
            byte[] payload = packet.Skip(4).ToArray();
            uint error = Ok;
            byte[] answer = new byte[0];
            lock (card)
            {
                if (cmdId == ComCardCommandIds.ENABLE_TELNET_SERVICE)
                {
                    // taken; the stand-in keeps no telnet service
                }
                else if (cmdId == ComCardCommandIds.SET_TIME)
                {
                    SetTime(card, payload);
                }
                else if (cmdId == new Reboot().GetCmdId())
                {
                    Restart();
                }
                else if (cmdId == new ResetToFactoryDefaultCommand().GetCmdId())
                {
                    ResetToFactoryDefaults(card);
                }
                else if (cmdId == ComCardCommandIds.SET_PASSWORD)
                {
                    // new password (32 bytes, zero-terminated) and SHA1 of new and current password
                    string newPassword = Encoding.UTF8.GetString(payload, 0, 32).TrimEnd('\0');
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(newPassword + card.Password));
                    if (hash.SequenceEqual(payload.Skip(32).Take(20)))
                    {
                        card.Password = newPassword;
                    }
                    else
                    {
                        error = InvalidParam;
                    }
                }
                else if (cmdId == new ValdeVia.Commands.SendText("").GetCmdId())
                {
                    // the console: the text comes back
                    answer = Encoding.ASCII.GetBytes(Encoding.ASCII.GetString(payload).TrimEnd('\0'));
                }
                else
                {
                    yield break;
                }
            }
            yield return (CommandProtocol, Reply(packet, BitConverter.GetBytes(error), answer));
        }

        /// <summary>
        /// BobComCardModule's data exchange of a legacy com card: get block only; the error code has 16 bits.
        /// </summary>
        private IEnumerable<(ushort, byte[])> LegacyDataExchange(Card card, byte[] packet)
        {
            if (!Legacy || BitConverter.ToUInt16(packet, 0) != new LegacyGetBlockCmd(0, 0, 0).CmdId)
            {
                yield break;
            }
            AbstractBlock block;
            lock (card)
            {
                block = FindBlock(card, packet[4], packet[5]);
            }
            yield return (LegacyProtocol, block == null
                ? Reply(packet, BitConverter.GetBytes((ushort)InvalidBlock), new byte[0])
                : Reply(packet, BitConverter.GetBytes((ushort)Ok), block.GetBlockBytes()));
        }

        private static AbstractBlock FindBlock(Card card, byte component, byte index)
        {
            return card.Containers.Values.SelectMany(c => c.AllBlocks).Select(b => b.Item2)
                .FirstOrDefault(b => b.ComponentAddr == component && b.Index == index);
        }

        /// <summary>The request's cmd id and sequence number, then the error code and the payload.</summary>
        private static byte[] Reply(byte[] request, byte[] error, byte[] payload)
        {
            return request.Take(4).Concat(error).Concat(payload).ToArray();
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
                // answers and the notifications of other links' writes
                lock (_stream)
                {
                    _stream.Write(buffer, 0, buffer.Length);
                }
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
            bool legacy = args.Contains("--legacy");
            int passwordArg = Array.IndexOf(args, "--password");
            string password = passwordArg >= 0 && passwordArg + 1 < args.Length ? args[passwordArg + 1] : null;
            int userArg = Array.IndexOf(args, "--user");
            string[] user = userArg >= 0 && userArg + 1 < args.Length ? args[userArg + 1].Split(':', 2) : null;
            args = args.Where((a, i) => a != "--legacy" && (passwordArg < 0 || (i != passwordArg && i != passwordArg + 1)) && (userArg < 0 || (i != userArg && i != userArg + 1))).ToArray();
            int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
            var cards = new List<Card>();
            UseProgramBlocks();
            if (args.Length > 1)
            {
                cards = LoadCards(args[1]);
            }

            using (var device = new StandInDevice(port, cards) { Legacy = legacy })
            {
                if (user != null)
                {
                    device.Cards[0x0001].Users.Add(new SystemUser { LoginName = user[0], Password = user.Length > 1 ? user[1] : "" });
                }
                foreach (Card card in device.Cards.Values)
                {
                    card.PasswordProtection = password != null;
                    card.Password = password ?? "";
                }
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
                string sd = Path.Combine(cardFolder, "sd");
                card.SdCard = Directory.Exists(sd) ? sd : null;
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
