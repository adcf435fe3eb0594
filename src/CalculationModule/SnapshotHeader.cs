using System.IO;

namespace CalculationModule
{

    /// <summary>
    ///  Header of snapshots (Unpaged 1500ph)
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public class SnapshotHeader
    {
        /// <summary>
        /// Key of snapshot
        /// </summary>
        private ushort _snapshotID;
        /// <summary>
        /// Number of group
        /// </summary>
        private ushort _groupId;
        /// <summary>
        /// Number of channel in group
        /// </summary>
        private ushort _channel;
        /// <summary>
        /// Number of rack in snapshot
        /// </summary>
        private byte _rack;
        /// <summary>
        /// Number of Unpaged in rack
        /// </summary>
        private byte _slot;
        /// <summary>
        /// Sample time in µs
        /// </summary>
        private ulong _currTime;
        /// <summary>
        /// Sample rate of module in rack
        /// </summary>
        private uint _sampleRate;
        /// <summary>
        /// Calibration constant in Module
        /// </summary>
        private float _scaling;
        /// <summary>
        /// Position of sample in snapshot
        /// </summary>
        private uint _sampleNo;

        #region Constructor
        /// <summary>
        /// Initialize a new snapshotheader
        /// </summary>
        public SnapshotHeader(BinaryReader br)
        {
            // The read order fixes the on-disk layout: 2+2+2+1+1+8+4+4+4 bytes, 28 in all,
            // little-endian as BinaryReader reads it. Changing this order breaks every existing
            // file.
            this.SnapshotID = br.ReadUInt16();
            this.GroupId = br.ReadUInt16();
            this.Channel = br.ReadUInt16();
            this.Rack = br.ReadByte();
            this.Slot = br.ReadByte();
            // Per the field comment, this is in µs.
            this.CurrTime = br.ReadUInt64();
            this.SampleRate = br.ReadUInt32();
            // Raw sample values are divided by this value to get physical units.
            this.Scaling = br.ReadSingle();
            // The count of 32-bit sample words that follow the header.
            this.SampleNo = br.ReadUInt32();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Key of snapshot
        /// </summary>
        public ushort SnapshotID
        {
            get { return _snapshotID; }
            set { _snapshotID = value; }
        }
        /// <summary>
        /// Number of group
        /// </summary>
        public ushort GroupId
        {
            get { return _groupId; }
            set { _groupId = value; }
        }
        /// <summary>
        /// Number of channel in group
        /// </summary>
        public ushort Channel
        {
            get { return _channel; }
            set { _channel = value; }
        }
        /// <summary>
        /// Number of rack in snapshot
        /// </summary>
        public byte Rack
        {
            get { return _rack; }
            set { _rack = value; }
        }
        /// <summary>
        /// Number of Unpaged in rack
        /// </summary>
        public byte Slot
        {
            get { return _slot; }
            set { _slot = value; }
        }
        /// <summary>
        /// Sample time in µs
        /// </summary>
        public ulong CurrTime
        {
            get { return _currTime; }
            set { _currTime = value; }
        }
        /// <summary>
        /// Sample rate of module in rack
        /// </summary>
        public uint SampleRate
        {
            get { return _sampleRate; }
            set { _sampleRate = value; }
        }
        /// <summary>
        /// Calibration constant in Module
        /// </summary>
        public float Scaling
        {
            get { return _scaling; }
            set { _scaling = value; }
        }
        /// <summary>
        /// Position of sample in snapshot
        /// </summary>
        public uint SampleNo
        {
            get { return _sampleNo; }
            set { _sampleNo = value; }
        }
        #endregion

    }
}
