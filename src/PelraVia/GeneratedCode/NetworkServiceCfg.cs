/*
 * Holds a network service configuration as block type 1111: an enabled byte, a whitelist-active
 * byte, a port and a whitelist of five uint entries. It carries the same four stream fields as
 * NetworkServiceConfig, but it derives from AbstractBlock and its setters raise no change
 * notifications. Bound views are therefore not told about changes made through these properties.
 */
namespace PelraVia.GeneratedCode
{
    // Common namespaces used by the generated code
    using System;

    using DravaRia.AtgCommunication;
    using ByteSerializer;
    using DryIoc;
    using FluentValidation;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;

    [I18N("PelraVia")]
    [BlockTypeAttribute(1111)]
    public class NetworkServiceCfg : AbstractBlock, ByteSerializable
    {
        [IncludeInStream]
        public byte _Enabled;


        [IncludeInStream]
        public byte _WhiteListActiv;


        [IncludeInStream]
        public ushort _Port;


        [IncludeInStream]
        public uint[] _WhiteList;

        public NetworkServiceCfg()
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
            // Only the whitelist needs creating here, because the two bytes and the port start at
            // 0. The array has five entries, and the Whitelist setter replaces it without checking
            // that length.
            _WhiteList = ArrayHelper.InitArray<uint>((int)5);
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

        public byte Whitelistactiv
        {
            get
            {
                return _WhiteListActiv;
            }
            set
            {
                _WhiteListActiv = value;
            }
        }

        public ushort Port
        {
            get
            {
                return _Port;
            }
            set
            {
                _Port = value;
            }
        }

        public uint[] Whitelist
        {
            get
            {
                return _WhiteList;
            }
            set
            {
                _WhiteList = value;
            }
        }

    # endregion


    }

}
