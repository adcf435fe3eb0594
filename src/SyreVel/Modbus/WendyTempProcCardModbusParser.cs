/*
 * Declares, for one card type, where each named value of a status node sits in the Modbus register
 * ranges of a WendyModbusMappingSet. The class is exported through MEF as an
 * IWendyCardModbusParser, and CardType gives the card id it stands for. Parse walks a fixed
 * layout: IO values, configuration version, eight channel records, sixteen alarm records and two
 * calculation records go into BasicCardRange, and channel point ids go into DescriptionRange. Some
 * values are then mapped again into their own compact ranges: channel values, alarm states,
 * channel-OK flags and bypass commands. Every entry is a MapUid call with a uid and a callback
 * that adds one typed mapping, using a local offset variable that the callbacks share.
 */
using System.ComponentModel.Composition;
using GenericUIModule.ViewModels;
using WendyBaseInterface.Modbus;

namespace SyreVel.Modbus
{
    /// <summary>
    /// The only state is moduleTypes, and Parse writes nothing to it, so Parse keeps nothing
    /// between calls and each call depends only on its arguments.
    /// </summary>
    [Export(typeof(IWendyCardModbusParser))]
    public class WendyTempProcCardModbusParser : IWendyCardModbusParser
    {
        #region Const
        // ReSharper disable once InconsistentNaming
        public const string IO_AnalogOut_1 = "IO.AnalogOut1";
        // ReSharper disable once InconsistentNaming
        public const string IO_AnalogOut_2 = "IO.AnalogOut2";
        // ReSharper disable once InconsistentNaming
        public const string IO_AnalogOut_3 = "IO.AnalogOut3";
        // ReSharper disable once InconsistentNaming
        public const string IO_AnalogOut_4 = "IO.AnalogOut4";
        // ReSharper disable once InconsistentNaming
        public const string IO_DigitalOut_1 = "IO.DigitalOut1";
        // ReSharper disable once InconsistentNaming
        public const string IO_DigitalOut_2 = "IO.DigitalOut2";
        // ReSharper disable once InconsistentNaming
        public const string IO_DigitalOut_3 = "IO.DigitalOut3";
        // ReSharper disable once InconsistentNaming
        public const string IO_DigitalOut_4 = "IO.DigitalOut4";
        // ReSharper disable once InconsistentNaming
        public const string IO_DigitalOut_5 = "IO.DigitalOut5";
        // ReSharper disable once InconsistentNaming
        public const string IO_DigitalOut_6 = "IO.DigitalOut6";
        // ReSharper disable once InconsistentNaming
        public const string IO_DigitalIn_1 = "IO.DigitalIn1";
        // ReSharper disable once InconsistentNaming
        public const string IO_DigitalIn_2 = "IO.DigitalIn2";
        // ReSharper disable once InconsistentNaming
        public const string IO_DigitalIn_1_Mode = "IO.DigitalIn1Mode";
        // ReSharper disable once InconsistentNaming
        public const string IO_DigitalIn_2_Mode = "IO.DigitalIn2Mode";
        // ReSharper disable once InconsistentNaming
        public const string IO_Channel_Xy_Bypass = "IO.BypassCH{0}{1}";
        #endregion

        /// <summary>
        /// Used only to read the Tempproccard id that CardType returns.
        /// </summary>
        private readonly PelraVia.GeneratedCode.ModuleTypes moduleTypes = new PelraVia.GeneratedCode.ModuleTypes();

        /// <summary>
        /// The card type id this parser answers for, read from the generated ModuleTypes table.
        /// </summary>
        public ushort CardType => moduleTypes.Tempproccard;

        /// <summary>
        /// Each value is registered through node.MapUid with a uid and a callback that adds one
        /// mapping. Float32 takes two registers, so float addresses step by 2. UInt16 takes one
        /// register. Booleans name a register plus a bit index. Some uids are mapped more than
        /// once, into different ranges.
        /// </summary>
        public void Parse(WendyModbusMappingSet set, StatusNodeElement node)
        {
            // Every callback below captures this variable, not its value at the time. It is later
            // set to 60, to 145 + i * 9 inside the alarm loop, and then to 289. Each mapping
            // therefore lands on the intended register only if MapUid runs its callback before
            // offset is next assigned.
            ushort offset = 30;

            // Four Float32 values fill registers 30 to 37, two registers each: 30, 32, 34 and 36.
            node.MapUid(IO_AnalogOut_1, x => set.BasicCardRange.AddFloat32Mapping(offset, x));
            node.MapUid(IO_AnalogOut_2, x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 2), x));
            node.MapUid(IO_AnalogOut_3, x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 4), x));
            node.MapUid(IO_AnalogOut_4, x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 6), x));

            // The six digital outputs share register 38 (offset + 8), one bit each, bits 0 to 5.
            node.MapUid(IO_DigitalOut_1, x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 8), x, 0));
            node.MapUid(IO_DigitalOut_2, x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 8), x, 1));
            node.MapUid(IO_DigitalOut_3, x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 8), x, 2));
            node.MapUid(IO_DigitalOut_4, x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 8), x, 3));
            node.MapUid(IO_DigitalOut_5, x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 8), x, 4));
            node.MapUid(IO_DigitalOut_6, x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 8), x, 5));

            // Both digital inputs share register 39. DigitalIn_1 passes no bit index and relies on
            // the default of AddBooleanMapping, while DigitalIn_2 uses bit 1.
            node.MapUid(IO_DigitalIn_1, x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 9), x));
            node.MapUid(IO_DigitalIn_2, x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 9), x, 1));

            // Eight bypass flags packed into register 40, bits 0 to 7. The uid comes from
            // IO_Channel_Xy_Bypass, with (i / 2) + 1 as the channel number and "a" or "b" chosen
            // by whether i is even. For example, i = 5 gives 3 and "b", so "IO.BypassCH3b" maps to
            // bit 5.
            for (ushort i = 0; i < 8; i++)
            {
                // The uid string is built at once, but the callback captures the single loop
                // variable i. The bit index it uses is whatever i holds when MapUid runs the
                // callback, and after the loop that value is 8.
                node.MapUid(string.Format(IO_Channel_Xy_Bypass, (i / 2) + 1, i % 2 == 0 ? "a" : "b"), x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 10), x, i));
            }

            // The configuration version takes four UInt16 registers, 42 to 45, in the order Major,
            // Minor, Build, Revision.
            node.MapUid("Info.ConfigurationVersion.Major", x => set.BasicCardRange.AddUInt16Mapping((ushort)(offset + 12), x));
            node.MapUid("Info.ConfigurationVersion.Minor", x => set.BasicCardRange.AddUInt16Mapping((ushort)(offset + 13), x));
            node.MapUid("Info.ConfigurationVersion.Build", x => set.BasicCardRange.AddUInt16Mapping((ushort)(offset + 14), x));
            node.MapUid("Info.ConfigurationVersion.Revision", x => set.BasicCardRange.AddUInt16Mapping((ushort)(offset + 15), x));

            // Channel data
            offset = 60;

            // With offset now 60, the ChannelOK flags of the eight channels, 1A to 4B, fill bits 0
            // to 7 of register 60. The same uids are mapped again into CokStateRange further down.
            node.MapUid($"Channel1A.{nameof(ChannelStatus.ChannelOK)}", x => set.BasicCardRange.AddBooleanMapping(offset, x));
            node.MapUid($"Channel1B.{nameof(ChannelStatus.ChannelOK)}", x => set.BasicCardRange.AddBooleanMapping(offset, x, 1));
            node.MapUid($"Channel2A.{nameof(ChannelStatus.ChannelOK)}", x => set.BasicCardRange.AddBooleanMapping(offset, x, 2));
            node.MapUid($"Channel2B.{nameof(ChannelStatus.ChannelOK)}", x => set.BasicCardRange.AddBooleanMapping(offset, x, 3));
            node.MapUid($"Channel3A.{nameof(ChannelStatus.ChannelOK)}", x => set.BasicCardRange.AddBooleanMapping(offset, x, 4));
            node.MapUid($"Channel3B.{nameof(ChannelStatus.ChannelOK)}", x => set.BasicCardRange.AddBooleanMapping(offset, x, 5));
            node.MapUid($"Channel4A.{nameof(ChannelStatus.ChannelOK)}", x => set.BasicCardRange.AddBooleanMapping(offset, x, 6));
            node.MapUid($"Channel4B.{nameof(ChannelStatus.ChannelOK)}", x => set.BasicCardRange.AddBooleanMapping(offset, x, 7));

            // Each channel has Value, ValueMin and ValueMax as three Float32 values, so a channel
            // takes 6 registers, starting at 61. Channel k (0 for 1A up to 7 for 4B) starts at 61
            // + 6k. For example, 2B (k = 3) uses 79, 81 and 83, and the block ends at register 108
            // for 4B's ValueMax.
            node.MapUid($"Channel1A.{nameof(ChannelStatus.Value)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 1), x));
            node.MapUid($"Channel1A.{nameof(ChannelStatus.ValueMin)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 3), x));
            node.MapUid($"Channel1A.{nameof(ChannelStatus.ValueMax)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 5), x));
            node.MapUid($"Channel1B.{nameof(ChannelStatus.Value)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 7), x));
            node.MapUid($"Channel1B.{nameof(ChannelStatus.ValueMin)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 9), x));
            node.MapUid($"Channel1B.{nameof(ChannelStatus.ValueMax)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 11), x));
            node.MapUid($"Channel2A.{nameof(ChannelStatus.Value)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 13), x));
            node.MapUid($"Channel2A.{nameof(ChannelStatus.ValueMin)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 15), x));
            node.MapUid($"Channel2A.{nameof(ChannelStatus.ValueMax)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 17), x));
            node.MapUid($"Channel2B.{nameof(ChannelStatus.Value)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 19), x));
            node.MapUid($"Channel2B.{nameof(ChannelStatus.ValueMin)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 21), x));
            node.MapUid($"Channel2B.{nameof(ChannelStatus.ValueMax)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 23), x));
            node.MapUid($"Channel3A.{nameof(ChannelStatus.Value)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 25), x));
            node.MapUid($"Channel3A.{nameof(ChannelStatus.ValueMin)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 27), x));
            node.MapUid($"Channel3A.{nameof(ChannelStatus.ValueMax)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 29), x));
            node.MapUid($"Channel3B.{nameof(ChannelStatus.Value)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 31), x));
            node.MapUid($"Channel3B.{nameof(ChannelStatus.ValueMin)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 33), x));
            node.MapUid($"Channel3B.{nameof(ChannelStatus.ValueMax)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 35), x));
            node.MapUid($"Channel4A.{nameof(ChannelStatus.Value)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 37), x));
            node.MapUid($"Channel4A.{nameof(ChannelStatus.ValueMin)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 39), x));
            node.MapUid($"Channel4A.{nameof(ChannelStatus.ValueMax)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 41), x));
            node.MapUid($"Channel4B.{nameof(ChannelStatus.Value)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 43), x));
            node.MapUid($"Channel4B.{nameof(ChannelStatus.ValueMin)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 45), x));
            node.MapUid($"Channel4B.{nameof(ChannelStatus.ValueMax)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 47), x));

            // Range limits follow directly at 109, two Float32 values per channel, so channel k
            // uses 109 + 4k and 111 + 4k. 4B (k = 7) ends at register 140.
            node.MapUid($"Channel1A.{nameof(ChannelStatus.ValueRangeMin)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 49), x));
            node.MapUid($"Channel1A.{nameof(ChannelStatus.ValueRangeMax)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 51), x));
            node.MapUid($"Channel1B.{nameof(ChannelStatus.ValueRangeMin)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 53), x));
            node.MapUid($"Channel1B.{nameof(ChannelStatus.ValueRangeMax)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 55), x));
            node.MapUid($"Channel2A.{nameof(ChannelStatus.ValueRangeMin)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 57), x));
            node.MapUid($"Channel2A.{nameof(ChannelStatus.ValueRangeMax)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 59), x));
            node.MapUid($"Channel2B.{nameof(ChannelStatus.ValueRangeMin)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 61), x));
            node.MapUid($"Channel2B.{nameof(ChannelStatus.ValueRangeMax)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 63), x));
            node.MapUid($"Channel3A.{nameof(ChannelStatus.ValueRangeMin)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 65), x));
            node.MapUid($"Channel3A.{nameof(ChannelStatus.ValueRangeMax)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 67), x));
            node.MapUid($"Channel3B.{nameof(ChannelStatus.ValueRangeMin)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 69), x));
            node.MapUid($"Channel3B.{nameof(ChannelStatus.ValueRangeMax)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 71), x));
            node.MapUid($"Channel4A.{nameof(ChannelStatus.ValueRangeMin)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 73), x));
            node.MapUid($"Channel4A.{nameof(ChannelStatus.ValueRangeMax)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 75), x));
            node.MapUid($"Channel4B.{nameof(ChannelStatus.ValueRangeMin)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 77), x));
            node.MapUid($"Channel4B.{nameof(ChannelStatus.ValueRangeMax)}", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 79), x));

            // The Evaluation values take registers 141 to 144, and the A and B channels of one
            // pair share a register. The B call passes the extra arguments 1f, 0f and 8, which the
            // A call leaves at their defaults, to tell the two apart within that register.
            node.MapUid($"Channel1A.{nameof(ChannelStatus.Evaluation)}", x => set.BasicCardRange.AddUInt8Mapping((ushort)(offset + 81), x));
            node.MapUid($"Channel1B.{nameof(ChannelStatus.Evaluation)}", x => set.BasicCardRange.AddUInt8Mapping((ushort)(offset + 81), x, 1f, 0f, 8));
            node.MapUid($"Channel2A.{nameof(ChannelStatus.Evaluation)}", x => set.BasicCardRange.AddUInt8Mapping((ushort)(offset + 82), x));
            node.MapUid($"Channel2B.{nameof(ChannelStatus.Evaluation)}", x => set.BasicCardRange.AddUInt8Mapping((ushort)(offset + 82), x, 1f, 0f, 8));
            node.MapUid($"Channel3A.{nameof(ChannelStatus.Evaluation)}", x => set.BasicCardRange.AddUInt8Mapping((ushort)(offset + 83), x));
            node.MapUid($"Channel3B.{nameof(ChannelStatus.Evaluation)}", x => set.BasicCardRange.AddUInt8Mapping((ushort)(offset + 83), x, 1f, 0f, 8));
            node.MapUid($"Channel4A.{nameof(ChannelStatus.Evaluation)}", x => set.BasicCardRange.AddUInt8Mapping((ushort)(offset + 84), x));
            node.MapUid($"Channel4B.{nameof(ChannelStatus.Evaluation)}", x => set.BasicCardRange.AddUInt8Mapping((ushort)(offset + 84), x, 1f, 0f, 8));

            // Point ids go to a separate range, DescriptionRange, starting at 60. Each entry
            // begins 35 registers after the previous one and passes 30 as the string's length
            // argument. Channel k starts at 60 + 35k, so 1A starts at 60 and 4B at 305.
            ushort descriptionOffset = 60;
            node.MapUid($"Channel1A.{nameof(ChannelStatus.PointId)}", x => set.DescriptionRange.AddStringMapping((ushort)(descriptionOffset + 0 * 35), x, 30));
            node.MapUid($"Channel1B.{nameof(ChannelStatus.PointId)}", x => set.DescriptionRange.AddStringMapping((ushort)(descriptionOffset + 1 * 35), x, 30));
            node.MapUid($"Channel2A.{nameof(ChannelStatus.PointId)}", x => set.DescriptionRange.AddStringMapping((ushort)(descriptionOffset + 2 * 35), x, 30));
            node.MapUid($"Channel2B.{nameof(ChannelStatus.PointId)}", x => set.DescriptionRange.AddStringMapping((ushort)(descriptionOffset + 3 * 35), x, 30));
            node.MapUid($"Channel3A.{nameof(ChannelStatus.PointId)}", x => set.DescriptionRange.AddStringMapping((ushort)(descriptionOffset + 4 * 35), x, 30));
            node.MapUid($"Channel3B.{nameof(ChannelStatus.PointId)}", x => set.DescriptionRange.AddStringMapping((ushort)(descriptionOffset + 5 * 35), x, 30));
            node.MapUid($"Channel4A.{nameof(ChannelStatus.PointId)}", x => set.DescriptionRange.AddStringMapping((ushort)(descriptionOffset + 6 * 35), x, 30));
            node.MapUid($"Channel4B.{nameof(ChannelStatus.PointId)}", x => set.DescriptionRange.AddStringMapping((ushort)(descriptionOffset + 7 * 35), x, 30));

            // Alarm data
            for (int i = 0; i < 16; i++)
            {
                // Sixteen alarm records of 9 registers each start at 145, right after the
                // Evaluation registers. Alarm16 (i = 15) starts at 280, and its State sits at 288.
                // The record after the last would start at 145 + 16 * 9 = 289, the next block used
                // below.
                offset = (ushort)(145 + i * 9);
                // The uid uses i directly, but the register comes from the captured offset. That
                // is why offset is assigned at the top of every pass, before any MapUid call in
                // it.
                node.MapUid($"Alarm{i + 1}.DataSource", x => set.BasicCardRange.AddUInt16Mapping(offset, x));
                node.MapUid($"Alarm{i + 1}.Function", x => set.BasicCardRange.AddUInt16Mapping((ushort)(offset + 1), x));
                // Limit1, Limit2 and Hysteresis are Float32 values at +2, +4 and +6, so UInt16
                // DataSource and Function fill +0 and +1, and State ends the record at +8.
                node.MapUid($"Alarm{i + 1}.Limit1", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 2), x));
                node.MapUid($"Alarm{i + 1}.Limit2", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 4), x));
                node.MapUid($"Alarm{i + 1}.Hysteresis", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 6), x));
                // The same State uids are mapped again, packed as bits, into AlarmStatesRange
                // below.
                node.MapUid($"Alarm{i + 1}.State", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 8), x));
            }

            // Calculation Values
            offset = 289;

            // Calculation1's settings are packed into register 289. Mode uses bits 0 to 1, the
            // difference channel uses bits 4 to 7, and one average-channel flag per channel uses
            // bits 8 to 15, from CH1_A up to CH4_B. Bits 2 and 3 are not mapped here.
            node.MapUid("Calculation1._ModeBit0", x => set.BasicCardRange.AddBooleanMapping(offset, x, 0));
            node.MapUid("Calculation1._ModeBit1", x => set.BasicCardRange.AddBooleanMapping(offset, x, 1));
            node.MapUid("Calculation1._DifferenceChannelBit0", x => set.BasicCardRange.AddBooleanMapping(offset, x, 4));
            node.MapUid("Calculation1._DifferenceChannelBit1", x => set.BasicCardRange.AddBooleanMapping(offset, x, 5));
            node.MapUid("Calculation1._DifferenceChannelBit2", x => set.BasicCardRange.AddBooleanMapping(offset, x, 6));
            node.MapUid("Calculation1._DifferenceChannelBit3", x => set.BasicCardRange.AddBooleanMapping(offset, x, 7));
            node.MapUid("Calculation1.AverageChannel.CH1_A", x => set.BasicCardRange.AddBooleanMapping(offset, x, 8));
            node.MapUid("Calculation1.AverageChannel.CH1_B", x => set.BasicCardRange.AddBooleanMapping(offset, x, 9));
            node.MapUid("Calculation1.AverageChannel.CH2_A", x => set.BasicCardRange.AddBooleanMapping(offset, x, 10));
            node.MapUid("Calculation1.AverageChannel.CH2_B", x => set.BasicCardRange.AddBooleanMapping(offset, x, 11));
            node.MapUid("Calculation1.AverageChannel.CH3_A", x => set.BasicCardRange.AddBooleanMapping(offset, x, 12));
            node.MapUid("Calculation1.AverageChannel.CH3_B", x => set.BasicCardRange.AddBooleanMapping(offset, x, 13));
            node.MapUid("Calculation1.AverageChannel.CH4_A", x => set.BasicCardRange.AddBooleanMapping(offset, x, 14));
            node.MapUid("Calculation1.AverageChannel.CH4_B", x => set.BasicCardRange.AddBooleanMapping(offset, x, 15));
            // Calculation1's result is a Float32 in registers 290 and 291, directly after its
            // settings register.
            node.MapUid("Calculation1.Value", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 1), x));
            // Calculation2 repeats the same layout three registers later: settings bits in
            // register 292 (offset + 3).
            node.MapUid("Calculation2._ModeBit0", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 3), x, 0));
            node.MapUid("Calculation2._ModeBit1", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 3), x, 1));
            node.MapUid("Calculation2._DifferenceChannelBit0", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 3), x, 4));
            node.MapUid("Calculation2._DifferenceChannelBit1", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 3), x, 5));
            node.MapUid("Calculation2._DifferenceChannelBit2", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 3), x, 6));
            node.MapUid("Calculation2._DifferenceChannelBit3", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 3), x, 7));
            node.MapUid("Calculation2.AverageChannel.CH1_A", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 3), x, 8));
            node.MapUid("Calculation2.AverageChannel.CH1_B", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 3), x, 9));
            node.MapUid("Calculation2.AverageChannel.CH2_A", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 3), x, 10));
            node.MapUid("Calculation2.AverageChannel.CH2_B", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 3), x, 11));
            node.MapUid("Calculation2.AverageChannel.CH3_A", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 3), x, 12));
            node.MapUid("Calculation2.AverageChannel.CH3_B", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 3), x, 13));
            node.MapUid("Calculation2.AverageChannel.CH4_A", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 3), x, 14));
            node.MapUid("Calculation2.AverageChannel.CH4_B", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 3), x, 15));
            // Calculation2's result takes registers 293 and 294, which makes each calculation
            // record three registers long.
            node.MapUid("Calculation2.Value", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 4), x));

            // MainValueTp
            node.MapUid("Channel1A.Value", x => set.MainValuesTPCardRange.AddFloat32Mapping(0, x));
            // The channel Value uids already mapped into BasicCardRange are mapped again into
            // MainValuesTPCardRange. There they are packed into eight consecutive Float32 values
            // at 0, 2 and so on up to 14, from 1A to 4B. These offsets are written out directly
            // and do not use offset.
            node.MapUid("Channel1B.Value", x => set.MainValuesTPCardRange.AddFloat32Mapping(2, x));
            node.MapUid("Channel2A.Value", x => set.MainValuesTPCardRange.AddFloat32Mapping(4, x));
            node.MapUid("Channel2B.Value", x => set.MainValuesTPCardRange.AddFloat32Mapping(6, x));
            node.MapUid("Channel3A.Value", x => set.MainValuesTPCardRange.AddFloat32Mapping(8, x));
            node.MapUid("Channel3B.Value", x => set.MainValuesTPCardRange.AddFloat32Mapping(10, x));
            node.MapUid("Channel4A.Value", x => set.MainValuesTPCardRange.AddFloat32Mapping(12, x));
            node.MapUid("Channel4B.Value", x => set.MainValuesTPCardRange.AddFloat32Mapping(14, x));

            // All sixteen alarm State flags are packed into register 0 of AlarmStatesRange, where
            // AlarmN uses bit N - 1. This gives one register for all alarms besides the per-record
            // State registers above.
            node.MapUid("Alarm1.State", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 0));
            node.MapUid("Alarm2.State", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 1));
            node.MapUid("Alarm3.State", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 2));
            node.MapUid("Alarm4.State", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 3));
            node.MapUid("Alarm5.State", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 4));
            node.MapUid("Alarm6.State", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 5));
            node.MapUid("Alarm7.State", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 6));
            node.MapUid("Alarm8.State", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 7));
            node.MapUid("Alarm9.State", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 8));
            node.MapUid("Alarm10.State", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 9));
            node.MapUid("Alarm11.State", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 10));
            node.MapUid("Alarm12.State", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 11));
            node.MapUid("Alarm13.State", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 12));
            node.MapUid("Alarm14.State", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 13));
            node.MapUid("Alarm15.State", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 14));
            node.MapUid("Alarm16.State", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 15));

            // The eight ChannelOK flags are repeated in register 0 of CokStateRange with the same
            // bit order as register 60 of BasicCardRange, so 1A is bit 0 and 4B is bit 7.
            node.MapUid($"Channel1A.{nameof(ChannelStatus.ChannelOK)}", x => set.CokStateRange.AddBooleanMapping(0, x, 0));
            node.MapUid($"Channel1B.{nameof(ChannelStatus.ChannelOK)}", x => set.CokStateRange.AddBooleanMapping(0, x, 1));
            node.MapUid($"Channel2A.{nameof(ChannelStatus.ChannelOK)}", x => set.CokStateRange.AddBooleanMapping(0, x, 2));
            node.MapUid($"Channel2B.{nameof(ChannelStatus.ChannelOK)}", x => set.CokStateRange.AddBooleanMapping(0, x, 3));
            node.MapUid($"Channel3A.{nameof(ChannelStatus.ChannelOK)}", x => set.CokStateRange.AddBooleanMapping(0, x, 4));
            node.MapUid($"Channel3B.{nameof(ChannelStatus.ChannelOK)}", x => set.CokStateRange.AddBooleanMapping(0, x, 5));
            node.MapUid($"Channel4A.{nameof(ChannelStatus.ChannelOK)}", x => set.CokStateRange.AddBooleanMapping(0, x, 6));
            node.MapUid($"Channel4B.{nameof(ChannelStatus.ChannelOK)}", x => set.CokStateRange.AddBooleanMapping(0, x, 7));

            // Software inputs
            node.MapUid("Command.BypassCh1", x => set.SoftwareInputRange.AddBooleanMapping(0, x, 0, true));
            // Each of the four Command.BypassCh uids gets its own register, 0 to 3, in
            // SoftwareInputRange, always at bit 0, and each call passes the extra true argument.
            node.MapUid("Command.BypassCh2", x => set.SoftwareInputRange.AddBooleanMapping(1, x, 0, true));
            node.MapUid("Command.BypassCh3", x => set.SoftwareInputRange.AddBooleanMapping(2, x, 0, true));
            node.MapUid("Command.BypassCh4", x => set.SoftwareInputRange.AddBooleanMapping(3, x, 0, true));

            // Commands
            node.MapUid("Command.BypassCh1", x => set.CardCommandsCoilRange.AddBooleanMapping(0, x, 0, true));
            // The same four command uids are mapped once more into CardCommandsCoilRange with the
            // same addresses and arguments as the software-input mappings, so both ranges expose
            // each command at one matching index.
            node.MapUid("Command.BypassCh2", x => set.CardCommandsCoilRange.AddBooleanMapping(1, x, 0, true));
            node.MapUid("Command.BypassCh3", x => set.CardCommandsCoilRange.AddBooleanMapping(2, x, 0, true));
            node.MapUid("Command.BypassCh4", x => set.CardCommandsCoilRange.AddBooleanMapping(3, x, 0, true));
        }
    }
}
