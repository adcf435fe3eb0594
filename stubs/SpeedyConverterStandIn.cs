// Stand-in for the Speedy converter, a device behind an FTDI USB adapter: a plain
// converter that answers the telegram protocol of 059 SpeedyConverterModule at byte level. It is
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
// Configuration and status are BSON documents in 015's layout with 4-byte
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

        private readonly List<byte> input = new List<byte>();
        private readonly List<byte> output = new List<byte>();
        private readonly HashSet<byte> registered = new HashSet<byte>();
        private Timer notificationTimer;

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
                while (input.Count >= 4)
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
            }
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
                case 9: // PreReset: the converter restarts into its bootloader and sends nothing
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

        /// <summary>Writes a BSON document in 015's layout with 4-byte alignment.</summary>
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
