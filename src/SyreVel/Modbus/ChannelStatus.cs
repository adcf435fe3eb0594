namespace SyreVel.Modbus
{
    /// <summary>
    /// The status values of one input channel of the temperature/process card (e.g. "Channel1A"),
    /// whose names the Modbus parser maps to registers.
    /// </summary>
    public class ChannelStatus
    {
        public bool ChannelOK { get; set; }

        public float Value { get; set; }

        public float ValueMin { get; set; }

        public float ValueMax { get; set; }

        public float ValueRangeMin { get; set; }

        public float ValueRangeMax { get; set; }

        public int Evaluation { get; set; }

        public string PointId { get; set; }
    }
}
