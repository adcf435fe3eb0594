// Stand-in for the bootloader of the cards (ZalneTia's updaters talk to it); the card itself is
// not rebuilt. Added to the card commands of the stand-in (protocol 17, ZalneTia's command classes):
// - entering and leaving the bootloader (128, 129);
// - the com card's firmware blocks (100: offset, then the bytes) and their writing (101); the relay
//   card's clearing (102 in the bootloader, 202) and bootloader blocks (200);
// - the measurement and temperature cards' image chunks (110, in the bootloader), the writing of the
//   image (111), whose progress the card reports to the status request (112) as it goes, and the
//   erasing of the EEPROM (131, in the bootloader).
// A card keeps the blocks it received at their offsets and the image it wrote last. Outside its
// bootloader it answers the bootloader-only commands with FWUPDATE_NOBOOTLOADER; with its password
// protection on (a test, or --password for every card) it refuses them all with NO_RIGHTS, and its
// com card status (4/1, when it holds one) shows the protection.
using System;
using System.Collections.Generic;
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using ZalneTia.BootLoaderCommands;

namespace DeviceStandIn
{
    public partial class Card
    {
        private bool _passwordProtection;

        /// <summary>
        /// The card refuses its bootloader's commands to a link not logged in; set after the containers, so that the com
        /// card status held then shows it.
        /// </summary>
        public bool PasswordProtection
        {
            get => _passwordProtection;
            set
            {
                _passwordProtection = value;
                ushort flag = new ComCardStatusConst().PASSWORD_ENABLED;
                foreach (var status in Containers.Values.SelectMany(c => c.AllBlocks).Select(b => b.Item2).OfType<WendyComCardStatus>())
                {
                    status.Statusflags = (ushort)(value ? status.Statusflags | flag : status.Statusflags & ~flag);
                }
            }
        }

        /// <summary>The card runs its bootloader.</summary>
        public bool InBootloader { get; set; }

        /// <summary>The blocks received since the last clearing or writing, at their offsets.</summary>
        public byte[] ReceivedImage { get; set; } = new byte[0];

        /// <summary>The image the card wrote last (firmware or bootloader).</summary>
        public byte[] WrittenImage { get; set; }

        /// <summary>Status requests left until the image being written is done; 0: none is.</summary>
        public int ImageUpdateSteps { get; set; }

        public int EepromErasures { get; set; }

        internal void Receive(byte[] block)
        {
            int offset = (int)BitConverter.ToUInt32(block, 0);
            byte[] image = ReceivedImage;
            if (image.Length < offset + block.Length - 4)
            {
                Array.Resize(ref image, offset + block.Length - 4);
            }
            Array.Copy(block, 4, image, offset, block.Length - 4);
            ReceivedImage = image;
        }
    }

    public partial class StandInDevice
    {
        private const uint NoRights = EnhancedCommandExecutionErrorCodes.NO_RIGHTS;
        private const uint NoBootloader = EnhancedCommandExecutionErrorCodes.FWUPDATE_NOBOOTLOADER;
        // polls of the status request while the card writes an image
        private const int ImageUpdateDuration = 2;

        private static readonly ushort EnterBootloaderId = new EnterBootLoaderCommand().GetCmdId();
        private static readonly ushort ExitBootloaderId = new ExitBootLoaderCommand().GetCmdId();
        private static readonly ushort FirmwareBlockId = new SendFirmwareBlockCommand().GetCmdId();
        private static readonly ushort BootloaderBlockId = new SendBootloaderFirmwareBlockCommand().GetCmdId();
        private static readonly ushort DoFirmwareId = new DoFirmwareCommand().GetCmdId();
        private static readonly ushort ClearId = new ClearBootLoaderCommand().GetCmdId();
        private static readonly ushort ClearBootloaderId = new ClearBootLoaderBootLoaderCommand().GetCmdId();
        private static readonly ushort ImageWriteId = new ImageWriteCmd().GetCmdId();
        private static readonly ushort ImageUpdateId = new ImageUpdateCmd().GetCmdId();
        private static readonly ushort ImageUpdateStatusId = new ImageUpdateStatusCmd().GetCmdId();
        private static readonly ushort EraseEepromId = new EraseEepromCmd(0, 0).GetCmdId();

        private void UseBootloaderAnswers()
        {
            CardPacketHandler commands = CardProtocols[CommandProtocol];
            CardProtocols[CommandProtocol] = (card, packet) => BootloaderCommand(card, packet) ?? commands(card, packet);
        }

        /// <summary>The bootloader's commands; null for the other commands of the cards.</summary>
        private static IEnumerable<(ushort, byte[])> BootloaderCommand(Card card, byte[] packet)
        {
            ushort cmdId = BitConverter.ToUInt16(packet, 0);
            byte[] payload = packet.Skip(4).ToArray();
            uint error = Ok;
            byte[] answer = new byte[0];
            lock (card)
            {
                // 102 is also the com card's set time: the relay card clears its flash in its bootloader
                bool bootloaderOnly = cmdId == ClearId || cmdId == ImageWriteId || cmdId == ImageUpdateId || cmdId == ImageUpdateStatusId || cmdId == EraseEepromId;
                if (!(bootloaderOnly || cmdId == EnterBootloaderId || cmdId == ExitBootloaderId || cmdId == FirmwareBlockId ||
                      cmdId == BootloaderBlockId || cmdId == DoFirmwareId || cmdId == ClearBootloaderId) || (cmdId == ClearId && !card.InBootloader))
                {
                    return null;
                }

                if (card.PasswordProtection && !_linkLoggedIn)
                {
                    error = NoRights;
                }
                else if (bootloaderOnly && !card.InBootloader)
                {
                    error = NoBootloader;
                }
                else if (cmdId == EnterBootloaderId || cmdId == ExitBootloaderId)
                {
                    card.InBootloader = cmdId == EnterBootloaderId;
                    Restart();
                }
                else if (cmdId == FirmwareBlockId || cmdId == BootloaderBlockId || cmdId == ImageWriteId)
                {
                    card.Receive(payload);
                }
                else if (cmdId == ClearId || cmdId == ClearBootloaderId)
                {
                    card.ReceivedImage = new byte[0];
                }
                else if (cmdId == DoFirmwareId)
                {
                    // the com card writes the firmware and starts it
                    card.WrittenImage = card.ReceivedImage;
                    card.ReceivedImage = new byte[0];
                    card.InBootloader = false;
                }
                else if (cmdId == ImageUpdateId)
                {
                    card.ImageUpdateSteps = ImageUpdateDuration;
                }
                else if (cmdId == ImageUpdateStatusId)
                {
                    if (card.ImageUpdateSteps > 0 && --card.ImageUpdateSteps == 0)
                    {
                        card.WrittenImage = card.ReceivedImage;
                        card.ReceivedImage = new byte[0];
                    }
                    answer = ByteSerializer.ByteSerializer.ToByte(new ImageUpdateStatus((uint)card.ImageUpdateSteps));
                }
                else if (cmdId == EraseEepromId)
                {
                    card.EepromErasures++;
                }
            }
            return new[] { (CommandProtocol, Reply(packet, BitConverter.GetBytes(error), answer)) };
        }
    }
}
