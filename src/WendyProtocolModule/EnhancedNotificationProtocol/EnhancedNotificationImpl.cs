using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DravaRia.AtgCommunication;
using System.ComponentModel.Composition;
using System.Reflection;
using System.ComponentModel;
using log4net;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol;

namespace WendyProtocolModule.EnhancedNotificationProtocol
{
    /// <summary>
    /// NonShared means each import gets its own instance with its own socket subscription.
    /// </summary>
    [Export(typeof(IEnhancedNotification))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class EnhancedNotificationImpl : IEnhancedNotification
    {
        protected static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public event EventHandler<AbstractBlock> BlockChanged;

        public event EventHandler<BlockRemovedEventArgs> BlockRemoved;

        public event EventHandler<WendyEvent> OnSystemEvent;

        public event EventHandler<WendyCardEvent> OnCardEvent;

        public event EventHandler<WendyLogEvent> OnLogEvent;

        public event EventHandler<DixonLogEvent> OnExtendedLogEvent;

        public event EventHandler<ChangeIpEvent> OnChangeIpEvent;

        public event EventHandler<DataStreamingEvent> OnDataStreamingEvent;

        public event EventHandler<UserRightsChangeEvent> OnUserRightsChanged;

        private readonly object socketMutex = new object();

        private DravaRia.AtgCommunication.IAtgSocket _socket;

        public DravaRia.AtgCommunication.IAtgSocket Socket
        {
            get
            {
                lock (socketMutex)
                {
                    return _socket;
                }
            }

            // The handlers are removed from the old socket before the new one is stored. Otherwise
            // the old socket would keep delivering packets and connection-loss calls to this
            // instance.
            set
            {
                lock (socketMutex)
                {
                    if (_socket != null)
                    {
                        _socket.ConnectionLost -= new EventHandler<Exception>(ConnectionLost);
                        _socket.RemovePacketHandler(PacketReceived);
                    }

                    _socket = value;

                    if (_socket != null)
                    {
                        _socket.ConnectionLost += new EventHandler<Exception>(ConnectionLost);
                        // Only packets registered under type 19 reach PacketReceived.
                        _socket.AddPacketHandler((ushort)19, PacketReceived);
                    }
                }
            }
        }

        /// <summary>
        /// Packet layout: the first 4 bytes hold the event type in host byte order, and the rest is
        /// the payload for that type.
        /// </summary>
        private void PacketReceived(byte[] packet)
        {
            // Null or too-short packets are dropped silently.
            if (packet == null || packet.Length < 4)
            {
                return;
            }

            var rawRequestType = BitConverter.ToUInt32(packet, 0);

            var data = new byte[packet.Length - 4];
            Array.Copy(packet, 4, data, 0, data.Length);

            var eventType = (EventTypes)rawRequestType;
            switch (eventType)
            {
                case EventTypes.StateVariableBlockModified:
                    // The payload is an 8-byte mask followed by sixteen 4-byte masks, so at least
                    // 72 bytes are needed.
                    if (data.Length >= 8 + 16 * 4)
                    {
                        var moduleItemBitMask = BitConverter.ToUInt64(data, 0);
                        var entryBitMasks = new uint[16];

                        for (int i = 0; i < entryBitMasks.Length; i++)
                        {
                            entryBitMasks[i] = BitConverter.ToUInt32(data, 8 + i * 4);
                        }
                    }

                    break;
                case EventTypes.BlockModified:
                    // Blocks are only parsed when someone is subscribed.
                    if (data.Length != 0 && this.BlockChanged != null)
                    {
                        foreach (var block in AbstractBlock.GetBlockFrom(data))
                        {
                            this.RaiseBlockChangedEvent(block);
                        }
                    }

                    break;
                case EventTypes.Eventlog:
                    {
                        // The 16-byte header holds the millisecond source (0-3), sec, min, hour,
                        // day, month (4-8), year (10-11) and access level (12-15). Byte 9 is not
                        // read, and the ASCII message follows.
                        if (data.Length < 16)
                        {
                            break;
                        }

                        // The first 4 bytes divided by 1000 become the millisecond part, e.g.
                        // 250000 gives 250. The DateTime constructor throws if this reaches 1000
                        // or if any date field is out of range.
                        var unixMs = (int)(BitConverter.ToUInt32(data, 0) / 1000);
                        var sec = data[4];
                        var min = data[5];
                        var hour = data[6];
                        var day = data[7];
                        var month = data[8];
                        var year = BitConverter.ToUInt16(data, 10);
                        var accessLevel = BitConverter.ToUInt32(data, 12);
                        var msg = Encoding.ASCII.GetString(data.Skip(16).ToArray());

                        var time = new DateTime(year, month, day, hour, min, sec, unixMs, DateTimeKind.Utc);
                        // Only time, access level and message come from the packet. The cast keeps
                        // the low 8 bits of the access level, e.g. 0x102 becomes 2.
                        this.RaiseOnLogEvent(
                            0,
                            time,
                            0,
                            (byte)accessLevel,
                            0,
                            0,
                            msg);
                    }

                    break;
                case EventTypes.DataStreaming:
                    {
                        if (data.Length < 20)
                        {
                            break;
                        }

                        var channel = BitConverter.ToUInt16(data, 0);
                        var sampleRate = BitConverter.ToUInt16(data, 2);
                        var scaling = BitConverter.ToSingle(data, 4);
                        var sampleNoSeq = BitConverter.ToUInt32(data, 8);
                        // The raw value is passed on without conversion to DateTime.
                        var time = BitConverter.ToUInt64(data, 12);     // Timestamp long
                        var samples = new List<ushort>();
                        // Samples are 2-byte values after the 20-byte header, and an odd trailing
                        // byte is ignored. For example, 25 payload bytes give 2 samples.
                        for (int i = 20; i + 2 <= data.Length; i += 2 /* ushort size */)
                        {
                            samples.Add(BitConverter.ToUInt16(data, i));
                        }

                        this.RaiseOnDataStreamingEvent(channel, sampleRate, scaling, sampleNoSeq, time, samples);
                    }

                    break;
                case EventTypes.BlockModifiedContainer:
                    if (data.Length != 0 && this.BlockChanged != null)
                    {
                        // Item2 of each container entry is the block.
                        foreach (var block in AtgContainer.FromBytes(data).AllBlocks.Select(x => x.Item2))
                        {
                            this.RaiseBlockChangedEvent(block);
                        }
                    }

                    break;
                case EventTypes.BlockRemoved:
                    {
                        if (data.Length < 4)
                        {
                            break;
                        }

                        // Both fields are 2 bytes: component id, then index.
                        var ccid = BitConverter.ToUInt16(data, 0);
                        var index = BitConverter.ToUInt16(data, 0 + 2);
                        this.RaiseBlockRemovedEvent(ccid, index);
                        break;
                    }

                case EventTypes.ChangeIp:
                    {
                        if (data.Length < 8)
                        {
                            break;
                        }

                        // A 4-byte address followed by two 2-byte ports.
                        var ip = BitConverter.ToUInt32(data, 0);
                        var atgViewPort = BitConverter.ToUInt16(data, 4);
                        var machineStudioPort = BitConverter.ToUInt16(data, 6);
                        this.RaiseOnChangeIpEvent(ip, atgViewPort, machineStudioPort);

                        break;
                    }

                case EventTypes.ExtendedLogEvent:
                    {
                        // The 24-byte header holds seqNr (0-3), ms since 1970 (4-11), eventNr
                        // (12-13), level, channel, extendedId (16-19), rack, slot and message
                        // length (22-23).
                        if (data.Length < 24)
                        {
                            break;
                        }

                        var seqNr = BitConverter.ToUInt32(data, 0);
                        var milliseconds = BitConverter.ToUInt64(data, 4);
                        var eventNr = BitConverter.ToUInt16(data, 12);
                        var logLevel = data[14];
                        var channel = data[15];
                        var extendedId = BitConverter.ToUInt32(data, 16);
                        var rack = data[20];
                        var slot = data[21];
                        var length = BitConverter.ToUInt16(data, 22);
                        // Take clips at the end of the payload, so a length field larger than the
                        // bytes left does not throw.
                        var message = Encoding.ASCII.GetString(data.Skip(24).Take(length).ToArray());

                        var timestamp = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        // The try also wraps the handler call, so exceptions from subscribers are
                        // logged here and do not leave PacketReceived.
                        try
                        {
                            // 253402300800000 ms after 1970 is the start of year 10000, past
                            // DateTime.MaxValue. Larger values are clamped so that AddMilliseconds
                            // does not throw.
                            if (milliseconds >= 253402300800000UL)
                            {
                                timestamp = DateTime.MaxValue;
                            }
                            else
                            {
                                timestamp = timestamp.AddMilliseconds(milliseconds);
                            }

                            this.RaiseOnExtendedLogEvent(seqNr, timestamp, eventNr, logLevel, channel, extendedId, rack, slot, message);
                        }
                        catch (Exception ex)
                        {
                            // If the conversion failed, the logged time is still the 1970 base.
                            Log.Error($"Could not add live log with SeqNr {seqNr}, Time {timestamp}, EventNr {eventNr}, Channel {channel}, rack {rack}, slot {slot}, MSG: {message}", ex);
                        }

                        break;
                    }

                case EventTypes.UserRightsChanged:
                    {
                        if (data.Length < 8)
                        {
                            break;
                        }

                        var userRightsBitmask = BitConverter.ToUInt64(data, 0);
                        this.RaiseOnUserRightsChangedEvent(userRightsBitmask);

                        break;
                    }

                // Unknown event types are ignored.
                default:
                    break;
            }
        }

        private void ConnectionLost(object sender, Exception e)
        {
            // Going through the property detaches both handlers under the lock.
            Socket = null;
        }

        protected void RaiseBlockChangedEvent(AbstractBlock block)
        {
            // Null blocks produced by parsing are skipped.
            if (block != null && this.BlockChanged != null)
            {
                this.BlockChanged(this, block);
            }
        }

        protected void RaiseBlockRemovedEvent(ushort component, ushort index)
        {
            if (this.BlockRemoved != null)
            {
                this.BlockRemoved(this, new BlockRemovedEventArgs { Component = component, Index = index });
            }
        }

        protected void RaiseBobSystemEvent(uint eventSubType, DateTime time, string msg)
        {
            if (this.OnSystemEvent != null)
            {
                this.OnSystemEvent(this, new WendyEvent { Eventsubtype = eventSubType, Time = time, Msg = msg });
            }
        }

        protected void RaiseBobCardEvent(uint eventSubType, DateTime time, String message)
        {
            if (this.OnCardEvent != null)
            {
                // CardId is always 0 here.
                this.OnCardEvent(this, new WendyCardEvent { TimeStamp = time, CardId = 0, SubType = eventSubType, Message = message });
            }
        }

        protected void RaiseOnChangeIpEvent(uint ip, ushort atgViewPort, ushort machineStudioPort)
        {
            if (this.OnChangeIpEvent != null)
            {
                this.OnChangeIpEvent(this, new ChangeIpEvent { Ip = ip, AtgViewPort = atgViewPort, MachineStudioPort = machineStudioPort });
            }
        }

        protected void RaiseOnLogEvent(uint msgId, DateTime time, byte logLevel, byte accessLevel, byte rack, byte slot, string msg)
        {
            if (this.OnLogEvent != null)
            {
                this.OnLogEvent(this, new WendyLogEvent { MsgId = msgId, Time = time, LogLevel = logLevel, AccessLevel = accessLevel, RackId = rack, SlotId = slot, Msg = msg });
            }
        }
        protected void RaiseOnExtendedLogEvent(uint seqNr, DateTime basetime, ushort eventNr, byte logLevel, byte channel, uint extendedId, byte rack, byte slot, string msg)
        {
            if (this.OnExtendedLogEvent != null)
            {
                // This check avoids building the message string when debug logging is off.
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat($"seqNr: {seqNr}, basetime: {basetime}, eventNr: {eventNr}, logLevel: {logLevel}, channel: {channel}, extendedId: {extendedId}, rack: {rack}, slot: {slot}, msg: {msg}");
                }

                this.OnExtendedLogEvent(this, new DixonLogEvent { SeqNr = seqNr, Time = basetime, LogLevel = logLevel, Channel = channel, RackId = rack, SlotId = slot, Msg = msg, EventNr = eventNr, ExtendedId = extendedId });
            }
        }

        protected void RaiseOnDataStreamingEvent(ushort channel, ushort sampleRate, float scaling, uint sampleNoSeq, ulong time, List<ushort> samples)
        {
            if (this.OnDataStreamingEvent != null)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat($"");
                }

                this.OnDataStreamingEvent(
                    this,
                    new DataStreamingEvent
                    {
                        Channel = channel,
                        SampleRate = sampleRate,
                        Scaling = scaling,
                        SampleNo_Sequence = sampleNoSeq,
                        Time = time,
                        Samples = samples
                    });
            }
        }

        protected void RaiseOnUserRightsChangedEvent(ulong userRightsBitmask)
        {
            if (this.OnUserRightsChanged != null)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat($"New rights:" + userRightsBitmask.ToString());
                }

                this.OnUserRightsChanged(this, new UserRightsChangeEvent { UserRightsBitmask = userRightsBitmask });
            }
        }
    }
}
