using BsonParser;
using ByteSerializer;
using System;
using System.Collections.Generic;
using System.Text;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace SeldaRen.Services.SnapshotService.Commands
{
    public class AdHocHoldOnCmd : IWendyCommand, ByteSerializable
    {
        public AdHocHoldOnCmd(byte GroupId)
        {
            this.GroupId = GroupId;
        }

        public ushort GetCmdId()
        {
            return 1706;
        }

        [IncludeInStream]
        private byte _groupId;
        [IncludeInStream]
        private byte _reserved1;
        [IncludeInStream]
        private ushort _reserved2;

        public byte GroupId { get => _groupId; set => _groupId = value; }
        public byte Reserved1 { get => _reserved1; set => _reserved1 = value; }
        public ushort Reserved2 { get => _reserved2; set => _reserved2 = value; }
    }

    public class SetupAdhocGroupCmd : IWendyCommand, ByteSerializable, CustomByteSerializable
    {
        BsonDocument bson = new BsonDocument();
        public SetupAdhocGroupCmd(IEnumerable<Profile.Groups.ChannelItem> selectedChannelItem, double captureDuration, string description
            , Profile.Groups.SnapshotFrequencies fmax)
        {
            var elemPath = "Adhoc";
            bson.SetElement(elemPath + ".Basic.Enabled", true);
            bson.SetElement(elemPath + ".Basic.Description", description);
            this.CaptureDuration = (uint)(captureDuration * 1000);
            bson.SetElement(elemPath + ".Basic.CaptureDuration", CaptureDuration);

            switch (fmax) 
            {
                case Profile.Groups.SnapshotFrequencies.F3k:
                    bson.SetElement(elemPath + ".Basic.Fmax", 3000);
                    break;
                case Profile.Groups.SnapshotFrequencies.F6k:
                    bson.SetElement(elemPath + ".Basic.Fmax", 6000);
                    break;
                case Profile.Groups.SnapshotFrequencies.F12k:
                    bson.SetElement(elemPath + ".Basic.Fmax", 12000);
                    break;
                case Profile.Groups.SnapshotFrequencies.F24k:
                    bson.SetElement(elemPath + ".Basic.Fmax", 24000);
                    break;
                case Profile.Groups.SnapshotFrequencies.F48k:
                    bson.SetElement(elemPath + ".Basic.Fmax", 48000);
                    break;
                case Profile.Groups.SnapshotFrequencies.F96k:
                    bson.SetElement(elemPath + ".Basic.Fmax", 96000);
                    break;
                default:
                    bson.SetElement(elemPath + ".Basic.Fmax", 3000);
                    break;
            }

            var i = 0;
            foreach (var item in selectedChannelItem)
            {
                i++;
                bson.SetElement(elemPath + ".Channels." + i.ToString() + ".Rack", item.RackId);
                bson.SetElement(elemPath + ".Channels." + i.ToString() + ".Slot", item.SlotId);
                bson.SetElement(elemPath + ".Channels." + i.ToString() + ".ChannelNo", item.ChannelNo);
            }
        }

        public uint CaptureDuration { get; set; }

        public void Deserialize(byte[] intput, IncludeInStreamAttribute info)
        {
            throw new NotImplementedException();
        }

        public int GetByteLength(IncludeInStreamAttribute info)
        {
            return bson.GetBytes().Length;
        }

        public ushort GetCmdId()
        {
            return 1704;
        }

        public byte[] Serialize(IncludeInStreamAttribute info)
        {
            return bson.GetBytes();
        }
    }

    public class CancelGroupCmd : IWendyCommand, ByteSerializable
    {
        const ushort TRIGGER_GROUP_CMD_ID = 1705;
        public CancelGroupCmd(byte GroupId)
        {
            this.GroupId = GroupId;
        }

        public ushort GetCmdId()
        {
            return TRIGGER_GROUP_CMD_ID;
        }

        [IncludeInStream]
        private byte _groupId;
        [IncludeInStream]
        private byte _reserved1;
        [IncludeInStream]
        private ushort _reserved2;

        public byte GroupId { get => _groupId; set => _groupId = value; }
        public byte Reserved1 { get => _reserved1; set => _reserved1 = value; }
        public ushort Reserved2 { get => _reserved2; set => _reserved2 = value; }
    }

    public class TriggerGroupCmd : IWendyCommand, ByteSerializable
    {
        const ushort TRIGGER_GROUP_CMD_ID = 104;
        public ushort GetCmdId()
        {
            return TRIGGER_GROUP_CMD_ID;
        }

        [IncludeInStream]
        private byte _groupId;
        [IncludeInStream]
        private byte _reserved1;
        [IncludeInStream]
        private ushort _reserved2;
        [IncludeInStream]
        private uint _postTime;

        public byte GroupId { get => _groupId; set => _groupId = value; }
        public byte Reserved1 { get => _reserved1; set => _reserved1 = value; }
        public ushort Reserved2 { get => _reserved2; set => _reserved2 = value; }
        public uint PostTime { get => _postTime; set => _postTime = value; }
    }
}
