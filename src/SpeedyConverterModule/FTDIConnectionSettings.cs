/*
 * Holds the serial link parameters for the FTDI connection, and the constructor fills them with
 * defaults. All properties are plain mutable auto-properties. SpeedyComControl.ConSettings creates
 * one lazily, replaces BaudRate with a stored value when that value is positive, and passes the
 * object to the socket's Connect.
 */
using System;

namespace SpeedyConverterModule
{
    public class FTDIConnectionSettings
    {
        public FTDIConnectionSettings()
        {
            SetDefaults();
        }

        private void SetDefaults()
        {
            // This default equals SpeedyComControl.DEFAULT_BAUDRATE, but the two constants are
            // separate and neither reads the other.
            BaudRate = 1200000u;
            DataBits = 8;
            Parity = 0;
            StopBits = 0;
            FlowControl = 0;
            XOn = 17;
            XOff = 19;
            ReadTimeout = 10;
            WriteTimeout = 20;
        }

        public uint BaudRate
        {
            get;
            set;
        }
        public byte DataBits
        {
            get;
            set;
        }
        public byte Parity
        {
            get;
            set;
        }
        public byte StopBits
        {
            get;
            set;
        }
        public UInt16 FlowControl
        {
            get;
            set;
        }
        public byte XOn
        {
            get;
            set;
        }
        public byte XOff
        {
            get;
            set;
        }
        public uint ReadTimeout
        {
            get;
            set;
        }
        public uint WriteTimeout
        {
            get;
            set;
        }
    }
}
