// Stand-in for what the cards tell of themselves and of their changes; the card itself is not
// rebuilt. Added to the stand-in's answers (StandInDevice.cs):
// - card info (WendyProtocolModule's data exchange command 5): the card's CardBaseInfo (WendyBaseInterface): its numbers of
//   containers, of blocks in its largest container and of blocks, and its flags: "in application"
//   unless the card runs its bootloader (entered and left in BootloaderAnswers.cs);
// - registrations for the changes of a block or a container (command 9, released by 10), kept per
//   link: when a block or container of the card is written, by any link, every link registered for
//   it gets the notification that WendyProtocolModule's decoder reads (protocol 19: event type 2 and the block, or 6
//   and the container); a registration that names no block or container is for every block or
//   container of the card; a registration for block removals (type 7) is kept, and no removal is
//   notified;
// - set time (command 102): the time is kept in the card's current-time status block (CurrentTime,
//   4/5, where RalveZo and IxveRa read it), when the card holds one;
// - reboot (IxveRa's command 50), entering and leaving the bootloader: the card restarts: its answer
//   goes out, then the link that asked is closed (the program connects again);
// - reset to factory defaults (WendyBaseInterface's command 130): the card gets back the containers it held when
//   the stand-in started.
using System;
using System.Collections.Generic;
using System.Linq;
using AtgCommonModule.AtgComInterface;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace DeviceStandIn
{
    public partial class Card
    {
        /// <summary>The containers the card held when the stand-in started, as their bytes.</summary>
        public List<byte[]> FactoryContainers { get; set; } = new List<byte[]>();
    }

    public partial class StandInDevice
    {
        private const ushort NotificationProtocol = 19;
        private const uint BlockChange = (uint)EventTypes.BlockChange;
        private const uint ContainerChange = (uint)EventTypes.ContainerChange;
        private const uint BlockRemove = (uint)EventTypes.BlockRemove;
        // the program's address on the link (AtgCommonModule's sockets send from 0)
        private const ushort ProgramAddress = 0;

        // the link whose packet is answered on this thread (null for packets a test hands in), and
        // whether the card asked by it restarts
        [ThreadStatic]
        private static StreamLink _link;
        [ThreadStatic]
        private static bool _restart;

        /// <summary>The registrations of each link: card address, event type, block address or container id (null: all).</summary>
        private readonly Dictionary<StreamLink, HashSet<(ushort Card, uint Type, ushort? Id)>> _registrations =
            new Dictionary<StreamLink, HashSet<(ushort, uint, ushort?)>>();

        private void KeepFactoryContainers()
        {
            foreach (Card card in Cards.Values)
            {
                card.FactoryContainers = card.Containers.Values.Select(c => c.GetBytes()).ToList();
            }
        }

        /// <summary>
        /// CardBaseInfo: containers, blocks of the largest container, blocks, a reserved byte, the
        /// flags and the notify mask (none; the program reads only the flags).
        /// </summary>
        private static byte[] CardInfo(Card card)
        {
            var info = new byte[12];
            info[0] = (byte)Math.Min(card.Containers.Count, byte.MaxValue);
            info[1] = (byte)Math.Min(card.Containers.Values.Select(c => c.AllBlocks.Count()).DefaultIfEmpty().Max(), byte.MaxValue);
            info[2] = (byte)Math.Min(card.Containers.Values.Sum(c => c.AllBlocks.Count()), byte.MaxValue);
            BitConverter.GetBytes(card.InBootloader ? 0 : CardBaseInfo.FLAG_CARD_IN_APPLICATION).CopyTo(info, 4);
            return info;
        }

        /// <summary>
        /// A registration (or its release) of the link: event type (16 bits), 2 bytes, then the
        /// block's component and index or the container id, which a registration for the whole type
        /// leaves out.
        /// </summary>
        private void Register(Card card, bool register, byte[] payload)
        {
            uint type = BitConverter.ToUInt16(payload, 0);
            if (_link == null || (type != BlockChange && type != ContainerChange && type != BlockRemove))
            {
                return;
            }
            ushort? id = payload.Length < 6 ? null : type == BlockChange ? (ushort)((payload[4] << 8) | payload[5]) : BitConverter.ToUInt16(payload, 4);
            lock (_registrations)
            {
                if (!_registrations.TryGetValue(_link, out var registrations))
                {
                    _registrations[_link] = registrations = new HashSet<(ushort, uint, ushort?)>();
                }
                if (register)
                {
                    registrations.Add((card.Address, type, id));
                }
                else
                {
                    registrations.Remove((card.Address, type, id));
                }
            }
        }

        /// <summary>
        /// The written blocks to the links registered for them or for all blocks, their container to
        /// those registered for it or for all containers.
        /// </summary>
        private void Changed(Card card, AtgContainer container, params AbstractBlock[] blocks)
        {
            var changes = blocks.Select(b => (Key: (Card: card.Address, Type: BlockChange, Id: (ushort?)((b.ComponentAddr << 8) | b.Index)), Data: b.GetBlockBytes()))
                .Append((Key: (Card: card.Address, Type: ContainerChange, Id: (ushort?)container.Index), Data: container.GetBytes())).ToList();
            lock (_registrations)
            {
                foreach (var link in _registrations.ToList())
                {
                    try
                    {
                        foreach (var change in changes.Where(c => link.Value.Contains(c.Key) || link.Value.Contains((c.Key.Card, c.Key.Type, null))))
                        {
                            new TransportLayerPackage
                            {
                                SourceAddress = card.Address,
                                DestinationAddress = ProgramAddress,
                                ProtocolId = NotificationProtocol,
                                Payload = BitConverter.GetBytes(change.Key.Type).Concat(change.Data).ToArray()
                            }.Send(link.Key);
                        }
                    }
                    catch (Exception)
                    {
                        // the link is closed
                        _registrations.Remove(link.Key);
                    }
                }
            }
        }

        /// <summary>SetTime's fields are those of the Time in the card's current-time status block.</summary>
        private void SetTime(Card card, byte[] payload)
        {
            foreach (AtgContainer container in card.Containers.Values)
            {
                foreach (CurrentTime clock in container.AllBlocks.Select(b => b.Item2).OfType<CurrentTime>().ToList())
                {
                    clock._CurrentTime = ByteSerializer.ByteSerializer.CreateAndFill<Time>(payload);
                    Changed(card, container, clock);
                }
            }
        }

        private static void Restart()
        {
            _restart = _link != null;
        }

        private static void ResetToFactoryDefaults(Card card)
        {
            card.Containers.Clear();
            foreach (AtgContainer container in card.FactoryContainers.Select(AtgContainer.FromBytes))
            {
                card.Containers[container.Index] = container;
            }
        }
    }
}
