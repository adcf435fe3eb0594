/*
 * Holds the network interface state the device reports: address, mask, gateway and MAC as byte
 * arrays, duplex and link bytes, nested interface statistics and the Ethernet speed, streamed in
 * declaration order. The constructor allocates every array and the statistics object in InitVars,
 * and only then looks for an optional InitCustomCode hook by reflection. Each setter stores the
 * value and raises a change notification for its own property, so bound views refresh when a whole
 * value is replaced.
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

    /// <summary>
    /// Block type 1427. The address fields are raw byte arrays with fixed lengths, not strings.
    /// </summary>
    [I18N("PelraVia")]
    [BlockTypeAttribute(1427)]
    public class NetworkStatus : AbstractBlock, ByteSerializable
    {
        /// <summary>
        /// The arrays come first in the stream, so a change in the length of any one of them moves
        /// the duplex byte, link byte, statistics and speed that follow.
        /// </summary>
        [IncludeInStream]
        public byte[] _IP_Address;


        [IncludeInStream]
        public byte[] _Subnet_Mask;


        [IncludeInStream]
        public byte[] _Gateway;


        [IncludeInStream]
        public byte[] _MacAddress;


        [IncludeInStream]
        public byte _DuplexModeActive;


        [IncludeInStream]
        public byte _LinkStatus;


        /// <summary>
        /// The statistics sit inline at this position in the stream, between the link byte and the
        /// speed.
        /// </summary>
        [IncludeInStream]
        public InterfaceInfo _InterfaceStats;


        [IncludeInStream]
        public int _EthSpeed;

        public NetworkStatus()
            : base()
        {
            InitVars();
            // This runs after InitVars, so a hook already finds allocated arrays and a statistics
            // object that it can fill or replace.
            var customInitCode = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (customInitCode != null)
            {
                customInitCode.Invoke(this, null);
            }
        }

        private void InitVars()
        {
            // IPv4 address, mask and gateway take 4 bytes each, and the MAC address takes 6. These
            // lengths set the stream size, so arrays passed to the setters must keep them.
            _IP_Address = ArrayHelper.InitArray<byte>((int)4);
            _Subnet_Mask = ArrayHelper.InitArray<byte>((int)4);
            _Gateway = ArrayHelper.InitArray<byte>((int)4);
            _MacAddress = ArrayHelper.InitArray<byte>((int)6);
            // The nested statistics object is created here so that serialization and binding never
            // meet null.
            _InterfaceStats = new InterfaceInfo();
        }

        protected void CheckMarks()
        {
        }


    # region block accessors (generated)

        [Description("lblIpaddress")]
        public byte[] IP_Address
        {
            // The getter hands out the field itself, so writing into an element changes the block
            // directly and raises no notification.
            get
            {
                return _IP_Address;
            }
            set
            {
                // The setter stores the array as given, with no length check, and raises the
                // notification even when the same array is assigned again.
                _IP_Address = value;

                // The expression-based RaisePropertyChanged overload is used here, unlike the
                // parameterless caller-name form in the BindableBase classes.
                RaisePropertyChanged(() => IP_Address);
            }
        }

        [Description("lblSubnetmask")]
        public byte[] Subnet_Mask
        {
            get
            {
                return _Subnet_Mask;
            }
            set
            {
                _Subnet_Mask = value;

                RaisePropertyChanged(() => Subnet_Mask);
            }
        }

        [Description("lblGateway")]
        public byte[] Gateway
        {
            get
            {
                return _Gateway;
            }
            set
            {
                _Gateway = value;

                RaisePropertyChanged(() => Gateway);
            }
        }

        [Description("lblMacaddress")]
        public byte[] Macaddress
        {
            get
            {
                return _MacAddress;
            }
            set
            {
                _MacAddress = value;

                RaisePropertyChanged(() => Macaddress);
            }
        }

        [Description("lblDuplexcondition")]
        public byte Duplexmodeactive
        {
            get
            {
                return _DuplexModeActive;
            }
            set
            {
                _DuplexModeActive = value;

                RaisePropertyChanged(() => Duplexmodeactive);
            }
        }

        /// <summary>
        /// According to its label, 0 means the link is disabled and 1 means enabled; the setter
        /// accepts any byte value.
        /// </summary>
        [Description("lbl0Iflinkisdisabledand1forlinkisenabled")]
        public byte Linkstatus
        {
            get
            {
                return _LinkStatus;
            }
            set
            {
                _LinkStatus = value;

                RaisePropertyChanged(() => Linkstatus);
            }
        }

        [Description("lblContainsbytessendbytesreceivederrors")]
        public InterfaceInfo Interfacestats
        {
            get
            {
                return _InterfaceStats;
            }
            set
            {
                // Only replacing the whole statistics object raises this notification; edits to
                // its members are not reported through this property.
                _InterfaceStats = value;

                RaisePropertyChanged(() => Interfacestats);
            }
        }

        [Description("lblEthernetspeed")]
        public int Ethspeed
        {
            get
            {
                return _EthSpeed;
            }
            set
            {
                _EthSpeed = value;

                RaisePropertyChanged(() => Ethspeed);
            }
        }

    # endregion


    }

}
