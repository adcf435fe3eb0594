/*
 * Carries a date and time for the SET_TIME command as separate fields marked IncludeInStream,
 * which the constructor fills from a DateTime. The properties read and write those fields, except
 * the reserved byte, which has no property and stays 0.
 */
using ByteSerializer;
using System;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace IxveRa.Commands
{
    public class SetTime : IWendyCommand, ByteSerializable
    {
        /// <summary>
        /// Changing a marked field's type or dropping its attribute changes what goes into the
        /// serialized command, since these fields are its content.
        /// </summary>
        [IncludeInStream()]
        private uint microSec = 0; // microseconds
        [IncludeInStream()]
        private byte sec = 0; // seconds 0-59
        [IncludeInStream()]
        private byte min = 0; // minutes 0-59
        [IncludeInStream()]
        private byte hour = 0; // hours 0 - 23
        [IncludeInStream()]
        private byte day = 0; // day 1-31
        [IncludeInStream()]
        private byte month = 0; // month 1-12
        [IncludeInStream()]
        private byte reservert = 0; // reserved
        [IncludeInStream()]
        private ushort year = 0;

        /// <summary>
        /// Copies the DateTime's parts as they are, with no conversion between local time and UTC,
        /// so the caller decides which clock the card receives.
        /// </summary>
        public SetTime(DateTime time)
        {
            // DateTime gives only milliseconds, so this is always a multiple of 1000: 123 ms
            // becomes 123000, and the largest, 999, gives 999000.
            MicroSec = (uint)(time.Millisecond * 1000);
            Sec = (byte)time.Second;
            Min = (byte)time.Minute;
            Hour = (byte)time.Hour;
            Day = (byte)time.Day;
            Month = (byte)time.Month;
            // DateTime years run from 1 to 9999, so the cast to ushort loses nothing.
            Year = (ushort)time.Year;
        }

        public ushort GetCmdId()
        {
            return ComCardCommandIds.SET_TIME;
        }

        public uint MicroSec
        {
            get { return microSec; }
            set { microSec = value; }
        }

        public byte Sec
        {
            get { return sec; }
            set { sec = value; }
        }

        public byte Min
        {
            get { return min; }
            set { min = value; }
        }

        public byte Hour
        {
            get { return hour; }
            set { hour = value; }
        }

        public byte Day
        {
            get { return day; }
            set { day = value; }
        }

        public byte Month
        {
            get { return month; }
            set { month = value; }
        }

        public ushort Year
        {
            get { return year; }
            set { year = value; }
        }
    }
}
