// Stand-in for the login of the classic com card (SeldaRen's ComCardAuthenticateStrategy talks
// to it); the card itself is not rebuilt. Added to the card protocols of the stand-in:
// - the login on the command message protocol (5, type 4): the challenge (code 0) is answered with a
//   random number (code 1); the response (code 2: 108 bytes of client type, user level and user
//   name, then SHA1 of those bytes, the random number and the password) is checked over the card's
//   own password and answered (code 3) with 0, logged in, or 3, the hash does not match;
// - while the card has a password (Card.Password) and the link has not logged in, the card's data
//   exchange answers 7 (unauthorised) and its commands 4 (no rights). The card's identity (its info
//   block, component 20, and its card info), which the program reads before it chooses its login,
//   is answered, and so is the ComCard Pro's login, whose success also logs the link in.
// The login is the link's: each link is served on its own thread (StandInDevice.Serve).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using AtgCommonModule.AtgComInterface;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using WendyProtocolModule.EnhancedDataExechangeProtocol;

namespace DeviceStandIn
{
    public partial class StandInDevice
    {
        // the login's message type, codes and answers as ComCardAuthenticateStrategy reads them
        private const byte LoginType = 4;
        private const byte LoginChallenge = 0;
        private const byte LoginRandom = 1;
        private const byte LoginResponse = 2;
        private const byte LoginResult = 3;
        private const uint InvalidHash = 3;
        private const int LoginDataLength = 108;
        private const int HashLength = 20;

        [ThreadStatic] private static bool _linkLoggedIn;
        [ThreadStatic] private static uint? _linkChallenge;

        /// <summary>Registered last: the refusals stand before every other answer.</summary>
        private void UseLogin()
        {
            CardProtocols[(ushort)ProtocolIds.CmdProtocolPing] = Login;
            CardPacketHandler commands = CardProtocols[CommandProtocol];
            CardProtocols[CommandProtocol] = (card, packet) => LoginRefusal(card, packet, CommandProtocol, NoRights) ?? ProLogin(card, packet, commands);
            CardPacketHandler exchange = CardProtocols[(ushort)DataType.EnhancedDataExechange];
            CardProtocols[(ushort)DataType.EnhancedDataExechange] = (card, packet) => LoginRefusal(card, packet, (ushort)DataType.EnhancedDataExechange, Unauthorized) ?? exchange(card, packet);
        }

        private IEnumerable<(ushort, byte[])> Login(Card card, byte[] packet)
        {
            var answers = new List<(ushort, byte[])>();
            if (packet.Length >= 2 && packet[0] == LoginType && packet[1] == LoginChallenge)
            {
                _linkChallenge = BitConverter.ToUInt32(RandomNumberGenerator.GetBytes(4), 0);
                answers.Add(((ushort)ProtocolIds.CmdProtocolPing, new[] { LoginType, LoginRandom }.Concat(BitConverter.GetBytes(_linkChallenge.Value)).ToArray()));
            }
            else if (packet.Length >= 2 + LoginDataLength + HashLength && packet[0] == LoginType && packet[1] == LoginResponse)
            {
                string password;
                lock (card)
                {
                    password = card.Password;
                }
                byte[] hash = SHA1.HashData(packet.Skip(2).Take(LoginDataLength).Concat(BitConverter.GetBytes(_linkChallenge ?? 0)).Concat(Encoding.UTF8.GetBytes(password)).ToArray());
                _linkLoggedIn = _linkChallenge != null && hash.SequenceEqual(packet.Skip(2 + LoginDataLength).Take(HashLength));
                _linkChallenge = null;
                answers.Add(((ushort)ProtocolIds.CmdProtocolPing, new[] { LoginType, LoginResult }.Concat(BitConverter.GetBytes(_linkLoggedIn ? Ok : InvalidHash)).ToArray()));
            }
            return answers;
        }

        /// <summary>The refusal of a packet to a card with a password on a link not logged in; null: it is answered.</summary>
        private IEnumerable<(ushort, byte[])> LoginRefusal(Card card, byte[] packet, ushort protocolId, uint error)
        {
            ushort cmdId = BitConverter.ToUInt16(packet, 0);
            bool free = protocolId == CommandProtocol
                ? cmdId == (ushort)BobCmd.LoginViaCredentials
                : cmdId == (ushort)ExchangeCmd.Fi_GetCardInfo || (cmdId == (ushort)ExchangeCmd.Fi_GetBlock && packet[4] == BlockAddress.COMPONENT_INFO);
            lock (card)
            {
                if (free || Legacy || card.Password == "" || _linkLoggedIn)
                {
                    return null;
                }
            }
            return new[] { (protocolId, Reply(packet, BitConverter.GetBytes(error), new byte[0])) };
        }

        /// <summary>The commands; a ComCard Pro login that succeeds logs the link in.</summary>
        private IEnumerable<(ushort, byte[])> ProLogin(Card card, byte[] packet, CardPacketHandler commands)
        {
            List<(ushort ProtocolId, byte[] Payload)> answers = commands(card, packet).ToList();
            if (BitConverter.ToUInt16(packet, 0) == (ushort)BobCmd.LoginViaCredentials && answers.Any(a => BitConverter.ToUInt32(a.Payload, 4) == Ok))
            {
                _linkLoggedIn = true;
            }
            return answers;
        }
    }
}
