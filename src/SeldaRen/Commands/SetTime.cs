/*
 * Splits a DateTime into the set-time command's stream fields. These are declared as microseconds,
 * second, minute, hour, day, month, a reserved byte and a two-byte year. No time-zone conversion
 * is done, so the local or UTC value is sent as given.
 */
using ByteSerializer;
using System;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace SeldaRen.Commands
{
    public class SetTime : IWendyCommand, ByteSerializable
    {
        public SetTime(DateTime time)
        {
            // Only millisecond precision survives: 12:00:00.345 gives 345000, and any ticks below
            // one millisecond are dropped.
            MicroSec = (uint)(time.Millisecond * 1000);
            Sec = (byte)time.Second;
            Min = (byte)time.Minute;
            Hour = (byte)time.Hour;
            Day = (byte)time.Day;
            Month = (byte)time.Month;
            // The DateTime range 1 to 9999 fits in a ushort, and every other part fits in a byte.
            Year = (ushort)time.Year;
        }

        public ushort GetCmdId()
        {
            return SystemCardCommandIds.SET_TIME;
        }

        [IncludeInStream]
        uint microSec;
        public uint MicroSec
        {

            get { return microSec; }
            set { microSec = value; }
        }

        [IncludeInStream]
        byte sec;
        public byte Sec
        {
            get { return sec; }
            set { sec = value; }
        }

        [IncludeInStream]
        byte min;
        public byte Min
        {
            get { return min; }
            set { min = value; }
        }

        [IncludeInStream]
        byte hour;
        public byte Hour
        {
            get { return hour; }
            set { hour = value; }
        }

        [IncludeInStream]
        byte day;
        public byte Day
        {
            get { return day; }
            set { day = value; }
        }

        [IncludeInStream]
        byte month;
        public byte Month
        {
            get { return month; }
            set { month = value; }
        }

        [IncludeInStream]
        byte reservert;//Value should always be 0!

        [IncludeInStream]
        ushort year;
        public ushort Year
        {
            get { return year; }
            set { year = value; }
        }
    }
}
