// Stand-in for the Speedy converter, a device behind an FTDI USB adapter: a plain
// converter that answers the telegram protocol of SpeedyConverterModule at byte level. It is
// present only when a test attaches it (FTDI.Attach) or the environment variable
// FTD2XX_STANDIN_CONVERTER names its serial number. It measures nothing: its status is a fixed
// BSON document, its configuration is the bytes the program last wrote.
//
// Frames (little endian): ProtocolID (2 bytes; 1 request/response, 2 notification), length of the
// data (2 bytes), data.
// Request data:  telegram id (2), sequence id (2), payload.
// Response data: telegram id (2), sequence id (2), result (2; 121 ACK, 3 unknown telegram), payload.
// Notification data: data type (4; 1 status, 2 time data, 3 reset, 4 calibration state), payload.
// StartCalibration (payload: the procedure byte) is answered, then reported done with a calibration
// state notification {CalState: procedure}.
// Telegram ids it answers (those the program sends): 1 GetStatus, 2 GetConfig, 4 SetConfig,
// 5 StartCalibration, 6 RegisterData, 7 UnregisterData, 8 Heartbeat, 9 PreReset (not answered),
// 12 SetAutoConfig, 13 ResetToFactoryDefault.
// A PreReset with system reset (parameter bit 0x20) restarts it into its bootloader, which speaks the
// STM32 USART bootloader protocol as SpeedyConverterModule's FlashFirmwareTask sends it: INIT (0x7F), then commands as
// the byte and its complement, their data followed by the XOR of its bytes, each answered ACK (0x79)
// or NACK (0x1F): extended erase (0x44; mass erase 0xFFFF only), write (0x31; address, then up to
// 256 bytes) into a flash from 0x08000000 that it keeps (Firmware), go (0x21; address), after which
// it answers as the converter again.
// Configuration and status are BSON documents in BsonParser's layout with 4-byte
// alignment (each value starts at a multiple of its size, up to 4, from the document start).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using FTD2XX_NET;

namespace FTD2XX_NET
{
    public class SpeedyConverterStandIn : FTDI.IStandInDevice
    {
        public const ushort ACK = 121;
        public const ushort TELEGRAMID_UNKNOWN = 3;
        public const int NOTIFICATION_PERIOD = 200;

        private const ushort REQUEST_RESPONSE = 1;
        private const ushort NOTIFICATION = 2;

        private const ushort PRERESET_SYSTEMRESET = 0x20;
        private const byte BOOT_INIT = 0x7F;
        private const byte BOOT_ACK = 0x79;
        private const byte BOOT_NACK = 0x1F;
        private const byte BOOT_GO = 0x21;
        private const byte BOOT_WRITE = 0x31;
        private const byte BOOT_EXT_ERASE = 0x44;
        private const uint FLASH_START = 0x08000000;

        private readonly List<byte> input = new List<byte>();
        private readonly List<byte> output = new List<byte>();
        private readonly HashSet<byte> registered = new HashSet<byte>();
        private Timer notificationTimer;
        private readonly List<byte> flash = new List<byte>();
        private bool bootloader;
        private bool bootInitialized;
        private byte? bootCommand;
        private uint? writeAddress;

        public SpeedyConverterStandIn(string serialNumber)
        {
            SerialNumber = serialNumber;
            DefaultConfig = EmptyDocument;
            Config = DefaultConfig;
            Status = DefaultStatus();
        }

        public string SerialNumber { get; }

        public string Description => "EZ1000";

        /// <summary>The configuration (BSON bytes) GetConfig answers; SetConfig replaces it.</summary>
        public byte[] Config { get; set; }

        /// <summary>What ResetToFactoryDefault restores.</summary>
        public byte[] DefaultConfig { get; set; }

        /// <summary>The status document (BSON bytes) of GetStatus and of the status notification.</summary>
        public byte[] Status { get; set; }

        /// <summary>The flash from 0x08000000 on, as the bootloader wrote it.</summary>
        public byte[] Firmware
        {
            get
            {
                lock (input)
                {
                    return flash.ToArray();
                }
            }
        }

        /// <summary>Telegram ids the converter leaves unanswered.</summary>
        public HashSet<ushort> Unanswered { get; } = new HashSet<ushort>();

        public static byte[] EmptyDocument => new byte[] { 0 };

        /// <summary>
        /// Debug: RawUoutDac (float), UglCal (int32), TSens (float), CalState (int32), CalUglCalcGain,
        /// CalUglCalcOffset (float), ReqConfigVersion (uint16), UpdateMS (bool); UI: FSensCal
        /// (float); Meta: Output: DS "N@Debug.RawUoutDac" (the status view's one value).
        /// </summary>
        public static byte[] DefaultStatus(float rawUoutDac = -10f)
        {
            var w = new BsonWriter();
            w.BeginNode("Debug");
            w.Float("RawUoutDac", rawUoutDac);
            w.Int32("UglCal", 0);
            w.Float("TSens", 25f);
            w.Int32("CalState", 0);
            w.Float("CalUglCalcGain", 1f);
            w.Float("CalUglCalcOffset", 0f);
            w.UInt16("ReqConfigVersion", 4);
            w.Bool("UpdateMS", false);
            w.EndNode();
            w.BeginNode("UI");
            w.Float("FSensCal", 0f);
            w.EndNode();
            w.BeginNode("Meta");
            w.BeginNode("Output");
            w.String("DS", "N@Debug.RawUoutDac");
            w.EndNode();
            w.EndNode();
            return w.ToArray();
        }

        #region IStandInDevice

        public void Receive(byte[] data)
        {
            lock (input)
            {
                input.AddRange(data);
                while (!bootloader && input.Count >= 4)
                {
                    int length = BitConverter.ToUInt16(input.ToArray(), 2);
                    if (input.Count < 4 + length)
                    {
                        break;
                    }
                    ushort protocolId = BitConverter.ToUInt16(input.ToArray(), 0);
                    byte[] frameData = input.Skip(4).Take(length).ToArray();
                    input.RemoveRange(0, 4 + length);
                    if (protocolId == REQUEST_RESPONSE && frameData.Length >= 4)
                    {
                        HandleRequest(frameData);
                    }
                }
                while (bootloader && BootloaderStep())
                {
                }
            }
        }

        /// <summary>
        /// Handles the next step of the bootloader protocol that the input holds; false when its
        /// bytes are not all there.
        /// </summary>
        private bool BootloaderStep()
        {
            if (!bootInitialized)
            {
                // Before INIT the bootloader ignores what it gets.
                if (input.Count == 0)
                {
                    return false;
                }
                bootInitialized = input[0] == BOOT_INIT;
                input.RemoveAt(0);
                if (bootInitialized)
                {
                    SendBoot(BOOT_ACK);
                }
                return true;
            }
            if (bootCommand == null)
            {
                if (input.Count < 2)
                {
                    return false;
                }
                byte received = input[0];
                bool known = input[1] == (byte)~received && (received == BOOT_EXT_ERASE || received == BOOT_WRITE || received == BOOT_GO);
                input.RemoveRange(0, 2);
                bootCommand = known ? received : (byte?)null;
                SendBoot(known ? BOOT_ACK : BOOT_NACK);
                return true;
            }

            // Erase: 2 bytes and checksum; address: 4 bytes and checksum; data: count - 1, the
            // bytes and checksum.
            int needed = bootCommand == BOOT_EXT_ERASE ? 3 : bootCommand == BOOT_WRITE && writeAddress.HasValue ? (input.Count > 0 ? input[0] + 3 : 1) : 5;
            if (input.Count < needed)
            {
                return false;
            }
            byte[] part = input.Take(needed).ToArray();
            input.RemoveRange(0, needed);
            bool ok = part.Aggregate((byte)0, (x, b) => (byte)(x ^ b)) == 0;
            byte command = bootCommand.Value;
            bootCommand = null;
            if (ok && command == BOOT_EXT_ERASE)
            {
                ok = part[0] == 0xFF && part[1] == 0xFF;
                if (ok)
                {
                    flash.Clear();
                }
            }
            else if (ok && command == BOOT_WRITE && !writeAddress.HasValue)
            {
                uint address = (uint)(part[0] << 24 | part[1] << 16 | part[2] << 8 | part[3]);
                ok = address >= FLASH_START;
                if (ok)
                {
                    writeAddress = address;
                    bootCommand = BOOT_WRITE;
                }
            }
            else if (ok && command == BOOT_WRITE)
            {
                int offset = (int)(writeAddress.Value - FLASH_START);
                while (flash.Count < offset + part.Length - 2)
                {
                    // Erased flash reads 0xFF.
                    flash.Add(0xFF);
                }
                for (int i = 1; i < part.Length - 1; i++)
                {
                    flash[offset + i - 1] = part[i];
                }
            }
            else if (ok && command == BOOT_GO)
            {
                // The converter starts its firmware and answers as before.
                bootloader = false;
                bootInitialized = false;
            }
            if (command == BOOT_WRITE && bootCommand == null)
            {
                writeAddress = null;
            }
            SendBoot(ok ? BOOT_ACK : BOOT_NACK);
            return true;
        }

        public int BytesAvailable
        {
            get
            {
                lock (output)
                {
                    return output.Count;
                }
            }
        }

        public byte[] Take(int count, int timeout)
        {
            lock (output)
            {
                DateTime end = DateTime.Now.AddMilliseconds(timeout);
                while (output.Count < count && DateTime.Now < end)
                {
                    Monitor.Wait(output, end - DateTime.Now);
                }
                byte[] data = output.Take(count).ToArray();
                output.RemoveRange(0, data.Length);
                return data;
            }
        }

        #endregion

        private void HandleRequest(byte[] data)
        {
            ushort telegramId = BitConverter.ToUInt16(data, 0);
            ushort seqId = BitConverter.ToUInt16(data, 2);
            byte[] payload = data.Skip(4).ToArray();
            if (Unanswered.Contains(telegramId))
            {
                return;
            }

            ushort result = ACK;
            byte[] answer = new byte[0];
            int? calibrated = null;
            switch (telegramId)
            {
                case 1: // GetStatus
                    answer = Status;
                    break;
                case 2: // GetConfig
                    answer = Config;
                    break;
                case 4: // SetConfig
                case 12: // SetAutoConfig
                    Config = payload;
                    break;
                case 6: // RegisterData
                case 7: // UnregisterData
                    if (payload.Length > 0)
                    {
                        SetRegistered(payload[0], telegramId == 6);
                    }
                    break;
                case 8: // Heartbeat
                    break;
                case 5: // StartCalibration: the procedure is done at once and reported as the calibration state
                    calibrated = payload.Length > 0 ? payload[0] : 0;
                    break;
                case 9: // PreReset: not answered; with a system reset the converter restarts into its bootloader
                    if (payload.Length >= 2 && (BitConverter.ToUInt16(payload, 0) & PRERESET_SYSTEMRESET) != 0)
                    {
                        bootloader = true;
                        foreach (byte dataType in registered.ToArray())
                        {
                            SetRegistered(dataType, false);
                        }
                    }
                    return;
                case 13: // ResetToFactoryDefault
                    Config = DefaultConfig;
                    break;
                default:
                    result = TELEGRAMID_UNKNOWN;
                    break;
            }

            Send(REQUEST_RESPONSE, BitConverter.GetBytes(telegramId)
                .Concat(BitConverter.GetBytes(seqId))
                .Concat(BitConverter.GetBytes(result))
                .Concat(answer)
                .ToArray());
            if (calibrated.HasValue)
            {
                var state = new BsonWriter();
                state.Int32("CalState", calibrated.Value);
                Send(NOTIFICATION, BitConverter.GetBytes(4u).Concat(state.ToArray()).ToArray());
            }
        }

        private void SetRegistered(byte dataType, bool register)
        {
            lock (registered)
            {
                if (register)
                {
                    registered.Add(dataType);
                }
                else
                {
                    registered.Remove(dataType);
                }
                if (registered.Count > 0 && notificationTimer == null)
                {
                    notificationTimer = new Timer(SendNotifications, null, NOTIFICATION_PERIOD, NOTIFICATION_PERIOD);
                }
                else if (registered.Count == 0 && notificationTimer != null)
                {
                    notificationTimer.Dispose();
                    notificationTimer = null;
                }
            }
        }

        /// <summary>Status data: the status document; time data: 100 samples of 2 bytes.</summary>
        private void SendNotifications(object state)
        {
            byte[] types;
            lock (registered)
            {
                types = registered.ToArray();
            }
            foreach (byte type in types)
            {
                byte[] payload = type == 1 ? Status : type == 2 ? new byte[200] : new byte[0];
                Send(NOTIFICATION, BitConverter.GetBytes((uint)type).Concat(payload).ToArray());
            }
        }

        private void Send(ushort protocolId, byte[] data)
        {
            lock (output)
            {
                output.AddRange(BitConverter.GetBytes(protocolId));
                output.AddRange(BitConverter.GetBytes((ushort)data.Length));
                output.AddRange(data);
                Monitor.PulseAll(output);
            }
        }

        private void SendBoot(byte answer)
        {
            lock (output)
            {
                output.Add(answer);
                Monitor.PulseAll(output);
            }
        }

        /// <summary>Writes a BSON document in BsonParser's layout with 4-byte alignment.</summary>
        private class BsonWriter
        {
            private readonly MemoryStream stream = new MemoryStream();

            public void BeginNode(string name) => Element(3, name, 1, new byte[0]);

            public void EndNode() => stream.WriteByte(0);

            public void Float(string name, float value) => Element(134, name, 4, BitConverter.GetBytes(value));

            public void Int32(string name, int value) => Element(16, name, 4, BitConverter.GetBytes(value));

            public void UInt16(string name, ushort value) => Element(129, name, 2, BitConverter.GetBytes(value));

            public void Bool(string name, bool value) => Element(8, name, 1, new[] { value ? (byte)1 : (byte)0 });

            public void String(string name, string value) => Element(2, name, 1, Encoding.UTF8.GetBytes(value).Concat(new byte[] { 0 }).ToArray());

            private void Element(byte typeId, string name, int alignment, byte[] value)
            {
                stream.WriteByte(typeId);
                byte[] nameBytes = Encoding.UTF8.GetBytes(name);
                stream.Write(nameBytes, 0, nameBytes.Length);
                stream.WriteByte(0);
                while (stream.Position % alignment != 0)
                {
                    stream.WriteByte(0);
                }
                stream.Write(value, 0, value.Length);
            }

            public byte[] ToArray()
            {
                stream.WriteByte(0);
                return stream.ToArray();
            }
        }
    }
}
