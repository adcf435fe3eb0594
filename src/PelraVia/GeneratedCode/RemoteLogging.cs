/*
 * Holds a remote logging block of type 1413: enable and reserved bytes, a server port, an IP
 * address as a uint, syslog and transport protocol codes, and keep-alive active and frequency
 * bytes. InitVars sets nothing, so a new instance holds zero in every field until values are
 * assigned. Every property passes a plain byte, ushort or uint straight through, with no
 * conversion, range check or change notification.
 */
namespace PelraVia.GeneratedCode
{
    // Common namespaces used by the generated code
    using System;
    using System.ComponentModel;

    using DravaRia.AtgCommunication;
    using ByteSerializer;
    using DryIoc;
    using FluentValidation;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;

    [I18N("PelraVia")]
    [BlockTypeAttribute(1413)]
    public class RemoteLogging : AbstractBlock, ByteSerializable
    {
        [IncludeInStream]
        public byte _Enabled;


        [IncludeInStream]
        public byte _Reserved;


        [IncludeInStream]
        public ushort _ServerPort;


        /// <summary>
        /// The address is kept as one 32-bit unsigned value, and this class neither parses nor
        /// formats it.
        /// </summary>
        [IncludeInStream]
        public uint _IPAddress;


        /// <summary>
        /// The protocol choices are stored as raw byte codes rather than enums, so any value from 0
        /// to 255 can be set.
        /// </summary>
        [IncludeInStream]
        public byte _SysLogProtocol;


        [IncludeInStream]
        public byte _TransportProtocol;


        [IncludeInStream]
        public byte _KeepAliveActive;


        [IncludeInStream]
        public byte _KeepAliveFrequency;

        public RemoteLogging()
            : base()
        {
            InitVars();
            var customInitCode = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (customInitCode != null)
            {
                customInitCode.Invoke(this, null);
            }
        }

        private void InitVars()
        {
        }

        protected void CheckMarks()
        {
        }


    # region block accessors (generated)

        public byte Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                _Enabled = value;
            }
        }

        public byte Reserved
        {
            get
            {
                return _Reserved;
            }
            set
            {
                _Reserved = value;
            }
        }

        /// <summary>
        /// The port is a ushort, so its type alone keeps it within 0 to 65535.
        /// </summary>
        [Description("lblRange065535default512")]
        public ushort Serverport
        {
            get
            {
                return _ServerPort;
            }
            set
            {
                _ServerPort = value;
            }
        }

        public uint Ipaddress
        {
            get
            {
                return _IPAddress;
            }
            set
            {
                _IPAddress = value;
            }
        }

        [Description("lbl0Ietfdefault0")]
        public byte Syslogprotocol
        {
            get
            {
                return _SysLogProtocol;
            }
            set
            {
                _SysLogProtocol = value;
            }
        }

        [Description("lbl0Udp1tcpdefault0")]
        public byte Transportprotocol
        {
            get
            {
                return _TransportProtocol;
            }
            set
            {
                _TransportProtocol = value;
            }
        }

        /// <summary>
        /// This flag is stored and exposed as a raw byte, with no bool conversion as used for the
        /// flags in other blocks.
        /// </summary>
        [Description("lblDefaultfalse")]
        public byte Keepaliveactive
        {
            get
            {
                return _KeepAliveActive;
            }
            set
            {
                _KeepAliveActive = value;
            }
        }

        /// <summary>
        /// The frequency is kept as a byte, so its type alone limits it to 0 through 255.
        /// </summary>
        [Description("lblRange1250default60mininactivewhenkeepaliveactivefalse")]
        public byte Keepalivefrequency
        {
            get
            {
                return _KeepAliveFrequency;
            }
            set
            {
                _KeepAliveFrequency = value;
            }
        }

    # endregion


    }

}
