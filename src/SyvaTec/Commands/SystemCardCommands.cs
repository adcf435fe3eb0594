using ByteSerializer;
using CommonCalculationInterface;
using CommonUIInterface;
using System;
using System.Linq;
using System.Text;
using WendyBaseInterface;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace SyvaTec.Commands
{
    /// <summary>
    /// Command ids for the system card; these values are sent to the device and must not change.
    /// </summary>
    public class SystemCardCommandIds
    {
        public const UInt16 SET_TIME = 102;
        public const UInt16 SET_LICENSE = 105;
        public const UInt16 TEST_SNTP_CONNECTION = 301;
        public const UInt16 FORCE_SNTP_UPDATE = 302;

    }

    /// <summary>
    /// Force SNTP update command
    /// </summary>
    /// 
    public class ForceSNTPUpdate : IWendyCommand
    {
        #region IWendyCommand Members

        /// <summary>
        /// Gets the Wendy command id
        /// </summary>
        /// <returns>Command Id</returns>
        /// 
        public ushort GetCmdId()
        {
            return SystemCardCommandIds.FORCE_SNTP_UPDATE;
        }

        #endregion
    }

    public class Reboot : IWendyCommand
    {
        #region IWendyCommand Members
        public ushort GetCmdId()
        {
            return 50;
        }

        #endregion
    }


    /// <summary>
    /// Set the license in the Telteren system card
    /// </summary>
    /// 
    public class SetLicense : IWendyCommand
    {

        /// <summary>
        /// Constructs command with given license key
        /// </summary>
        /// <param name="key">given license key</param>
        /// 
        public SetLicense(string key)
        {
            byte[] keyBytes = Encoding.ASCII.GetBytes(key);
            // Keys longer than the 300-byte buffer are truncated, and the length field records
            // only the bytes actually copied.
            _licenseLength = Convert.ToUInt16(Math.Min(keyBytes.Length, _licenseData.Length));
            _licenseFileFormat = 1;

            // Unused bytes of the fixed buffer stay zero, so the payload is always the full 300
            // bytes whatever the key length.
            Array.Clear(_licenseData, 0, _licenseData.Length); // Clear all fields

            Array.Copy(keyBytes, 0, _licenseData, 0, Math.Min(keyBytes.Length, _licenseData.Length));
        }


        #region IWendyCommand Members

        /// <summary>
        /// Gets the Wendy command id
        /// </summary>
        /// <returns>Command Id</returns>
        /// 

        public ushort GetCmdId()
        {
            return SystemCardCommandIds.SET_LICENSE;
        }
        #endregion

        /// <summary>
        /// Field order here sets the byte layout on the wire: reserved, format, length, then data.
        /// </summary>
        [IncludeInStream()]
        private byte _reserved = 0;
        [IncludeInStream()]
        private byte _licenseFileFormat;
        [IncludeInStream()]
        private UInt16 _licenseLength;
        //License file data maximum size is 300
        [IncludeInStream()]
        private byte[] _licenseData = new byte[300];
    }

    /// <summary>
    /// Set local time and date in the Telteren system card
    /// </summary>
    /// 
    public class SetTime : IWendyCommand
    {
        /// <summary>
        /// Constructs command with given time
        /// </summary>
        /// <param name="time">given time</param>
        /// 
        public SetTime(DateTime time)
        {
            // Only millisecond precision is available, so the value is always a multiple of 1000,
            // e.g. 250 ms gives 250000.
            MicroSec = (uint)(time.Millisecond * 1000);
            Sec = (byte)time.Second;
            Min = (byte)time.Minute;
            Hour = (byte)time.Hour;
            Day = (byte)time.Day;
            Month = (byte)time.Month;
            // The time is sent as given, with no conversion between local time and UTC.
            Year = (UInt16)time.Year;
        }

        #region IWendyCommand Members

        /// <summary>
        /// Gets the Wendy command id
        /// </summary>
        /// <returns>Command Id</returns>
        /// 
        public ushort GetCmdId()
        {
            return SystemCardCommandIds.SET_TIME;
        }
        #endregion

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

        public UInt16 Year
        {
            get { return year; }
            set { year = value; }
        }

        /// <summary>
        /// Field order sets the wire layout; the reserved byte sits between month and year and is
        /// always sent as zero.
        /// </summary>
        [IncludeInStream()]
        private uint microSec;
        [IncludeInStream()]
        private byte sec;
        [IncludeInStream()]
        private byte min;
        [IncludeInStream()]
        private byte hour;
        [IncludeInStream()]
        private byte day;
        [IncludeInStream()]
        private byte month;
        [IncludeInStream()]
        private byte reservert;
        [IncludeInStream()]
        private UInt16 year;
    }

    /// <summary>
    /// Test SNTP connection with given NTP server IP address
    /// </summary>
    /// 
    public class TestSNTPConnection : IWendyCommand
    {
        /// <summary>
        /// Constructs command with given NTP server address and port
        /// </summary>
        /// <param name="_ipAddr">IP Address of NTP Server</param>
        /// <param name="_portNo">Port Number of NTP Server</param>
        public TestSNTPConnection(UInt32 _ipAddr, UInt16 _portNo)
        {
            IPAddress = _ipAddr;
            PortNo = _portNo;
        }


        #region IWendyCommand Members

        /// <summary>
        /// Gets the Wendy command id
        /// </summary>
        /// <returns>Command Id</returns>
        public ushort GetCmdId()
        {
            return SystemCardCommandIds.TEST_SNTP_CONNECTION;
        }
        #endregion

        public UInt32 IPAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value; }
        }
        public UInt16 PortNo
        {
            get { return _portNo; }
            set { _portNo = value; }
        }
        /// <summary>
        /// Address and port are serialized in this order, the address as a raw 32-bit value.
        /// </summary>
        [IncludeInStream()]
        private UInt32 _ipAddress;
        [IncludeInStream()]
        public UInt16 _portNo;
    }


}
